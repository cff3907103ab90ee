/*
 * Recycles map block objects. CreateBlock reuses an inactive block pooled under its prefab asset
 * key or instantiates a new one, then activates, reparents and initializes it. DestroyBlock pushes
 * a block back onto its key's stack and deactivates it. A block can only be reused after it has
 * gone back through DestroyBlock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class StageMapBlockPool : MonoBehaviour
{
	/// <summary>
	/// Holds one stack of inactive blocks per prefab key. A key is added the first time a block of
	/// that prefab is returned.
	/// </summary>
	Dictionary<AssetKey, Stack<StageMapBlock>> mPoolingStackDictionary;



	void Awake()
	{
		mPoolingStackDictionary = new Dictionary<AssetKey, Stack<StageMapBlock>>();
	}


	public StageMapBlock CreateBlock(StageMap pMap, JumpMapBlock pJumpMapBlock, Transform pParent)
	{
		StageMapBlock lNewStageMapBlock;
		Stack<StageMapBlock> lBlockStack;

		// An existing but empty stack also falls through to instantiation.
		if (mPoolingStackDictionary.TryGetValue(pJumpMapBlock.aBlockSpec.aPrefabAssetKey, out lBlockStack) && 0 < lBlockStack.Count) {
			lNewStageMapBlock = lBlockStack.Pop();
		}
		else {
			lNewStageMapBlock = AssetManager.@get.InstantiateComponentObject<StageMapBlock>(pJumpMapBlock.aBlockSpec.aPrefabAssetKey);
			lNewStageMapBlock.OnNewBlock();
		}

		lNewStageMapBlock.gameObject.SetActive(true);
		lNewStageMapBlock.aTransform.parent = pParent;
		lNewStageMapBlock.OnCreateBlock(pMap, pJumpMapBlock);

		return (lNewStageMapBlock);
	}
	public void DestroyBlock(StageMapBlock pStageMapBlock)
	{
		Stack<StageMapBlock> lBlockStack;

		if (!mPoolingStackDictionary.TryGetValue(pStageMapBlock.aJumpMapBlock.aBlockSpec.aPrefabAssetKey, out lBlockStack)) {
			lBlockStack = new Stack<StageMapBlock>();
			mPoolingStackDictionary.Add(pStageMapBlock.aJumpMapBlock.aBlockSpec.aPrefabAssetKey, lBlockStack);
		}

		lBlockStack.Push(pStageMapBlock);
		pStageMapBlock.OnDestroyBlock();
		pStageMapBlock.gameObject.SetActive(false);
	}
}
