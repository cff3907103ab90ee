// Stand-in for the Fyber ads SDK (FyberPlugin): no network. Requests answer "no ad available" unless a test sets
// sIsAdAvailable; a shown ad is watched to the end; the virtual-currency request answers no coins.
namespace FyberPlugin
{
	public enum AdFormat { OFFER_WALL, REWARDED_VIDEO, INTERSTITIAL }
	public enum AdStatus { OK }

	public class Ad
	{
		public AdFormat AdFormat { get; internal set; }
		public void Start()
		{
			FyberCallback.AdStarted?.Invoke(this);
			FyberCallback.AdFinished?.Invoke(new AdResult { AdFormat = AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" });
		}
	}
	public class AdResult
	{
		public AdFormat AdFormat { get; internal set; }
		public AdStatus Status { get; internal set; }
		public string Message { get; internal set; }
	}
	public class RequestError { public string Description { get; internal set; } }
	public class VirtualCurrencyResponse
	{
		public double DeltaOfCoins { get; internal set; }
		public string LatestTransactionId { get; internal set; }
		public string CurrencyId { get; internal set; }
		public string CurrencyName { get; internal set; }
		public bool DefaultCurrency { get; internal set; }
	}
	public class VirtualCurrencyErrorResponse
	{
		public string Type { get; internal set; }
		public string Code { get; internal set; }
		public string Message { get; internal set; }
	}

	public static class FyberCallback
	{
		public static System.Action<string> NativeError;
		public static System.Action<Ad> AdAvailable;
		public static System.Action<AdFormat> AdNotAvailable;
		public static System.Action<RequestError> RequestFail;
		public static System.Action<Ad> AdStarted;
		public static System.Action<AdResult> AdFinished;
		public static System.Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
		public static System.Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;
	}

	public class Fyber
	{
		public static bool sIsAdAvailable;

		public static Fyber With(string appId) { return new Fyber(); }
		public Fyber WithSecurityToken(string securityToken) { return this; }
		public void Start() { }

		internal static void Request(AdFormat pFormat)
		{
			if (sIsAdAvailable) FyberCallback.AdAvailable?.Invoke(new Ad { AdFormat = pFormat });
			else FyberCallback.AdNotAvailable?.Invoke(pFormat);
		}
	}

	public class OfferWallRequester
	{
		public static OfferWallRequester Create() { return new OfferWallRequester(); }
		public void Request() { Fyber.Request(AdFormat.OFFER_WALL); }
	}
	public class RewardedVideoRequester
	{
		public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
		public void Request() { Fyber.Request(AdFormat.REWARDED_VIDEO); }
	}
	public class VirtualCurrencyRequester
	{
		public static VirtualCurrencyRequester Create() { return new VirtualCurrencyRequester(); }
		public void Request()
		{
			FyberCallback.VirtualCurrencySuccess?.Invoke(new VirtualCurrencyResponse { DeltaOfCoins = 0, LatestTransactionId = "", CurrencyId = "coins", CurrencyName = "coins", DefaultCurrency = true });
		}
	}
}
