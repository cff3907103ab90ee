using UnityEngine;
using UnityEngine.UI;

public class LobbyRankRewardPanel : MonoBehaviour {

    public Image gradeIconImage;
    public Text goldText;
    public Text heightText;
    public LocalizingText[] localizingTexts;

    public void UpdateHeightText(int height)
    {
        heightText.text = height.ToString() + "m";
    }

    public void UpdateLocalizingTexts()
    {
        for (int i = 0; i < localizingTexts.Length; i++)
            localizingTexts[i].UpdateText();
    }
}
