/*
 * Shows one player's ranking entry on the stage map and drives its open/close animation.
 * UpdateInfo fills the texts and grade icon from a GameRankingData. SetState then places or
 * animates the panel. Show places it at the bottom platform when one is assigned, or otherwise at
 * a height derived from the best record. Open and Close set the animator bool directly, or defer
 * it through a coroutine while the animator is not yet initialized.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StageMapRankingPanel : MonoBehaviour
{
	public enum PanelState
	{
		Show,
		Open,
		Close,
		Hide
	}

	public StageMapRankingPanelManager	vManager;			// 랭킹 패널 매니저
	public StageMapPlatform				vBottomPlatform;	// 하단 발판

	public Animator	vAnimator;				// 애니메이터
	public string	vAnimatorActionParam	= "Action";
	public float	vCloseDelay				= 1f;

	public Text	vRankingText;				// 랭킹 텍스트
	public Text	vPlayerNameText;			// 플레이어 닉네임 텍스트
	public Text	vBestHeightText;			// 최고 높이 텍스트
	public Image	vGradeIconImage;		// 계급 이미지

	public Transform		aTransform		{ get; private set; }	// Transform 컴포넌트
	public GameRankingData	aGameRankingData{ get; private set; }	// 랭킹 정보
	public PanelState		aPanelState		{ get; private set; }	// 패널 상태
	/// <summary>
	/// Set on Show, either from the bottom platform's height or from the best record.
	/// </summary>
	public int				aJumpHeightY	{ get; private set; }

	void Awake()
	{
		if (vAnimator == null) {
			Debug.LogError("vAnimator is empty - " + this);
		}

		if (string.IsNullOrEmpty(vAnimatorActionParam)) {
			Debug.LogError("vAnimatorActionParam is empty - " + this);
		}

		if (vRankingText == null) {
			Debug.LogError("vRankingText is empty - " + this);
		}

		if (vPlayerNameText == null) {
			Debug.LogError("vPlayerNameText is empty - " + this);
		}

		if (vBestHeightText == null) {
			Debug.LogError("vBestHeightText is empty - " + this);
		}

		if (vGradeIconImage == null) {
			Debug.LogError("vGradeIconImage is empty - " + this);
		}

		ValidateTransform();
	}

	// Transform 검사
	public void ValidateTransform()
	{
		// 없으면 만듬
		if (aTransform == null) {
			aTransform	= transform;
		}
	}

	// 정보 업데이트
	public void UpdateInfo(GameRankingData pGameRankingData)
	{
		aGameRankingData					= pGameRankingData;

		vRankingText.text					= GameConfig.get.GetRankingText(aGameRankingData.aRanking);
		vPlayerNameText.text				= aGameRankingData.aUserName;
		vBestHeightText.text				= aGameRankingData.aRecord.aBestHeight + "m";
		vGradeIconImage.sprite				= AssetManager.get.Load<Sprite>(GameConfig.get.GetGradeIconAssetKey(aGameRankingData.aGrade));
	}

	// 상태 설정
	public void SetState(PanelState pPanelState)
	{
		aPanelState							= pPanelState;

		switch (pPanelState) {
			case PanelState.Show:
			{
				gameObject.SetActive(true);

				if (vBottomPlatform != null) {
					aJumpHeightY		= vBottomPlatform.aJumpMapPlatform.aHeightY;

					Vector3	tPlatformPosition	= vBottomPlatform.aTransform.position;
					// Keeps the platform's x and y but replaces z with the manager's panel depth.
					tPlatformPosition.z			= vManager.vPanelZ;

					aTransform.position			= tPlatformPosition;
				}
				else {
					// This branch reads aGameRankingData, so UpdateInfo must have run before Show
					// when no bottom platform is set.
					aJumpHeightY		= GameConfig.get.GetJumpHeight(aGameRankingData.aRecord.aBestHeight);

					// Center x and height are scaled by 0.001 into world units, e.g. aJumpHeightY
					// 5000 puts the panel at y 5.
					aTransform.position	= new Vector3(GameConfig.get.aCenterX * 0.001f, aJumpHeightY * 0.001f, vManager.vPanelZ);
				}
				break;
			}
			case PanelState.Open:
			{
				// When the animator is not initialized, the bool is set from a coroutine, which
				// needs an active object; if inactive, only the state is recorded and no animation
				// request is made.
				if (vAnimator.isInitialized == true) {
					vAnimator.SetBool(vAnimatorActionParam, true);
				}
				else {
					if (gameObject.activeInHierarchy) {
						StartCoroutine(_Open(true, 0f));
					}
				}
				break;
			}
			case PanelState.Close:
			{
				if (vAnimator.isInitialized == true) {
					vAnimator.SetBool(vAnimatorActionParam, false);
				}
				else {
					if (gameObject.activeInHierarchy) {
						// Only this deferred path waits vCloseDelay seconds (1 by default); an
						// initialized animator closes immediately.
						StartCoroutine(_Open(false, vCloseDelay));
					}
				}
				break;
			}
			case PanelState.Hide:
			{
				gameObject.SetActive(false);
				break;
			}
		}
	}

	// 열기 or 닫기
	IEnumerator _Open(bool pIsOpen, float pDelay)
	{
		// With no delay it still waits one frame, giving the animator a frame to initialize before
		// the bool is set.
		if (pDelay > 0) {
			yield return new WaitForSeconds(pDelay);
		}
		else {
			yield return null;
		}

		vAnimator.SetBool(vAnimatorActionParam, pIsOpen);
	}
}
