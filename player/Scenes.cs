// The scene and prefab declarations: what the game's scene files and prefabs hold, in code. Per scene, the root
// objects and their components; per prefab path, the components the code looks up on it. Inspector values that a
// scene sets are set here, nothing more; every other serialized field is filled by the engine stand-in.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static readonly Assembly sGame = Assembly.Load("Game");

		public static void Declare(string[] pOptions)
		{
			Engine.DeclareScene("Launch", () => Obj("LaunchControl", "LaunchControl"));
		}

		// ---- helpers ----
		public static Type FindType(string pName)
		{
			return sGame.GetType(pName) ?? typeof(GameObject).Assembly.GetType(pName) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + pName);
		}
		// A root object with the named components (a component whose class is not in the build is left out, with a warning).
		public static GameObject Obj(string pName, params string[] pComponents)
		{
			GameObject lObject = new GameObject(pName);
			foreach (string lType in pComponents) Add(lObject, lType);
			return lObject;
		}
		public static GameObject Child(GameObject pParent, string pName, params string[] pComponents)
		{
			GameObject lObject = Obj(pName, pComponents);
			lObject.transform.SetParent(pParent.transform, false);
			return lObject;
		}
		public static Component Add(GameObject pObject, string pType)
		{
			Type lType = FindType(pType);
			if (lType == null) { Debug.LogWarning("[Player] class " + pType + " is not in the build; " + pObject.name + " goes without it"); return null; }
			return pObject.AddComponent(lType);
		}
		// Sets an inspector value by field name; an enum value may be given by its name.
		public static void Set(object pTarget, string pField, object pValue)
		{
			if (pTarget == null) return;
			FieldInfo lField = pTarget.GetType().GetField(pField, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (lField == null) { Debug.LogWarning("[Player] " + pTarget.GetType().Name + " has no field " + pField); return; }
			if (pValue is string lText && lField.FieldType.IsEnum) pValue = Enum.Parse(lField.FieldType, lText);
			lField.SetValue(pTarget, pValue);
		}
		public static Component Get(GameObject pObject, string pType)
		{
			Type lType = FindType(pType);
			return lType == null ? null : pObject.GetComponent(lType);
		}
	}
}
