/*
 * Routes touch panel gestures to the quarter-view camera set: drag start, move and end, and zoom
 * are passed through unchanged, and clicks are ignored. Handlers are added in OnEnable and removed
 * in OnDisable, so the panel only drives the camera while this component is enabled.
 */
using UnityEngine;

public class MapControl : MonoBehaviour
{
	public TouchPanel vTouchPanel;
	public QuaterViewCameraSet vQuaterViewCameraSet;

	void Awake()
	{
	}

	void OnEnable()
	{
		// Both references are only logged when missing; the subscriptions below still need the
		// panel to be set.
		if (vTouchPanel == null)
		{
			Debug.LogError("vTouchPanel is empty - " + this);
		}

		if (vQuaterViewCameraSet == null)
		{
			Debug.LogError("vQuaterViewCameraSet is empty - " + this);
		}

		vTouchPanel.aOnDragStartDelegate += _OnDragStart;
		vTouchPanel.aOnDragMoveDelegate += _OnDragMove;
		vTouchPanel.aOnDragEndDelegate += _OnDragEnd;
		vTouchPanel.aOnClickDelegate += _OnClick;
		vTouchPanel.aOnZoomDelegate += _OnZoom;
	}

	/// <summary>
	/// Removing the same handlers stops repeated enable and disable cycles from adding duplicate
	/// subscriptions.
	/// </summary>
	void OnDisable()
	{
		vTouchPanel.aOnDragStartDelegate -= _OnDragStart;
		vTouchPanel.aOnDragMoveDelegate -= _OnDragMove;
		vTouchPanel.aOnDragEndDelegate -= _OnDragEnd;
		vTouchPanel.aOnClickDelegate -= _OnClick;
		vTouchPanel.aOnZoomDelegate -= _OnZoom;
	}

	void _OnDragStart(Plane pDragPlane, Vector2 pDragStartPoint)
	{
		vQuaterViewCameraSet.DragStart(pDragPlane, pDragStartPoint);
	}

	/// <summary>
	/// The touch count is passed on so the camera set can tell one-finger drags from multi-finger
	/// ones.
	/// </summary>
	void _OnDragMove(Plane pDragPlane, Vector2 pDragLastPoint, Vector2 pDragMovePoint, float pDragDelay, int pTouchCount)
	{
		vQuaterViewCameraSet.DragMove(pDragPlane, pDragLastPoint, pDragMovePoint, pDragDelay, pTouchCount);
	}

	void _OnDragEnd(Plane pDragPlane, Vector2 pDragEndPoint)
	{
		vQuaterViewCameraSet.DragEnd(pDragPlane, pDragEndPoint);
	}

	void _OnClick(Plane pClickPlane, Vector2 pClickPoint, bool pIsHolded)
	{
	}

	void _OnZoom(Plane pZoomPlane, Vector2 pZoomCenterPoint, float pZoomDelta)
	{
		vQuaterViewCameraSet.Zoom(pZoomPlane, pZoomCenterPoint, pZoomDelta);
	}
}
