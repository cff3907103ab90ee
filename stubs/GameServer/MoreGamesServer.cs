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
using System.Text.Json;

namespace GameServer
{
	public class MoreGamesServer : LoopbackHttpServer
	{
		// a blank (transparent) 1x1 PNG
		static readonly byte[] cBlankImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

		readonly JsonElement[] mGames = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MoreGames.json"))).RootElement.EnumerateArray().ToArray();
		readonly Dictionary<string, string> mMembers = new Dictionary<string, string>();

		protected override void _Serve(HttpListenerContext pContext)
		{
			HttpListenerRequest lRequest = pContext.Request;
			HttpListenerResponse lResponse = pContext.Response;
			string lPath = lRequest.Url.AbsolutePath, lMember = lRequest.QueryString["member_id"], lLog;
			byte[] lBytes = null;
			if (lPath.EndsWith("/setUserApp") && !string.IsNullOrEmpty(lMember))
			{
				mMembers[lMember] = lRequest.QueryString["app_id"];
				lBytes = JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { ["result"] = 0 });
				lLog = "setUserApp member=" + lMember + " app=" + mMembers[lMember] + " members=" + mMembers.Count;
			}
			else if (lPath.EndsWith("/index"))
			{
				string lLocale = lRequest.QueryString["locale"];
				List<JsonElement> lList = mGames.Where(g => g.GetProperty("adset_type").GetString() == lRequest.QueryString["adset_type"]
					&& g.GetProperty("locale").EnumerateArray().Any(l => l.GetString() == "GO" || l.GetString() == lLocale)).Select(g => g.GetProperty("content")).ToList();
				lBytes = JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { ["content_list"] = lList });
				lLog = "index app=" + lRequest.QueryString["app_id"] + " locale=" + lLocale + " member=" + lMember + " games=" + lList.Count;
			}
			else
			{
				bool lIsImage = mGames.Select(g => g.GetProperty("content")).Any(c => new Uri(c.GetProperty("thumbnail_url").GetString()).AbsolutePath == lPath || new Uri(c.GetProperty("icon_url").GetString()).AbsolutePath == lPath);
				lBytes = lIsImage ? cBlankImage : null;
				lLog = lPath + (lIsImage ? " (blank image)" : " not found");
			}
			Console.WriteLine("MoreGames " + lLog);

			lResponse.StatusCode = lBytes == null ? 404 : 200;
			lResponse.ContentType = lBytes == cBlankImage ? "image/png" : "application/json; charset=utf-8";
			lBytes = lBytes ?? new byte[0];
			lResponse.ContentLength64 = lBytes.Length;
			lResponse.OutputStream.Write(lBytes, 0, lBytes.Length);
			lResponse.Close();
		}
	}
}
