/*
 * Displays the player's highest jump as a label and drives sliders on a 0–1 scale within a window
 * centred on the room's average player height. Init binds the JumpPlayer and shows the object, so
 * UpdateHeight must come after Init because it reads that player and its room.
 */
using UnityEngine;
using System.Text;

public class StagePlayerHeightSlider : MonoBehaviour {
	private const int cSliderScaleDistance = 500;

	public JumpPlayer aJumpPlayer { get; private set; }
	public bool aIsShowHeightSlider { get; private set; }

	public UILabel vHeightLabel;
	public UISlider[] vHeightSliders;

	private StringBuilder mStringBuilder;

	void Awake() {
		if (vHeightLabel == null) {
			Debug.LogError("vHeightLabel is empty - " + this);
		}

		mStringBuilder = new StringBuilder();
	}

	public void Init(JumpPlayer pJumpPlayer) {
		aJumpPlayer = pJumpPlayer;
		// Clearing the flag first keeps ShowHeightSlider(true) from returning early, so the
		// GameObject is really activated.
		aIsShowHeightSlider = false;

		ShowHeightSlider(true);
	}

	public void UpdateHeight() {
		vHeightLabel.text = _GetHeightString(GameConfig.get.GetRecordHeight(aJumpPlayer.aMaxJumpHeight));
		_UpdateHeightSliders();
	}

	public void ShowHeightSlider(bool pIsShow) {
		if (aIsShowHeightSlider == pIsShow) {
			return;
		}

		aIsShowHeightSlider = pIsShow;
		gameObject.SetActive(pIsShow);
	}

	private void _UpdateHeightSliders() {
		// Half of GetJumpHeight(500) on each side of the average. With an average of 10 and a
		// half-width of 30, the window is 0–40 (the low end is clamped at zero), and a height of
		// 20 gives a rate of 0.5.
		float sliderScaleDistance = GameConfig.get.GetJumpHeight(cSliderScaleDistance) * 0.5F;
		float minHeight = Mathf.Max(aJumpPlayer.aRoom.aPlayerHeightAverage - sliderScaleDistance, 0.0F);
		float maxHeight = aJumpPlayer.aRoom.aPlayerHeightAverage + sliderScaleDistance;

		float currHeight = aJumpPlayer.aMaxJumpHeight;
		if (currHeight < minHeight) {
			currHeight = minHeight;
		} else if (currHeight > maxHeight) {
			currHeight = maxHeight;
		}

		float currHeightRate = (currHeight - minHeight) / (maxHeight - minHeight);

		// Null entries in the array are skipped.
		for (int i = 0; i < vHeightSliders.Length; i++) {
			if (vHeightSliders[i] != null) {
				vHeightSliders[i].value = currHeightRate;
			}
		}
	}

	private string _GetHeightString(int pHeight) {
		// Reuses one builder across updates. The sign is dropped and digits are grouped, so -1234
		// becomes "1,234m".
		mStringBuilder.Length = 0;
		mStringBuilder.Append(Mathf.Abs(pHeight).ToString("#,##0"));
		mStringBuilder.Append("m");
		return mStringBuilder.ToString();
	}
}
