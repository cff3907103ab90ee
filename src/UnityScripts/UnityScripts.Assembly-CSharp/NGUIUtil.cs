/*
 * Maps screen or world positions into NGUI UI units measured from the screen centre, and offers
 * static helpers for adding, reparenting and anchoring widgets and for totalling positions up a
 * transform chain; nothing is stored between calls.
 */
using UnityEngine;
public class NGUIUtil
{
	public static Vector2 ScreenToUIPoint(UIRoot pUIRoot, Vector2 pScreenPoint)
	{
		Vector2 lScreenPoint = pScreenPoint;
        lScreenPoint.x = lScreenPoint.x - Screen.width * 0.5f;
		lScreenPoint.y = lScreenPoint.y - Screen.height * 0.5f;
		// Only the height sets the scale, for both axes: with activeHeight 720 and a screen height
		// of 1080 the ratio is about 0.667, so a point 540 px above centre becomes 360.
		float lPixelRatio = (float)pUIRoot.activeHeight / (float)Screen.height;
		lScreenPoint.x = lScreenPoint.x * lPixelRatio;
		lScreenPoint.y = lScreenPoint.y * lPixelRatio;
		return lScreenPoint;
	}
	
	public static Vector3 WorldToUIPoint(UIRoot pUIRoot, Camera pCamera, Vector3 pWorldPosition)
	{
		return ScreenToUIPoint(pUIRoot, pCamera.WorldToScreenPoint(pWorldPosition));
	}
	
	public static T_Widget InstantiateWidget<T_Widget>(GameObject pParentObject, T_Widget pWidgetPrefab) where T_Widget : UIWidget
	{
		var lObject = NGUITools.AddChild(pParentObject, pWidgetPrefab.gameObject);
		var lWidget = lObject.GetComponent<T_Widget>();
		return lWidget;
	}
	
	public static void SetParent(Transform lUIWidgetTransform, Transform pParent)
	{
		// Assigning Transform.parent keeps world scale, so localScale would change under a scaled
		// parent; it is saved and restored.
		var lScale = lUIWidgetTransform.localScale;
		lUIWidgetTransform.parent = pParent;
		lUIWidgetTransform.localScale = lScale;
	}
	
	public static void SetAnchorTarget(UIWidget pUIWidget, Transform pTarget)
	{
		pUIWidget.leftAnchor.target = pTarget;
		pUIWidget.rightAnchor.target = pTarget;
		pUIWidget.bottomAnchor.target = pTarget;
		pUIWidget.topAnchor.target = pTarget;
		pUIWidget.ResetAnchors();
	}
	
	public static Vector3 GetLocalPositionFromParent(Transform pChildTransform, Transform pParentTransform)
	{
		Transform lTransform = pChildTransform.transform;
		Transform lParentTransform = pParentTransform.transform;
		Vector3 lLocalPosition = lTransform.localPosition;
		// Adds the localPosition of each ancestor below the parent, ignoring their rotation and
		// scale; if the parent is never reached, the partial sum is returned after logging.
		while (lTransform != lParentTransform)
		{
			lTransform = lTransform.parent;
			if (lTransform == null)
			{
				Debug.LogError("can't find pParentTransform:" + pParentTransform + " from pChildTransform:" + pChildTransform);
				return lLocalPosition;
			}
			if (lTransform == lParentTransform)
			{
				break;
			}
			lLocalPosition += lTransform.localPosition;
		}
		return lLocalPosition;
	}
}
