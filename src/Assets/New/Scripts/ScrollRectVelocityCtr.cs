/*
 * Holds the ScrollRect's velocity at (0, 1000), setting it in Awake and reapplying and logging it
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectVelocityCtr : MonoBehaviour
{
    private ScrollRect rect;

    void Awake()
    {
        rect = GetComponent<ScrollRect>();
        rect.velocity = new Vector2(0f, 1000f);
    }

    void Update()
    {
        rect.velocity = new Vector2(0f, 1000f);
        Debug.Log(rect.velocity);
    }
}
