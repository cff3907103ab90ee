/*
 * Drives a vertical ranking scrollbar whose button moves either by drag or by a scripted focus
 * animation, and each move writes a 0–1 value into lobbyManager.sliderValue. Initialize sizes the
 * button to the share of the rank list visible at once and scales the canvas to the frame, which
 * requires lobbyManager.actors[1].rankSlot to hold at least seven slots. SetFocusSliderPos resets
 * the button and starts FocusStart, which glides to the previous table index and calls
 * SetRanking(0). FocusEnd then glides to the current index and calls SetRanking(1).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class RankSlider : MonoBehaviour, IDragHandler
{
    #region Fields
    private LobbyManager lobbyManager;
    private RankInfo rankInfo;

    public GameObject frameTop;
    public GameObject frameBottom;
    public GameObject buttonTop;
    public GameObject buttonBottom;
    public GameObject canvas;

    /// <summary>
    /// World distance between frameTop and frameBottom, used as the full track length.
    /// </summary>
    private float sizeOfFrame;
    private float sizeOfButton;
    /// <summary>
    /// Button length as a fraction of the track, limited to 0–1 by the second clamp in Initialize.
    /// </summary>
    public float buttonRatio;
    /// <summary>
    /// Fraction of the rank list visible at once, also limited to 0–1.
    /// </summary>
    public float pannalRatio;
    private float transPos;
    private float screenToWorld;
    /// <summary>
    /// Local-space targets for the two focus glides, set by SetFocusSliderPos.
    /// </summary>
    private Vector3 startPos;
    private Vector3 endPos;
    #endregion

    #region Methods
    void Awake()
    {
        GameObject lobbySystem = GameObject.Find("LobbySystem");
        lobbyManager = lobbySystem.GetComponent<LobbyManager>();
        rankInfo = lobbySystem.GetComponent<RankInfo>();
    }

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        sizeOfFrame = Vector3.Distance(frameTop.transform.position, frameBottom.transform.position);
        sizeOfButton = Vector3.Distance(buttonTop.transform.position, buttonBottom.transform.position);
        float buttonRate = Mathf.Clamp(sizeOfButton / sizeOfFrame, 0f, sizeOfFrame);
        buttonRatio = Mathf.Clamp(buttonRate, 0f, 1f);

        // Visible length runs from slot 0 to the first child of slot 6, and total length runs to
        // the first child of the last slot; for example, visible 3 and total 12 give pannalRatio
        // 0.25.
        Transform firstSlot = lobbyManager.actors[1].rankSlot[0].transform;
        int lastIdx = lobbyManager.actors[1].rankSlot.Count - 1;
        Transform lastSlot = lobbyManager.actors[1].rankSlot[lastIdx].transform.GetChild(0).transform;
        Transform visibleSlot = lobbyManager.actors[1].rankSlot[6].transform.GetChild(0).transform;

        float totalLength = Vector3.Distance(firstSlot.position, lastSlot.position);
        float visibleLength = Vector3.Distance(firstSlot.position, visibleSlot.position);
        float pannalRate = Mathf.Clamp(visibleLength / totalLength, 0f, totalLength);
        pannalRatio = Mathf.Clamp(pannalRate, 0f, 1f);

        // With the button at 20% of the frame and pannalRatio 0.25, ratioScale is 1.25, so
        // buttonBottom moves along local z by sizeOfButton * 0.25 to stretch the button to the
        // visible share.
        float ratioScale = pannalRatio / buttonRatio;
        float frameScale = sizeOfFrame / sizeOfButton;

        Vector3 bottomPos = buttonBottom.transform.localPosition;
        buttonBottom.transform.localPosition = new Vector3(bottomPos.x, bottomPos.y, bottomPos.z - sizeOfButton * (ratioScale - 1f));
        canvas.transform.localScale = new Vector3(1f, 1f * frameScale * 10f, 1f);
        screenToWorld = sizeOfFrame / 1229f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The screen y delta is negated, converted to world units and damped by 0.4, so dragging
        // the pointer up lowers buttonTop's world y.
        transPos = eventData.delta.y * -1f * screenToWorld * 0.4f;

        // Downward steps apply only while the bottom handle is above frameBottom, and upward steps
        // only while the top is below frameTop; a zero step passes both tests and moves nothing.
        if (buttonBottom.transform.position.y > frameBottom.transform.position.y && transPos <= 0f)
        {
            buttonTop.transform.position = new Vector3(buttonTop.transform.position.x, buttonTop.transform.position.y + transPos, buttonTop.transform.position.z);
        }

        if (buttonTop.transform.position.y < frameTop.transform.position.y && transPos >= 0f)
        {
            buttonTop.transform.position = new Vector3(buttonTop.transform.position.x, buttonTop.transform.position.y + transPos, buttonTop.transform.position.z);
        }

        // After the step, overshoot is corrected: past frameBottom, the top is placed so the
        // bottom rests on frameBottom with the top–bottom gap kept, and past frameTop, the top is
        // pinned to it.
        if (buttonBottom.transform.position.y <= frameBottom.transform.position.y)
        {
            buttonTop.transform.position = new Vector3(buttonTop.transform.position.x, frameBottom.transform.position.y + (buttonTop.transform.position.y - buttonBottom.transform.position.y), buttonTop.transform.position.z);
        }

        if (buttonTop.transform.position.y >= frameTop.transform.position.y)
        {
            buttonTop.transform.position = new Vector3(buttonTop.transform.position.x, frameTop.transform.position.y, buttonTop.transform.position.z);
        }

        SetSliderValue();
    }

    public void OnDisable()
    {
        // Disabling returns the button to its local origin, so the slider reopens from there.
        buttonTop.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    public void SetFocusSliderPos()
    {
        buttonTop.transform.localPosition = new Vector3(0f, 0f, 0f);
        // Travel is split evenly by rankCount, and each table index moves the target one step
        // below frameTop's local z plus a fixed constant; e.g. range 2, rankCount 10 and index 3
        // give frameTop z − 0.6 + constant.
        float range = Vector3.Distance(buttonBottom.transform.position, frameBottom.transform.position);
        float step = range / rankInfo.rankCount;
        startPos = new Vector3(0f, 0f, frameTop.transform.localPosition.z - step * rankInfo.aPreTableIdx + 0.01895809f);
        endPos = new Vector3(0f, 0f, frameTop.transform.localPosition.z - step * rankInfo.aCurrentTableIdx + 0.01895809f);
        StartCoroutine(FocusStart());
    }

    public IEnumerator FocusStart()
    {
        // startdist begins at 1 only so the loop is entered. Each pass waits a frame, measures the
        // remaining distance, then lerps by deltaTime² × 2000, which at 60 fps covers about 0.56
        // of the gap per frame. The loop ends once the measured distance is 0.01 or less.
        float startdist = 1f;
        do
        {
            yield return null;
            startdist = Vector3.Distance(buttonTop.transform.localPosition, startPos);
            buttonTop.transform.localPosition = Vector3.Lerp(buttonTop.transform.localPosition, startPos, Time.deltaTime * (2000f * Time.deltaTime));
            SetSliderValue();
        } while (startdist > 0.01f);

        yield return new WaitForSeconds(0f);
        // SetRanking(0) runs only after the start target is reached, and FocusEnd then continues
        // as its own coroutine.
        lobbyManager.SetRanking(0);
        StartCoroutine(FocusEnd());
    }

    public IEnumerator FocusEnd()
    {
        // Pauses 0.2 seconds before gliding on to the current index, using the same loop as
        // FocusStart, and finishes with SetRanking(1).
        yield return new WaitForSeconds(0.2f);
        float startdist = 1f;
        do
        {
            yield return null;
            startdist = Vector3.Distance(buttonTop.transform.localPosition, endPos);
            buttonTop.transform.localPosition = Vector3.Lerp(buttonTop.transform.localPosition, endPos, Time.deltaTime * (2000f * Time.deltaTime));
            SetSliderValue();
        } while (startdist > 0.01f);

        lobbyManager.SetRanking(1);
    }

    private void SetSliderValue()
    {
        // The value depends only on how far the bottom handle is from frameBottom: that distance
        // is clamped to 0–1 and multiplied by 5, so 0 gives sliderValue 1, 0.1 gives 0.5, and 0.2
        // or more gives 0.
        float distance = Vector3.Distance(buttonBottom.transform.position, frameBottom.transform.position);
        float value = Mathf.Clamp(distance, 0f, 1f) * 5f;
        if (value > 1f)
            lobbyManager.sliderValue = 0f;
        else if (value < 0f)
            lobbyManager.sliderValue = 1f;
        else
            lobbyManager.sliderValue = 1f - value;
    }
    #endregion
}
