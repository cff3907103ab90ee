/*
 * Turns a horizontal swipe into a character change. The drag callbacks keep the pointer delta, and
 * when the drag ends, its horizontal sign selects ButtonCharChange.ButtonType.Right or Left.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeReceiver : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public ButtonCharChange buttonRight;
    public ButtonCharChange buttonLeft;

    private Vector3 endPos;
    private LobbyManager lobbyManager;

    void Start()
    {
        GameObject lobbySystem = GameObject.Find("LobbySystem");
        lobbyManager = lobbySystem.GetComponent<LobbyManager>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        endPos = eventData.scrollDelta;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Each drag event overwrites endPos, so the swipe is judged by the last frame's movement,
        // not the total drag.
        endPos = eventData.delta;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float deltaX = endPos.x;
        float deltaY = endPos.y;
        // Mostly vertical swipes and a zero horizontal delta do nothing; a negative x requests
        // Right and a positive x requests Left, both sent through buttonRight.
        if (Mathf.Abs(deltaX) >= Mathf.Abs(deltaY))
        {
            if (deltaX < 0f)
                buttonRight.ChangeAction(ButtonCharChange.ButtonType.Right);
            else if (deltaX > 0f)
                buttonRight.ChangeAction(ButtonCharChange.ButtonType.Left);
        }
    }
}
