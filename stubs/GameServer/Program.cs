// Stands in for the game's server machines: starts the HTTP game server, the Finger battle server, the Photon room
// service and the more-games service on loopback.
// Usage: GameServer [httpPort (JUMP_HTTP_PORT, 38300)] [fingerPort (JUMP_FINGER_PORT, 7335)] [photonPort (JUMP_PHOTON_PORT, 5055)]
// [moreGamesPort (JUMP_MOREGAMES_PORT, 38301)] [--seconds N]; stops on Ctrl-C/SIGTERM.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] pArgs)
		{
			List<string> lArgs = new List<string>(pArgs);
			int lSeconds = -1;
			int lIdx = lArgs.IndexOf("--seconds");
			if (lIdx >= 0)
			{
				lSeconds = (int)(double.Parse(lArgs[lIdx + 1], CultureInfo.InvariantCulture) * 1000);
				lArgs.RemoveRange(lIdx, 2);
			}

			HttpServer lHttp = new HttpServer();
			lHttp.Start(_Port(lArgs, 0, "JUMP_HTTP_PORT", 38300));
			FingerServer lFinger = new FingerServer();
			lFinger.Start(_Port(lArgs, 1, "JUMP_FINGER_PORT", 7335));
			PhotonServer lPhoton = new PhotonServer();
			lPhoton.Start(_Port(lArgs, 2, "JUMP_PHOTON_PORT", 5055));
			MoreGamesServer lMoreGames = new MoreGamesServer();
			lMoreGames.Start(_Port(lArgs, 3, "JUMP_MOREGAMES_PORT", 38301));
			Console.WriteLine("GameServer: http://127.0.0.1:" + lHttp.aPort + "/  finger 127.0.0.1:" + lFinger.aPort + "  photon 127.0.0.1:" + lPhoton.aPort + "  more-games http://127.0.0.1:" + lMoreGames.aPort + "/ (JUMP_HOSTS names it)");

			ManualResetEventSlim lStop = new ManualResetEventSlim();
			using PosixSignalRegistration lInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; lStop.Set(); });
			using PosixSignalRegistration lTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; lStop.Set(); });
			lStop.Wait(lSeconds);

			lHttp.Stop();
			lFinger.Stop();
			lPhoton.Stop();
			lMoreGames.Stop();
			Console.WriteLine("GameServer: stopped");
			return 0;
		}

		static int _Port(List<string> pArgs, int pIdx, string pEnv, int pDefault)
		{
			string lText = pArgs.Count > pIdx ? pArgs[pIdx] : Environment.GetEnvironmentVariable(pEnv);
			return string.IsNullOrEmpty(lText) ? pDefault : int.Parse(lText);
		}
	}
}
