/*
 * Fills in the references a StagePlayer needs by searching the object's child hierarchy. Because
 * of ExecuteInEditMode, Awake runs this in edit mode as well as in play mode. The animator and the
 * named effect roots are assigned only while they are still empty, so references set by hand are
 * kept. Renderers are gathered from every descendant and written back only when their count
 * differs from the current array. Every search walks the children depth-first and never looks at
 * the root object itself.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class StagePlayerSetup : MonoBehaviour
{
	public StagePlayer vPlayer;
	public string vCenterFxNodeName = "PosCenter";
	public string vCenterStackFxNodeName = "PosCenterStack";
	public string vHeadFxNodeName = "PosHead";
	public string vFootsFxNodeName = "PosFoot";
	public string vTrailFxNodeName = "TrailRoot";
	public string vChestFxNodeName = "Bip001 Spine1";
	
	void Awake()
	{
		Setup();
	}
	
	public void Setup()
	{
		vPlayer = GetComponent<StagePlayer>();
		if (vPlayer == null) Debug.LogError("can't find vPlayer - " + this);
		
		Transform lTransform = transform;
		
		if (vPlayer.vAnimator == null)
		{
			vPlayer.vAnimator = _FindChildComponent<Animator>(lTransform);
		}
		
		List<Renderer> lAddList = new List<Renderer>();
		_AddChildComponentList(lTransform, lAddList);
		// An array of the same length is left as it is, even if it holds different renderers.
		if (vPlayer.vCharacterRenderers.Length != lAddList.Count)
		{
			vPlayer.vCharacterRenderers = new Renderer[lAddList.Count];
			for (int iList = 0; iList < lAddList.Count; iList++)
			{
				vPlayer.vCharacterRenderers[iList] = lAddList[iList];
			}
		}
		
		if (vPlayer.vCenterFxRoot == null)
		{
			// Each configured name is lowered here, and the search lowers each child's name, so
			// the match ignores case: "PosCenter" finds a node named "poscenter".
			vPlayer.vCenterFxRoot = _FindChildComponent<Transform>(lTransform, vCenterFxNodeName.ToLower());
		}
		if (vPlayer.vCenterStackFxRoot == null)
		{
			vPlayer.vCenterStackFxRoot = _FindChildComponent<Transform>(lTransform, vCenterStackFxNodeName.ToLower());
		}
		if (vPlayer.vHeadFxRoot == null)
		{
			vPlayer.vHeadFxRoot = _FindChildComponent<Transform>(lTransform, vHeadFxNodeName.ToLower());
		}
		if (vPlayer.vFootsFxRoot == null)
		{
			vPlayer.vFootsFxRoot = _FindChildComponent<Transform>(lTransform, vFootsFxNodeName.ToLower());
		}
		if (vPlayer.vTrailFxRoot == null)
		{
			vPlayer.vTrailFxRoot = _FindChildComponent<Transform>(lTransform, vTrailFxNodeName.ToLower());
		}
		if (vPlayer.vChestFxRoot == null)
		{
			vPlayer.vChestFxRoot = _FindChildComponent<Transform>(lTransform, vChestFxNodeName.ToLower());
		}
	}

	/// <summary>
	/// Returns the first match in pre-order, checking a child before its own descendants and those
	/// before the next sibling. Returns null when nothing matches.
	/// </summary>
	T_Component _FindChildComponent<T_Component>(Transform pRoot) where T_Component : Component
	{
		foreach (Transform lChild in pRoot)
		{
			T_Component lCompoent = lChild.GetComponent<T_Component>();
			if (lCompoent != null) return lCompoent;
			
			lCompoent = _FindChildComponent<T_Component>(lChild);
			if (lCompoent != null) return lCompoent;
		}
		
		return null;
	}
	
	/// <summary>
	/// Every object has a Transform, so with T_Component as Transform this returns the first
	/// descendant, in pre-order, whose lowered name equals pLowerName.
	/// </summary>
	T_Component _FindChildComponent<T_Component>(Transform pRoot, string pLowerName) where T_Component : Component
	{
		foreach (Transform lChild in pRoot)
		{
			T_Component lCompoent = lChild.GetComponent<T_Component>();
			if (lCompoent != null && string.Compare(lCompoent.gameObject.name.ToLower(), pLowerName) == 0) return lCompoent;
			
			lCompoent = _FindChildComponent<T_Component>(lChild, pLowerName);
			if (lCompoent != null && string.Compare(lCompoent.gameObject.name.ToLower(), pLowerName) == 0) return lCompoent;
		}
		
		return null;
	}
	
	/// <summary>
	/// Appends matches in pre-order. Inactive children are included, because enumerating a
	/// Transform lists all of its children.
	/// </summary>
	void _AddChildComponentList<T_Component>(Transform pRoot, List<T_Component> pAddList) where T_Component : Component
	{
		foreach (Transform lChild in pRoot)
		{
			T_Component lCompoent = lChild.GetComponent<T_Component>();
			if (lCompoent != null)
			{
				pAddList.Add(lCompoent);
			}
			
			_AddChildComponentList(lChild, pAddList);
		}
	}
}
