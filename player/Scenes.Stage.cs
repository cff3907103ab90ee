// The "Stage" scene (single play, local protocol) and the prefabs its code loads: characters, platforms, items,
// blocks, FX, cutscenes and the ranking panel. Buttons are named objects (`click NAME`); the play-area touch goes to
// "PlayArea" (`press`/`release`).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static partial class Scenes
	{
		static readonly int[] sStageCharacterNos = { 1001, 1002, 2001, 2002, 3001 };
		static readonly string[] sStageFxNames = { "JumpBoost", "JumpBoostAlarm", "ComboCount", "ComboBoost", "GetCombo", "GetComboBoost",
			"GetBarrier", "GetJumpBoost", "GetSpring", "ItemGet", "JumpDust", "BoostJumpEffect", "JumpMud", "MoveDust", "MoveMud", "Barrier",
			"BarrierAlarm", "Verdandi_CherrySwordCast", "Verdandi_WarpPoint", "Verdandi_WarpTrail" };
		// FX kept on the player while a state lasts (StagePlayer.SetDurationFx wants no duration on them).
		static readonly string[] sStageStateFxNames = { "JumpBoost", "JumpBoostAlarm", "ComboBoost", "MoveDust", "MoveMud", "Barrier", "BarrierAlarm",
			"Verdandi_CherrySwordCast", "Verdandi_WarpTrail" };

		static partial void DeclareStage()
		{
			Engine.DeclareScene("Stage", () => StageScene("Single", "Local"));
			foreach (int lNo in sStageCharacterNos) Engine.DeclarePrefab("Prefabs0/Characters/C" + lNo + "_Stage", () => _StagePlayerPrefab("C" + lNo + "_Stage"));
			foreach (string lType in new[] { "Normal", "Spring", "Mud", "ConveyerLeft", "ConveyerRight" })
				for (int lTiles = 2; lTiles <= 4; lTiles++)
				{
					string lName = lType + lTiles;
					Engine.DeclarePrefab("Prefabs0/Platforms/" + lName, () => Obj(lName, lType.StartsWith("Conveyer") ? "StageMapConveyerPlatform" : "StageMapNormalPlatform"));
				}
			Engine.DeclarePrefab("Prefabs0/Platforms/Ground", () => Obj("Ground", "StageMapGroundPlatform"));
			foreach (string lItem in new[] { "Spring", "Slow", "ComboUp", "ComboBoost", "Barrier", "JumpBoost" })
				Engine.DeclarePrefab("Prefabs0/Items/" + lItem, () => Obj(lItem, "StageMapItem"));
			foreach (string lBlock in new[] { "Town0", "Town1", "Sky0", "Sky1" })
				foreach (string lPart in new[] { "_Ground", "_1", "_2" })
					Engine.DeclarePrefab("Prefabs0/Blocks/" + lBlock + lPart, () => Obj(lBlock + lPart, "StageMapBlock"));
			foreach (string lFx in sStageFxNames)
				Engine.DeclarePrefab("Prefabs0/Fxs/Fx_" + lFx, () =>
				{
					GameObject lObject = Obj("Fx_" + lFx, "StageFx");
					Set(Get(lObject, "StageFx"), "vVfxPrefab", Resources.Load<GameObject>("Prefabs0/Fxs/Vfx"));
					if (sStageStateFxNames.Contains(lFx)) Set(Get(lObject, "StageFx"), "vDurationTime", 0f);
					return lObject;
				});
			Engine.DeclarePrefab("Prefabs0/Fxs/Vfx", () => Obj("Vfx", "ParticleSystem", "TileAnimationParticle"));
			for (int i = 0; i < 4; i++) { int lIdx = i; Engine.DeclarePrefab("Prefabs0/Cutscenes/Cutscene" + lIdx, () => Obj("Cutscene" + lIdx, "Slate.Cutscene")); }
			Engine.DeclarePrefab("Prefabs0/Stage/RankingPanel", () =>
			{
				Component lPanel = _StageOwn(Get(Obj("RankingPanel", "StageMapRankingPanel"), "StageMapRankingPanel"));
				Set(lPanel, "vManager", _StageNone("StageMapRankingPanelManager"));
				return lPanel.gameObject;
			});
		}

		// The Stage scene's objects, with its play mode (Single, Pvp) and protocol (Local, Photon, Finger).
		public static void StageScene(string pPlayMode, string pProtocol)
		{
			if (_StageMain("GameManager") == null) _StageGameManager();
			if (_StageMain("PopUpManager") == null) Obj("PopUpManager", "PopUpManager");
			GameObject lUiCamera = Obj("UICamera", "Camera", "UICamera");

			GameObject lStageObject = Obj("Stage", "Stage");
			Component lStage = _StageOwn(Get(lStageObject, "Stage"));
			Set(lStage, "vPlayMode", pPlayMode);
			if (pPlayMode == "Single") Set(lStage, "vMinContinueRecordHeight", 100);	// for the data's scale: well-played runs reach 100-350 m (no continue in a battle)
			GameObject lBackground = Child(lStageObject, "Background");
			Child(lBackground, "Quad2", "MeshRenderer");
			Set(lStage, "vEnableOnStartObjects", new[] { lBackground });

			GameObject lNetwork = Child(lStageObject, "Network", "StageNetwork");
			Set(Get(lNetwork, "StageNetwork"), "vProtocolType", pProtocol);
			foreach (string lProtocol in new[] { "Local", "Photon", "Finger" })
				Set(Get(lNetwork, "StageNetwork"), "v" + lProtocol + "Protocol", Add(Child(lNetwork, lProtocol + "Protocol"), "Stage" + lProtocol + "Protocol"));

			GameObject lMap = Child(lStageObject, "Map", "StageMap");
			_StageOwn(Get(lMap, "StageMap"));
			Set(Get(lMap, "StageMap"), "vBlockRoots", new[] { Child(lMap, "BlockLayer0").transform, Child(lMap, "BlockLayer1").transform });
			Set(Add(Child(lMap, "RankingPanels"), "StageMapRankingPanelManager"), "vRankingPanelPrefab", Resources.Load("Prefabs0/Stage/RankingPanel", FindType("StageMapRankingPanel")));

			GameObject lView = Child(lStageObject, "View", "StageView");
			Component lStageView = Get(lView, "StageView");
			GameObject lCamera = Child(lView, "MainCamera", "Camera", "StageScrollCamera");
			lCamera.tag = "MainCamera";
			lCamera.transform.localPosition = new Vector3(0f, 2f, -10f);
			Set(Get(lCamera, "StageScrollCamera"), "vMainCamera", lCamera.GetComponent<Camera>());
			Set(lStageView, "vScrollCamera", Get(lCamera, "StageScrollCamera"));
			Set(lStageView, "vLayerScrollViewOffsets", new[] { 1.6f, 3.0f });
			// platform and item views over what the camera sees at the map's depth (z 0): half its view's height there
			Set(lStageView, "vPlatformScrollViewOffset", -lCamera.transform.localPosition.z * (float)Math.Tan(lCamera.GetComponent<Camera>().fieldOfView * Mathf.Deg2Rad / 2f));
			foreach (string lFading in new[] { "vPlayerSkillFading", "vOpponentSkillFading" })
				Set(lStageView, lFading, _StageOwn(Add(Child(lView, lFading.Substring(1)), "StageFading")));
			foreach (string lShake in new[] { "vGameCameraShakeObject", "vDirectorCameraShakeObject" })
			{
				Component lShakeObject = Add(Child(lCamera, lShake.Substring(1)), "ShakeObject");
				Set(lShakeObject, "vIsShakeOnEnable", false);
				Set(lStageView, lShake, lShakeObject);
			}
			_StageOwn(lStageView);

			Child(lStageObject, "FxManager", "StageFxManager");
			_StageUi(Child(lStageObject, "Ui", "StageUi"), lUiCamera.GetComponent<Camera>());
			Host.sPlayAreaNames = new[] { "TouchInputPanel", "PlayArea" };
		}

		static void _StageUi(GameObject pUi, Camera pUiCamera)
		{
			Component lUi = Get(pUi, "StageUi");
			Set(lUi, "vUiCamera", pUiCamera);
			Set(lUi, "vPlayerHuds", Enumerable.Range(0, 2).Select(i => _StageHud(Child(pUi, "PlayerHud" + i, "StagePlayerHudEx"))).ToArray(FindType("StagePlayerHudEx")));
			Set(lUi, "vPlayerHeightSliders", Enumerable.Range(0, 2).Select(i => _StageOwn(Add(Child(pUi, "HeightSlider" + i), "StagePlayerHeightSlider"))).ToArray(FindType("StagePlayerHeightSlider")));
			Transform lUpperRoot = Child(pUi, "UpperIndicatorRoot").transform, lLowerRoot = Child(pUi, "LowerIndicatorRoot").transform;
			Set(lUi, "vPlayerIndicators", Enumerable.Range(0, 2).Select(i =>
			{
				Component lIndicator = Add(Child(pUi, "Indicator" + i), "StagePlayerIndicator");
				Set(lIndicator, "vUpperPlayerIndicatorRoot", lUpperRoot);
				Set(lIndicator, "vLowerPlayerIndicatorRoot", lLowerRoot);
				return _StageOwn(lIndicator);
			}).ToArray(FindType("StagePlayerIndicator")));
			Set(lUi, "vLayerAudioSources", Enumerable.Range(0, 3).Select(i => Child(pUi, "LayerAudio" + i, "AudioSource").GetComponent<AudioSource>()).ToArray());
			GameObject lTouchInput = Child(pUi, "TouchInputPanel", "UIPanel", "StageTouchInput");
			Set(lUi, "vTouchInputPanel", lTouchInput.GetComponent<UIPanel>());
			Set(lUi, "vTouchInput", Get(lTouchInput, "StageTouchInput"));
			lTouchInput.SetActive(false);
			_StageTrigger(Child(pUi, "PlayArea"), lUi, "StartJumpCharge", "Jump");
			_StageButton(pUi, "OptionButton", lUi, "OpenOptionMenuPopUp");

			GameObject lPanel = Child(pUi, "PopUpPanel", "UIPanel");
			Set(lUi, "vPopUpPanel", lPanel.GetComponent<UIPanel>());
			lPanel.SetActive(false);
			Set(lUi, "vGameStartPopUp", Child(lPanel, "GameStartPopUp"));
			GameObject lOption = Child(lPanel, "OptionMenuPopUp");
			Set(lUi, "vOptionMenuPopUp", lOption);
			_StageButton(lOption, "ResumeButton", lUi, "ClosePopUp");
			Set(lUi, "vOptionMenuRetryButton", _StageButton(lOption, "RetryButton", lUi, "RestartGame").GetComponent<UIButton>());
			_StageButton(lOption, "LobbyButton", lUi, "QuitGame");

			GameObject lTutorial = Child(lPanel, "TutorialPopUp", "StageUiTutorialPopUp");
			Set(lUi, "vTutorialPopUp", lTutorial);
			Component lTutorialPopUp = _StageOwn(Get(lTutorial, "StageUiTutorialPopUp"));
			GameObject lPageRoot = Child(lTutorial, "PageRoot");
			Set(lTutorialPopUp, "vPageRoot", lPageRoot.transform);
			Set(lTutorialPopUp, "vPageObjects", Enumerable.Range(0, 4).Select(i => { Transform lPage = Child(lPageRoot, "Page" + i).transform; lPage.localPosition = new Vector3(720f * i, 0f, 0f); return lPage; }).ToArray());
			Set(lTutorialPopUp, "vPageMarkObjects", Enumerable.Range(0, 4).Select(i => Child(lTutorial, "PageMark" + i)).ToArray());

			GameObject lContinue = Child(lPanel, "ContinuePopUp", "StageUiContinuePopUp");
			Set(lUi, "vContinuePopUp", lContinue);
			Component lContinuePopUp = _StageOwn(Get(lContinue, "StageUiContinuePopUp"));
			_StageBind(lContinuePopUp, "vButtonContinue", "OnContinue");
			_StageBind(lContinuePopUp, "vButtonClose", "OnClose");

			GameObject lContinueFail = Child(lPanel, "ContinueFailPopUp", "StageUiContinueFailPopUp");
			Set(lUi, "vContinueFailPopUp", lContinueFail);
			_StageBind(_StageOwn(Get(lContinueFail, "StageUiContinueFailPopUp")), "vButtonConfirm", "OnClose");

			GameObject lGameOver = Child(lPanel, "GameOverPopUp", "StageUiGameOverPopUp");
			Set(lUi, "vGameOverPopUp", lGameOver);
			_StageGameOver(Get(lGameOver, "StageUiGameOverPopUp"), lUi);
			foreach (GameObject lPopUp in new[] { lOption, lTutorial, lContinue, lContinueFail, lGameOver }) lPopUp.SetActive(false);
			Add(_StageOwn(lUi, "vMissionLabel").gameObject, "TweenAlpha");
			GameObject lMissionEffect = Child(pUi, "MissionEffectObj");	// the mark of a passed mission, shown by StageUi
			Set(lUi, "vMissionEffectObj", lMissionEffect);
			lMissionEffect.SetActive(false);
		}

		static void _StageGameOver(Component pPopUp, Component pUi)
		{
			GameObject lPopUp = pPopUp.gameObject;
			_StageButton(lPopUp, "GameOverRetryButton", pUi, "RestartGame");
			_StageButton(lPopUp, "GameOverLobbyButton", pUi, "QuitGame");
			GameObject lVideo = Child(lPopUp, "RewardedVideoAvailable");
			Set(pPopUp, "vRewardedVideoAvailableObject", lVideo);
			_StageButton(lVideo, "RewardedVideoButton", pPopUp, "ShowRewardedVideo");
			foreach (string lFaceBook in new[] { "FaceBookPheed", "FaceBookPheedNonReward" })
			{
				GameObject lGroup = Child(lPopUp, lFaceBook);
				Set(pPopUp, "v" + lFaceBook, lGroup);
				GameObject lButton = Child(lGroup, lFaceBook + "Button", "UIButton");
				Set(pPopUp, "v" + lFaceBook + "Button", lButton.GetComponent<UIButton>());
				Set(pPopUp, "v" + lFaceBook + "LabelObject", _StageLocalized(lButton, lFaceBook + "Label", "GameOverPopUp_LogIn"));
			}
			GameObject lNotPheed = Child(lPopUp, "FaceBookNotPheed");
			Set(pPopUp, "vFaceBookNotPheed", lNotPheed);
			_StageLocalized(lNotPheed, "FaceBookNotPheedLabel", "GameOverPopUp_Pheed");
			GameObject lAlert = Child(lPopUp, "PopupFaceBookAlert");
			Set(pPopUp, "vPopupFaceBookAlert", lAlert);
			_StageButton(lAlert, "FaceBookAlertCloseButton", pPopUp, "OnPopupFaceBookAlertClose");
			lAlert.SetActive(false);

			GameObject lMission = Child(lPopUp, "MissionResultPopUp", "StageUiMissionResultPopUp");
			Component lMissionResult = _StageOwn(Get(lMission, "StageUiMissionResultPopUp"));
			Set(pPopUp, "vMissionResultPopUp", lMissionResult);
			Set(lMissionResult, "vNextMessage", Get(_StageLocalized(lMission, "NextMessage", "MissionResult_Next"), "LocalizingLabel"));
			_StageButton(lMission, "MissionResultOkButton", lMissionResult, "OnClickOK");
			GameObject lNextMission = Child(lMission, "NextMissionPopUp", "MissionPopUp");
			Set(lMissionResult, "vNextMissionPopUp", _StageOwn(Get(lNextMission, "MissionPopUp")));
			_StageButton(lNextMission, "MissionCloseButton", Get(lNextMission, "MissionPopUp"), "OnClickCloseButton");
			lNextMission.SetActive(false);
			lMission.SetActive(false);
			_StageOwn(pPopUp);
		}

		static Component _StageHud(GameObject pHud)
		{
			Component lHud = _StageOwn(Get(pHud, "StagePlayerHudEx"));
			foreach (string lLabel in new[] { "vComboACountLabel", "vComboBCountLabel" }) Add(((Component)_StageField(lHud, lLabel)).gameObject, "Animator");
			foreach (string lLines in new[] { "vComboALineAs", "vComboALineBs", "vComboBLineBs" })
				Set(lHud, lLines, Enumerable.Range(0, 9).Select(i => Child(pHud, lLines.Substring(1) + i)).ToArray());
			pHud.SetActive(false);
			return lHud;
		}

		static GameObject _StagePlayerPrefab(string pName)
		{
			GameObject lRoot = Obj(pName, "StagePlayer", "StagePlayerSetup");
			Component lPlayer = Get(lRoot, "StagePlayer");
			GameObject lModel = Child(lRoot, "Model", "Animator", "StagePlayerEventHandler");
			// the SuperJump cast clip: the touch window of the skill's jump count, within its cast delay (SkillTableCSV)
			Engine.DeclareClipEvents(lModel.GetComponent<Animator>(), "SuperJump", (0.2f, "GetTouchTouchInputStart", null), (1.2f, "GetTouchTouchInputEnd", null));
			Renderer lBody = Child(lModel, "Body", "SkinnedMeshRenderer").GetComponent<Renderer>();
			lBody.materials = new[] { new Material((Shader)null) { name = "Body" }, new Material((Shader)null) { name = "Boost" } };
			Set(lPlayer, "vCharacterRenderers", new[] { lBody });	// as StagePlayerSetup saves it in the editor
			Set(lPlayer, "vLinkPointRoots", Enumerable.Range(0, 7).Select(i => Child(lModel, "LinkPoint" + i).transform).ToArray());
			foreach (string lSkill in new[] { "vSuperSkill", "vHyperSkill" })
				Set(lPlayer, lSkill, Add(Child(lRoot, lSkill.Substring(1)), "StagePlayerTouchWarpSkill"));
			// each skill's tap guide plays a finger state per tap on its own animator
			foreach (string lSkill in new[] { "vSuperSkill", "vHyperSkill" })
			{
				Component lSkillComponent = (Component)_StageField(lPlayer, lSkill);
				Set(lSkillComponent, "vNightHandControll", Add(Child(lSkillComponent.gameObject, "NightHand", "Animator"), "NightHandControll"));
			}
			Type lCutscene = FindType("Slate.Cutscene");
			Array lCutscenes = Array.CreateInstance(lCutscene, 4);
			for (int i = 0; i < 4; i++) lCutscenes.SetValue(Resources.Load("Prefabs0/Cutscenes/Cutscene" + i, lCutscene), i);
			Set(lPlayer, "vCutscenes", lCutscenes);
			return lRoot;
		}

		// The scene started alone (as the editor starts any scene): its own GameManager, as the Loading scene holds it,
		// and what the start scenes leave behind: the installed version checked, the AppsFlyer callbacks object, and once
		// GameManager has woken the ranking table of the local account.
		static void _StageGameManager()
		{
			object lPatcher = _StageMain("GamePatcher");
			lPatcher.GetType().GetMethod("CheckVersion").Invoke(lPatcher, null);
			if (_StageMain("AppsFlyerTrackerCallbacks") == null) Obj("AppsFlyerTrackerCallbacks", "AppsFlyerTrackerCallbacks");
			GameObject lManager = _GameManager();
			UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> lLoaded = null;
			lLoaded = (pScene, pMode) =>
			{
				UnityEngine.SceneManagement.SceneManager.sceneLoaded -= lLoaded;
				object lUserData = _StageField(Get(lManager, "GameManager"), "vUserData");
				lUserData.GetType().GetMethod("UpdateRanking").Invoke(lUserData, new object[] { true });
			};
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += lLoaded;
		}

		// ---- helpers of this scene ----
		static object _StageMain(string pType)
		{
			return FindType(pType)?.GetProperty("main", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
		}
		// A prefab's reference to an object of the scene stays empty ("None"); a destroyed component keeps the engine's
		// fill from making one inside the prefab.
		static Component _StageNone(string pType)
		{
			GameObject lObject = new GameObject("None");
			Component lNone = Add(lObject, pType);
			Object.DestroyImmediate(lObject);
			return lNone;
		}
		static object _StageField(Component pOwner, string pField)
		{
			return pOwner.GetType().GetField(pField).GetValue(pOwner);
		}
		// Each empty reference of the component to an engine or plug-in component (a label, a button, a source...) gets
		// an object of its own under the component's object, named after the field, as the editor's scene has it.
		static Component _StageOwn(Component pOwner, params string[] pReturnField)
		{
			Component lReturn = null;
			foreach (FieldInfo lField in pOwner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type lType = lField.FieldType;
				if (!typeof(Component).IsAssignableFrom(lType) || lType.IsAbstract || lType == typeof(Transform) || lType.Assembly == sGame) continue;
				if (!(lField.GetValue(pOwner) is Component lValue) || lValue == null)
				{
					lValue = Child(pOwner.gameObject, lField.Name.Substring(1)).AddComponent(lType);
					lField.SetValue(pOwner, lValue);
				}
				if (pReturnField.Contains(lField.Name)) lReturn = lValue;
			}
			return pReturnField.Length > 0 ? lReturn : pOwner;
		}
		static GameObject _StageButton(GameObject pParent, string pName, Component pTarget, string pMethod)
		{
			GameObject lButton = Child(pParent, pName, "UIButton");
			lButton.GetComponent<UIButton>().onClick.Add(new EventDelegate((MonoBehaviour)pTarget, pMethod));
			return lButton;
		}
		static void _StageBind(Component pOwner, string pButtonField, string pMethod)
		{
			((UIButton)_StageField(pOwner, pButtonField)).onClick.Add(new EventDelegate((MonoBehaviour)pOwner, pMethod));
		}
		static void _StageTrigger(GameObject pObject, Component pTarget, string pPress, string pRelease)
		{
			UIEventTrigger lTrigger = pObject.AddComponent<UIEventTrigger>();
			lTrigger.onPress.Add(new EventDelegate((MonoBehaviour)pTarget, pPress));
			lTrigger.onRelease.Add(new EventDelegate((MonoBehaviour)pTarget, pRelease));
		}
		static GameObject _StageLocalized(GameObject pParent, string pName, string pKey)
		{
			GameObject lLabel = Child(pParent, pName, "UILabel", "LocalizingLabel");
			Set(Get(lLabel, "LocalizingLabel"), "vLabel", lLabel.GetComponent<UILabel>());
			Set(Get(lLabel, "LocalizingLabel"), "vLocalizingKey", pKey);
			return lLabel;
		}
	}

	static class StageArrayExtension
	{
		public static Array ToArray(this System.Collections.Generic.IEnumerable<Component> pItems, Type pType)
		{
			Component[] lItems = pItems.ToArray();
			Array lArray = Array.CreateInstance(pType, lItems.Length);
			Array.Copy(lItems, lArray, lItems.Length);
			return lArray;
		}
	}
}
