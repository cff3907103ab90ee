using System;

namespace FingerNetworkModule
{
	// Protocol ids of the Finger battle server (client->server and server->client).
	public class FingerPacket
	{
		public enum ECLIENTINTER : ushort
		{
			CI_EnterRoom = 1,
			CI_ReadyToPlay,
			CI_PlayGame,
		}

		public enum EINTERCLIENT : ushort
		{
			IC_GameLibraryRes = 1,
			NUM_IC,
		}
	}

	public delegate void OnPacket(InPacket iPacket);
	public delegate void Received();
}
