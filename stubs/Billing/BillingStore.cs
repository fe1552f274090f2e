// Stands in for the app-store billing service: every purchase answers unpaid unless a test makes it pay.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	public static class BillingStore
	{
		private static bool pay;

		public static List<string> Requests { get; } = new List<string>();

		public static void PayForTests(bool pay) { BillingStore.pay = pay; }

		public static void Purchase(string productId, Action<string, bool> onResult)
		{
			Requests.Add(productId);
			Debug.Log("BillingStore: purchase " + productId + (pay ? " paid" : " unpaid"));
			onResult(productId, pay);
		}
	}
}
