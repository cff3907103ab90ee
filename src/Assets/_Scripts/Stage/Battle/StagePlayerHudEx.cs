/*
 * Drives one player's battle HUD: two combo gauges (skill A and skill B), left and right direction
 * arrows, a new-record effect and a name-and-icon panel. Init binds a JumpPlayer. UpdateComboCount
 * turns the combo count into fill ratios, and when the ready skill changes it starts a coroutine
 * that flips the gauge root and swaps the two skill gauges. Slider coroutines ease the fill values
 * toward their targets and then light the grid lines. Coroutines for delayed hides re-check the
 * shared flags after waiting, so the latest call wins, and isSkillCasting is true for as long as a
 * gauge flip runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StagePlayerHudEx : MonoBehaviour
{
	public enum ArrowDirection
	{
		None,
		Left,
		Right,
	}
	
	public enum HudActionType
	{
		Hide
	}
	
	public enum SkillType
	{
		SkillA,
		SkillB
	}
	
	/// <summary>
	/// Ten grid cells are split by nine dividing lines, so every line array must hold exactly
	/// cGaugeLineCount entries.
	/// </summary>
	const int cGaugeGridCount = 10;
	const int cGaugeLineCount = cGaugeGridCount - 1;
		
	const float cDirectionArrowHideDelay = 0.5f;
	
	public bool vIsShowMaxGauge = true;

	public Transform vGaugeRoot;
	
	public float vGaugeModeChangeDelay = 0.4f;
	
	public Transform vComboAActivationCircle;
	public UILabel vComboACountLabel;
	public UILabel vComboACountEffLabel;
	public Animator vComboACountAnim;
	public UISlider vComboASliderA;
	public UISlider vComboASliderB;
	public UILabel vComboAPercentLabelA;
	public UILabel vComboAPercentLabelB;
	public GameObject[] vComboALineAs;
	public GameObject[] vComboALineBs;
	public Transform vComboAEdgeA;
	public Transform vComboAEdgeB;
	public Animator vComboAAnim;
	public float vActivationCircleRotationSpeed = 540.0f;
	public float vComboAEdgeMinX = -98.0f;
	public float vComboAEdgeMaxX = 108.0f;
	
	public Transform vComboBActivationCircle;
	public UILabel vComboBCountLabel;
	public UILabel vComboBCountEffLabel;
	public Animator vComboBCountAnim;
	public UISlider vComboBSliderB;
	public UILabel vComboBPercentLabelB;
	public GameObject[] vComboBLineBs;
	public Transform vComboBEdgeB;

	public Animator vComboBRoot;
	public float vComboBEdgeMinX = -98.0f;
	public float vComboBEdgeMaxX = 108.0f;

	
	public GameObject vLeftArrowObject;
	public GameObject vRightArrowObject;
	
	public GameObject vNewRecordFxObject;
	public float vNewRecordFxShowDelay = 3.0f;
		
	public Transform vActorAnchor;
	
	public bool isSkillCasting = false;

	public GameObject vSkillGaugeA;
	public GameObject vSkillGaugeB;
	public UITexture  vSkillAShade;
	public UITexture  vSkillBShade;
	public UITexture  vSkillAIcon;
	public UITexture  vSkillBIcon;
	public float	  skillTransitionDelay = 0.5f;

	public Transform vPlayerInfoRoot;
	public UITexture vPlayerIconTexture;
	public UILabel vPlayerNameLabel;
	
	public JumpPlayer aJumpPlayer { get; private set; }
	public Transform aTransform { get; private set; }
	public bool aIsShowGauge { get; private set; }
	public bool aIsShowDirectionArrow { get; private set; }
	
	/// <summary>
	/// Ready-skill index the gauge currently shows; UpdateComboCount compares it with the incoming
	/// index to detect a mode change.
	/// </summary>
	int mReadyToSkillIdx;
	bool mIsLeftDirectionArrow;
	
	void Awake()
	{
		// These replace any Animators assigned in the inspector with the ones on the count labels.
		vComboACountAnim = vComboACountLabel.GetComponent<Animator>();
		vComboBCountAnim = vComboBCountLabel.GetComponent<Animator>();

		vSkillGaugeB.SetActive (false);
		
		// The null and length checks only log errors; Awake keeps running after them.
		if (vGaugeRoot == null) Debug.LogError("vGaugeRoot is empty - " + this);
		
		if (vComboAActivationCircle == null) Debug.LogError("vComboAActivationCircle is empty - " + this);
		
		if (vComboACountLabel == null) Debug.LogError("vComboACountLabel is empty - " + this);		
		if (vComboASliderA == null) Debug.LogError("vComboASliderA is empty - " + this);
		if (vComboASliderB == null) Debug.LogError("vComboASliderB is empty - " + this);
		if (vComboAPercentLabelA == null) Debug.LogError("vComboAPercentLabelA is empty - " + this);
		if (vComboAPercentLabelB == null) Debug.LogError("vComboAPercentLabelB is empty - " + this);
		
		if (vComboALineAs.Length != cGaugeLineCount) Debug.LogError("vComboALineAs.Length mismatch - " + this);
		for (int iLine = 0; iLine < cGaugeLineCount; iLine++)
		{
			if (vComboALineAs[iLine] == null) Debug.LogError("vComboALineAs[iLine] is empty - " + this);
		}
		if (vComboALineBs.Length != cGaugeLineCount) Debug.LogError("vComboALineBs.Length mismatch - " + this);
		for (int iLine = 0; iLine < cGaugeLineCount; iLine++)
		{
			if (vComboALineBs[iLine] == null) Debug.LogError("vComboALineBs[iLine] is empty - " + this);
		}
		
		if (vComboAEdgeA == null) Debug.LogError("vComboAEdgeA is empty - " + this);
		if (vComboAEdgeB == null) Debug.LogError("vComboAEdgeB is empty - " + this);
		
		if (vComboBActivationCircle == null) Debug.LogError("vComboBActivationCircle is empty - " + this);
		
		if (vComboBCountLabel == null) Debug.LogError("vComboBCountLabel is empty - " + this);		
		if (vComboBSliderB == null) Debug.LogError("vComboBSliderB is empty - " + this);
		if (vComboBPercentLabelB == null) Debug.LogError("vComboBPercentLabelB is empty - " + this);
		
		if (vComboBLineBs.Length != cGaugeLineCount) Debug.LogError("vComboBLineBs.Length mismatch - " + this);
		for (int iLine = 0; iLine < cGaugeLineCount; iLine++)
		{
			if (vComboBLineBs[iLine] == null) Debug.LogError("vComboBLineBs[iLine] is empty - " + this);
		}
		
		if (vComboBEdgeB == null) Debug.LogError("vComboBEdgeB is empty - " + this);
		
		if (vLeftArrowObject == null) Debug.LogError("vLeftArrowObject is empty - " + this);
		if (vRightArrowObject == null) Debug.LogError("vRightArrowObject is empty - " + this);
		vLeftArrowObject.SetActive(false);
		vRightArrowObject.SetActive(false);
		
		if (vNewRecordFxObject == null) Debug.LogError("vNewRecordFxObject is empty - " + this);
		vNewRecordFxObject.SetActive(false);
		
		if (vPlayerInfoRoot == null) Debug.LogError("vPlayerInfoRoot is empty - " + this);
		if (vPlayerIconTexture == null) Debug.LogError("vPlayerIconTexture is empty - " + this);
		if (vPlayerNameLabel == null) Debug.LogError("vPlayerNameLabel is empty - " + this);
		
		aTransform = vActorAnchor;	
		mReadyToSkillIdx = 0;
		// aIsShowGauge is set true first so that ShowGauge(false) passes its early-return check
		// and really queues a hide.
		aIsShowGauge = true;
		ShowGauge(false);
		aIsShowDirectionArrow = false;
		vComboAActivationCircle.gameObject.SetActive(false);
		vComboBActivationCircle.gameObject.SetActive(false);
	}

	

	/// <summary>
	/// aComboSkillSpecs needs at least two entries. A skill icon is loaded only when its spec and
	/// icon key are both non-null.
	/// </summary>
	public void Init(JumpPlayer pJumpPlayer)
	{	
		aJumpPlayer = pJumpPlayer;

		if (pJumpPlayer.aCharacterSpec.aComboSkillSpecs [0] != null && pJumpPlayer.aCharacterSpec.aComboSkillSpecs [0].aIconAssetKey != null) 
		{
			vSkillAIcon.mainTexture = AssetManager.get.Load<Texture> (pJumpPlayer.aCharacterSpec.aComboSkillSpecs [0].aIconAssetKey);
		}
		if (pJumpPlayer.aCharacterSpec.aComboSkillSpecs [1] != null && pJumpPlayer.aCharacterSpec.aComboSkillSpecs [1].aIconAssetKey != null)
		{
			vSkillBIcon.mainTexture = AssetManager.get.Load<Texture> (pJumpPlayer.aCharacterSpec.aComboSkillSpecs [1].aIconAssetKey);
		}
		// The name and icon panel is shown only for network-updated players. Their combo gauge is
		// hidden and stays hidden, because _ShowGauge skips them.
		vPlayerInfoRoot.gameObject.SetActive(pJumpPlayer.aIsNetworkUpdating);

		if(pJumpPlayer.aIsNetworkUpdating)
		{
			vPlayerIconTexture.mainTexture = AssetManager.get.Load<Texture>(pJumpPlayer.aCharacterSpec.aIconAssetKey);
			vPlayerNameLabel.text = pJumpPlayer.aPlayerName;
		}

		if(aJumpPlayer.aIsNetworkUpdating)
		{
			vGaugeRoot.gameObject.SetActive(false);
		}
		
		gameObject.SetActive(true);
	}
	
	public void UpdateJumpCharge(int pChargePercent)
	{
	}
	
	/// <summary>
	/// Every aComboCount used here must be nonzero, or the integer modulo throws.
	/// </summary>
	public void UpdateComboCount(JumpSkillSpec[] pJumpSkillSpecs, int pReadyToSkillIdx, int pComboCount)
	{
		bool lIsShowComboAActivationCircle = false;
		bool lIsShowComboBActivationCircle = false;

		if(vIsShowMaxGauge)
		{				
			// With the max-gauge option, a SkillB-ready count that is a multiple of A's combo
			// count but not of B's is treated as SkillA-ready. Example: A=10, B=30, count 20 gives
			// 20%10=0 and 20%30=20, so A's circle shows. Count 30 gives 30%30=0, so the gauge
			// stays SkillB with B's circle.
			if(pReadyToSkillIdx == (int)JumpPlayer.ActionType.SkillB)
			{
				if((pComboCount % pJumpSkillSpecs[(int)JumpPlayer.ActionType.SkillA].aComboCount == 0) &&
					(pComboCount % pJumpSkillSpecs[(int)JumpPlayer.ActionType.SkillB].aComboCount != 0))
				{
					pReadyToSkillIdx = (int)JumpPlayer.ActionType.SkillA;
					lIsShowComboAActivationCircle = true;
					lIsShowComboBActivationCircle = false;
				}
				else
				{
					lIsShowComboAActivationCircle = false;
					lIsShowComboBActivationCircle = true;
				}
			}
		}
		else
		{	
			if(pReadyToSkillIdx == (int)JumpPlayer.ActionType.SkillB)
				lIsShowComboBActivationCircle = true;
		}
		
		// Ratios are the progress within the current cycle. Example: count 25 with A=10 and B=30
		// gives 5/10=0.5 and 25/30≈0.83, shown as 50% and 83%.
		float lComboRatioA = ((pComboCount % pJumpSkillSpecs[0].aComboCount) / (float)pJumpSkillSpecs[0].aComboCount);
		float lComboRatioB = ((pComboCount % pJumpSkillSpecs[1].aComboCount) / (float)pJumpSkillSpecs[1].aComboCount);

		// A mode change starts the flip coroutine. On entering SkillB it also eases the A sliders
		// and updates the A count once, because the branches below then update only the B gauge.
		if (mReadyToSkillIdx != pReadyToSkillIdx)
		{
			StartCoroutine(_UpdateGaugeMode(pReadyToSkillIdx, pComboCount));
			mReadyToSkillIdx = pReadyToSkillIdx;

			if(mReadyToSkillIdx == (int)JumpPlayer.ActionType.SkillB)
			{
				StartCoroutine(_GaugeSliderValueAction(StagePlayerHudEx.SkillType.SkillA, lComboRatioA, lComboRatioB));
				
				// 콤보 수치를 계산해서 플레이 중간에 완료한 카운트도 보여주자.
				// 콤보가 진입하면 Ready to Skill B 상태. 롤업 포함하여
				vComboACountLabel.text = pComboCount.ToString();
				vComboACountEffLabel.text = pComboCount.ToString();
				vComboACountAnim.SetTrigger("Count");
			}
		}
		
		// Any index other than SkillA, including SkillB, goes to the B-gauge branch.
		if (mReadyToSkillIdx == (int)JumpPlayer.ActionType.SkillA)
		{
			vComboACountLabel.text = pComboCount.ToString();
			if (vComboACountAnim.isActiveAndEnabled)
			{
				vComboACountAnim.SetTrigger("Count");
			}
			
			StartCoroutine(_GaugeSliderValueAction(StagePlayerHudEx.SkillType.SkillA, lComboRatioA, lComboRatioB));
		
			vComboAPercentLabelA.text = Mathf.RoundToInt(lComboRatioA * 100.0f).ToString() + "%";
			vComboAPercentLabelB.text = Mathf.RoundToInt(lComboRatioB * 100.0f).ToString() + "%";
		}
		else
		{
			vComboBCountLabel.text = pComboCount.ToString();
			vComboBCountEffLabel.text = pComboCount.ToString();
			if (vComboBCountAnim.isActiveAndEnabled)
			{
				vComboBCountAnim.SetTrigger("Count");
			}

			// The B gauge has a single slider, so only TargetValueB matters here.
			StartCoroutine(_GaugeSliderValueAction(StagePlayerHudEx.SkillType.SkillB, 0.0f, lComboRatioB));
			
			vComboBPercentLabelB.text = Mathf.RoundToInt(lComboRatioB * 100.0f).ToString() + "%";
		}
		
		// A circle is toggled only when its wanted state changes. A spin coroutine is started only
		// when it turns on, and it ends once the circle is inactive.
		if (vComboAActivationCircle.gameObject.activeInHierarchy != lIsShowComboAActivationCircle)
		{
			vComboAActivationCircle.gameObject.SetActive(lIsShowComboAActivationCircle);
			if (lIsShowComboAActivationCircle)
			{
				StartCoroutine(_UpdateActivationCircle(vComboAActivationCircle));
			}
		}
		if (vComboBActivationCircle.gameObject.activeInHierarchy != lIsShowComboBActivationCircle)
		{
			vComboBActivationCircle.gameObject.SetActive(lIsShowComboBActivationCircle);
			if (lIsShowComboBActivationCircle)
			{
				StartCoroutine(_UpdateActivationCircle(vComboBActivationCircle));
			}
		}
	}
	
	public void ShowGauge(bool pIsShow)
	{
		// Repeated calls with the same value do nothing; only a real change queues a show or hide.
		if (aIsShowGauge == pIsShow) return;
		
		aIsShowGauge = pIsShow;
		StartCoroutine(_ShowGauge(pIsShow));
	}
	
	public void ShowDirectionArrow(bool pIsLeft)
	{
		if (aJumpPlayer.aIsNetworkUpdating) return;
		// Repeated calls for the side already shown are ignored. Showing sets the flag again,
		// which cancels any pending hide.
		if (aIsShowDirectionArrow && mIsLeftDirectionArrow == pIsLeft) return;
		
		aIsShowDirectionArrow = true;
		mIsLeftDirectionArrow = pIsLeft;
		vLeftArrowObject.SetActive(pIsLeft);
		vRightArrowObject.SetActive(!pIsLeft);
	}
	
	/// <summary>
	/// The flag is cleared at once, but the arrows disappear only after the delayed coroutine
	/// confirms that no new show came in.
	/// </summary>
	public void HideDirectionArrow()
	{
		if (!aIsShowDirectionArrow) return;
		aIsShowDirectionArrow = false;
		
		StartCoroutine(_HideDirectionArrow());
	}

	/// <summary>
	/// Network-updated players never show the effect. It stays visible for vNewRecordFxShowDelay
	/// seconds.
	/// </summary>
	public void ShowNewRecord()
	{
		if (aJumpPlayer.aIsNetworkUpdating) return;
		
		StartCoroutine(_ShowNewRecord());
	}

	IEnumerator _UpdateGaugeMode(int pChangeToSkillIdx, int comboCount)
	{
		isSkillCasting = true;
		// When there is combo progress, the outgoing gauge plays its "Active" trigger and the flip
		// waits skillTransitionDelay. With a zero count it flips immediately.
		if (comboCount != 0) {
			if (pChangeToSkillIdx == (int)JumpPlayer.ActionType.SkillB) {
				if (vComboAAnim.isActiveAndEnabled) {
					vComboAAnim.SetTrigger ("Active");
				}
				yield return new WaitForSeconds (skillTransitionDelay);
			} else {
				if (vComboBRoot.isActiveAndEnabled) {
					vComboBRoot.SetTrigger ("Active");
				}
				yield return new WaitForSeconds (skillTransitionDelay);
			}
		}
		// The gauge flips about X: from 0 to 180 degrees to reach SkillB, and from 180 to 360
		// degrees to return to SkillA.
		float lRotationFrom = (pChangeToSkillIdx == (int)JumpPlayer.ActionType.SkillB) ? 0.0f : 180.0f;
		float lRotationTo = (pChangeToSkillIdx == (int)JumpPlayer.ActionType.SkillB) ? 180.0f : 360.0f;

		float lGaugeModeChangeTimer = 0.0f;
		

		do
		{
			lGaugeModeChangeTimer += Time.deltaTime;
			if (lGaugeModeChangeTimer > vGaugeModeChangeDelay)
			{
				// Clamping makes the last frame land exactly on the target angle and ends the
				// loop.
				lGaugeModeChangeTimer = vGaugeModeChangeDelay;
			}
			float lLerpFactor = lGaugeModeChangeTimer / vGaugeModeChangeDelay;
			vGaugeRoot.transform.localRotation = Quaternion.Euler(Mathf.Lerp(lRotationFrom, lRotationTo, lLerpFactor), 0.0f, 0.0f);
		
			// The gauges swap only after the halfway point, when the root has passed edge-on (90
			// or 270 degrees), so the swap happens on the hidden side.
			if (lLerpFactor > 0.5)
			{
				switch (pChangeToSkillIdx) 
				{
					case (int)JumpPlayer.ActionType.SkillA:
						vSkillGaugeA.SetActive(true);
						vSkillGaugeB.SetActive(false);
						break;
					case (int)JumpPlayer.ActionType.SkillB:
						vSkillGaugeA.SetActive(false);
						vSkillGaugeB.SetActive(true);
						break;
				}
			}
		
			yield return null;
		}
		while (lGaugeModeChangeTimer < vGaugeModeChangeDelay);
		isSkillCasting = false;
	}
	
	IEnumerator _UpdateActivationCircle(Transform pActivationCircleTransform)
	{
		float lRotationAngle = 0.0f;
		
		do
		{
			// Spins around Z at vActivationCircleRotationSpeed degrees per second until the
			// circle's own activeSelf turns false.
			pActivationCircleTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, lRotationAngle);
			lRotationAngle += vActivationCircleRotationSpeed * Time.deltaTime;
			
			yield return null;
		}
		while(pActivationCircleTransform.gameObject.activeSelf);
		
		yield return null;
	}
	
	void _UpdateComboGaugeGrid(GameObject[] pComboLines, Transform pComboEdge, float pComboRatio, float pEdgeMinX, float pEdgeMaxX)
	{
		int lLineIdx = ((int)(pComboRatio / (1.0f / cGaugeGridCount))) - 1;
		
		for (int iLine = 0; iLine < cGaugeLineCount; iLine++)
		{
			pComboLines[iLine].SetActive(iLine <= lLineIdx);
		}
	}
	
	IEnumerator _ShowNewRecord()
	{
		vNewRecordFxObject.SetActive(true);
		yield return new WaitForSeconds(vNewRecordFxShowDelay);
		vNewRecordFxObject.SetActive(false);
	}
	
	IEnumerator _HideDirectionArrow()
	{
		// Waits until the HUD is active in the hierarchy before starting the hide delay.
		while (!gameObject.activeInHierarchy)
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(cDirectionArrowHideDelay);
		// A ShowDirectionArrow call during the wait cancels this hide.
		if (aIsShowDirectionArrow) yield break;

		vLeftArrowObject.SetActive(false);
		vRightArrowObject.SetActive(false);
	}
	
	IEnumerator _ShowGauge(
		bool pIsShow)
	{
		float holdTimeValue = 0.0f;
		
		// Hiding is held back 0.5 seconds while a gauge flip is running. Showing is never delayed.
		if (pIsShow)
			holdTimeValue = 0.0f;
		else if (this.isSkillCasting)
			holdTimeValue = 0.5f;
		else 
			holdTimeValue = 0.0f;
		
		yield return new WaitForSeconds(holdTimeValue);
		// A later ShowGauge call with the opposite value overrides this one.
		if (aIsShowGauge != pIsShow) yield break;
		
		if (!aJumpPlayer.aIsNetworkUpdating)	{ vGaugeRoot.gameObject.SetActive(pIsShow); }		
	}

	IEnumerator _GaugeSliderValueAction(StagePlayerHudEx.SkillType type, float TargetValueA, float TargetValueB)
	{
		float transValue = 0;

		if(type == StagePlayerHudEx.SkillType.SkillA)
		{
			float vComboASliderAPre = vComboASliderA.value;
			float vComboASliderBPre = vComboASliderB.value;

			do
			{
				yield return null;
				
				// With t rising by 5 per second, the ease takes about 0.2 seconds. Mathf.Lerp
				// clamps t, so the last step lands exactly on the target.
				transValue += Time.deltaTime * 5f;

				float calcAValue = Mathf.Lerp (vComboASliderAPre, TargetValueA, transValue);
				float calcBValue = Mathf.Lerp (vComboASliderBPre, TargetValueB, transValue);

				vComboASliderA.value = calcAValue;
				vComboASliderB.value = calcBValue;
			}while(transValue < 1.0f);

			// For the A gauge the grid lines are set once, after the sliders settle.
			_UpdateComboGaugeGrid(vComboALineAs, vComboAEdgeA, TargetValueA, vComboAEdgeMinX, vComboAEdgeMaxX);
			_UpdateComboGaugeGrid(vComboALineBs, vComboAEdgeB, TargetValueB, vComboAEdgeMinX, vComboAEdgeMaxX);
		}
		else
		{
			float vComboBSliderBPre = vComboBSliderB.value;

			do
			{
				yield return null;
				
				transValue += Time.deltaTime * 5f;

				float calcBValue = Mathf.Lerp (vComboBSliderBPre, TargetValueB, transValue);

				vComboBSliderB.value = calcBValue;
				
				// For the B gauge the grid is refreshed every frame, but always from the final
				// target ratio.
				_UpdateComboGaugeGrid(vComboBLineBs, vComboBEdgeB, TargetValueB, vComboBEdgeMinX, vComboBEdgeMaxX);
			}while(transValue < 1.0f);
		}
	}
}
