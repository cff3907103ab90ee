/*
 * Shows the contents of a text asset in a UI Text. It fills the text on Awake, both in play mode
 * and, through ExecuteInEditMode, in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class VersionText : MonoBehaviour
{
    public Text vText;
    public TextAsset vVersionTextAsset;
    //----------------------------------------------------------------------

    //----------------------------------------------------------------------
    void Awake()
    {
        // Falls back to a Text on the same GameObject when none is assigned.
        if (vText == null)
        {
            vText = GetComponent<Text>();

            if (vText == null)
            {
                Debug.LogError("can't find vText - " + this);
            }
        }

        if (vVersionTextAsset == null)
        {
            Debug.LogError("vVersionTextAsset is empty - " + this);
        }

        // The text is copied once, so edits to the asset appear only after the next Awake.
        vText.text = vVersionTextAsset.text;
    }
    //----------------------------------------------------------------------
    //----------------------------------------------------------------------
}
