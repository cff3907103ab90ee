// Stand-in for the SelleDor "PP" plug-in SDK (PPPlugController, PPEventHandler, PPUtils, Constants.Android): no store,
// no network. Guest login gives a stable login id made from the device id, purchases answer unpaid unless a test sets
// sPurchaseResult, restore finds nothing, permissions are granted; alarms, purchases and tracking calls are printed on the
// log ("[PP] ..."). Answers come one frame later through the handler the caller passed, as the native plug-in answers
// through its GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;
using SelleDor.Unity.Constants.Android;

namespace SelleDor.Unity
{
	public class PPEventHandler
	{
		internal readonly Action<string> mOnSuccess, mOnFail;
		public PPEventHandler(Action<string> success, Action<string> fail) { mOnSuccess = success; mOnFail = fail; }
	}

	public static class PPUtils
	{
		public static void Log(string pMessage) { Debug.Log("[PP] " + pMessage); }
		public static void Log(string pTag, string pMessage) { Debug.Log("[PP] " + pTag + " " + pMessage); }
	}

	public partial class PPPlugController : MonoBehaviour
	{
		// Store answer to Purchase: "0" paid, "20000" cancelled by the user, anything else failed (default: unpaid).
		public static string sPurchaseResult = "20001";
		// Country the SDK reports to GetLocale.
		public static string sLocale = "US";

		static PPPlugController sInstance;
		public static PPPlugController Instance
		{
			get
			{
				if (sInstance == null)
				{
					GameObject lObject = new GameObject("PPPlugController");
					DontDestroyOnLoad(lObject);
					sInstance = lObject.AddComponent<PPPlugController>();
				}
				return sInstance;
			}
		}

		readonly Queue<Action> mAnswers = new Queue<Action>();
		int mLastTransactionNo;

		void Update() { while (mAnswers.Count > 0) mAnswers.Dequeue()(); }

		void _Answer(PPEventHandler pHandler, bool pIsSuccess, string pMessage)
		{
			if (pHandler != null) mAnswers.Enqueue(() => (pIsSuccess ? pHandler.mOnSuccess : pHandler.mOnFail)?.Invoke(pMessage));
		}
		static string _Response(int pCode, string pValueJson) { return "{\"response_code\":" + pCode + ",\"value\":" + pValueJson + "}"; }
		static string _Quote(string pText) { return System.Text.Json.JsonSerializer.Serialize(pText ?? ""); }

		public void SetAdvertisePolicyLocal(bool pIsAgreed, bool pIsNightAgreed) { PPUtils.Log("SetAdvertisePolicyLocal " + pIsAgreed + " " + pIsNightAgreed); }
		public void SetLocalPushAllow(bool pIsAllowed) { PPUtils.Log("SetLocalPushAllow " + pIsAllowed); }
		// Prints the delay and the notification's title and content (from the JSON the game hands on).
		public void RegisterAlarm(int pId, long pDelayMilliseconds, string pJson)
		{
			Dictionary<string, string> lInfo = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(pJson);
			PPUtils.Log("RegisterAlarm " + pId + " in " + pDelayMilliseconds + " ms: " + lInfo["title"] + " / " + lInfo["content"]);
		}

		public Permission[] HasPermissions(Permission[] pPermissions) { return new Permission[0]; }
		public void GrantPermissions(Permission[] pPermissions, PPEventHandler pHandler) { _Answer(pHandler, true, "granted"); }

		public void LoginByGuest(PPEventHandler pHandler)
		{
			_Answer(pHandler, true, _Response(0, "{\"login_id\":" + _Quote("guest_" + SystemInfo.deviceUniqueIdentifier) + ",\"is_guest\":true}"));
		}
		public void LogoutWithSNS(PPEventHandler pHandler) { _Answer(pHandler, true, _Response(0, "{}")); }
		public void GetLocale(PPEventHandler pHandler) { _Answer(pHandler, true, sLocale); }

		// Answers the PPIABResponse form: success -> purchase value, else -> fail value with result_code.
		public void Purchase(string pStoreProductId, string pUserPayload, PPEventHandler pHandler)
		{
			PPUtils.Log("Purchase " + pStoreProductId + " " + pUserPayload);
			if (sPurchaseResult == "0")
			{
				string lNo = (++mLastTransactionNo).ToString();
				_Answer(pHandler, true, _Response(0, "{\"store_product_id\":" + _Quote(pStoreProductId) + ",\"purchased_time\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds()
					+ ",\"is_already_purchased\":false,\"developer_payload\":\"\",\"user_payload\":" + _Quote(pUserPayload) + ",\"pay_id\":\"pay-" + lNo
					+ "\",\"purchase_token\":\"token-" + lNo + "\",\"transaction_id\":\"transaction-" + lNo + "\",\"store_product_type\":\"inapp\",\"transaction_type\":\"purchase\"}"));
			}
			else
			{
				_Answer(pHandler, false, _Response(1, "{\"result_code\":" + _Quote(sPurchaseResult) + ",\"result_msg\":\"not paid\",\"error_params\":{\"store_product_id\":"
					+ _Quote(pStoreProductId) + ",\"purchased_time\":0}}"));
			}
		}
		public void RestoreCompletedPurchases(PPEventHandler pHandler) { _Answer(pHandler, true, _Response(0, "{\"restore_count\":0}")); }
		public void FinishPurchase(string pTransactionId, string pPayId)
		{
			PPUtils.Log("FinishPurchase " + pTransactionId + " " + pPayId);
			PPUnfinishedPurchases.sPurchases.RemoveAll(p => p.Contains("\"" + pTransactionId + "\""));
		}

		public void OpenCustomerCenter() { PPUtils.Log("OpenCustomerCenter"); }
		public void LogTrackingEvent(string pName, string pValue) { PPUtils.Log("LogTrackingEvent " + pName + " " + pValue); }
	}
}

namespace SelleDor.Unity.Constants.Android
{
	public enum Permission { WRITE_EXTERNAL_STORAGE, GET_ACCOUNTS, CAMERA, READ_PHONE_STATE }
}

// The game only imports this namespace of the PP SDK.
namespace PP.Framework
{
	public static class PPFrameworkNamespace { }
}
