/*
 * Forwards pointer-down events on this object to the delegate in aOnOnPointerDownDelegate; when
 * none is assigned, the event is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChkPointInput : MonoBehaviour , IPointerDownHandler
{
    public delegate void OnOnPointerDownDelegate(PointerEventData eventData);

    public OnOnPointerDownDelegate aOnOnPointerDownDelegate
    {
        get; set;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (aOnOnPointerDownDelegate != null) aOnOnPointerDownDelegate(eventData);
    }
}
