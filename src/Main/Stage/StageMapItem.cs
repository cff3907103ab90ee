/*
 * Places an item from its JumpMapItem, whose coordinates are in thousandths of a unit. ComboUp
 * items show their count by choosing a particle texture frame. Items on a moving bottom platform
 * re-read their own x coordinate every frame in a coroutine.
 */
using UnityEngine;
using System.Collections;



public class StageMapItem : MonoBehaviour
{
	public StageMapPlatform vBottomPlatform;
	public tk2dTextMesh vTextMesh;
	public ParticleSystem vDigitParticleSystem;



	public Transform aTransform
	{
		get;
		private set;
	}
	public StageMap aMap
	{
		get;
		private set;
	}
	public JumpMapItem aJumpMapItem
	{
		get;
		private set;
	}



	void Awake()
	{
		OnNewItem();
	}


	public virtual void OnNewItem()
	{
		ValidateTransform();
	}
	public virtual void OnCreateItem(StageMap pMap, JumpMapItem pJumpMapItem)
	{
		aMap = pMap;
		aJumpMapItem = pJumpMapItem;

		aTransform.position = new Vector3(pJumpMapItem.aCoordX * 0.001f, pJumpMapItem.aCoordY * 0.001f, pMap.vItemZ);

		JumpMapItemType lType = pJumpMapItem.aType;
		switch (lType) {
		case JumpMapItemType.ComboUp:
			if (vDigitParticleSystem == null) {
				Debug.LogError("vDigitParticleSystem is empty - " + this);
			}

			_UpdateDigit(aJumpMapItem.aComboUpCount);
			break;
		}

		if (pJumpMapItem.aBottomPlatform.aRoundTripTime > 0) {
			StartCoroutine(_UpdateMovingPlatform());
		}
	}
	public virtual void OnDestroyItem()
	{
		aMap = null;
		aJumpMapItem = null;
	}

	/// <summary>
	/// Assigns only while aTransform is null, so running from both Awake and the pool leaves the
	/// cached transform unchanged.
	/// </summary>
	public void ValidateTransform()
	{
		if (aTransform == null) {
			aTransform = transform;
		}
	}



	void _UpdateDigit(int pDigit)
	{
		ParticleSystem.TextureSheetAnimationModule lTextureSheetAnimation = vDigitParticleSystem.textureSheetAnimation;
		float lDigitCount = lTextureSheetAnimation.numTilesX * lTextureSheetAnimation.numTilesY;

		// lDigitCount is a float, so the division keeps its fraction: on a 4x4 sheet, digit 3
		// gives 2 / 16 = 0.125.
		lTextureSheetAnimation.startFrame = (pDigit - 1) / lDigitCount;
	}

	IEnumerator _UpdateMovingPlatform()
	{
		// Runs until Unity stops it, which happens when the pool deactivates the object.
		while (true) {
			Vector3 lUpdatePosition = aTransform.position;
			lUpdatePosition.x = aJumpMapItem.aCoordX * 0.001f;
			aTransform.position = lUpdatePosition;

			yield return null;
		}
	}
}
