/*
 * Bundles one GameLogger.LogData with the delegate to call on its online response, plus a
 * send-complete flag that starts false.
 */
using UnityEngine;

public class HttpPacket
{
	public GameLogger.LogData vLogData;
	public GameNetworkProtocol.OnOnlineResponseDelegate vResponseDelegate { get; set; }
	public bool vIsSendComplete;

	public HttpPacket(GameLogger.LogData pLogData, GameNetworkProtocol.OnOnlineResponseDelegate pResponseDelegate) : this()
	{
		vLogData = pLogData;
		vResponseDelegate = pResponseDelegate;
	}

	private HttpPacket()
	{
		vIsSendComplete = false;
	}
}
