// What the server stand-ins share: a listener on loopback (port 0: a free one), its loop, and Stop.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
	// A TCP server: each connection served on its own task, closed when _Serve returns or the server stops.
	public abstract class LoopbackTcpServer
	{
		readonly List<TcpClient> mConnections = new List<TcpClient>();
		TcpListener mListener;

		public int aPort { get; private set; }

		public void Start(int pPort)
		{
			mListener = new TcpListener(IPAddress.Loopback, pPort);
			mListener.Start();
			aPort = ((IPEndPoint)mListener.LocalEndpoint).Port;
			Task.Run(_Accept);
		}

		public void Stop()
		{
			mListener.Stop();
			lock (mConnections)
			{
				foreach (TcpClient lTcp in mConnections) { lTcp.Close(); }
			}
		}

		async Task _Accept()
		{
			while (true)
			{
				TcpClient lTcp;
				try { lTcp = await mListener.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				lTcp.NoDelay = true;
				lock (mConnections) { mConnections.Add(lTcp); }
				_ = Task.Run(() =>
				{
					_Serve(lTcp);
					lock (mConnections) { mConnections.Remove(lTcp); }
					lTcp.Close();
				});
			}
		}

		protected abstract void _Serve(TcpClient pTcp);
	}

	// An HTTP server: one request at a time; a request that fails is aborted.
	public abstract class LoopbackHttpServer
	{
		HttpListener mListener;

		public int aPort { get; private set; }

		public void Start(int pPort)
		{
			if (pPort == 0)
			{
				TcpListener lProbe = new TcpListener(IPAddress.Loopback, 0);
				lProbe.Start();
				pPort = ((IPEndPoint)lProbe.LocalEndpoint).Port;
				lProbe.Stop();
			}
			aPort = pPort;
			mListener = new HttpListener();
			mListener.Prefixes.Add("http://127.0.0.1:" + aPort + "/");
			mListener.Start();
			Task.Run(_Loop);
		}

		public void Stop()
		{
			mListener.Close();
		}

		async Task _Loop()
		{
			while (mListener.IsListening)
			{
				HttpListenerContext lContext;
				try { lContext = await mListener.GetContextAsync(); }
				catch (Exception) { return; }
				lock (mListener)
				{
					try { _Serve(lContext); }
					catch (Exception lEx) { Console.WriteLine(GetType().Name + " error " + lEx.Message); lContext.Response.Abort(); }
				}
			}
		}

		protected abstract void _Serve(HttpListenerContext pContext);
	}
}
