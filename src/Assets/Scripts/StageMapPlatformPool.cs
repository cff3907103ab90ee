/*
 * Recycles platform objects by asset key. CreatePlatform pops an inactive instance from that key's
 * stack or, when the stack is missing or empty, instantiates a new one, runs OnNewPlatform and
 * scales it. It then activates, reparents and initializes the platform. DestroyPlatform pushes the
 * instance onto its key's stack, creating the stack on first return, then deactivates it. Awake
 * must run before either call because it creates the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageMapPlatformPool : MonoBehaviour
{
	Dictionary<AssetKey, Stack<StageMapPlatform>>	mPoolingStackDictionary;

	void Awake()
	{
		mPoolingStackDictionary	= new Dictionary<AssetKey, Stack<StageMapPlatform>>();
	}

	public StageMapPlatform CreatePlatform(StageMap pMap, JumpMapPlatform pJumpMapPlatform, Transform pParent)
	{
		StageMapPlatform		tStageMapPlatform;
		Stack<StageMapPlatform>	tStageMapPlatformStack;

		// Lookup uses the requested JumpMapPlatform's key, but DestroyPlatform files instances
		// under their own aAssetKey, so reuse relies on the two keys matching.
		if (mPoolingStackDictionary.TryGetValue(pJumpMapPlatform.aAssetKey, out tStageMapPlatformStack) && tStageMapPlatformStack.Count > 0) {
			tStageMapPlatform	= tStageMapPlatformStack.Pop();
		}
		else {
			tStageMapPlatform	= AssetManager.get.InstantiateComponentObject<StageMapPlatform>(pJumpMapPlatform.aAssetKey);
			tStageMapPlatform.OnNewPlatform();

			// Scale correction is applied only at instantiation, so a reused object keeps it
			// without compounding: correction 2 on scale 1 gives 2 once, not 4 after a second use.
			Vector3	tScale	= tStageMapPlatform.aTransform.localScale;
			tStageMapPlatform.aTransform.localScale	= new Vector3(tScale.x * GameConfig.get.aPlatformScaleCorrection.x, tScale.y * GameConfig.get.aPlatformScaleCorrection.y, tScale.z * GameConfig.get.aPlatformScaleCorrection.z);
		}

		tStageMapPlatform.gameObject.SetActive(true);
		tStageMapPlatform.aTransform.parent	= pParent;
		tStageMapPlatform.OnCreatePlatform(pMap, pJumpMapPlatform);

		return tStageMapPlatform;
	}

	public void DestroyPlatform(StageMapPlatform pStageMapPlatform)
	{
		Stack<StageMapPlatform>	tStageMapPlatformStack;

		if (mPoolingStackDictionary.TryGetValue(pStageMapPlatform.aAssetKey, out tStageMapPlatformStack) == false) {
			tStageMapPlatformStack	= new Stack<StageMapPlatform>();
			mPoolingStackDictionary.Add(pStageMapPlatform.aAssetKey, tStageMapPlatformStack);
		}

		tStageMapPlatformStack.Push(pStageMapPlatform);

		pStageMapPlatform.OnDestroyPlatform();
		pStageMapPlatform.gameObject.SetActive(false);
	}
}
