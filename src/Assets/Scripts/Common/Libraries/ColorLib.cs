/*
 * Small color helpers for UI widgets and sprites; each helper changes either the RGB or the alpha
 * and keeps the other.
 */
using UnityEngine;

public class ColorLib
{
	/// <summary>
	/// Multiplies a 0–255 channel value into 0–1, e.g. 255 * cColor256Scale = 1.
	/// </summary>
	public const float cColor256Scale = 1.0f / 255.0f;

	public static void SetWidgetColor(UIWidget pWidget, Color pColor)
	{
		Color lColor = pColor;
		// Keeps the widget's current alpha so that only the RGB changes.
		lColor.a = pWidget.alpha;

		pWidget.color = lColor;
	}

	public static void SetWidgetAlpha(UIWidget pWidget, float pAlpha)
	{
		Color lColor = pWidget.color;
		lColor.a = pAlpha;
		pWidget.color = lColor;
	}

	public static void SetSpriteAlpha(tk2dBaseSprite pSprite, float pAlpha)
	{
		Color lColor = pSprite.color;
		lColor.a = pAlpha;
		pSprite.color = lColor;
	}
}
