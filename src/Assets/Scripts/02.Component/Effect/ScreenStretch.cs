/*
 * Sets the object's local scale from vStandardScale, adjusted by how far the screen's aspect ratio
 * differs from vStandardScreenRatio. ExecuteInEditMode lets Start also run in the editor.
 */
using UnityEngine;



[ExecuteInEditMode]
public class ScreenStretch : MonoBehaviour 
{
//--- Enums ---
    public enum Side
    {
        None,
        Horizontal,
        Vertical,
    }
    
//--- Variables ---
    private Transform mTransfrom;

    public Vector3 vStandardScale = Vector3.one;
    public Vector2 vStandardScreenRatio = new Vector2(10.0f, 16.0f);
    public Side vSide = Side.None;
    
    public bool vIsUpdateScaleInPlaying;
    
//--- Unity Methods ---
    private void Start()
    {
        mTransfrom = transform;
        UpdateScale();
    }
    
//--- Methods ---
    public void UpdateScale()
    {
        Vector3 lScaleFactor = vStandardScale;
        float lStandardScreenRatio = vStandardScreenRatio.x / vStandardScreenRatio.y;
        float lCurrentScreenRatio = ((float)Screen.width) / ((float)Screen.height);
        // Example: 10:16 is 0.625 and a 1080x1920 screen is 0.5625, so the factor is 0.9.
        // Horizontal multiplies x and y by 0.9 and Vertical divides them, giving about 1.11. None
        // keeps vStandardScale, and z is never adjusted.
        float lRatioFactor = lCurrentScreenRatio / lStandardScreenRatio;
        
        if (vSide == Side.Horizontal)
        {
            lScaleFactor.x *= lRatioFactor;
            lScaleFactor.y *= lRatioFactor;
        }
        else if (vSide == Side.Vertical)
        {
            lScaleFactor.x /= lRatioFactor;
            lScaleFactor.y /= lRatioFactor;
        }

        mTransfrom.localScale = lScaleFactor;
    }
}
