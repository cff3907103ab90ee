/*
 * Turns vertical drags into Scrollbar values. The drag callbacks record the press point and how
 * far the pointer has moved from it. While a drag is active, LateUpdate applies that offset to the
 * value captured when the drag began.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderTouchInput : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Scrollbar targetScroll;

    private float movePos;
    private float startPos;
    private float Speed;
    private Vector3 endPos;
    private float startScrollValue;
    private bool isDrag;
    private float calcPos;

    public float dragSpeed = 100f;

    void LateUpdate()
    {
        if (isDrag)
        {
            // With the default dragSpeed of 100, a pointer 192 pixels below the press point gives
            // 192 / 1920 / 100 = 0.001 added to the starting value.
            calcPos = movePos / 1920f / dragSpeed;
            targetScroll.value = startScrollValue + calcPos;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        startScrollValue = 0f;
        // Capturing the value at drag start makes each frame's result absolute instead of
        // accumulating.
        startScrollValue = targetScroll.value;
        startPos = eventData.pressPosition.y;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Measured from the original press position, not from the previous frame.
        movePos = startPos - eventData.position.y;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        StartCoroutine("Inertia");
    }
}
