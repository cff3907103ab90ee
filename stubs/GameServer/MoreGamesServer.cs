// Stands in for the maker's more-games (cross-promotion) service, which GameMoreGame (more-api/more-dev.example) and
// GameJumpBanner (moregames-api/moregames-dev.example) ask; WWW's JUMP_HOSTS setting points those names here.
// GET /:more_Web/setUserApp?member_id=&app_id= records the member; GET /:more_Web/index?app_id=&locale=&adset_type=&member_id=
// answers {"content_list":[...]}: the games of MoreGames.json whose ad set is adset_type and that target the locale
// (a country, or "GO" for the global set; a global game is shown in every country); their images answer as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	public class MoreGamesServer
	{
		// a blank (transparent) 1x1 PNG
		static readonly byte[] cBlankImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

		readonly JsonElement[] mGames = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MoreGames.json"))).RootElement.EnumerateArray().ToArray();
		readonly Dictionary<string, string> mMembers = new Dictionary<string, string>();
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
				lock (mMembers)
				{
					try { _Serve(lContext.Request, lContext.Response); }
					catch (Exception lEx) { Console.WriteLine("MoreGames error " + lEx.Message); lContext.Response.Abort(); }
				}
			}
		}

		void _Serve(HttpListenerRequest pRequest, HttpListenerResponse pResponse)
		{
			string lPath = pRequest.Url.AbsolutePath, lMember = pRequest.QueryString["member_id"], lLog;
			byte[] lBytes = null;
			if (lPath.EndsWith("/setUserApp") && !string.IsNullOrEmpty(lMember))
			{
				mMembers[lMember] = pRequest.QueryString["app_id"];
				lBytes = JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { ["result"] = 0 });
				lLog = "setUserApp member=" + lMember + " app=" + mMembers[lMember] + " members=" + mMembers.Count;
			}
			else if (lPath.EndsWith("/index"))
			{
				string lLocale = pRequest.QueryString["locale"];
				List<JsonElement> lList = mGames.Where(g => g.GetProperty("adset_type").GetString() == pRequest.QueryString["adset_type"]
					&& g.GetProperty("locale").EnumerateArray().Any(l => l.GetString() == "GO" || l.GetString() == lLocale)).Select(g => g.GetProperty("content")).ToList();
				lBytes = JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { ["content_list"] = lList });
				lLog = "index app=" + pRequest.QueryString["app_id"] + " locale=" + lLocale + " member=" + lMember + " games=" + lList.Count;
			}
			else
			{
				bool lIsImage = mGames.Select(g => g.GetProperty("content")).Any(c => new Uri(c.GetProperty("thumbnail_url").GetString()).AbsolutePath == lPath || new Uri(c.GetProperty("icon_url").GetString()).AbsolutePath == lPath);
				lBytes = lIsImage ? cBlankImage : null;
				lLog = lPath + (lIsImage ? " (blank image)" : " not found");
			}
			Console.WriteLine("MoreGames " + lLog);

			pResponse.StatusCode = lBytes == null ? 404 : 200;
			pResponse.ContentType = lBytes == cBlankImage ? "image/png" : "application/json; charset=utf-8";
			lBytes = lBytes ?? new byte[0];
			pResponse.ContentLength64 = lBytes.Length;
			pResponse.OutputStream.Write(lBytes, 0, lBytes.Length);
			pResponse.Close();
		}
	}
}
