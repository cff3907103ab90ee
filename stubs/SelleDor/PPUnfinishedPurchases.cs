// Stand-in addition: PPPlugController.GetUnfinishedPurchases (the store's purchases not finished yet), asked for by
// GameSelleDor after an online login and after a restore. None unless a test adds some (purchase JSON objects, in the
// form Purchase answers when paid); FinishPurchase removes the one of its transaction.
using System.Collections.Generic;

namespace SelleDor.Unity
{
	public static class PPUnfinishedPurchases
	{
		public static readonly List<string> sPurchases = new List<string>();

		public static void GetUnfinishedPurchases(this PPPlugController pController, PPEventHandler pHandler)
		{
			pHandler.mOnSuccess?.Invoke("{\"response_code\":0,\"value\":[" + string.Join(",", sPurchases) + "]}");
		}
	}
}
