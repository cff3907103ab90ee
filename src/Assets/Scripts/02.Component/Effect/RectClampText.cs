/*
 * Keeps a UI Text within the width of a RectTransform by cutting the string and adding an ending
 * when it would overflow. Callers set text through the property or _UpdateText, and the check
 * reruns each time the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;



public class RectClampText : MonoBehaviour 
{
//--- Variables ---
    public RectTransform vRectTransform;        //is Transform !!
    public Text vText;
    public string vClampEnding = "...";
    public float vClampEndingWidth = 25.0f;      //may be set by others
    
//--- Unity Methods ---
    private void Awake()
    {
        if (vText == null)
        {
            Debug.LogError("vText is empty - " + this);
        }

        if (vRectTransform == null)
        {
            Debug.LogError("vRectTransform is empty - " + this);
        }
    }
    
    private void OnEnable()
    {
        _UpdateText(vText.text);
    }
    
//--- Methods ---
    public void _UpdateText(string pText)
    {
        vText.text = pText;
        
        float lRectWidth = vRectTransform.rect.width;
        float lTextPreferredWidth = vText.preferredWidth;

        if (lRectWidth < lTextPreferredWidth)
        {
            char[] lTextCharArray = pText.ToCharArray();
            // Estimates how many characters fit by assuming every character is equally wide. For
            // example, 40 characters, a rect width of 200, a preferred width of 400 and an ending
            // width of 25 keep 40*175/400 = 17 characters. Max stops the count from going
            // negative.
            int lTextCharCount = Mathf.Max(0, (int)((float)lTextCharArray.Length * (lRectWidth - vClampEndingWidth) / lTextPreferredWidth));
            vText.text = new string(lTextCharArray, 0, lTextCharCount);
            vText.text += vClampEnding;
        }
    }

    public string text
    {
        get
        {
            return vText.text;
        }

        set
        {
            _UpdateText(value);
        }
    }
}
