/*
 * Base view for tile platforms. OnCreatePlatform binds a pooled instance to a JumpMapPlatform by
 * installing handlers in its callback slots, resets the animation state and places the platform.
 * OnDestroyPlatform clears the slots and rewinds the animations so the instance can be reused.
 * Step and jump events drive per-tile clips, played either on one Animation or on one Animation
 * per tile. Trap events play an event clip with an optional sound, then fade back to the default
 * clip.
 */
using UnityEngine;
using System.Collections;



/// <summary>
/// 타일 플랫폼을 표현하는 객체들의 기반이 되는 클래스
/// </summary>
public abstract class StageMapPlatform : MonoBehaviour
{
	/// <summary>
	/// Cross-fade lengths in seconds, passed to Animation.CrossFade.
	/// </summary>
	const float cStepAnimationFadeLangth = 0.2f;
	const float cJumpAnimationFadeLangth = 0.1f;
	const float cTrapAnimationFadeLangth = 0.1f;

	/// <summary>
	/// SingleObject indexes clip arrays by tile on vSingleObjectAnimation. MultipleObject indexes
	/// both the Animations and the clips by tile. None plays no tile animations.
	/// </summary>
	public TileAnimationType vTileAnimationType;

	public Animation vSingleObjectAnimation;
	public AnimationClip[] vSingleObjectStepAnimationClips;
	public AnimationClip[] vSingleObjectJumpAnimationClips;

	public Animation[] vMultipleObjectAnimations;
	public AnimationClip[] vMultipleObjectStepAnimationClips;
	public AnimationClip[] vMultipleObjectJumpAnimationClips;

	public Animation vTrapAnimation;
	public AnimationClip vTrapDefaultAnimationClip;
	public AnimationClip vTrapEventAnimationClip;
	public AssetInfo vTrapEventSoundAssetInfo;

	/// <summary>
	/// Played on trap events only when non-null.
	/// </summary>
	AudioClip mTrapEventAudioClip;

	/// <summary>
	/// Cleared on creation and on every jump, so the next tile enter plays nothing.
	/// </summary>
	bool mIsSkippedEnteringStep;
	/// <summary>
	/// Stops Reaction trap events from restarting a trap animation that is already in progress.
	/// </summary>
	bool mIsPlayingTrapEventAnimation;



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
	public JumpMapPlatform aJumpMapPlatform
	{
		get;
		private set;
	}
	public AssetKey aAssetKey
	{
		get;
		private set;
	}

	/// <summary>
	/// Child transform created in OnNewPlatform at the platform's origin, with identity rotation
	/// and unit scale.
	/// </summary>
	public Transform aLinkObjectRoot
	{
		get;
		private set;
	}

	

	void Awake()
	{
		OnNewPlatform();
	}


	public virtual void OnNewPlatform()
	{
		ValidateTransform();

		GameObject lLinkSetObject = new GameObject("LinkObjectRoot");
		aLinkObjectRoot = lLinkSetObject.transform;
		aLinkObjectRoot.parent = aTransform;
		aLinkObjectRoot.localPosition = Vector3.zero;
		aLinkObjectRoot.localRotation = Quaternion.identity;
		aLinkObjectRoot.localScale = Vector3.one;
	}
	public virtual void OnCreatePlatform(StageMap pMap, JumpMapPlatform pJumpMapPlatform)
	{
		aMap = pMap;
		aJumpMapPlatform = pJumpMapPlatform;
		// Plain assignment replaces any handler already in each slot, so only the most recently
		// created view receives this JumpMapPlatform's events.
		aJumpMapPlatform.aOnObjectEnterTile = new JumpMapPlatform.OnObjectEnterTile(_OnObjectEnterTile);
		aJumpMapPlatform.aOnObjectLeaveTile = new JumpMapPlatform.OnObjectLeaveTile(_OnObjectLeaveTile);
		aJumpMapPlatform.aOnObjectJumpTile = new JumpMapPlatform.OnObjectJumpTile(_OnObjectJumpTile);
		aJumpMapPlatform.aOnObjectLandTile = new JumpMapPlatform.OnObjectLandTile(_OnObjectLandTile);
		aJumpMapPlatform.aOnTrapEvent = new JumpMapPlatform.OnTrapEvent(_OnTrapEvent);
		aJumpMapPlatform.aOnUpdatePosition = new JumpMapPlatform.OnUpdatePosition(_OnUpdatePosition);
		aAssetKey = aJumpMapPlatform.aAssetKey;

		switch (vTileAnimationType) {
		case TileAnimationType.SingleObject:
			// Mismatched clip counts are only logged, and creation continues.
			if (vSingleObjectStepAnimationClips.Length != aJumpMapPlatform.aTileCount) {
				Debug.LogError("vSingleObjectStepAnimationClips.Length mismatch - " + this);
			}
			if (vSingleObjectJumpAnimationClips.Length != aJumpMapPlatform.aTileCount) {
				Debug.LogError("vSingleObjectJumpAnimationClips.Length mismatch - " + this);
			}
			break;

		case TileAnimationType.MultipleObject:
			if (vMultipleObjectAnimations.Length != aJumpMapPlatform.aTileCount) {
				Debug.LogError("vMultipleObjectAnimations.Length mismatch - " + this);
			}
			if (vMultipleObjectStepAnimationClips.Length != aJumpMapPlatform.aTileCount) {
				Debug.LogError("vMultipleObjectStepAnimationClips.Length mismatch - " + this);
			}
			if (vMultipleObjectJumpAnimationClips.Length != aJumpMapPlatform.aTileCount) {
				Debug.LogError("vMultipleObjectJumpAnimationClips.Length mismatch - " + this);
			}

			break;
		}

		// Tile animations start disabled; the first step or jump clip enables them.
		if (vSingleObjectAnimation != null) {
			vSingleObjectAnimation.enabled = false;
		}
		for (int lIndex = 0; lIndex < vMultipleObjectAnimations.Length; lIndex++) {
			if (vMultipleObjectAnimations[lIndex] != null) {
				vMultipleObjectAnimations[lIndex].enabled = false;
			}
		}
		// vTrapAnimation must be assigned whenever a default clip is set; the default clip starts
		// playing right away.
		if (vTrapDefaultAnimationClip != null) {
			vTrapAnimation.enabled = true;
			vTrapAnimation.clip = vTrapDefaultAnimationClip;
			vTrapAnimation.Play();
		}
		if (vTrapEventSoundAssetInfo.CheckValid()) {
			mTrapEventAudioClip = SoundManager.main.LoadSound(AssetManager.@get.CreateAssetKey(vTrapEventSoundAssetInfo));
		}

		// These are reset on every reuse, because a pooled instance keeps the field values from
		// its previous platform.
		mIsSkippedEnteringStep = false;
		mIsPlayingTrapEventAnimation = false;

		_OnUpdatePosition();
	}
	public virtual void OnDestroyPlatform()
	{
		// Cleared so that events from the old JumpMapPlatform no longer reach this pooled
		// instance.
		aJumpMapPlatform.aOnObjectEnterTile = null;
		aJumpMapPlatform.aOnObjectLeaveTile = null;
		aJumpMapPlatform.aOnObjectJumpTile = null;
		aJumpMapPlatform.aOnObjectLandTile = null;
		aJumpMapPlatform.aOnTrapEvent = null;
		aJumpMapPlatform.aOnUpdatePosition = null;

		// Stop followed by Rewind returns playing clips to their first frame before reuse.
		if (vSingleObjectAnimation != null && vSingleObjectAnimation.enabled && vSingleObjectAnimation.isPlaying) {
			vSingleObjectAnimation.Stop();
			vSingleObjectAnimation.Rewind();
		}

		for (int lIndex = 0; lIndex < vMultipleObjectAnimations.Length; lIndex++) {
			if (vMultipleObjectAnimations[lIndex] != null && vMultipleObjectAnimations[lIndex].enabled && vMultipleObjectAnimations[lIndex].isPlaying) {
				vMultipleObjectAnimations[lIndex].Stop();
				vMultipleObjectAnimations[lIndex].Rewind();
			}
		}

		if (vTrapDefaultAnimationClip != null && vTrapAnimation.enabled && vTrapAnimation.isPlaying) {
			vTrapAnimation.Stop();
			vTrapAnimation.Rewind();
		}

		aMap = null;
		aJumpMapPlatform = null;
	}

	public void ValidateTransform()
	{
		if (aTransform == null) {
			aTransform = transform;
		}
	}



	IEnumerator _UpdateMovingPlatform()
	{
		// Re-checks aRoundTripTime each frame, so the loop ends once the platform stops moving.
		// Only x is refreshed; y and z keep the values _OnUpdatePosition set.
		while (aJumpMapPlatform.aRoundTripTime > 0) {
			Vector3 lUpdatePosition = aTransform.position;
			lUpdatePosition.x = aJumpMapPlatform.aCenterX * 0.001f;
			aTransform.position = lUpdatePosition;

			yield return null;
		}
	}

	void _OnObjectEnterTile(int pTileIdx)
	{
		// Later enters play that tile's step clip; the landing itself plays the jump clip through
		// _OnObjectLandTile.
		if (!mIsSkippedEnteringStep) {
			mIsSkippedEnteringStep = true;
		}
		else {
			_PlayStepAnimation(pTileIdx);
		}
	}
	void _OnObjectLeaveTile(int pTileIdx)
	{
	}
	void _OnObjectJumpTile(int pTileIdx)
	{
		mIsSkippedEnteringStep = false;

		_PlayJumpAnimation(pTileIdx);
	}
	void _OnObjectLandTile(int pTileIdx)
	{
		_PlayJumpAnimation(pTileIdx);
	}
	void _OnTrapEvent(JumpMapPlatformTrapEvent pTrapEvent)
	{
		if (vTrapAnimation != null && vTrapEventAnimationClip != null) {
			// While an event animation runs, Reaction events are ignored; any other event starts
			// another coroutine.
			if (!mIsPlayingTrapEventAnimation || pTrapEvent != JumpMapPlatformTrapEvent.Reaction) {
				StartCoroutine(_PlayTrapEventAnimation(pTrapEvent));
			}
		}
	}
	void _OnUpdatePosition()
	{
		// Centre and height are in thousandths of a unit: aCenterX 2500 and aHeightY 40000 give x
		// 2.5 and y 40.
		aTransform.position = new Vector3(aJumpMapPlatform.aCenterX * 0.001f, aJumpMapPlatform.aHeightY * 0.001f, aMap.vPlatformZ);

		if (aJumpMapPlatform.aRoundTripTime > 0) {
			StartCoroutine(_UpdateMovingPlatform());
		}
	}

	void _PlayStepAnimation(int pTileIdx)
	{
		// Rejects indexes outside 0..aTileCount-1 before the per-tile arrays are read.
		if (pTileIdx < 0 || pTileIdx >= aJumpMapPlatform.aTileCount) {
			Debug.LogError("pTileIdx=" + pTileIdx);
			return;
		}

		switch (vTileAnimationType) {
		case TileAnimationType.SingleObject:
			if (vSingleObjectAnimation != null && vSingleObjectStepAnimationClips[pTileIdx] != null) {
				vSingleObjectAnimation.enabled = true;
				vSingleObjectAnimation.CrossFade(vSingleObjectStepAnimationClips[pTileIdx].name, cStepAnimationFadeLangth);
			}
			break;

		case TileAnimationType.MultipleObject:
			if (vMultipleObjectAnimations[pTileIdx] != null && vMultipleObjectStepAnimationClips[pTileIdx] != null) {
				vMultipleObjectAnimations[pTileIdx].enabled = true;
				vMultipleObjectAnimations[pTileIdx].CrossFade(vMultipleObjectStepAnimationClips[pTileIdx].name, cStepAnimationFadeLangth);
			}
			break;
		}
	}
	void _PlayJumpAnimation(int pTileIdx)
	{
		if (pTileIdx < 0 || pTileIdx >= aJumpMapPlatform.aTileCount) {
			Debug.LogError("pTileIdx=" + pTileIdx);
			return;
		}

		switch (vTileAnimationType) {
		case TileAnimationType.SingleObject:
			if (vSingleObjectAnimation != null && vSingleObjectJumpAnimationClips[pTileIdx] != null) {
				vSingleObjectAnimation.enabled = true;
				vSingleObjectAnimation.CrossFade(vSingleObjectJumpAnimationClips[pTileIdx].name, cJumpAnimationFadeLangth);
			}
			break;

		case TileAnimationType.MultipleObject:
			if (vMultipleObjectAnimations[pTileIdx] != null && vMultipleObjectJumpAnimationClips[pTileIdx] != null) {
				vMultipleObjectAnimations[pTileIdx].enabled = true;
				vMultipleObjectAnimations[pTileIdx].CrossFade(vMultipleObjectJumpAnimationClips[pTileIdx].name, cJumpAnimationFadeLangth);
			}
			break;
		}
	}
	IEnumerator _PlayTrapEventAnimation(JumpMapPlatformTrapEvent pTrapEvent)
	{
		mIsPlayingTrapEventAnimation = true;

		if (mTrapEventAudioClip != null) {
			aMap.vPlatformAudioSource.PlayOneShot(mTrapEventAudioClip);
		}

		if (!vTrapAnimation.enabled) {
			vTrapAnimation.enabled = true;
		}

		// A stopped Animation takes the event clip as its clip and plays it; a running one
		// cross-fades into it.
		if (!vTrapAnimation.isPlaying) {
			vTrapAnimation.clip = vTrapEventAnimationClip;
			vTrapAnimation.Play();
		}
		else {
			vTrapAnimation.CrossFade(vTrapEventAnimationClip.name, cTrapAnimationFadeLangth);
		}

		// Waits frame by frame until vTrapAnimation reports that nothing is playing, then fades
		// back to the default clip if one is set.
		while (vTrapAnimation.isPlaying) {
			yield return null;
		}

		if (vTrapDefaultAnimationClip != null) {
			vTrapAnimation.CrossFade(vTrapDefaultAnimationClip.name, cTrapAnimationFadeLangth);
		}

		mIsPlayingTrapEventAnimation = false;
	}



	public enum TileAnimationType
	{
		None,
		SingleObject,
		MultipleObject,
	}
}
