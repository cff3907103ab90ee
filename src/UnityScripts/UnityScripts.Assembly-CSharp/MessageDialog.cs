/*
 * Fills the caption and message labels, sets the message pivot only when it differs, and then
 * activates the dialog. Start logs any label that is not assigned.
 */
using UnityEngine;
using System;
public class MessageDialog : MonoBehaviour
{
	public UILabel vCaptionLabel = null;
	public UILabel vMessageLabel = null;
	private void  Start()
	{
		if (vCaptionLabel == null)
		{
			Debug.LogError(String.Concat("vCaptionLabel is empty - ", this));
		}
		if (vMessageLabel == null)
		{
			Debug.LogError(String.Concat("vMessageLabel is empty - ", this));
		}
	}
	
	public void  Show(String pCaption, String pMessage, UIWidget.Pivot pMessagePivot)
	{
		vCaptionLabel.text = pCaption;
		vMessageLabel.text = pMessage;
		if (vMessageLabel.pivot != pMessagePivot)
		{
			vMessageLabel.pivot = pMessagePivot;
		}
		gameObject.SetActive(true);
	}
}
