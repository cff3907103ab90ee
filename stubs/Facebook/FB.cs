// Stand-in for the Facebook Unity SDK (Facebook.Unity): no network. Init succeeds and calls back, nobody is ever
// logged in: login answers cancelled, every other request answers with an error.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult { bool Cancelled { get; } string Error { get; } }
	public interface ILoginResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IAppInviteResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAccessTokenRefreshResult : IResult { }

	class Result : ILoginResult, IShareResult, IAppInviteResult, IAppRequestResult, IGraphResult, IAccessTokenRefreshResult
	{
		public bool Cancelled { get; set; }
		public string Error { get; set; }
	}

	public class AccessToken { }
	public enum OGActionType { SEND }
	public enum HttpMethod { GET }

	public static class FB
	{
		const string cNotLoggedIn = "Facebook is not available: not logged in";
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return false; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) { IsInitialized = true; onInitComplete?.Invoke(); }
		public static void ActivateApp() { }
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { callback?.Invoke(new Result { Cancelled = true }); }
		public static void LogOut() { }
		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			callback?.Invoke(new Result { Error = cNotLoggedIn });
		}
		public static void AppRequest(string message, OGActionType actionType, object objectId, IEnumerable<string> to, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			callback?.Invoke(new Result { Error = cNotLoggedIn });
		}
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) { callback?.Invoke(new Result { Error = cNotLoggedIn }); }

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback) { callback?.Invoke(new Result { Error = cNotLoggedIn }); }
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback) { callback?.Invoke(new Result { Error = cNotLoggedIn }); }
		}
	}
}
