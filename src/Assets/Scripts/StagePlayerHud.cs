/*
 * Drives a player's in-stage HUD: a jump charge bar with a rotating arrow, combo and
 * skill-readiness labels, a left or right direction arrow, and a timed new-record effect. Awake
 * checks the inspector references, hides the arrows and the effect, and shows the gauge root.
 * Callers push new values through UpdateJumpCharge and UpdateComboCount, and the skill-tier
 * sprites are swapped only when the tier index changes. The shown state of the gauge and the
 * direction arrow is cached, so repeated calls do nothing. Hiding the arrow is delayed by a
 * coroutine, and a later ShowDirectionArrow cancels it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StagePlayerHud : MonoBehaviour {
	public enum ArrowDirection {
		None,
		Left,
		Right
	}

	/// <summary>
	/// Seconds HideDirectionArrow waits before turning both arrows off; a ShowDirectionArrow within
	/// this window keeps them visible.
	/// </summary>
	private const float cDirectionArrowHideDelay = 0.5F;

	public Transform aTransform { get; private set; }
	public bool aIsShowGauge { get; private set; }
	public bool aIsShowDirectionArrow { get; private set; }

	public GameObject vGaugeRoot;
	public UISlider vChargeGauge;
	/// <summary>
	/// A charge of 0% maps to vChargeGaugeMin and 100% maps to vChargeGaugeMax on the slider.
	/// </summary>
	public float vChargeGaugeMin = 0.4F;
	public float vChargeGaugeMax = 0.92F;

	public UILabel vComboCountLabel;
	public UILabel vComboPercentLabel;

	public UISprite vSkillGaugeBackground;
	/// <summary>
	/// Indexed by the ready-to-skill index, so Awake expects exactly three entries here and in the
	/// two sibling name arrays.
	/// </summary>
	public string[] vSkillGaugeBackgroundSpriteNames = new string[] {
		"gauge_bg_01",
		"gauge_bg_02",
		"gauge_bg_02"
	};
	public Transform vSkillGaugeArrowRoot;
	public UISprite vSkillGaugeArrow;
	public string[] vSkillGaugeArrowSpriteNames = new string[] {
		"gauge_arrow_01",
		"gauge_arrow_02",
		"gauge_arrow_02"
	};
	public float vSkillGaugeArrowRotationMin;
	public float vSkillGaugeArrowRotationMax = -180.0F;
	public UISprite[] vSkillGaugeGradationSprites;
	public string[] vSkillGaugeGradationSpriteNames = new string[] {
		"gauge_skill_01",
		"gauge_skill_02",
		"gauge_skill_02"
	};
	/// <summary>
	/// Last index applied by _UpdateReadyToSkill; Awake sets it to -1 so the first UpdateComboCount
	/// applies sprites for any valid index.
	/// </summary>
	private int mReadyToSkillIdx;

	public GameObject vLeftArrowObject;
	public GameObject vRightArrowObject;
	private bool mIsLeftDirectionArrow;

	public GameObject vNewRecordFxObject;
	public float vNewRecordFxShowDelay = 3.0F;

	void Awake() {
		if (vGaugeRoot == null) {
			Debug.LogError("vGaugeRoot is empty - " + this);
		}

		if (vChargeGauge == null) {
			Debug.LogError("vChargeGauge is empty - " + this);
		}

		if (vComboCountLabel == null) {
			Debug.LogError("vComboCountLabel is empty - " + this);
		}

		if (vComboPercentLabel == null) {
			Debug.LogError("vComboPercentLabel is empty - " + this);
		}

		if (vSkillGaugeBackground == null) {
			Debug.LogError("vSkillGaugeBackground is empty - " + this);
		}

		if (vSkillGaugeArrowRoot == null) {
			Debug.LogError("vSkillGaugeArrowRoot is empty - " + this);
		}

		if (vSkillGaugeArrow == null) {
			Debug.LogError("vSkillGaugeArrow is empty - " + this);
		}

		if (vSkillGaugeGradationSprites.Length <= 0) {
			Debug.LogError("vSkillGaugeGradationSprites is empty - " + this);
		}

		if (vSkillGaugeBackgroundSpriteNames.Length != 3) {
			Debug.LogError("vSkillGaugeBackgroundSpriteNames.Length mismatch - " + this);
		}

		if (vSkillGaugeArrowSpriteNames.Length != 3) {
			Debug.LogError("vSkillGaugeArrowSpriteNames.Length mismatch - " + this);
		}

		if (vSkillGaugeGradationSpriteNames.Length != 3) {
			Debug.LogError("vSkillGaugeGradationSpriteNames.Length mismatch - " + this);
		}

		if (vLeftArrowObject == null) {
			Debug.LogError("vLeftArrowObject is empty - " + this);
		}

		if (vRightArrowObject == null) {
			Debug.LogError("vRightArrowObject is empty - " + this);
		}

		if (vNewRecordFxObject == null) {
			Debug.LogError("vNewRecordFxObject is empty - " + this);
		}

		vNewRecordFxObject.SetActive(false);

		aTransform = transform;
		mReadyToSkillIdx = -1;

		aIsShowGauge = false;
		// The flag is forced false first so ShowGauge(true) gets past its early return and
		// activates vGaugeRoot.
		ShowGauge(true);

		aIsShowDirectionArrow = false;
		vLeftArrowObject.SetActive(false);
		vRightArrowObject.SetActive(false);
	}

	public void UpdateJumpCharge(int pChargePercent) {
		// Percent becomes a 0..1 rate; for example 50 gives 0.5, so the slider reads 0.66 with the
		// defaults and the arrow rotates to -90. Mathf.Lerp clamps the rate, so values outside
		// 0..100 pin to the ends.
		float chargeRate = (float)pChargePercent * 0.01F;

		vChargeGauge.value = Mathf.Lerp(vChargeGaugeMin, vChargeGaugeMax, chargeRate);
		vSkillGaugeArrowRoot.localRotation = Quaternion.Euler(0.0F, 0.0F, Mathf.Lerp(vSkillGaugeArrowRotationMin, vSkillGaugeArrowRotationMax, chargeRate));
	}

	public void UpdateComboCount(int pComboCount, int pReadyToSkillIdx, int pReadyToSkillPercent) {
		if (mReadyToSkillIdx != pReadyToSkillIdx) {
			_UpdateReadyToSkill(pReadyToSkillIdx);
		}

		vComboCountLabel.text = pComboCount.ToString();
		vComboPercentLabel.text = pReadyToSkillPercent.ToString() + "%";

		// Sprites whose index is below this count are lit; for example, with 10 sprites and 45%,
		// the count is 4, so indices 0 to 3 are active.
		int readyToSkillGradationCount = pReadyToSkillPercent / vSkillGaugeGradationSprites.Length;

		for (int i = 0; i < vSkillGaugeGradationSprites.Length; i++) {
			var isActive = (i < readyToSkillGradationCount);

			if (vSkillGaugeGradationSprites[i].gameObject.activeSelf != isActive) {
				NGUITools.SetActive(vSkillGaugeGradationSprites[i].gameObject, isActive);
			}
		}
	}

	public void ShowGauge(bool pIsShow) {
		if (aIsShowGauge == pIsShow) {
			return;
		}

		aIsShowGauge = pIsShow;
		vGaugeRoot.SetActive(pIsShow);
	}

	public void ShowDirectionArrow(bool pIsLeft) {
		// Does nothing when the same side is already showing. Otherwise the flag is set true,
		// which also makes any pending hide coroutine exit without hiding.
		if (aIsShowDirectionArrow && mIsLeftDirectionArrow == pIsLeft) {
			return;
		}

		aIsShowDirectionArrow = true;
		mIsLeftDirectionArrow = pIsLeft;

		vLeftArrowObject.SetActive(pIsLeft);
		vRightArrowObject.SetActive(!pIsLeft);
	}

	public void HideDirectionArrow() {
		if (!aIsShowDirectionArrow) {
			return;
		}

		// The flag clears at once, but the arrows stay up until the coroutine's delay has passed.
		aIsShowDirectionArrow = false;
		StartCoroutine(_HideDirectionArrow());
	}

	public void ShowNewRecord() {
		StartCoroutine(_ShowNewRecord());
	}

	/// <summary>
	/// The index reads the three sprite-name arrays directly, so it must be 0 to 2, or an
	/// IndexOutOfRangeException is thrown.
	/// </summary>
	private void _UpdateReadyToSkill(int pReadyToSkillIdx) {
		mReadyToSkillIdx = pReadyToSkillIdx;

		vSkillGaugeBackground.spriteName = vSkillGaugeBackgroundSpriteNames[pReadyToSkillIdx];
		vSkillGaugeArrow.spriteName = vSkillGaugeArrowSpriteNames[pReadyToSkillIdx];

		for (int i = 0; i < vSkillGaugeGradationSprites.Length; i++) {
			vSkillGaugeGradationSprites[i].spriteName = vSkillGaugeGradationSpriteNames[pReadyToSkillIdx];
		}

		if (vSkillGaugeBackground != null) {
			// MakePixelPerfect resizes the background to the new sprite's native size.
			vSkillGaugeBackground.MakePixelPerfect();
		}
	}

	private IEnumerator _ShowNewRecord() {
		vNewRecordFxObject.SetActive(true);

		// Each call starts its own coroutine, so with overlapping calls the earliest one to finish
		// turns the effect off.
		yield return new WaitForSeconds(vNewRecordFxShowDelay);

		vNewRecordFxObject.SetActive(false);
	}

	private IEnumerator _HideDirectionArrow() {
		// Waits until the HUD is active in the hierarchy before starting the delay.
		while (!gameObject.activeInHierarchy) {
			yield return null;
		}

		yield return new WaitForSeconds(cDirectionArrowHideDelay);

		// A ShowDirectionArrow during the wait set the flag back to true, so the arrows are left
		// showing.
		if (aIsShowDirectionArrow) {
			yield break;
		}

		vLeftArrowObject.SetActive(false);
		vRightArrowObject.SetActive(false);
	}
}
