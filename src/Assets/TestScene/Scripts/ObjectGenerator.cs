/*
 * Test-scene helper that places a copy of a prefab wherever the touch panel reports a click,
 * projected onto the click plane through the main camera. It shows the running count in a label.
 */
using UnityEngine;

public class ObjectGenerator : MonoBehaviour {
    public UILabel vInfoLabel;
    public TouchPanel vTouchPanel;

    public GameObject vObjectPrefab;
    public Vector3 vObjectRotation = new Vector3(0, 0, 0);

    int mObjectCount;

	void Start () {
        if (vInfoLabel == null) {
            vInfoLabel = GetComponent<UILabel>();
            if (vInfoLabel == null)
                Debug.LogError("can't find vInfoLabel - " + this);
        }

        if (vTouchPanel == null)
            Debug.LogError("vTouchPanel is empty - " + this);
        if (vObjectPrefab == null)
            Debug.LogError("vObjectPrefab is empty - " + this);

        vTouchPanel.aOnClickDelegate = _OnClick;
        // The count starts at 1, so the first spawned object shows "Object Count : 2".
        mObjectCount = 1;
    }

    void _OnClick(Plane pClickPlane, Vector2 pClickPoint, bool pIsHolded) {
        Quaternion lRotation = Quaternion.Euler(vObjectRotation);
        Vector3 lPosition;

        // A click that doesn't resolve to a position spawns nothing and leaves the count
        // unchanged.
        if (CameraUtil.GetTouchPosition(Camera.main, pClickPlane, pClickPoint, out lPosition)) {
            Instantiate(vObjectPrefab, lPosition, lRotation);
            ++mObjectCount;
            vInfoLabel.text = "Object Count : " + mObjectCount;
        }
    }
}
