// Stand-in for the rest of the SelleDor "PP" SDK that only its sample menu (PPAnotherMenuScript) calls: the SDK's
// events (never raised here), the other login kinds (answer failed: no SNS here), the ad-policy terms, the sample's
// PPMenuScript layout helper and its JSON reader (objects -> Dictionary<string, object>, arrays -> List<object>).
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace SelleDor.Unity
{
	public partial class PPPlugController
	{
		public event Action<string> OnProfileChange, OnViewClose, OnRetryPurchase, OnRetryUnfinishedPurchaseStart, OnRetryUnfinishedPurchaseEnd;

		bool mIsAdvertiseTerm, mIsAdvertiseNightTerm;

		public void CheckPublisherPolicy(PPEventHandler pHandler) { _Answer(pHandler, true, _Response(0, "{}")); }
		public void AutologinWithSNS(PPEventHandler pHandler) { _Answer(pHandler, false, _Response(1, "{}")); }
		public void LoginBySNS(Constants.ServiceProvider pProvider, PPEventHandler pHandler) { _Answer(pHandler, false, _Response(1, "{}")); }
		public void LoginBySNS(Constants.ServiceProvider pProvider, string pAccessToken, PPEventHandler pHandler) { _Answer(pHandler, false, _Response(1, "{}")); }
		public void LoginByMemberChoice(int pMemberNo, PPEventHandler pHandler) { _Answer(pHandler, false, _Response(1, "{}")); }
		public void LoginByAccessToken(string pAccessToken, PPEventHandler pHandler) { _Answer(pHandler, false, _Response(1, "{}")); }
		public bool IsAdvertiseTerm() { return mIsAdvertiseTerm; }
		public bool IsAdvertiseNightTerm() { return mIsAdvertiseNightTerm; }
		public void SetAdvertisePolicy(bool pIsAgreed, bool pIsNightAgreed) { mIsAdvertiseTerm = pIsAgreed; mIsAdvertiseNightTerm = pIsNightAgreed; }
	}

	public static class JSON
	{
		public static T FromJson<T>(string pJson)
		{
			using (JsonDocument lDocument = JsonDocument.Parse(pJson)) return (T)_Value(lDocument.RootElement);
		}
		static object _Value(JsonElement pElement)
		{
			switch (pElement.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> lObject = new Dictionary<string, object>();
					foreach (JsonProperty lProperty in pElement.EnumerateObject()) lObject[lProperty.Name] = _Value(lProperty.Value);
					return lObject;
				case JsonValueKind.Array:
					List<object> lList = new List<object>();
					foreach (JsonElement lItem in pElement.EnumerateArray()) lList.Add(_Value(lItem));
					return lList;
				case JsonValueKind.String: return pElement.GetString();
				case JsonValueKind.Number: return pElement.TryGetInt64(out long lLong) ? (object)lLong : pElement.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

namespace SelleDor.Unity.Constants
{
	public enum ServiceProvider { facebook, google, naver, kakao }
}

namespace SelleDor.Unity.Example
{
	public static class PPMenuScript
	{
		public static void CalculateUIProperty(out int oFontSize, out int oButtonWidth, out int oButtonHeight)
		{
			oFontSize = Screen.height / 40;
			oButtonWidth = Screen.width / 2 - 40;
			oButtonHeight = Screen.height / 16;
		}
	}
}
