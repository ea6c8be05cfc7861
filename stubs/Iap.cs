// Stand-in for the in-app purchase plugin (namespace Drarador.Iap). There is no store here: every
// purchase answers unpaid, and nothing completes unless a test's own call completes it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Drarador.Iap
{
	public class PurchasableItem
	{
		public string sName;
		public string sDescription;
		public string sPrice;
		public string sProductID;
	}

	public static class IapManager
	{
		public static string GoogleIabPublicKey;
		public static List<PurchasableItem> PurchasableItems;
		/// <summary>Raised with the product id when a purchase completes.</summary>
		public static event Action<string> PurchaseSucceeded;

		/// <summary>The native store's callbacks; with no store there is nothing to hook.</summary>
		public static void RegisterCallbacks() { }
		public static void UnregisterCallbacks() { }

		public static void SetProductIdentifiers(string[] nonConsumables, string[] consumables)
		{
			Debug.Log("Store: " + (nonConsumables.Length + consumables.Length) + " products");
		}

		/// <summary>Asks the store for the product list; no store answers here.</summary>
		public static void GetIapUntilReturned() { Debug.Log("Store: no product list (no store)"); }

		/// <summary>A completed purchase is consumed at once here, so none is ever pending.</summary>
		public static void ConsumePendingPurchases(string[] productIds) { }

		public static void PurchaseProduct(string productId)
		{
			Debug.Log("Store: " + productId + " not paid");
		}

		/// <summary>Completes a purchase as a paid store would; only a test calls it.</summary>
		public static void CompletePurchase(string productId)
		{
			PurchaseSucceeded?.Invoke(productId);
		}
	}
}
