/*
 * Fills the lobby's character info popup from the character spec currently selected in the lobby
 * manager's lobbyControl. Awake only logs each unassigned inspector reference. OnEnable then
 * refreshes everything each time the popup is shown, and UpdateCharacterInfo is public so the
 * lobby can also refresh it while the popup is open. A refresh writes the localized name, three
 * stat gauges with their rank badges, and the icon, label, description and combo count of the
 * first two combo skills.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyPlayerInfoPopUp : MonoBehaviour
{
	public LobbyManager vLobbyManager;

	public Text vCharacterNameText;
	public Slider vInfoJumpGaugeSlider;
	public Slider vInfoSpringGaugeSlider;
	public Slider vInfoAgilityGaugeSlider;

	public Image vSkillAIconImage;
	public Text vSkillALabelText;
	public Text vSkillADescText;
	public Text vSkillAComboCountText;

	public Image vSkillBIconImage;
	public Text vSkillBLabelText;
	public Text vSkillBDescText;
	public Text vSkillBComboCountText;
	
	public Image vJumpRankImage;
	public Image vSpringRankImage;
	public Image vAgilityRankImage;
	/// <summary>
	/// Indexed by a rank value cast to int, so it needs one sprite per rank value, placed in the
	/// rank's numeric order.
	/// </summary>
	public Sprite[] vRankSprites;
	
	void Awake()
	{
		// A missing reference is only logged here; the component stays enabled and keeps running.
		if (vLobbyManager == null) Debug.LogError("vLobbyManager is empty - " + this);
		
		if (vCharacterNameText == null) Debug.LogError("vCharacterNameText is empty - " + this);
		if (vInfoJumpGaugeSlider == null) Debug.LogError("vInfoJumpGaugeSlider is empty - " + this);
		if (vInfoSpringGaugeSlider == null) Debug.LogError("vInfoSpringGaugeSlider is empty - " + this);
		if (vInfoAgilityGaugeSlider == null) Debug.LogError("vInfoAgilityGaugeSlider is empty - " + this);

		if (vSkillAIconImage == null) Debug.LogError("vSkillAIconImage is empty - " + this);
		if (vSkillALabelText == null) Debug.LogError("vSkillALabelText is empty - " + this);
		if (vSkillADescText == null) Debug.LogError("vSkillADescText is empty - " + this);
		if (vSkillAComboCountText == null) Debug.LogError("vSkillAComboCountText is empty - " + this);
		
		if (vSkillBIconImage == null) Debug.LogError("vSkillBIconImage is empty - " + this);
		if (vSkillBLabelText == null) Debug.LogError("vSkillBLabelText is empty - " + this);
		if (vSkillBDescText == null) Debug.LogError("vSkillBDescText is empty - " + this);
		if (vSkillBComboCountText == null) Debug.LogError("vSkillBComboCountText is empty - " + this);

		if (vJumpRankImage == null) Debug.LogError("vJumpRankImage is empty - " + this);
		if (vSpringRankImage == null) Debug.LogError("vSpringRankImage is empty - " + this);
		if (vAgilityRankImage == null) Debug.LogError("vAgilityRankImage is empty - " + this);
	}

	void OnEnable()
	{
		// Refreshing on enable means the popup shows the selection that is current when it opens,
		// including changes made while it was hidden.
		UpdateCharacterInfo();
	}

	public void UpdateCharacterInfo()
	{
		JumpCharacterSpec lSelectCharacterSpec = vLobbyManager.lobbyControl.aSelectedCharacterSpec;
		// With no selection, every widget is left as it was and keeps showing whatever the last
		// refresh wrote.
		if (lSelectCharacterSpec == null) return;

		vCharacterNameText.text = LocalizingTable.get.GetLocalizingText(lSelectCharacterSpec.aLabelKey);
		LocalizingText.UpdateLocalizingFont(vCharacterNameText);
		// Gauge values are scaled by 0.01, so a spec gauge of 75 sets the slider to 0.75, which
		// fills three quarters of a slider on the default 0 to 1 range.
		vInfoJumpGaugeSlider.value = lSelectCharacterSpec.aInfoJumpGauge * 0.01f;
		vInfoSpringGaugeSlider.value = lSelectCharacterSpec.aInfoSpringGauge * 0.01f;
		vInfoAgilityGaugeSlider.value = lSelectCharacterSpec.aInfoAgilityGauge * 0.01f;

		// The cast rank value must be a valid index into vRankSprites; a rank value of 2, for
		// example, shows the third sprite.
		vJumpRankImage.sprite = vRankSprites[(int)lSelectCharacterSpec.aInfoJumpRank];
		vSpringRankImage.sprite = vRankSprites[(int)lSelectCharacterSpec.aInfoSpringRank];
		vAgilityRankImage.sprite = vRankSprites[(int)lSelectCharacterSpec.aInfoAgilityRank];

		// Slots 0 and 1 are read directly, so aComboSkillSpecs must hold at least two entries. A
		// null slot skips only that skill's widgets, which then keep their previous content.
		JumpSkillSpec lSkillA = lSelectCharacterSpec.aComboSkillSpecs[0];
		if(lSkillA != null)
		{
			vSkillAIconImage.sprite = AssetManager.get.Load<Sprite>(lSkillA.aIconAssetKey);
			vSkillALabelText.text = LocalizingTable.get.GetLocalizingText(lSkillA.aLabelKey);
			LocalizingText.UpdateLocalizingFont(vSkillALabelText);
			vSkillADescText.text = LocalizingTable.get.GetLocalizingText(lSkillA.aDescKey);
			LocalizingText.UpdateLocalizingFont(vSkillADescText);
			vSkillAComboCountText.text = lSkillA.aComboCount.ToString();
		}

		JumpSkillSpec lSkillB = lSelectCharacterSpec.aComboSkillSpecs[1];
		if(lSkillB != null)
		{
			vSkillBIconImage.sprite = AssetManager.get.Load<Sprite>(lSkillB.aIconAssetKey);
			vSkillBLabelText.text = LocalizingTable.get.GetLocalizingText(lSkillB.aLabelKey);
			LocalizingText.UpdateLocalizingFont(vSkillBLabelText);
			vSkillBDescText.text = LocalizingTable.get.GetLocalizingText(lSkillB.aDescKey);
			LocalizingText.UpdateLocalizingFont(vSkillBDescText);
			vSkillBComboCountText.text = lSkillB.aComboCount.ToString();
		}
	}
}
