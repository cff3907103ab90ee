/*
 * Pulses each listed widget's color between its starting color, captured in Start, and its flash
 * color, following a sine of level time. Entries without a widget are skipped.
 */
using UnityEngine;
using System;
public class FlashWidget : MonoBehaviour
{
	[Serializable()]
	public class FlashItem
	{
		public UIWidget vWidget = null;
		public Color vFlashColor = ColorUtil.Color4ub(255, 255, 255, 0);
		internal Color mWidgetBaseColor = new Color();
	}
	public FlashWidget.FlashItem[] vFlashItems = new FlashWidget.FlashItem[]{};
	public float vFlashSpeed = 1f;
	private Color mFlashWidgetColor = new Color();
	private void  Start()
	{
		for (int i = 0; i < vFlashItems.Length; i++)
		{
			var lFlashItem = vFlashItems[i];
			if (lFlashItem.vWidget == null)
			{
				continue;
			}
			lFlashItem.mWidgetBaseColor = lFlashItem.vWidget.color;
		}
	}
	
	private void  Update()
	{
		float lTimeMod = Time.timeSinceLevelLoad - (int)Time.timeSinceLevelLoad;
		// lTimeMod is the fractional part of the level time, in the range 0 to 1, and the factor
		// is (sin(2π·t·speed) + 1) / 2. Example: at t = 0.25 with speed 1 the factor is 1, the
		// full flash color. For non-integer speeds the phase restarts at each whole second.
		float lLerpFactor = (Mathf.Sin(lTimeMod * Mathf.PI * 2f * vFlashSpeed) + 1f) * 0.5f;
		for (int i = 0; i < vFlashItems.Length; i++)
		{
			var lFlashItem = vFlashItems[i];
			if (lFlashItem.vWidget == null)
			{
				continue;
			}
			lFlashItem.vWidget.color = Color.Lerp(lFlashItem.mWidgetBaseColor, lFlashItem.vFlashColor, lLerpFactor);
		}
	}
}
