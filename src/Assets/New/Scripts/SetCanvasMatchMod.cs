/*
 * On Start, reduces the screen size to a width:height pair and sets the CanvasScaler to match
 * height when height/width is at most 1.7, and width otherwise. For example, 1920x1080 gives (16,
 * 9) and a ratio of 0.56, which matches height, while 1080x1920 gives (9, 16) and 1.78, which
 * matches width.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SetCanvasMatchMod : MonoBehaviour
{
    private CanvasScaler scaler;

    void Awake()
    {
        scaler = GetComponent<CanvasScaler>();
    }

    void Start()
    {
        Vector2 ratio = GetAspectRatio(Screen.width, Screen.height);
        SetTransPos(ratio);
    }

    public void SetTransPos(Vector2 ratio)
    {
        float aspect = Mathf.Abs(ratio.y / ratio.x);
        if (aspect <= 1.7)
            scaler.matchWidthOrHeight = 1f;
        else
            scaler.matchWidthOrHeight = 0f;
    }

    public Vector2 GetAspectRatio(int x, int y)
    {
        Vector2 ratio = new Vector2(0f, 0f);
        // Tries multipliers 1, 2, 3 and so on until aspect × multiplier, rounded to two decimals,
        // equals its nearest integer: 1920/1080 ≈ 1.7778 fails up to 8 (8 gives 14.22) and
        // succeeds at 9 with 16.00.
        float aspect = (float)x / (float)y;
        int multiplier = 0;
        while (true)
        {
            multiplier++;
            if (Math.Round(aspect * multiplier, 2) == Mathf.RoundToInt(aspect * multiplier))
                break;
        }

        ratio = new Vector2((float)Math.Round(aspect * multiplier, 2), multiplier);
        // When the multiplier exceeds 16, both parts are halved in place and 0.5 is taken off the
        // second.
        if (ratio.y > 16f)
        {
            Mathf.Floor(ratio.x *= 0.5f);
            Mathf.Floor(ratio.y *= 0.5f);
            ratio.y -= 0.5f;
            Debug.Log("Floor");
        }
        return ratio;
    }
}
