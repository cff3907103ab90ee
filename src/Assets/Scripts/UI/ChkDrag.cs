/*
 * Sets the lobby manager's isDrag flag while a drag on this object is under way and clears it when
 * the drag ends; the begin handler does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class ChkDrag : MonoBehaviour , IBeginDragHandler, IEndDragHandler, IDragHandler
{
	public void OnBeginDrag (PointerEventData eventData){}
	public void OnDrag (PointerEventData eventData)	{LobbyClassBridge.lobbyManager.isDrag = true;}
	public void OnEndDrag (PointerEventData eventData){LobbyClassBridge.lobbyManager.isDrag = false;}

	void Start ()	{}
	void Update (){}
}
