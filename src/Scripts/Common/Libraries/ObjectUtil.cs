/*
 * Static helpers for creating, finding and inspecting scene objects.
 * CreateSingletonComponentObject keeps shared instances under one persistent root object and
 * reuses one already there before creating from a prefab path; FindChild provides that lookup. The
 * other helpers clone prefabs and return the matching component, walk hierarchies to set layers or
 * multiply scales, and build name paths for logs.
 */
using UnityEngine;
using System;

public class ObjectUtil {
	public static readonly string cSingletonRootObjectName = "_Singletons";	

	public ObjectUtil()
	{

    }

    /// <summary>
    /// With pIsChildOfSingletonRoot false there is no lookup, so each call creates a new instance.
    /// </summary>
    public static T_Component CreateSingletonComponentObject<T_Component>(string pPrefabPath, bool pIsChildOfSingletonRoot) where T_Component : Component
	{
		T_Component lComponent = null;

		GameObject lSingletonRoot = null;
		
		if (pIsChildOfSingletonRoot)
		{
			lSingletonRoot = GameObject.Find(cSingletonRootObjectName);

			if (lSingletonRoot == null)
			{			
				lSingletonRoot = new GameObject("_Singletons");
				
				// The root survives scene loads, and so do the singletons parented under it.
				GameObject.DontDestroyOnLoad(lSingletonRoot);
			}
			else
			{
				// Only direct children of the root are searched, and the first match is returned.
				lComponent = FindChild<T_Component>(lSingletonRoot.transform, false);			
			}
		}
		
		if (lComponent == null)
		{
			lComponent = ResourceUtil.InstantiateComponentObject<T_Component>(pPrefabPath);
			
			if (pIsChildOfSingletonRoot)
			{
				lComponent.transform.parent = lSingletonRoot.transform;
			}
			
			// The name matches GetSingletonName, so the object can be told apart under the root.
			lComponent.gameObject.name = GetSingletonName<T_Component>();
		}
		
		return lComponent;
	}

	public static string GetSingletonName<T_Component>() where T_Component : Component
	{
		// Type.ToString gives the full type name, including any namespace.
		return typeof(T_Component).ToString();
	}
	
	public static T_Component InstantiateComponentObject<T_Component>(T_Component pPrefab) where T_Component : Component
	{
		GameObject lNewObject = (GameObject)GameObject.Instantiate((UnityEngine.Object)pPrefab.gameObject);
		T_Component lCloneComponent = lNewObject.GetComponent<T_Component>();
		
		return lCloneComponent;
	}
	
	public static T_Component InstantiateComponentObject<T_Component>(T_Component pPrefab, Vector3 pPosition, Quaternion pRotation) where T_Component : Component
	{
		GameObject lNewObject = (GameObject)GameObject.Instantiate((UnityEngine.Object)pPrefab.gameObject, pPosition, pRotation);
		T_Component lCloneComponent = lNewObject.GetComponent<T_Component>();
		
		return lCloneComponent;
	}

	/// <summary>
	/// If the scene object exists but lacks the component, an error is logged and a fresh prefab
	/// instance is still returned.
	/// </summary>
	public static T_Component FindOrInstantiateComponentObject<T_Component>(string pGameObjectPath, T_Component pPrefab) where T_Component : Component {
		T_Component lComponent = null;

		GameObject lGameObject = GameObject.Find(pGameObjectPath);

		if (lGameObject != null) {
			lComponent = lGameObject.GetComponent<T_Component>();

			if(lComponent == null) {
				Debug.LogError(string.Format("can't find component {0} in the scene object \"{1}\"", typeof(T_Component).Name, pGameObjectPath));
			}
		}

		if (lComponent == null) {
			lGameObject = GameObject.Instantiate((UnityEngine.Object)pPrefab.gameObject) as GameObject;
			
			lComponent = lGameObject.GetComponent<T_Component>();
		}

		return lComponent;
	}

	/// <summary>
	/// Depth-first: a child is checked before its own children, and pTransform itself is never
	/// checked; returns null when nothing matches.
	/// </summary>
	public static T_Component FindChild<T_Component>(Transform pTransform, bool pIsRecursive) where T_Component : Component
	{
		foreach(Transform lChildTransform in pTransform)
		{
			T_Component lComponent = lChildTransform.gameObject.GetComponent<T_Component>();
			if (lComponent != null)
			{
				return lComponent;
			}
			
			if (pIsRecursive)
			{
				lComponent = FindChild<T_Component>(lChildTransform, pIsRecursive);
				if (lComponent != null)
				{
					return lComponent;
				}
			}
		}
		
		return null;
	}
	
	public static void ChangeLayersRecursively(Transform pTransform, int pLayer)
	{
		pTransform.gameObject.layer = pLayer;
		
		foreach(Transform lChildTransform in pTransform)
		{
			ChangeLayersRecursively(lChildTransform, pLayer);
		}
	}

	/// <summary>
	/// Multiplies the local scales component-wise up to the root, ignoring any rotation between
	/// levels; e.g. (2,1,1) under a parent of (3,3,3) gives (6,3,3).
	/// </summary>
	public static Vector3 GetGlobalScale(Transform pTransform)
	{
		Vector3 lGlobalScale = pTransform.localScale;
		
		Transform lTransform = pTransform.parent;
		while(lTransform != null)
		{
			lGlobalScale.x *= lTransform.localScale.x;
			lGlobalScale.y *= lTransform.localScale.y;
			lGlobalScale.z *= lTransform.localScale.z;

			lTransform = lTransform.parent;
		}
		
		return lGlobalScale;
	}

	/// <summary>
	/// Builds the path child-first, joined with '@', e.g. a Hand under Arm under Body gives
	/// "Hand@Arm@Body".
	/// </summary>
	public static string GetObjectPathName(Transform pTransform)
	{
		if (pTransform.parent != null)
		{
			return pTransform.gameObject.name + "@" + GetObjectPathName(pTransform.parent);
		}
		else
		{
			return pTransform.gameObject.name;
		}
	}
}
