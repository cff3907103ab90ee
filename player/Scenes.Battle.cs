// The "BattleStage" scene: the Stage scene (Scenes.Stage.cs) in PvP, with the battle protocol named after the scene name
// (`player BattleStage Finger|Photon`, Finger when none is named) and the Finger server on loopback, at the port of
// $JUMP_FINGER_PORT or else the inspector's 7335.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		static partial void DeclareBattle()
		{
			Engine.DeclareScene("BattleStage", () =>
			{
				StageScene("Pvp", sOptions.FirstOrDefault(o => !o.Contains("=")) ?? "Finger");
				Component lFinger = Get(GameObject.Find("Stage/Network/FingerProtocol"), "StageFingerProtocol");
				Set(lFinger, "vGameServerIP", "127.0.0.1");
				string lPort = Environment.GetEnvironmentVariable("JUMP_FINGER_PORT");
				if (!string.IsNullOrEmpty(lPort)) Set(lFinger, "vGameServerPort", int.Parse(lPort));
			});
		}
	}
}
