/*
 * Loads assets from Unity Resources folders and clones prefabs or existing components, logging an
 * error and returning null at the first step that fails. Load fetches an asset by type, and
 * LoadString builds on it to return a TextAsset's text. InstantiateObject clones whatever is
 * stored at a path and casts the clone. InstantiateComponentObject requires the clone to be a
 * GameObject and then looks up the requested component on it. Overloads that take a component
 * clone that component's GameObject instead of loading by path, and overloads that take a position
 * and rotation place the clone there.
 */
using UnityEngine;
using System;

public class ResourceUtil {
	public ResourceUtil() {

    }

    /// <summary>
    /// A missing asset is logged inside Load, so an empty result means either a logged failure or a
    /// TextAsset whose text is empty.
    /// </summary>
    public static string LoadString(string pStringPath) {
        TextAsset lTextAsset = Load<TextAsset>(pStringPath);
        if (lTextAsset != null) {
            return lTextAsset.text;
        }

        return string.Empty;
    }

    /// <summary>
    /// The path is relative to a Resources folder and is given without a file extension.
    /// </summary>
    public static T_Object Load<T_Object>(string pResourcePath) where T_Object : UnityEngine.Object {
        UnityEngine.Object lObject = Resources.Load(pResourcePath, typeof(T_Object));

        if (lObject == null) {
            Debug.LogError("can't load resource \"" + pResourcePath + "\"");

            return null;
        }

        // Unlike a direct cast, as yields null instead of throwing, and the check below turns that
        // null into a logged error.
        T_Object lResult = lObject as T_Object;

        if (lResult == null) {
            Debug.LogError(string.Format("can't load resource \"{0}\" as {1}", pResourcePath, typeof(T_Object).Name));

            return null;
        }

        return lResult;
    }

    /// <summary>
    /// Loads without a type filter and casts the clone, so asking for GameObject from a prefab
    /// succeeds, while asking for a Component type returns null because the clone is a GameObject.
    /// </summary>
    public static T_Object InstantiateObject<T_Object>(string pPrefabPath) where T_Object : UnityEngine.Object {
        UnityEngine.Object lPrefab = Resources.Load(pPrefabPath);

        if (lPrefab == null) {
            Debug.LogError("can't load resource \"" + pPrefabPath + "\"");

            return null;
        }

        T_Object lResult = UnityEngine.Object.Instantiate(lPrefab) as T_Object;

        if (lResult == null) {
            Debug.LogError(string.Format("can't instantiate resource \"{0}\" as {1}", pPrefabPath, typeof(T_Object).Name));

            return null;
        }

        return lResult;
    }

    /// <summary>
    /// Follows the same steps as the overload above, but places the clone at the given world
    /// position and rotation.
    /// </summary>
    public static T_Object InstantiateObject<T_Object>(string pPrefabPath, Vector3 position, Quaternion rotation) where T_Object : UnityEngine.Object {
        UnityEngine.Object lPrefab = Resources.Load(pPrefabPath);

        if (lPrefab == null) {
            Debug.LogError("can't load resource \"" + pPrefabPath + "\"");

            return null;
        }

        T_Object lResult = UnityEngine.Object.Instantiate(lPrefab, position, rotation) as T_Object;

        if (lResult == null) {
            Debug.LogError(string.Format("can't instantiate resource \"{0}\" as {1}", pPrefabPath, typeof(T_Object).Name));

            return null;
        }

        return lResult;
    }

    /// <summary>
    /// GetComponent searches only the clone's root object, not its children, for T_Component.
    /// </summary>
    public static T_Component InstantiateComponentObject<T_Component>(string pPrefabPath) where T_Component : Component {
        UnityEngine.Object lPrefab = Resources.Load(pPrefabPath);

        if (lPrefab == null) {
            Debug.LogError("can't load resource \"" + pPrefabPath + "\"");

            return null;
        }

        GameObject lResult = UnityEngine.Object.Instantiate(lPrefab) as GameObject;

        if (lResult == null) {
            Debug.LogError("can't instantiate resource object \"" + pPrefabPath + "\"");

            return null;
        }

        // If the component is missing, null is returned, but the cloned GameObject has already
        // been created and stays in the scene.
        T_Component lComponent = lResult.GetComponent<T_Component>();

        if (lComponent == null) {
            Debug.LogError(string.Format("can't find component {0} in resource object \"{1}\"", typeof(T_Component).Name, pPrefabPath));

            return null;
        }

        return lComponent;
    }

    /// <summary>
    /// Follows the same steps as the overload above, with the clone placed at the given position
    /// and rotation.
    /// </summary>
    public static T_Component InstantiateComponentObject<T_Component>(string pPrefabPath, Vector3 position, Quaternion rotation) where T_Component : Component {
        UnityEngine.Object lPrefab = Resources.Load(pPrefabPath);

        if (lPrefab == null) {
            Debug.LogError("can't load resource \"" + pPrefabPath + "\"");

            return null;
        }

        GameObject lResult = UnityEngine.Object.Instantiate(lPrefab, position, rotation) as GameObject;

        if (lResult == null) {
            Debug.LogError("can't instantiate resource object \"" + pPrefabPath + "\"");

            return null;
        }

        T_Component lComponent = lResult.GetComponent<T_Component>();

        if (lComponent == null) {
            Debug.LogError(string.Format("can't find component {0} in resource object \"{1}\"", typeof(T_Component).Name, pPrefabPath));

            return null;
        }

        return lComponent;
    }
	
	/// <summary>
	/// Duplicates a scene object or prefab reference without a path; pComponent must be non-null
	/// because its gameObject is read first.
	/// </summary>
	public static T_Component InstantiateComponentObject<T_Component>(T_Component pComponent) where T_Component : Component
	{
        GameObject lNewObject = (GameObject)GameObject.Instantiate((UnityEngine.Object)pComponent.gameObject);

        if (lNewObject == null)
        {
            Debug.LogError("can't instantiate resource object \"" + pComponent + "\"");
            
            return null;
        }
        
        // If the object carries several components of this type, the first one is returned, which
        // may not be the copy of pComponent.
        T_Component lComponent = lNewObject.GetComponent<T_Component>();
        
        if (lComponent == null)
        {
            Debug.LogError(string.Format("can't find component {0} in resource object \"{1}\"", typeof(T_Component).Name, pComponent));
            
            return null;
        }
        
        return lComponent;
    }

	/// <summary>
	/// Follows the same steps as the overload above, with the clone placed at the given position
	/// and rotation.
	/// </summary>
	public static T_Component InstantiateComponentObject<T_Component>(T_Component pComponent, Vector3 position, Quaternion rotation) where T_Component : Component
	{
        GameObject lNewObject = (GameObject)GameObject.Instantiate((UnityEngine.Object)pComponent.gameObject, position, rotation);

        if (lNewObject == null)
        {
            Debug.LogError("can't instantiate resource object \"" + pComponent + "\"");
            
            return null;
        }
        
        T_Component lComponent = lNewObject.GetComponent<T_Component>();
        
        if (lComponent == null)
        {
            Debug.LogError(string.Format("can't find component {0} in resource object \"{1}\"", typeof(T_Component).Name, pComponent));
            
            return null;
        }
        
        return lComponent;
    }
}
