// Stand-in addition: PPPlugController.GetUnfinishedPurchases (the store's purchases not finished yet), asked for by
// GameSelleDor after an online login and after a restore. None unless a test adds some (purchase JSON objects, in the
// form Purchase answers when paid); a purchase is no longer unfinished once FinishPurchase named its transaction.
using System.Collections.Generic;
using System.Linq;

namespace SelleDor.Unity
{
	public static class PPUnfinishedPurchases
	{
		public static readonly List<string> sPurchases = new List<string>();

		public static void GetUnfinishedPurchases(this PPPlugController pController, PPEventHandler pHandler)
		{
			IEnumerable<string> lOpen = sPurchases.Where(p => !pController.aCalls.Any(c => c.StartsWith("FinishPurchase ") && p.Contains("\"" + c.Split(' ')[1] + "\"")));
			pHandler.mOnSuccess?.Invoke("{\"response_code\":0,\"value\":[" + string.Join(",", lOpen) + "]}");
		}
	}
}
