// Stand-in for Unity's WWW and WWWForm (Unity is not available here): real HTTP through HttpClient, to loopback only. To keep runs
// deterministic, yielding a WWW (or reading its result) waits for the answer (at most 10 s), so a coroutine that
// yields it goes on in the same frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		// No cookie jar: the caller sends its own "Cookie" header (the game's HttpConnector keeps its session).
		static readonly HttpClient sClient = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task mTask;
		byte[] mBytes = new byte[0];
		string mError;
		readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>();
		Texture2D mTexture;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			// Only this machine's servers (the stand-ins, on loopback) are reachable: any other host answers as it would
			// to a device without network, and no request leaves the machine, unless sHosts points its name here.
			bool lIsLoopback = Uri.TryCreate(url, UriKind.Absolute, out Uri lUri) && (lUri = _MapHost(lUri)).IsLoopback;
			mTask = lIsLoopback ? _Send(lUri.AbsoluteUri, postData, headers) : Task.CompletedTask;
			if (!lIsLoopback) mError = "Cannot resolve destination host";
		}
		WWW(string pUrl, string pError) { url = pUrl; mError = pError; mTask = Task.CompletedTask; }

		// Like a device's hosts file: "name,name=127.0.0.1:port[;...]" (env JUMP_HOSTS) points those host names at a
		// server stand-in on this machine; names it does not give stay unreachable.
		public static string sHosts = Environment.GetEnvironmentVariable("JUMP_HOSTS");
		static Uri _MapHost(Uri pUri)
		{
			foreach (string[] lNamesTarget in (sHosts ?? "").Split(';').Select(e => e.Split('=')).Where(e => e.Length == 2))
				if (lNamesTarget[0].Split(',').Any(n => n.Trim().Equals(pUri.Host, StringComparison.OrdinalIgnoreCase)))
					return new Uri(pUri.Scheme + "://" + lNamesTarget[1].Trim() + pUri.PathAndQuery);
			return pUri;
		}

		// No asset bundles here: the game loads its assets from Resources.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, "asset bundles are not available in this build"); }

		async Task _Send(string pUrl, byte[] pPostData, Dictionary<string, string> pHeaders)
		{
			try
			{
				HttpRequestMessage lRequest = new HttpRequestMessage(pPostData == null ? HttpMethod.Get : HttpMethod.Post, pUrl);
				if (pPostData != null) lRequest.Content = new ByteArrayContent(pPostData);
				if (pHeaders != null)
					foreach (KeyValuePair<string, string> lHeader in pHeaders)
					{
						if (lHeader.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && lRequest.Content != null) lRequest.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(lHeader.Value);
						else lRequest.Headers.TryAddWithoutValidation(lHeader.Key, lHeader.Value);
					}
				using (HttpResponseMessage lResponse = await sClient.SendAsync(lRequest).ConfigureAwait(false))
				{
					mBytes = await lResponse.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					foreach (KeyValuePair<string, IEnumerable<string>> lHeader in lResponse.Headers.Concat(lResponse.Content.Headers))
						mHeaders[lHeader.Key.ToUpperInvariant()] = string.Join(", ", lHeader.Value);
					mHeaders["STATUS"] = "HTTP/1.1 " + (int)lResponse.StatusCode + " " + lResponse.ReasonPhrase;
					if (!lResponse.IsSuccessStatusCode) mError = (int)lResponse.StatusCode + " " + lResponse.ReasonPhrase;
				}
			}
			catch (TaskCanceledException) { mError = "Request timeout"; }
			catch (Exception e) { mError = e.InnerException?.Message ?? e.Message; }
		}
		void _Wait() { mTask.Wait(TimeSpan.FromSeconds(11)); }

		public string url { get; private set; }
		public override bool keepWaiting { get { _Wait(); return false; } }
		public string error { get { _Wait(); return mTask.IsCompleted ? mError : "Request timeout"; } }
		public byte[] bytes { get { _Wait(); return mBytes; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { _Wait(); return mHeaders; } }
		public Texture2D texture
		{
			get
			{
				if (mTexture == null) { mTexture = new Texture2D(2, 2) { name = url }; mTexture.LoadImage(bytes); }
				return mTexture;
			}
		}
		public AssetBundle assetBundle { get { return null; } }
		public void Dispose() { }
	}

	// Fields sent form-urlencoded, as Unity sends a form without binary data.
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" }; } }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", mFields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); } }
	}
}
