// Stand-in for the Unity engine's object model (Unity is not available here): Object with Unity's null
// semantics, GameObject, Component, Behaviour, MonoBehaviour life cycle, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public partial class Object
	{
		static int sNextId;
		internal bool mDestroyed;
		internal bool mDestroyPending;
		internal int mInstanceId = ++sNextId;
		internal static int NextId() { return ++sNextId; }
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value ?? ""; } }

		static bool _IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool lNullA = _IsNull(a), lNullB = _IsNull(b);
			if (lNullA || lNullB) return lNullA && lNullB;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !_IsNull(o); }
		public override bool Equals(object o) { return o is Object lO ? this == lO : (o == null && mDestroyed); }
		public override int GetHashCode() { return mInstanceId; }
		public override string ToString() { return mDestroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		// Instantiate: a deep copy of the hierarchy, references inside it pointed at the copies (Engine.Clone).
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null, null, false); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, position, rotation, null, false); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, position, rotation, parent, true); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, null, null, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Clone(original, null, null, parent, worldPositionStays); }
		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null, null, false); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation, null, false); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!_IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!_IsNull(obj)) Engine.DestroyNow(obj); }
		[Obsolete] public static void DestroyObject(Object obj) { Destroy(obj); }
		[Obsolete] public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject lObject = target as GameObject ?? (target as Component)?.gameObject;
			if (lObject != null) lObject.transform.root.gameObject.mScene = Engine.sDontDestroyScene;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object lObject in Engine.AllLiveObjects(type)) return lObject;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> lList = new List<T>();
			foreach (Object lObject in Engine.AllLiveObjects(typeof(T))) lList.Add((T)lObject);
			return lList.ToArray();
		}
	}

	public partial class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mIsAsset;
		internal SceneData mScene;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			mScene = Engine.sBuildingAsset ? null : Engine.sActiveScene;
			mIsAsset = Engine.sBuildingAsset;
			Engine.Register(this);
			mComponents.Add(new Transform { mGameObject = this });
			if (components != null) foreach (Type lType in components) AddComponent(lType);
		}

		public Transform transform { get { return (Transform)mComponents[0]; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public SceneManagement.Scene scene { get { return new SceneManagement.Scene(transform.root.gameObject.mScene); } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform lTransform = transform; lTransform != null; lTransform = lTransform.mParent)
					if (!lTransform.gameObject.mActiveSelf) return false;
				return !mIsAsset && !transform.root.gameObject.mIsAsset;
			}
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			bool lWasActive = activeInHierarchy;
			mActiveSelf = value;
			if (lWasActive != activeInHierarchy) Engine.OnHierarchyActiveChanged(this, !lWasActive);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			if (type == typeof(RectTransform) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(type)) _MakeRect();
			if (type == typeof(RectTransform)) return transform;
			foreach (RequireComponent lRequire in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type lRequired in lRequire.mTypes) if (GetComponent(lRequired) == null) AddComponent(lRequired);
			Component lComponent = (Component)Activator.CreateInstance(type, true);
			lComponent.mGameObject = this;
			mComponents.Add(lComponent);
			Engine.OnComponentAdded(lComponent);
			return lComponent;
		}
		void _MakeRect()
		{
			Transform lOld = transform;
			if (lOld is RectTransform) return;
			RectTransform lRect = new RectTransform { mGameObject = this };
			lRect.CopyFrom(lOld);
			mComponents[0] = lRect;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component lComponent in mComponents)
				if (type.IsInstanceOfType(lComponent) && !lComponent.mDestroyed) return lComponent;
			return null;
		}
		public T[] GetComponents<T>() { return _Collect<T>(false, true, false); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { T[] lAll = _Collect<T>(true, includeInactive, false); return lAll.Length > 0 ? lAll[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return _Collect<T>(true, false, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _Collect<T>(true, includeInactive, false); }
		public T GetComponentInParent<T>() { T[] lAll = _Collect<T>(false, false, true); return lAll.Length > 0 ? lAll[0] : default(T); }
		public T[] GetComponentsInParent<T>() { return _Collect<T>(false, false, true); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return _Collect<T>(false, includeInactive, true); }

		internal T[] _Collect<T>(bool pChildren, bool pIncludeInactive, bool pParents, Type pType = null)
		{
			Type lType = pType ?? typeof(T);
			List<T> lList = new List<T>();
			void lAdd(GameObject pObject)
			{
				foreach (Component lComponent in pObject.mComponents)
					if (lType.IsInstanceOfType(lComponent) && !lComponent.mDestroyed) lList.Add((T)(object)lComponent);
			}
			if (pParents)
			{
				for (Transform lTransform = transform; lTransform != null; lTransform = lTransform.mParent)
					if (pIncludeInactive || lTransform.gameObject.activeInHierarchy || lTransform.gameObject.mIsAsset) lAdd(lTransform.gameObject);
				return lList.ToArray();
			}
			void lWalk(GameObject pObject)
			{
				if (!pIncludeInactive && !pObject.mActiveSelf) return;
				lAdd(pObject);
				if (pChildren) foreach (Transform lChild in pObject.transform.mChildren.ToArray()) lWalk(lChild.gameObject);
			}
			if (pChildren || pIncludeInactive || mActiveSelf) { lAdd(this); if (pChildren) foreach (Transform lChild in transform.mChildren.ToArray()) lWalk(lChild.gameObject); }
			return lList.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool lReceived = false;
			foreach (Component lComponent in mComponents.ToArray())
				if (lComponent is MonoBehaviour lBehaviour && !lBehaviour.mDestroyed) lReceived |= Engine.CallMessage(lBehaviour, methodName, value);
			if (!lReceived && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject lObject in Engine.AllGameObjects())
			{
				if (!lObject.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					string lPath = name.TrimStart('/');
					if (lObject.transform.mParent == null && lObject.name == lPath.Split('/')[0])
					{
						Transform lFound = lPath.Contains("/") ? lObject.transform.Find(lPath.Substring(lPath.IndexOf('/') + 1)) : lObject.transform;
						if (lFound != null && lFound.gameObject.activeInHierarchy) return lFound.gameObject;
					}
				}
				else if (lObject.name == name) return lObject;
			}
			return null;
		}
		public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
	}

	public partial class Component : Object
	{
		internal GameObject mGameObject;
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject?.transform; } }
		public override string name { get { return mGameObject != null ? mGameObject.name : base.name; } set { if (mGameObject != null) mGameObject.name = value; } }
		public bool CompareTag(string pTag) { return mGameObject.tag == pTag; }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>() { return mGameObject.GetComponentsInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return mGameObject.GetComponentsInParent<T>(includeInactive); }
		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
	}

	public partial class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (this is MonoBehaviour lBehaviour && mGameObject != null && mGameObject.activeInHierarchy && lBehaviour.mAwoken)
				{
					if (value) Engine.CallEnable(lBehaviour); else Engine.CallDisable(lBehaviour);
				}
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && mGameObject != null && mGameObject.activeInHierarchy; } }
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mStarted, mEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo lMethod = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (lMethod == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator lRoutine = (IEnumerator)lMethod.Invoke(this, value == null ? null : new[] { value });
			Coroutine lCoroutine = Engine.StartCoroutine(this, lRoutine);
			if (lCoroutine != null) lCoroutine.mMethodName = methodName;
			return lCoroutine;
		}
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.mMethodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		public static void print(object message) { Debug.Log(message); }
	}
}
