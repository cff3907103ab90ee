// Stand-in for the Unity player loop (Unity is not available here): the frame loop, MonoBehaviour messages in
// Unity's order, coroutines, Invoke, Destroy at the end of the frame, scene loading from the declarations that
// the host (player/) makes, and the fill of serialized fields that Unity's deserializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Engine
	{
		public static float sFrameSeconds = 1f / 30f;
		internal static SceneData sActiveScene = new SceneData("");
		internal static readonly SceneData sDontDestroyScene = new SceneData("DontDestroyOnLoad");
		internal static bool sBuildingAsset;
		static List<MonoBehaviour> sPendingAwake;
		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> sDelayedDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Object> sPendingDestroys = new List<Object>();
		static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> sPrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
		static string sPendingScene;
		public static List<string> sSceneOrder = new List<string>();

		class InvokeEntry { public MonoBehaviour mOwner; public string mName; public float mTime; }

		// ---- declarations made by the host ----
		public static void DeclareScene(string pName, Action pBuild) { sScenes[pName] = pBuild; if (!sSceneOrder.Contains(pName)) sSceneOrder.Add(pName); }
		public static bool IsSceneDeclared(string pName) { return sScenes.ContainsKey(pName); }
		public static void DeclarePrefab(string pPath, Func<GameObject> pBuild) { sPrefabBuilders[pPath] = pBuild; sPrefabs.Remove(pPath); }
		// The events of the clip that an animator plays in a state (Unity's AnimationEvent): (time, function, argument),
		// sent to the animator's object as the clip reaches each time; the state "" is the one it plays when it becomes active.
		public static void DeclareClipEvents(Animator pAnimator, string pState, params (float, string, object)[] pEvents) { pAnimator.DeclareClip(pState, pEvents.OrderBy(e => e.Item1).ToArray()); }
		internal static GameObject LoadPrefab(string pPath)
		{
			if (sPrefabs.TryGetValue(pPath, out GameObject lPrefab) && lPrefab != null) return lPrefab;
			if (!sPrefabBuilders.TryGetValue(pPath, out Func<GameObject> lBuild)) return null;
			bool lWasBuilding = sBuildingAsset;
			List<MonoBehaviour> lPending = sPendingAwake;
			sBuildingAsset = true; sPendingAwake = new List<MonoBehaviour>();
			try { lPrefab = lBuild(); if (lPrefab != null) { lPrefab.mIsAsset = true; FillSerializedFields(lPrefab.GetComponentsInChildren<Component>(true), lPrefab); } }
			finally { sBuildingAsset = lWasBuilding; sPendingAwake = lPending; }
			sPrefabs[pPath] = lPrefab;
			return lPrefab;
		}

		// ---- the frame ----
		public static void RunFrames(int pCount) { for (int i = 0; i < pCount && !Application.sQuitRequested; i++) RunFrame(); }
		public static void RunFrame()
		{
			Time.Advance(sFrameSeconds);
			foreach (MonoBehaviour lBehaviour in _LiveBehaviours())
				if (lBehaviour.mAwoken && !lBehaviour.mStarted && lBehaviour.isActiveAndEnabled && !lBehaviour.mDestroyed && !lBehaviour.mDestroyPending && !lBehaviour.gameObject.mDestroyPending)
				{
					lBehaviour.mStarted = true;
					CallMessage(lBehaviour, "Start", null);
				}
			_CallAll("Update");
			_RunInvokes();
			_RunCoroutines(false);
			Animator.UpdateAll();
			_CallAll("LateUpdate");
			_RunCoroutines(true);
			_RunDestroys();
			Input.EndFrame();
			if (sPendingScene != null) { string lName = sPendingScene; sPendingScene = null; LoadSceneNow(lName); }
		}
		static List<MonoBehaviour> _LiveBehaviours()
		{
			sBehaviours.RemoveAll(b => b.mDestroyed);
			return sBehaviours.ToList();
		}
		static void _CallAll(string pMessage)
		{
			foreach (MonoBehaviour lBehaviour in _LiveBehaviours())
				if (lBehaviour.mStarted && !lBehaviour.mDestroyed && lBehaviour.isActiveAndEnabled) CallMessage(lBehaviour, pMessage, null);
		}
		public static void SendToAll(string pMessage, object pValue)
		{
			foreach (MonoBehaviour lBehaviour in _LiveBehaviours())
				if (lBehaviour.mAwoken && !lBehaviour.mDestroyed && !IsAsset(lBehaviour.gameObject)) CallMessage(lBehaviour, pMessage, pValue);
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type pType, string pName, int pArgCount)
		{
			string lKey = pType.FullName + ":" + pName + ":" + pArgCount;
			if (sMethods.TryGetValue(lKey, out MethodInfo lMethod)) return lMethod;
			for (Type lType = pType; lType != null && lMethod == null; lType = lType.BaseType)
				foreach (MethodInfo lCandidate in lType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (lCandidate.Name == pName && lCandidate.GetParameters().Length == pArgCount && !lCandidate.IsGenericMethodDefinition) { lMethod = lCandidate; break; }
			sMethods[lKey] = lMethod;
			return lMethod;
		}
		internal static bool CallMessage(MonoBehaviour pBehaviour, string pName, object pValue)
		{
			MethodInfo lMethod = FindMethod(pBehaviour.GetType(), pName, 1);
			object[] lArgs = null;
			if (lMethod != null) lArgs = new[] { pValue };
			else lMethod = FindMethod(pBehaviour.GetType(), pName, 0);
			if (lMethod == null) return false;
			try
			{
				object lResult = lMethod.Invoke(pBehaviour, lArgs);
				if (lResult is IEnumerator lRoutine && !pBehaviour.mDestroyed) StartCoroutine(pBehaviour, lRoutine);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			return true;
		}
		public static void LogException(Exception e) { Debug.LogException(e); }

		// ---- life cycle ----
		internal static bool IsAsset(GameObject pObject) { return pObject.transform.root.gameObject.mIsAsset; }
		internal static void Register(GameObject pObject) { sObjects.Add(pObject); }
		internal static void OnComponentAdded(Component pComponent)
		{
			if (!(pComponent is MonoBehaviour lBehaviour)) return;
			sBehaviours.Add(lBehaviour);
			if (sPendingAwake != null) { sPendingAwake.Add(lBehaviour); return; }
			if (pComponent.gameObject.activeInHierarchy) _AwakeAndEnable(lBehaviour);
		}
		static void _AwakeAndEnable(MonoBehaviour pBehaviour)
		{
			if (pBehaviour.mDestroyed || !pBehaviour.gameObject.activeInHierarchy) return;
			if (!pBehaviour.mAwoken) { pBehaviour.mAwoken = true; CallMessage(pBehaviour, "Awake", null); }
			if (pBehaviour.mEnabled && !pBehaviour.mDestroyed && pBehaviour.gameObject.activeInHierarchy) CallEnable(pBehaviour);
		}
		internal static void CallEnable(MonoBehaviour pBehaviour)
		{
			if (pBehaviour.mEnableCalled) return;
			pBehaviour.mEnableCalled = true;
			CallMessage(pBehaviour, "OnEnable", null);
		}
		internal static void CallDisable(MonoBehaviour pBehaviour)
		{
			if (!pBehaviour.mEnableCalled) return;
			pBehaviour.mEnableCalled = false;
			CallMessage(pBehaviour, "OnDisable", null);
		}
		internal static void OnHierarchyActiveChanged(GameObject pObject, bool pActive)
		{
			if (IsAsset(pObject) || sPendingAwake != null && pActive) return;
			foreach (MonoBehaviour lBehaviour in pObject.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (lBehaviour.gameObject.activeInHierarchy != pActive) continue;
				if (pActive) _AwakeAndEnable(lBehaviour);
				else { CallDisable(lBehaviour); StopCoroutines(lBehaviour, c => true); }
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
		{
			if (pRoutine == null) return null;
			if (!pOwner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + pOwner.name + "' is inactive!");
				return null;
			}
			Coroutine lCoroutine = new Coroutine { mOwner = pOwner, mRoutine = pRoutine };
			lCoroutine.mStack.Push(pRoutine);
			sCoroutines.Add(lCoroutine);
			_Step(lCoroutine);
			return lCoroutine;
		}
		internal static void StopCoroutines(MonoBehaviour pOwner, Func<Coroutine, bool> pMatch)
		{
			foreach (Coroutine lCoroutine in sCoroutines.ToArray())
				if (lCoroutine.mOwner == (object)pOwner && pMatch(lCoroutine)) { lCoroutine.mDone = true; sCoroutines.Remove(lCoroutine); }
		}
		static void _RunCoroutines(bool pEndOfFrame)
		{
			foreach (Coroutine lCoroutine in sCoroutines.ToArray())
			{
				if (lCoroutine.mDone) continue;
				if (lCoroutine.mOwner.mDestroyed) { lCoroutine.mDone = true; continue; }
				if (lCoroutine.mStartFrame == Time.frameCount && !pEndOfFrame) continue;
				object lWait = lCoroutine.mWait;
				bool lReady;
				if (lWait is WaitForEndOfFrame) lReady = pEndOfFrame;
				else if (pEndOfFrame) lReady = false;
				else if (lWait is WaitForSeconds lSeconds) lReady = Time.time >= lCoroutine.mWaitUntil;
				else if (lWait is Coroutine lOther) lReady = lOther.mDone;
				else lReady = true;
				if (lReady) _Step(lCoroutine);
			}
			sCoroutines.RemoveAll(c => c.mDone);
		}
		static void _Step(Coroutine pCoroutine)
		{
			pCoroutine.mStartFrame = Time.frameCount;
			while (!pCoroutine.mDone)
			{
				if (pCoroutine.mStack.Count == 0) { pCoroutine.mDone = true; return; }
				IEnumerator lTop = pCoroutine.mStack.Peek();
				bool lMoved;
				try { lMoved = lTop.MoveNext(); }
				catch (Exception e) { LogException(e); pCoroutine.mDone = true; return; }
				if (pCoroutine.mDone) return;
				if (!lMoved) { pCoroutine.mStack.Pop(); continue; }
				object lCurrent = lTop.Current;
				if (lCurrent is IEnumerator lNested) { pCoroutine.mStack.Push(lNested); continue; }
				if (lCurrent is Coroutine lOther && lOther.mDone) continue;
				pCoroutine.mWait = lCurrent;
				if (lCurrent is WaitForSeconds lSeconds) pCoroutine.mWaitUntil = Time.time + lSeconds.mSeconds;
				return;
			}
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour pOwner, string pName, float pTime)
		{
			sInvokes.Add(new InvokeEntry { mOwner = pOwner, mName = pName, mTime = Time.time + pTime });
		}
		internal static void CancelInvoke(MonoBehaviour pOwner, string pName) { sInvokes.RemoveAll(e => e.mOwner == (object)pOwner && (pName == null || e.mName == pName)); }
		internal static bool IsInvoking(MonoBehaviour pOwner, string pName) { return sInvokes.Exists(e => e.mOwner == (object)pOwner && (pName == null || e.mName == pName)); }
		static void _RunInvokes()
		{
			foreach (InvokeEntry lEntry in sInvokes.ToArray())
			{
				if (lEntry.mOwner.mDestroyed) { sInvokes.Remove(lEntry); continue; }
				if (Time.time < lEntry.mTime || !sInvokes.Contains(lEntry)) continue;
				sInvokes.Remove(lEntry);
				CallMessage(lEntry.mOwner, lEntry.mName, null);
			}
		}

		// ---- Destroy ----
		internal static void ScheduleDestroy(Object pObject, float pTime)
		{
			if (pTime > 0f) sDelayedDestroys.Add(new KeyValuePair<Object, float>(pObject, Time.time + pTime));
			else if (!pObject.mDestroyPending) { pObject.mDestroyPending = true; sPendingDestroys.Add(pObject); }
		}
		static void _RunDestroys()
		{
			foreach (KeyValuePair<Object, float> lEntry in sDelayedDestroys.ToArray())
				if (Time.time >= lEntry.Value) { sDelayedDestroys.Remove(lEntry); ScheduleDestroy(lEntry.Key, 0f); }
			while (sPendingDestroys.Count > 0)
			{
				Object[] lObjects = sPendingDestroys.ToArray();
				sPendingDestroys.Clear();
				foreach (Object lObject in lObjects) DestroyNow(lObject);
			}
		}
		internal static void DestroyNow(Object pObject)
		{
			if (pObject.mDestroyed) return;
			if (pObject is Transform lTransform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			if (pObject is GameObject lObject)
			{
				MonoBehaviour[] lBehaviours = lObject.GetComponentsInChildren<MonoBehaviour>(true);
				foreach (MonoBehaviour lBehaviour in lBehaviours) CallDisable(lBehaviour);
				foreach (MonoBehaviour lBehaviour in lBehaviours) _DestroyBehaviour(lBehaviour);
				foreach (Component lComponent in lObject.GetComponentsInChildren<Component>(true)) lComponent.mDestroyed = true;
				foreach (Transform lChild in lObject.GetComponentsInChildren<Transform>(true)) lChild.gameObject.mDestroyed = true;
				if (lObject.transform.mParent != null) lObject.transform.mParent.mChildren.Remove(lObject.transform);
				lObject.mDestroyed = true;
				return;
			}
			if (pObject is Component lComponent2 && lComponent2.gameObject != null)
			{
				if (pObject is MonoBehaviour lBehaviour2) { CallDisable(lBehaviour2); _DestroyBehaviour(lBehaviour2); }
				lComponent2.gameObject.mComponents.Remove(lComponent2);
			}
			pObject.mDestroyed = true;
		}
		static void _DestroyBehaviour(MonoBehaviour pBehaviour)
		{
			StopCoroutines(pBehaviour, c => true);
			CancelInvoke(pBehaviour, null);
			if (pBehaviour.mAwoken && !pBehaviour.mDestroyed) CallMessage(pBehaviour, "OnDestroy", null);
			pBehaviour.mDestroyed = true;
		}

		// ---- finding ----
		internal static IEnumerable<GameObject> AllGameObjects()
		{
			sObjects.RemoveAll(o => o.mDestroyed);
			foreach (GameObject lObject in sObjects.ToArray()) if (!IsAsset(lObject)) yield return lObject;
		}
		internal static IEnumerable<Object> AllLiveObjects(Type pType)
		{
			foreach (GameObject lObject in AllGameObjects())
			{
				if (!lObject.activeInHierarchy) continue;
				if (pType.IsInstanceOfType(lObject)) yield return lObject;
				foreach (Component lComponent in lObject.mComponents.ToArray())
					if (pType.IsInstanceOfType(lComponent) && !lComponent.mDestroyed) yield return lComponent;
			}
		}

		// ---- scenes ----
		internal static void RequestScene(string pName) { sPendingScene = pName; }
		public static void LoadSceneNow(string pName)
		{
			if (!sScenes.TryGetValue(pName, out Action lBuild)) { Debug.LogError("Scene '" + pName + "' couldn't be loaded because it has not been added to the build settings"); return; }
			foreach (GameObject lObject in AllGameObjects().ToArray())
				if (lObject.transform.mParent == null && lObject.mScene != sDontDestroyScene) DestroyNow(lObject);
			sPendingDestroys.Clear();
			sActiveScene = new SceneData(pName);
			Time.sLevelLoadTime = Time.time;
			List<MonoBehaviour> lPending = sPendingAwake;
			sPendingAwake = new List<MonoBehaviour>();
			List<MonoBehaviour> lBuilt;
			try
			{
				lBuild();
				FillSerializedFields(AllGameObjects().Where(o => o.scene.mData == sActiveScene).SelectMany(o => o.mComponents).ToArray(), null);
			}
			finally { lBuilt = sPendingAwake; sPendingAwake = lPending; }
			foreach (MonoBehaviour lBehaviour in lBuilt) _AwakeAndEnable(lBehaviour);
			SceneManager.RaiseSceneLoaded(new Scene(sActiveScene));
		}

		// ---- Instantiate ----
		internal static Object Clone(Object pOriginal, Vector3? pPosition, Quaternion? pRotation, Transform pParent, bool pWorldStays)
		{
			if (ReferenceEquals(pOriginal, null) || pOriginal.mDestroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject lSource = pOriginal as GameObject ?? (pOriginal as Component)?.gameObject;
			if (lSource == null)
			{
				Object lCopy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pOriginal, null);
				lCopy.mInstanceId = Object.NextId();
				lCopy.name = pOriginal.name + "(Clone)";
				return lCopy;
			}
			Dictionary<object, object> lMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<MonoBehaviour> lPending = sPendingAwake;
			bool lWasBuilding = sBuildingAsset;
			sPendingAwake = new List<MonoBehaviour>(); sBuildingAsset = false;
			List<MonoBehaviour> lBuilt;
			GameObject lRoot;
			try
			{
				lRoot = _CloneTree(lSource, lMap);
				lRoot.name = lSource.name + "(Clone)";
				lRoot.mActiveSelf = lSource.mActiveSelf;
				foreach (KeyValuePair<object, object> lPair in lMap.ToArray())
					if (lPair.Key is Component lFrom && !(lFrom is Transform && !(lFrom is RectTransform))) CopySerialized(lFrom, lPair.Value, lMap);
				if (pParent != null) lRoot.transform.SetParent(pParent, pWorldStays);
				if (pPosition.HasValue) lRoot.transform.position = pPosition.Value;
				if (pRotation.HasValue) lRoot.transform.rotation = pRotation.Value;
			}
			finally { lBuilt = sPendingAwake; sPendingAwake = lPending; sBuildingAsset = lWasBuilding; }
			if (sPendingAwake != null && !lWasBuilding) sPendingAwake.AddRange(lBuilt);
			else foreach (MonoBehaviour lBehaviour in lBuilt) _AwakeAndEnable(lBehaviour);
			return (Object)lMap[pOriginal];
		}
		static GameObject _CloneTree(GameObject pSource, Dictionary<object, object> pMap)
		{
			GameObject lCopy = new GameObject(pSource.name) { layer = pSource.layer, tag = pSource.tag };
			lCopy.mActiveSelf = pSource.mActiveSelf;
			pMap[pSource] = lCopy;
			if (pSource.transform is RectTransform) lCopy.AddComponent<RectTransform>();
			Transform lFrom = pSource.transform, lTo = lCopy.transform;
			lTo.localPosition = lFrom.localPosition; lTo.localRotation = lFrom.localRotation; lTo.localScale = lFrom.localScale;
			pMap[lFrom] = lTo;
			foreach (Component lComponent in pSource.mComponents.ToArray())
			{
				if (lComponent is Transform || lComponent.mDestroyed) continue;
				Component lNew = (Component)Activator.CreateInstance(lComponent.GetType(), true);
				lNew.mGameObject = lCopy;
				if (lComponent is Behaviour lBehaviour) ((Behaviour)lNew).mEnabled = lBehaviour.mEnabled;
				lCopy.mComponents.Add(lNew);
				pMap[lComponent] = lNew;
				OnComponentAdded(lNew);
			}
			foreach (Transform lChild in lFrom.mChildren.ToArray())
			{
				GameObject lChildCopy = _CloneTree(lChild.gameObject, pMap);
				lChildCopy.transform.mParent = lTo;
				lTo.mChildren.Add(lChildCopy.transform);
			}
			return lCopy;
		}

		// ---- serialized fields, as Unity's serializer sees them ----
		internal static IEnumerable<FieldInfo> SerializedFields(Type pType)
		{
			for (Type lType = pType; lType != null && lType != typeof(MonoBehaviour) && lType != typeof(Behaviour) && lType != typeof(Component) && lType != typeof(Object) && lType != typeof(object); lType = lType.BaseType)
				foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (lField.IsInitOnly || lField.IsNotSerialized || lField.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute))) continue;
					if (!lField.IsPublic && !lField.IsDefined(typeof(SerializeField))) continue;
					if (_IsSerializableType(lField.FieldType)) yield return lField;
				}
		}
		static bool _IsSerializableType(Type pType)
		{
			if (pType.IsArray) return pType.GetArrayRank() == 1 && _IsSerializableType(pType.GetElementType());
			if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>)) return _IsSerializableType(pType.GetGenericArguments()[0]);
			if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || typeof(Object).IsAssignableFrom(pType)) return true;
			if (pType.Namespace == "UnityEngine" && pType.IsValueType) return true;
			if (typeof(Delegate).IsAssignableFrom(pType) || pType.IsInterface || pType.IsAbstract || pType.IsGenericType) return false;
			return pType.IsSerializable;
		}
		static object _CopyValue(object pValue, Dictionary<object, object> pMap, int pDepth)
		{
			if (pValue == null || pValue is string || pValue.GetType().IsValueType) return pValue;
			if (pValue is Object lObject) return pMap.TryGetValue(lObject, out object lMapped) ? lMapped : lObject;
			if (pDepth > 8) return null;
			if (pValue is Array lArray)
			{
				Array lCopy = Array.CreateInstance(lArray.GetType().GetElementType(), lArray.Length);
				for (int i = 0; i < lArray.Length; i++) lCopy.SetValue(_CopyValue(lArray.GetValue(i), pMap, pDepth + 1), i);
				return lCopy;
			}
			if (pValue is IList lList && pValue.GetType().IsGenericType)
			{
				IList lCopy = (IList)Activator.CreateInstance(pValue.GetType());
				foreach (object lItem in lList) lCopy.Add(_CopyValue(lItem, pMap, pDepth + 1));
				return lCopy;
			}
			object lNew;
			try { lNew = Activator.CreateInstance(pValue.GetType(), true); } catch (Exception) { return pValue; }
			CopySerialized(pValue, lNew, pMap, pDepth + 1);
			return lNew;
		}
		internal static void CopySerialized(object pFrom, object pTo, Dictionary<object, object> pMap, int pDepth = 0)
		{
			foreach (FieldInfo lField in SerializedFields(pFrom.GetType())) lField.SetValue(pTo, _CopyValue(lField.GetValue(pFrom), pMap, pDepth));
			if (pFrom is RectTransform lRectFrom && pTo is RectTransform lRectTo)
			{
				lRectTo.anchorMin = lRectFrom.anchorMin; lRectTo.anchorMax = lRectFrom.anchorMax; lRectTo.pivot = lRectFrom.pivot; lRectTo.sizeDelta = lRectFrom.sizeDelta;
			}
			if (pFrom is Object lObjectFrom && !(pFrom is Component)) ((Object)pTo).name = lObjectFrom.name;
			if (pFrom is IClonedByEngine lCloned) lCloned.OnCloned(pTo, pMap);
		}

		// Fills what Unity's deserializer would give each serialized field of a freshly built scene or prefab:
		// "" for strings, empty arrays and lists, constructed [Serializable] classes, and for each reference the
		// scope's object of that type, or a new child object made for it (the scene's content in its plainest form).
		public static void FillSerializedFields(IEnumerable<Component> pComponents, GameObject pPrefabRoot)
		{
			Queue<Component> lQueue = new Queue<Component>(pComponents);
			while (lQueue.Count > 0)
			{
				Component lComponent = lQueue.Dequeue();
				if (lComponent is Transform || lComponent.mDestroyed) continue;
				_Fill(lComponent, lComponent, lQueue, pPrefabRoot, 0);
			}
		}
		static void _Fill(object pTarget, Component pOwner, Queue<Component> pQueue, GameObject pPrefabRoot, int pDepth)
		{
			foreach (FieldInfo lField in SerializedFields(pTarget.GetType()))
			{
				Type lType = lField.FieldType;
				object lValue = lField.GetValue(pTarget);
				if (lValue is Object lObject && !ReferenceEquals(lObject, null)) continue;
				if (lValue != null && !(lValue is Object))
				{
					if (lType.IsClass && lType != typeof(string) && !lType.IsArray && !(lValue is IList) && pDepth < 4) _Fill(lValue, pOwner, pQueue, pPrefabRoot, pDepth + 1);
					continue;
				}
				if (lType == typeof(string)) lField.SetValue(pTarget, "");
				else if (lType.IsArray) lField.SetValue(pTarget, Array.CreateInstance(lType.GetElementType(), 0));
				else if (lType.IsGenericType) lField.SetValue(pTarget, Activator.CreateInstance(lType));
				else if (typeof(Object).IsAssignableFrom(lType))
				{
					object lResolved = _Resolve(lType, lField.Name, pOwner, pQueue, pPrefabRoot);
					if (lResolved != null) lField.SetValue(pTarget, lResolved);
				}
				else if (lType.IsClass && pDepth < 4)
				{
					object lNew;
					try { lNew = Activator.CreateInstance(lType, true); } catch (Exception) { continue; }
					lField.SetValue(pTarget, lNew);
					_Fill(lNew, pOwner, pQueue, pPrefabRoot, pDepth + 1);
				}
			}
		}
		static readonly Type[] sGenericTypes = { typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Object) };
		static object _Resolve(Type pType, string pFieldName, Component pOwner, Queue<Component> pQueue, GameObject pPrefabRoot)
		{
			if (sGenericTypes.Contains(pType)) return null;
			if (pType == typeof(GameObject) || pType == typeof(Transform) || pType == typeof(RectTransform))
			{
				GameObject lChild = _NewChild(pFieldName, pOwner);
				if (pType == typeof(GameObject)) return lChild;
				return pType == typeof(RectTransform) ? lChild.AddComponent<RectTransform>() : lChild.transform;
			}
			if (typeof(Component).IsAssignableFrom(pType))
			{
				IEnumerable<Component> lScope = pPrefabRoot != null ? pPrefabRoot.GetComponentsInChildren<Component>(true)
					: AllGameObjects().Where(o => o.scene.mData == sActiveScene).SelectMany(o => o.mComponents);
				foreach (Component lCandidate in lScope) if (pType.IsInstanceOfType(lCandidate)) return lCandidate;
				if (pType.IsAbstract) return null;
				try
				{
					Component lNew = _NewChild(pFieldName, pOwner).AddComponent(pType);
					pQueue.Enqueue(lNew);
					return lNew;
				}
				catch (Exception) { return null; }
			}
			if (pType.IsAbstract) return null;
			try { Object lAsset = (Object)Activator.CreateInstance(pType, true); lAsset.name = pFieldName; return lAsset; }
			catch (Exception) { return null; }
		}
		static GameObject _NewChild(string pName, Component pOwner)
		{
			GameObject lChild = new GameObject(pName);
			lChild.transform.SetParent(pOwner.transform, false);
			return lChild;
		}
	}

	// An engine object that copies more than its serialized fields when it is instantiated.
	internal interface IClonedByEngine { void OnCloned(object pCopy, Dictionary<object, object> pMap); }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

	internal class SceneData
	{
		public readonly string mName;
		public SceneData(string pName) { mName = pName; }
	}
}
