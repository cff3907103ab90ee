// Stand-in for Unity's runtime services (Unity is not available here): yield instructions, Time, Input set by the
// host, Application, Screen, SystemInfo, Debug to stdout, PlayerPrefs kept in a file, Resources from the
// resources folder (text real, art as blank placeholders named after their path), TextAsset and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal float mWaitUntil;
		internal int mStartFrame;
		internal bool mDone;
		internal string mMethodName;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float mSeconds; public WaitForSeconds(float seconds) { mSeconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> mPredicate;
		public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
		public override bool keepWaiting { get { return !mPredicate(); } }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float realtimeSinceStartup { get; private set; }
		internal static float sLevelLoadTime;
		public static float timeSinceLevelLoad { get { return time - sLevelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		internal static void Advance(float pSeconds)
		{
			frameCount++;
			unscaledDeltaTime = pSeconds;
			realtimeSinceStartup += pSeconds;
			deltaTime = pSeconds * timeScale;
			time += deltaTime;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, RightShift = 303, LeftShift = 304, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2
	}

	// Input as the host sets it: keys and mouse buttons pressed or released in the coming frame.
	public static class Input
	{
		static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>(), sUp = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static void SetKey(KeyCode pKey, bool pPressed)
		{
			if (pPressed) { if (sHeld.Add(pKey)) sDown.Add(pKey); }
			else if (sHeld.Remove(pKey)) sUp.Add(pKey);
		}
		internal static void EndFrame() { sDown.Clear(); sUp.Clear(); }
		public static bool GetKey(KeyCode key) { return sHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return sUp.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return sDown.Contains(KeyCode.Mouse0 + button); }
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
		Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
		Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		internal static bool sQuitRequested;
		public static bool isPlaying { get; set; } = true;
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string version { get; set; } = "1.0.0";
		public static int targetFrameRate { get; set; } = 30;
		public static bool runInBackground { get; set; }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }
		public static bool isQuitRequested { get { return sQuitRequested; } }
		public static readonly List<string> sOpenedUrls = new List<string>();
		public static void OpenURL(string url) { sOpenedUrls.Add(url); Debug.Log("[Application] OpenURL " + url); }
		public static void Quit()
		{
			if (sQuitRequested) return;
			Engine.SendToAll("OnApplicationQuit", null);
			sQuitRequested = true;
			Debug.Log("[Application] Quit");
		}
		[Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static event Action<string, string, LogType> logMessageReceived;
		internal static void RaiseLog(string pText, LogType pType) { logMessageReceived?.Invoke(pText, "", pType); }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public struct Resolution { public int width, height; }
	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}
	public static class SystemInfo
	{
		// Made once per prefs file and kept beside it ("<prefs>.device"): a new prefs file is a new device.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string lPath = PlayerPrefs.sPath + ".device";
				if (!File.Exists(lPath)) { Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(lPath))); File.WriteAllText(lPath, Guid.NewGuid().ToString("N")); }
				return File.ReadAllText(lPath).Trim();
			}
		}
		public static string deviceModel { get { return "StandIn Phone"; } }
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsShaderLevel { get { return 50; } }
		public static string graphicsDeviceName { get { return "StandIn GPU"; } }
	}
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path) { Debug.Log("[Handheld] movie " + path); return true; }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return PlayFullScreenMovie(path); }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }
	public static class Debug
	{
		static void _Write(LogType pType, object pMessage)
		{
			string lText = pMessage == null ? "Null" : pMessage.ToString();
			Application.RaiseLog(lText, pType);
			string lPrefix = pType == LogType.Log ? "" : "[" + pType + "] ";
			lock (typeof(Debug)) Console.Out.WriteLine(lPrefix + lText);
		}
		public static void Log(object message) { _Write(LogType.Log, message); }
		public static void LogWarning(object message) { _Write(LogType.Warning, message); }
		public static void LogError(object message) { _Write(LogType.Error, message); }
		public static void LogException(Exception exception) { _Write(LogType.Exception, exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	// PlayerPrefs kept in a JSON file (PlayerPrefs.sPath, by default next to the program, or $JUMP_PREFS).
	public static class PlayerPrefs
	{
		public static string sPath = Environment.GetEnvironmentVariable("JUMP_PREFS") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
		static Dictionary<string, JsonElement> sValues;
		static Dictionary<string, JsonElement> _Values
		{
			get
			{
				if (sValues == null)
				{
					sValues = new Dictionary<string, JsonElement>();
					if (File.Exists(sPath)) sValues = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(sPath)) ?? sValues;
				}
				return sValues;
			}
		}
		// Points the prefs at another file (the host's or a test's own), dropping what was read.
		public static void UseFile(string pPath) { sPath = pPath; sValues = null; }
		static void _Set(string pKey, object pValue) { _Values[pKey] = JsonSerializer.SerializeToElement(pValue); Save(); }
		public static void SetInt(string key, int value) { _Set(key, value); }
		public static void SetFloat(string key, float value) { _Set(key, value); }
		public static void SetString(string key, string value) { _Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return _Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return _Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return _Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
		public static bool HasKey(string key) { return _Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (_Values.Remove(key)) Save(); }
		public static void DeleteAll() { _Values.Clear(); Save(); }
		public static void Save()
		{
			string lFolder = Path.GetDirectoryName(Path.GetFullPath(sPath));
			Directory.CreateDirectory(lFolder);
			File.WriteAllText(sPath, JsonSerializer.Serialize(_Values));
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] mBytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { mBytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] pBytes) { mBytes = pBytes; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(mBytes).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	// Resources: prefabs as the host declares them (Engine.DeclarePrefab), text assets from the files under the
	// resources folder, and art (any other Object type) as a blank placeholder named after its path.
	public static class Resources
	{
		public static string sRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				GameObject lPrefab = Engine.LoadPrefab(path);
				return lPrefab == null ? null : lPrefab.GetComponent(systemTypeInstance);
			}
			if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
			{
				GameObject lPrefab = Engine.LoadPrefab(path);
				if (lPrefab != null || systemTypeInstance == typeof(GameObject)) return lPrefab;
			}
			string lKey = systemTypeInstance.FullName + ":" + path;
			if (sLoaded.TryGetValue(lKey, out Object lLoaded) && lLoaded != null) return lLoaded;
			string lFile = _FindFile(path);
			Object lAsset = null;
			if (lFile != null && (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))) lAsset = new TextAsset(File.ReadAllBytes(lFile));
			else if (systemTypeInstance != typeof(TextAsset) && systemTypeInstance != typeof(Object) && !systemTypeInstance.IsAbstract)
				lAsset = (Object)Activator.CreateInstance(systemTypeInstance, true);
			if (lAsset == null) return null;
			lAsset.name = Path.GetFileName(path);
			sLoaded[lKey] = lAsset;
			return lAsset;
		}
		static string _FindFile(string pPath)
		{
			string lFolder = Path.Combine(sRoot, Path.GetDirectoryName(pPath) ?? "");
			if (!Directory.Exists(lFolder)) return null;
			foreach (string lFile in Directory.GetFiles(lFolder, Path.GetFileName(pPath) + ".*")) return lFile;
			return null;
		}
		public static T[] LoadAll<T>(string path) where T : Object { T lOne = Load<T>(path); return lOne == null ? new T[0] : new[] { lOne }; }
	}

	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public readonly Type[] mTypes; public RequireComponent(Type t) { mTypes = new[] { t }; } public RequireComponent(Type t, Type t2) { mTypes = new[] { t, t2 }; } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public struct Scene
	{
		internal SceneData mData;
		internal Scene(SceneData pData) { mData = pData; }
		public string name { get { return mData?.mName; } }
		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> lList = new List<GameObject>();
			foreach (GameObject lObject in Engine.AllGameObjects()) if (lObject.transform.parent == null && lObject.mScene == mData) lList.Add(lObject);
			return lList.ToArray();
		}
		public static bool operator ==(Scene a, Scene b) { return a.mData == b.mData; }
		public static bool operator !=(Scene a, Scene b) { return a.mData != b.mData; }
		public override bool Equals(object o) { return o is Scene s && s.mData == mData; }
		public override int GetHashCode() { return mData?.GetHashCode() ?? 0; }
	}
	public static class SceneManager
	{
		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static void RaiseSceneLoaded(Scene pScene) { sceneLoaded?.Invoke(pScene, LoadSceneMode.Single); }
		public static Scene GetActiveScene() { return new Scene(Engine.sActiveScene); }
		// Like Unity, the scene is loaded at the end of the current frame.
		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public class UnityEventBase { }
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> mListeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { mListeners.Add(call); }
		public void Invoke() { foreach (UnityAction lCall in mListeners.ToArray()) lCall(); }
	}
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { mListeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> lCall in mListeners.ToArray()) lCall(arg0); }
	}
}
