// The host's part (what the Unity player does): declares the scenes and prefabs (Scenes.cs), starts the first scene
// or the one named on the command line, runs frames and reads typed commands from stdin (see README).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string lScene = args.Length > 0 ? args[0] : null;
			Boot(lScene, args.Skip(1).ToArray());
			string lLine;
			while (!Application.isQuitRequested && (lLine = Console.In.ReadLine()) != null)
			{
				string lReply;
				try { lReply = Command(lLine); }
				catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException) { lReply = "bad argument: " + e.Message; }
				if (lReply != null) Console.Out.WriteLine(lReply);
			}
			if (!Application.isQuitRequested) Application.Quit();
			return 0;
		}

		// Declares the scenes and starts one (the game's first scene when none is named), running its first frame.
		public static void Boot(string pScene, string[] pOptions)
		{
			Scenes.Declare(pOptions ?? new string[0]);
			Engine.LoadSceneNow(pScene ?? Engine.sSceneOrder[0]);
			Engine.RunFrame();
		}

		public static string Command(string pLine)
		{
			string[] lParts = pLine.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (lParts.Length == 0) return null;
			string lArg = lParts.Length > 1 ? pLine.Trim().Substring(lParts[0].Length).Trim() : "";
			switch (lParts[0])
			{
			case "frames": Engine.RunFrames(lParts.Length > 1 ? int.Parse(lParts[1]) : 1); return null;
			case "seconds": Engine.RunFrames((int)Math.Ceiling(float.Parse(lArg, System.Globalization.CultureInfo.InvariantCulture) / Engine.sFrameSeconds)); return null;
			case "click": return Host.Click(lArg) ? null : "no active object named '" + lArg + "'";
			case "press": Host.Press(true); return null;
			case "release": Host.Press(false); return null;
			case "key":
				KeyCode lKey = (KeyCode)Enum.Parse(typeof(KeyCode), lArg, true);
				Input.SetKey(lKey, true); Engine.RunFrame(); Input.SetKey(lKey, false); Engine.RunFrame();
				return null;
			case "type":
				string[] lNameText = lArg.Split(new[] { ' ' }, 2);
				return Host.Type(lNameText[0], lNameText.Length > 1 ? lNameText[1] : "") ? null : "no input named '" + lNameText[0] + "'";
			case "message":
				string[] lMessage = lArg.Split(new[] { ' ' }, 3);
				GameObject lTarget = lMessage.Length > 1 ? Host.FindActive(lMessage[0]) : null;
				if (lTarget == null) return "no active object named '" + lMessage[0] + "'";
				lTarget.SendMessage(lMessage[1], lMessage.Length > 2 ? lMessage[2] : null, SendMessageOptions.DontRequireReceiver);
				Engine.RunFrame();
				return null;
			case "set":
				string[] lNameValue = lArg.Split(new[] { ' ' }, 2);
				return lNameValue.Length > 1 && Host.SetValue(lNameValue[0], float.Parse(lNameValue[1], System.Globalization.CultureInfo.InvariantCulture)) ? null : "no slider named '" + lNameValue[0] + "'";
			case "dump": return Host.Dump();
			case "scene": return SceneManager.GetActiveScene().name;
			case "quit": Application.Quit(); return null;
			default: return "unknown command '" + lParts[0] + "' (frames N, seconds S, click NAME, press, release, key KEY, type NAME TEXT, message NAME METHOD [ARG], set NAME VALUE, dump, scene, quit)";
			}
		}
	}
}
