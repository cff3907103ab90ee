// Stands in for the game's HTTP server (GameHttpNetwork, Local = http://127.0.0.1:38300/): one record per user in memory.
// Request: POST <url>/<requestName>, form-urlencoded fields. Reply: a JSON object, every scalar a string, "RESULT" "0" or an
// error number; onlineLogin answers the user keys at the top level and starts a session (cookie JUMPSID), the other game
// requests answer under "USER_INFO" for the session's user, or cNotLoggedIn without a valid session; logout ends it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace GameServer
{
	public class HttpServer : LoopbackHttpServer
	{
		public const string cSessionCookie = "JUMPSID";
		public const string cOk = "0", cNotLoggedIn = "101", cUnknownRequest = "102", cNotEnoughGold = "103", cBadReceipt = "105", cUsedReceipt = "106";
		// cStartGold: the game's StartGold (GameConfigTableCSV.csv), which the server holds as its own setting
		const int cStartGold = 500, cStartGrade = 30, cStartCharSelection = 1001, cStartCharState = 1;

		class User
		{
			public string vLoginId, vNickname;
			public int vGsn, vAccountType, vGold, vGrade = cStartGrade, vBestGrade = cStartGrade, vCharSelection = cStartCharSelection, vCharState = cStartCharState;
			public int vPlayCount, vBestHeight, vSkill1Count, vSkill2Count, vBannerReward, vGameVersion, vOs;
			public int vFaceBookLogin, vFaceBookShareCount, vAttendanceNo, vDayCount;
			public DateTime vRegDate, vLastLogin, vLastLoginLocal, vBannerRewardTime, vFaceBookShareTime, vAttendanceDate;
		}

		readonly Dictionary<string, User> mUsers = new Dictionary<string, User>();
		readonly Dictionary<string, User> mSessions = new Dictionary<string, User>();
		readonly HashSet<string> mReceipts = new HashSet<string>();

		protected override void _Serve(HttpListenerContext pContext)
		{
			string lBody = new StreamReader(pContext.Request.InputStream, Encoding.UTF8).ReadToEnd();
			NameValueCollection lForm = HttpUtility.ParseQueryString(lBody);
			lForm.Add(HttpUtility.ParseQueryString(pContext.Request.Url.Query));
			string[] lPath = pContext.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
			string lName = lPath.Length > 0 ? lPath[lPath.Length - 1] : string.Empty;

			Cookie lCookie = pContext.Request.Cookies[cSessionCookie];
			User lUser = null;
			if (lCookie != null)
			{
				mSessions.TryGetValue(lCookie.Value, out lUser);
			}

			Dictionary<string, object> lReply = new Dictionary<string, object>();
			string lResult = cOk;
			switch (lName)
			{
				case "onlineCheckAlive":
					break;
				case "logout":
					if (lUser == null) { lResult = cNotLoggedIn; break; }
					mSessions.Remove(lCookie.Value);
					break;
				case "onlineLogin":
					lUser = _Login(lForm, lReply);
					if (lUser == null) { lResult = cUnknownRequest; break; }
					string lSession = Guid.NewGuid().ToString("N");
					mSessions[lSession] = lUser;
					pContext.Response.SetCookie(new Cookie(cSessionCookie, lSession, "/"));
					break;
				default:
					Dictionary<string, object> lInfo = new Dictionary<string, object>();
					lResult = lUser == null ? cNotLoggedIn : _Apply(lName, lUser, lForm, lInfo);
					if (lResult == cOk)
					{
						foreach (KeyValuePair<string, object> lPair in _Info(lUser)) { lInfo.TryAdd(lPair.Key, lPair.Value); }
						lReply["USER_INFO"] = lInfo;
					}
					break;
			}
			lReply["RESULT"] = lResult;
			Console.WriteLine("HTTP " + lName + " user=" + (lUser != null ? lUser.vGsn.ToString() : "-") + " result=" + lResult);

			byte[] lBytes = JsonSerializer.SerializeToUtf8Bytes(lReply);
			pContext.Response.ContentType = "application/json; charset=utf-8";
			pContext.Response.ContentLength64 = lBytes.Length;
			pContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
			pContext.Response.Close();
		}

		User _Login(NameValueCollection pForm, Dictionary<string, object> pReply)
		{
			string lLoginId = pForm["bribevelLoginId"];
			if (string.IsNullOrEmpty(lLoginId)) { lLoginId = pForm["usn"]; }
			if (string.IsNullOrEmpty(lLoginId)) { return null; }

			User lUser = null;
			foreach (User lEach in mUsers.Values)
			{
				if (lEach.vLoginId == lLoginId) { lUser = lEach; }
			}
			bool lIsNew = lUser == null;
			if (lIsNew)
			{
				lUser = new User { vLoginId = lLoginId, vGsn = mUsers.Count + 1, vGold = cStartGold, vRegDate = DateTime.Now, vLastLogin = DateTime.UtcNow, vLastLoginLocal = DateTime.Now };
				lUser.vNickname = "Guest" + lUser.vGsn;
				mUsers[lUser.vGsn.ToString()] = lUser;
			}
			lUser.vAccountType = _Int(pForm, "accountType");
			lUser.vOs = _Int(pForm, "os");
			lUser.vGameVersion = _Int(pForm, "ver");

			foreach (KeyValuePair<string, object> lPair in _Info(lUser)) { pReply[lPair.Key] = lPair.Value; }
			pReply["NEW_ACCOUNT"] = lIsNew ? "1" : "0";
			lUser.vLastLogin = DateTime.UtcNow;
			lUser.vLastLoginLocal = DateTime.Now;
			return lUser;
		}

		string _Apply(string pName, User pUser, NameValueCollection pForm, Dictionary<string, object> pInfo)
		{
			DateTime lLogTime = _Time(pForm, "logTimeLocal");
			switch (pName)
			{
				case "onlineGameUserInfo":
					break;
				case "onlineSetNickname":
					pUser.vNickname = pForm["nickname"] ?? pUser.vNickname;
					break;
				case "accountMapping":
					pUser.vNickname = pForm["nickname"] ?? pUser.vNickname;
					pUser.vGold = _Int(pForm, "gold");
					pUser.vGrade = _Int(pForm, "grade");
					pUser.vBestGrade = Math.Min(pUser.vBestGrade, pUser.vGrade);		// the local data's grade-up rewards are in its gold
					pUser.vCharSelection = _Int(pForm, "charSelection");
					pUser.vCharState = _Int(pForm, "charState");
					pUser.vPlayCount = _Int(pForm, "playCount");
					pUser.vBestHeight = _Int(pForm, "bestHeight");
					pUser.vSkill1Count = _Int(pForm, "firstSkillCount");
					pUser.vSkill2Count = _Int(pForm, "secondSkillCount");
					pUser.vGameVersion = _Int(pForm, "gameVersion");
					pUser.vOs = _Int(pForm, "os");
					pUser.vAttendanceNo = _Int(pForm, "attendanceNo");
					pUser.vDayCount = _Int(pForm, "dayCount");
					pUser.vFaceBookLogin = _Int(pForm, "facebookLogin");
					pUser.vFaceBookShareTime = _Time(pForm, "facebookFeed");
					pUser.vFaceBookShareCount = _Int(pForm, "facebookFeedCount");
					pUser.vRegDate = _Time(pForm, "regDate");
					pUser.vBannerReward = _Int(pForm, "bannerReward");
					break;
				case "currentCharacter":
					pUser.vCharSelection = _Int(pForm, "charSelection");
					break;
				case "onlineLogPlay":
					pUser.vPlayCount++;
					pUser.vGold += _Int(pForm, "rewardGold");
					if (_Int(pForm, "recordHeight") >= pUser.vBestHeight)
					{
						pUser.vBestHeight = _Int(pForm, "recordHeight");
						pUser.vSkill1Count = _Int(pForm, "skillA");
						pUser.vSkill2Count = _Int(pForm, "skillB");
					}
					break;
				case "onlineLogGrade":
					pUser.vGrade = _Int(pForm, "grade");
					if (pUser.vGrade < pUser.vBestGrade) { pUser.vGold += _Int(pForm, "rewardGold"); }		// once per grade reached (1 is the top)
					pUser.vBestGrade = Math.Min(pUser.vBestGrade, pUser.vGrade);
					break;
				case "onlineLogGold":
					pUser.vGold = Math.Max(0, pUser.vGold + _Int(pForm, "changeGold"));
					break;
				case "onlineLogFaceBookFirstLogin":
					if (pUser.vFaceBookLogin == 0) { pUser.vGold += _Int(pForm, "changeGold"); }
					pUser.vFaceBookLogin = 1;
					break;
				case "onlineLogFaceBookFeedShare":
					DateTime lShareTime = _Time(pForm, "feedShareTimeLocal");
					if (pUser.vFaceBookShareTime.Date != lShareTime.Date)
					{
						pUser.vGold += _Int(pForm, "changeGold");
						pUser.vFaceBookShareTime = lShareTime;
						pUser.vFaceBookShareCount = _Int(pForm, "shareCount");
					}
					break;
				case "onlineLogChar":
					int lSpecNo = _Int(pForm, "changeCharSpecNo");
					int lDigit = (int)Math.Pow(10, lSpecNo / 1000 - 1);
					bool lIsOwned = ((pUser.vCharState / lDigit % 10) & (lSpecNo % 10)) != 0;
					if (_Int(pForm, "unlockType") == 1)
					{
						string lError = _UseReceipt(pForm["receipt"]);
						if (lError != cOk) { return lError; }
					}
					else if (_Int(pForm, "changeType") == 0 && lIsOwned == false)
					{
						if (pUser.vGold < _Int(pForm, "changeGold")) { return cNotEnoughGold; }
						pUser.vGold -= _Int(pForm, "changeGold");
					}
					if (lIsOwned == false) { pUser.vCharState += lDigit * (lSpecNo % 10); }
					break;
				case "jumpContinue":
					return _UseReceipt(pForm["receipt"]);
				case "syncPlayer":
					pUser.vGold = _Int(pForm, "currentGold");
					pUser.vPlayCount = _Int(pForm, "playCount");
					pUser.vGrade = _Int(pForm, "grade");
					pUser.vBestHeight = _Int(pForm, "bestHeight");
					pUser.vSkill1Count = _Int(pForm, "firstSkillCount");
					pUser.vSkill2Count = _Int(pForm, "secondSkillCount");
					pUser.vFaceBookLogin = _Int(pForm, "faceBookLogin");
					pUser.vFaceBookShareCount = _Int(pForm, "faceBookFeedCount");
					pUser.vFaceBookShareTime = _Time(pForm, "faceBookFeedTimeLocal");
					break;
				case "onlineLogAttendance":
					bool lIsNewDay = pUser.vAttendanceDate.Date != lLogTime.Date;
					if (lIsNewDay)
					{
						pUser.vAttendanceNo = _Int(pForm, "attendanceNo");
						pUser.vDayCount = _Int(pForm, "dayCount");
						pUser.vAttendanceDate = lLogTime;
						pUser.vGold += _Int(pForm, "rewardGold");
					}
					pInfo["NEW_ATTENDANCE"] = lIsNewDay.ToString();
					break;
				case "jumparenaBanner":
					bool lIsReward = pUser.vBannerReward == 0;
					if (lIsReward)
					{
						pUser.vBannerReward = 1;
						pUser.vBannerRewardTime = lLogTime;
						pUser.vGold += _Int(pForm, "rewardGold");
					}
					pInfo["BANNER_REWARD"] = lIsReward.ToString();
					break;
				default:
					return cUnknownRequest;
			}
			return cOk;
		}

		string _UseReceipt(string pReceipt)
		{
			if (string.IsNullOrEmpty(pReceipt)) { return cBadReceipt; }
			string lKey = pReceipt;
			try
			{
				using JsonDocument lDoc = JsonDocument.Parse(pReceipt);
				if (lDoc.RootElement.TryGetProperty("transaction_id", out JsonElement lId)) { lKey = lId.ToString(); }
			}
			catch (JsonException) { }
			return mReceipts.Add(lKey) ? cOk : cUsedReceipt;
		}

		static Dictionary<string, object> _Info(User pUser)
		{
			return new Dictionary<string, object>
			{
				["BRIBEVEL_LOGIN_ID"] = pUser.vLoginId, ["ACCOUNT_TYPE"] = _Text(pUser.vAccountType), ["GSN"] = _Text(pUser.vGsn),
				["NICKNAME"] = pUser.vNickname, ["GOLD"] = _Text(pUser.vGold), ["GRADE"] = _Text(pUser.vGrade),
				["CHAR_SELECTION"] = _Text(pUser.vCharSelection), ["CHAR_STATE"] = _Text(pUser.vCharState),
				["PLAY_COUNT"] = _Text(pUser.vPlayCount), ["BEST_HEIGHT"] = _Text(pUser.vBestHeight),
				["FIRST_SKILL_COUNT"] = _Text(pUser.vSkill1Count), ["SECOND_SKILL_COUNT"] = _Text(pUser.vSkill2Count),
				["BANNER_REWARD"] = _Text(pUser.vBannerReward), ["BANNER_REWARD_TIME"] = _Date(pUser.vBannerRewardTime),
				["REG_DATE"] = _Date(pUser.vRegDate), ["GAME_VERSION"] = _Text(pUser.vGameVersion), ["OS"] = _Text(pUser.vOs),
				["LAST_LOGIN_TIME"] = _Date(pUser.vLastLogin), ["LAST_LOGIN_TIME_LOCAL"] = _Date(pUser.vLastLoginLocal),
				["FACEBOOK_LOGIN"] = _Text(pUser.vFaceBookLogin), ["FACEBOOK_SHARE_TIMESTAMP"] = _Date(pUser.vFaceBookShareTime),
				["FACEBOOK_SHARE_COUNT"] = _Text(pUser.vFaceBookShareCount),
				["NUMBER"] = _Text(pUser.vAttendanceNo), ["DAY_COUNT"] = _Text(pUser.vDayCount), ["LOG_DATE_LOCAL"] = _Date(pUser.vAttendanceDate),
			};
		}

		static int _Int(NameValueCollection pForm, string pKey)
		{
			int lValue;
			int.TryParse(pForm[pKey], NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue);
			return lValue;
		}

		// "...JavaScriptMilliseconds" fields: milliseconds since 1970-01-01 of the (local) wall time
		static DateTime _Time(NameValueCollection pForm, string pKey)
		{
			long lMs;
			if (long.TryParse(pForm[pKey], NumberStyles.Integer, CultureInfo.InvariantCulture, out lMs) == false) { return DateTime.Now; }
			return lMs <= (DateTime.MinValue - DateTime.UnixEpoch).TotalMilliseconds ? DateTime.MinValue : DateTime.UnixEpoch.AddMilliseconds(lMs);
		}

		static string _Text(int pValue)
		{
			return pValue.ToString(CultureInfo.InvariantCulture);
		}

		static string _Date(DateTime pTime)
		{
			return pTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
		}
	}
}
