// Stand-in for the rest of the engine the game touches (Unity is not available here): Collider, the legacy GUIText and
// immediate-mode GUI (nothing is drawn, no GUI button is ever pressed), the Android Java bridge (no Java here: calls
// are logged and answer the default) and the movie enums.
using System;

namespace UnityEngine
{
	public class Collider : Component { }

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public class GUIStyle
	{
		public GUIStyle(string styleName) { }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}
	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public class AndroidJavaObject : IDisposable
	{
		readonly string mClassName;
		public AndroidJavaObject(string className) { mClassName = className; }
		public T GetStatic<T>(string fieldName)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(mClassName + "." + fieldName) : default(T);
		}
		public T Call<T>(string methodName, params object[] args)
		{
			Debug.Log("[Android] " + mClassName + "." + methodName + " (no Java here)");
			return default(T);
		}
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
