// What the player's typed commands do to the running scene: taps on named objects, the play-area touch, typing
// into an input field, and a dump of the scene's objects with the text of their labels (a slider's value, an
// image's sprite, a sound's volume).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Object = UnityEngine.Object;
using Pointer = UnityEngine.EventSystems.Pointer;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Player
{
	public static class Host
	{
		// The objects that take the play-area touch in the scene that is running, topmost first (set by the scene
		// declarations): the first active one takes a press, and the release goes where the press went, as in NGUI.
		public static string[] sPlayAreaNames = new string[0];
		static GameObject sPressed;

		public static GameObject FindActive(string pName)
		{
			GameObject lObject = GameObject.Find(pName);
			if (lObject != null) return lObject;
			// "NAME#N": the N-th object of that name, in the order they were made (copies of one prefab share a name)
			int lHash = pName.LastIndexOf('#'), lNth;
			if (lHash < 0 || !int.TryParse(pName.Substring(lHash + 1), out lNth)) { lNth = 1; lHash = pName.Length; }
			pName = pName.Substring(0, lHash);
			return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(o => o.name == pName || _Path(o).EndsWith("/" + pName)).ElementAtOrDefault(lNth - 1);
		}

		public static bool Click(string pName)
		{
			GameObject lObject = FindActive(pName);
			if (lObject == null) return false;
			Pointer.Click(lObject);
			Engine.RunFrame();
			return true;
		}

		public static void Press(bool pPressed)
		{
			Input.SetKey(KeyCode.Mouse0, pPressed);
			GameObject lArea = pPressed ? sPlayAreaNames.Select(FindActive).FirstOrDefault(o => o != null) : sPressed;
			sPressed = pPressed ? lArea : null;
			PointerEventData lData = new PointerEventData { pointerPress = lArea, position = Input.mousePosition };
			if (lArea != null) { if (pPressed) Pointer.Down(lArea, lData); else Pointer.Up(lArea, lData); }
			Engine.RunFrame();
		}

		public static bool Type(string pName, string pText)
		{
			GameObject lObject = FindActive(pName);
			if (lObject == null) return false;
			foreach (Component lComponent in lObject.GetComponents<Component>())
			{
				PropertyInfo lProperty = lComponent.GetType().GetProperty("text") ?? lComponent.GetType().GetProperty("value");
				if (lProperty == null || lProperty.PropertyType != typeof(string) || !lProperty.CanWrite || !lComponent.GetType().Name.Contains("Input")) continue;
				lProperty.SetValue(lComponent, pText);
				lComponent.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
				Engine.RunFrame();
				return true;
			}
			return false;
		}

		// Moves a slider (uGUI Slider or NGUI UISlider) to a value, as a drag would.
		public static bool SetValue(string pName, float pValue)
		{
			GameObject lObject = FindActive(pName);
			if (lObject == null) return false;
			foreach (Component lComponent in lObject.GetComponents<Component>())
			{
				PropertyInfo lProperty = lComponent.GetType().GetProperty("value", typeof(float));
				if (lProperty == null || !lProperty.CanWrite) continue;
				lProperty.SetValue(lComponent, pValue);
				Engine.RunFrame();
				return true;
			}
			return false;
		}

		public static string Dump()
		{
			StringBuilder lText = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
			foreach (GameObject lRoot in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
				_Dump(lRoot, 0, lText);
			return lText.ToString().TrimEnd();
		}
		static void _Dump(GameObject pObject, int pDepth, StringBuilder pText)
		{
			if (!pObject.activeInHierarchy) return;
			pText.Append(new string(' ', pDepth * 2)).Append(pObject.name);
			foreach (Component lComponent in pObject.GetComponents<Component>())
			{
				if (lComponent is Transform) continue;
				PropertyInfo lProperty = lComponent.GetType().GetProperty("text", typeof(string));
				string lValue = lProperty != null && lProperty.CanRead ? lProperty.GetValue(lComponent) as string : null;
				if (lComponent is UnityEngine.UI.Slider lSlider) lValue = lSlider.value.ToString("0.##", CultureInfo.InvariantCulture);
				else if (lComponent is UnityEngine.UI.Image lImage && lImage.sprite != null) lValue = lImage.sprite.name;
				else if (lComponent is AudioSource lAudio) lValue = (lAudio.isPlaying ? lAudio.clip.name + " playing, " : "") + "volume " + lAudio.volume.ToString("0.##", CultureInfo.InvariantCulture);
				pText.Append(" [").Append(lComponent.GetType().Name).Append(string.IsNullOrEmpty(lValue) ? "" : ": \"" + lValue.Replace("\n", "\\n") + "\"").Append(']');
			}
			pText.Append('\n');
			foreach (Transform lChild in pObject.transform) _Dump(lChild.gameObject, pDepth + 1, pText);
		}
		static string _Path(GameObject pObject)
		{
			return pObject.transform.parent == null ? pObject.name : _Path(pObject.transform.parent.gameObject) + "/" + pObject.name;
		}
	}
}
