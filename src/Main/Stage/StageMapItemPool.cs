/*
 * Recycles item objects in stacks keyed by the prefab asset key that GameConfig lists for each
 * item type. CreateItem pops a pooled item or instantiates one, then activates, reparents and
 * initializes it. DestroyItem pushes the item back and deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class StageMapItemPool : MonoBehaviour
{
	Dictionary<AssetKey, Stack<StageMapItem>> mPoolingStackDictionary;



	void Awake()
	{
		mPoolingStackDictionary = new Dictionary<AssetKey, Stack<StageMapItem>>();
	}


	public StageMapItem CreateItem(StageMap pMap, JumpMapItem pJumpMapItem, Transform pParent)
	{
		StageMapItem lNewStageMapItem;
		// The item type's integer value indexes the configured prefab key list.
		AssetKey lItemPrefabAssetKey = GameConfig.@get.aItemPrefabAssetKeys[(int)pJumpMapItem.aType];
		Stack<StageMapItem> lItemStack;

		// An existing but empty stack also leads to instantiation.
		if (mPoolingStackDictionary.TryGetValue(lItemPrefabAssetKey, out lItemStack) && 0 < lItemStack.Count) {
			lNewStageMapItem = lItemStack.Pop();
		}
		else {
			lNewStageMapItem = AssetManager.@get.InstantiateComponentObject<StageMapItem>(lItemPrefabAssetKey);
			lNewStageMapItem.OnNewItem();
		}

		lNewStageMapItem.gameObject.SetActive(true);
		lNewStageMapItem.aTransform.parent = pParent;
		lNewStageMapItem.OnCreateItem(pMap, pJumpMapItem);

		return (lNewStageMapItem);
	}
	public void DestroyItem(StageMapItem pStageMapItem)
	{
		// The key must be read before OnDestroyItem, because that call clears aJumpMapItem.
		AssetKey lItemPrefabAssetKey = GameConfig.@get.aItemPrefabAssetKeys[(int)pStageMapItem.aJumpMapItem.aType];
		Stack<StageMapItem> lItemStack;

		if (!mPoolingStackDictionary.TryGetValue(lItemPrefabAssetKey, out lItemStack)) {
			lItemStack = new Stack<StageMapItem>();
			mPoolingStackDictionary.Add(lItemPrefabAssetKey, lItemStack);
		}

		lItemStack.Push(pStageMapItem);
		pStageMapItem.OnDestroyItem();
		pStageMapItem.gameObject.SetActive(false);
	}
}
