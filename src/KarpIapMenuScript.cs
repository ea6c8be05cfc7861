/*
 * Coin-pack store menu built on the shared IAP menu base. GetProducts registers the product
 * identifiers with the IAP manager. In the editor it also fills the manager's item list with seven
 * fixed entries and does not query the store. Enabling the menu consumes pending purchases of the
 * consumable identifiers. Each successful purchase credits the iCoins of every listed item whose
 * ProductID matches. Start publishes the static Instance, which the shop checks before closing
 * this menu on Escape.
 */
using UnityEngine;
using Drarador.Iap;
using System.Collections.Generic;

public class KarpIapMenuScript : IapMenuScript
{
	public static KarpIapMenuScript Instance = null;
	/// <summary>
	/// Every identifier is registered as consumable, so the pending-purchase pass in OnEnable
	/// covers them all.
	/// </summary>
	public static string[] consumables = {	"selrelia.kamikazekarp.boat_load_of_coins",
												"selrelia.kamikazekarp.cooler_of_coins",
												"selrelia.kamikazekarp.bucket_of_coins",
												"selrelia.kamikazekarp.handful_of_coins",
												"selrelia.kamikazekarp.trailer_of_coins",
												"selrelia.kamikazekarp.pond_of_coins",
												"selrelia.kamikazekarp.refill_timer"
											};
												
	/// <summary>
	/// Empty, so no product is registered as non-consumable.
	/// </summary>
	public static string[] nonConsumables = {};
	
	// Use this for initialization
	public override void OnEnable ()
	{
		base.OnEnable();
		IapManager.ConsumePendingPurchases(consumables);
	}
	
	public static void GetProducts()
	{
		IapManager.GoogleIabPublicKey = "YOUR_GOOGLE_IAB_PUBLIC_KEY";
		IapManager.SetProductIdentifiers(nonConsumables, consumables);
	
		// Application.isEditor is true only inside the Unity editor. There the list is built by
		// hand and the store is not asked; on devices GetIapUntilReturned requests the products.
		if (Application.isEditor)
		{
			IapManager.PurchasableItems = new List<PurchasableItem>();
			
			PurchasableItem temp = new PurchasableItem();
			
			temp.sName = "name";
			temp.sDescription = "Handful of Coins";
			temp.sPrice = "$0.99";
			temp.sProductID = "selrelia.kamikazekarp.handful_of_coins";
			
			IapManager.PurchasableItems.Add(temp);

			temp = new PurchasableItem();
			
			temp.sName = "name";
			temp.sDescription = "Bucket of Coins";
			temp.sPrice = "$1.99";
			temp.sProductID = "selrelia.kamikazekarp.bucket_of_coins";
			
			IapManager.PurchasableItems.Add(temp);
			
			temp = new PurchasableItem();
			
			temp.sName = "name";
			temp.sDescription = "Cooler of Coins";
			temp.sPrice = "$2.99";
			temp.sProductID = "selrelia.kamikazekarp.cooler_of_coins";
			
			IapManager.PurchasableItems.Add(temp);
			
			temp = new PurchasableItem();
			
			temp.sName = "name";
			temp.sDescription = "Boat Load of Coins";
			temp.sPrice = "$9.99";
			temp.sProductID = "selrelia.kamikazekarp.boat_load_of_coins";
			
			IapManager.PurchasableItems.Add(temp);
			
			temp = new PurchasableItem();
			
			temp.sName = "name";
			temp.sDescription = "Trailer of Coins";
			temp.sPrice = "$19.99";
			temp.sProductID = "selrelia.kamikazekarp.trailer_of_coins";
			
			IapManager.PurchasableItems.Add(temp);
			
			temp = new PurchasableItem();
			
			temp.sName = "name";
			temp.sDescription = "Pond of Coins";
			temp.sPrice = "$49.99";
			temp.sProductID = "selrelia.kamikazekarp.pond_of_coins";
			
			IapManager.PurchasableItems.Add(temp);
			
			temp = new PurchasableItem();
			
			temp.sName = "name";
			temp.sDescription = "Refill Timer";
			temp.sPrice = "$0.99";
			temp.sProductID = "selrelia.kamikazekarp.refill_timer";
			
			IapManager.PurchasableItems.Add(temp);
			
		}
		else
		{
			IapManager.GetIapUntilReturned();
		}
	}
		
	public MenuButtonScript ExitButton;
	// Use this for initialization
	void Start ()
	{
		// Instance is set in Start rather than Awake, so it stays null until this menu has started
		// once. The shop checks for null before using it.
		Instance = this;
		BindButtons();
		KarpIapMenuScript.GetProducts();
		
		ExitButton.OnClick += Exit;
	}
	
	public override void PurchaseSuccessful(string productIdentifier)
	{
		base.PurchaseSuccessful(productIdentifier);
		
		// Credits once for each matching entry, using that entry's iCoins. An identifier with no
		// match credits nothing.
		foreach (IapItemScript item in Iaps)
		{
			if (item.ProductID == productIdentifier)
			{
				VirtualCurrencyManager.AddVirtualCurrency(item.iCoins, 0);
			}
		}
	}
	
	/// <summary>
	/// The sender is not used, which lets the shop call Exit(null) from its Escape handling.
	/// </summary>
	public void Exit(MenuButtonScript sender)
	{
		gameObject.SetActive(false); 	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
