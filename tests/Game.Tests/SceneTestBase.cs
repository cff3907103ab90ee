using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FyberPlugin;
using GameServer;
using SelleDor.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// What every test that boots the player's scenes starts and ends with: no object left from the test before, its
	// own prefs file, an English device in the US, the billing and ad stand-ins at their defaults (unpaid, no ad), and
	// the game offline unless the test starts the HTTP server stand-in. mLog holds the lines logged during the test (the
	// SDK stand-ins print there what the game hands them).
	public abstract class SceneTestBase : IDisposable
	{
		protected readonly string mPrefs = Path.Combine(Path.GetTempPath(), "jump-tests-" + Guid.NewGuid().ToString("N") + ".json");
		protected HttpServer mServer;
		protected MoreGamesServer mMoreGames;
		protected readonly List<string> mLog = new List<string>();

		protected SceneTestBase()
		{
			_DestroyAll();
			PlayerPrefs.UseFile(mPrefs);
			Application.systemLanguage = SystemLanguage.English;
			Application.sOpenedUrls.Clear();
			PPPlugController.sLocale = "US";
			PPPlugController.sPurchaseResult = "20001";
			Fyber.sIsAdAvailable = false;
			Player.Scenes.sLocalServerUrl = "http://127.0.0.1:1/";		// nothing listens there: offline
			WWW.sHosts = null;		// the more-games hosts unreachable
			Application.logMessageReceived += _OnLog;
		}

		void _OnLog(string pText, string pStackTrace, LogType pType) { mLog.Add(pText); }

		public virtual void Dispose()
		{
			Application.logMessageReceived -= _OnLog;
			PPPlugController.sPurchaseResult = "20001";
			Fyber.sIsAdAvailable = false;
			mServer?.Stop();
			mMoreGames?.Stop();
			_DestroyAll();
			File.Delete(mPrefs);
			File.Delete(mPrefs + ".device");
		}

		protected int _StartServer(int pPort = 0)
		{
			mServer = new HttpServer();
			mServer.Start(pPort);
			Player.Scenes.sLocalServerUrl = "http://127.0.0.1:" + mServer.aPort + "/";
			return mServer.aPort;
		}

		// The game from its first scene, the start button tapped (a later launch has none).
		protected static void _Launch()
		{
			Player.Program.Boot("Launch", new string[0]);
			Player.Host.Click("StartButton");
		}

		protected static string _Scene() { return SceneManager.GetActiveScene().name; }

		protected static bool _Active(string pName)
		{
			GameObject lObject = Player.Host.FindActive(pName);
			return lObject != null && lObject.activeInHierarchy;
		}

		protected static void _Run(int pFrames) { Engine.RunFrames(pFrames); }

		// Frames until pDone (at most 30 s of game time).
		protected static void _RunUntil(Func<bool> pDone)
		{
			for (int i = 0; i < 900 && !pDone(); i++) Engine.RunFrame();
			Assert.True(pDone(), "still in " + _Scene());
		}

		protected static void _Click(string pName)
		{
			Assert.True(Player.Host.Click(pName), "no active " + pName);
			_Run(3);
		}

		// The text of a label (uGUI or NGUI) or an input field.
		protected static string _Text(string pName)
		{
			GameObject lObject = Player.Host.FindActive(pName);
			Assert.True(lObject != null, "no active " + pName);
			return lObject.GetComponent<Text>()?.text ?? lObject.GetComponent<UILabel>()?.text ?? lObject.GetComponent<InputField>().text;
		}

		protected static void _DestroyAll()
		{
			foreach (GameObject lRoot in SceneManager.GetActiveScene().GetRootGameObjects().Concat(PPPlugController.Instance.gameObject.scene.GetRootGameObjects()))
				Object.DestroyImmediate(lRoot);
		}
	}
}
