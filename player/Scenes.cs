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

		static bool sIsDeclared;

		// The scenes in build order (the first is the game's first scene) and the prefabs the code loads by path.
		public static void Declare(string[] pOptions)
		{
			sOptions = pOptions ?? new string[0];
			if (sIsDeclared) return;
			sIsDeclared = true;
			DeclareStart();
			DeclareLobby();
			DeclareStage();
			DeclareBattle();
			if (!Engine.IsSceneDeclared("Launch")) Engine.DeclareScene("Launch", () => Obj("LaunchControl", "LaunchControl"));
			// Config's AssetManagerPath: the asset manager in resource mode, with the bundles the tables and prefabs live in.
			Engine.DeclarePrefab("Prefabs/AssetManager", () =>
			{
				GameObject lObject = Obj("AssetManager", "AssetManager", "AssetBundleLoader");
				Set(Get(lObject, "AssetManager"), "vAssetBundleLoader", Get(lObject, "AssetBundleLoader"));
				Set(Get(lObject, "AssetManager"), "vIsResourceMode", true);
				Type lInfoType = FindType("AssetBundleLoader+AssetBundleInfo");
				Array lInfos = Array.CreateInstance(lInfoType, 4);
				string[] lNames = { "Tables0", "Prefabs0", "Images0", "Sounds0" };
				for (int i = 0; i < lNames.Length; i++)
				{
					object lInfo = Activator.CreateInstance(lInfoType);
					Set(lInfo, "vName", lNames[i]);
					lInfos.SetValue(lInfo, i);
				}
				Set(Get(lObject, "AssetBundleLoader"), "vAssetBundleInfos", lInfos);
				return lObject;
			});
			// Config's PlayTimePath.
			Engine.DeclarePrefab("Prefabs/PlayTime", () => Obj("PlayTime", "PlayTime"));
		}
		// The player's options after the scene name (e.g. the battle protocol).
		public static string[] sOptions = new string[0];
		static partial void DeclareStart();
		static partial void DeclareLobby();
		static partial void DeclareStage();
		static partial void DeclareBattle();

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
