using UnityEngine;

public class TouchPanel : MonoBehaviour
{
	public delegate void OnClickDelegate(Plane pClickPlane, Vector2 pClickPoint, bool pIsHolded);
	public delegate void OnDragStartDelegate(Plane pDragPlane, Vector2 pDragStartPoint);
	public delegate void OnDragMoveDelegate(Plane pDragPlane, Vector2 pDragLastPoint, Vector2 pDragMovePoint, float pDragDelay, int pTouchCount);
	public delegate void OnDragEndDelegate(Plane pDragPlane, Vector2 pDragEndPoint);
	public delegate void OnZoomDelegate(Plane pZoomPlane, Vector2 pZoomCenterPoint, float pZoomDelta);

	public OnClickDelegate aOnClickDelegate { get; set; }
	public OnDragStartDelegate aOnDragStartDelegate { get; set; }
	public OnDragMoveDelegate aOnDragMoveDelegate { get; set; }
	public OnDragEndDelegate aOnDragEndDelegate { get; set; }
	public OnZoomDelegate aOnZoomDelegate { get; set; }
}
