using UnityEngine;
using UnityEngine.UI;

// uGUI Text 용 LocalizingLabel
[RequireComponent(typeof(Text))]
public class LocalizingText : MonoBehaviour {
    public string vLocalizingKey;

    public static Font aDefaultFont { get; private set; }                                   // 강제 사용 Font
    public static Font aRecommendedFont { get; private set; }                               // Language 별 추천 Font

    void Start() {
        if (Application.isPlaying)
            UpdateText();
    }

    public void UpdateText() {
        Text lText = GetComponent<Text>();
        if (lText == null)
            Debug.LogError("can't find Text - " + ObjectUtil.GetObjectPathName(transform));
        else if (string.IsNullOrEmpty(vLocalizingKey))
            Debug.LogError("vLocalizingKey is empty - " + ObjectUtil.GetObjectPathName(transform));
        else {
            lText.text = LocalizingTable.get.GetLocalizingText(vLocalizingKey);            // Replace Text
            UpdateLocalizingFont(lText);
        }
    }

    public static void SetLocalizingFont(Font pDefaultFont, Font pRecommendedFont) {
        aDefaultFont = pDefaultFont;
        aRecommendedFont = pRecommendedFont;
    }

    public static void UpdateLocalizingFont(Text pText) {
        Font lFont = LocalizingTable.get.aIsForceDefaultFont ? aDefaultFont : aRecommendedFont;
        if (lFont != null)
            pText.font = lFont;
    }
}
