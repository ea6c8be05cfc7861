using UnityEngine;
using Drarador.Iap;
using System.Collections.Generic;

/// <summary>
/// Base of the store menus: labels each item from the store's product list, asks the store to buy
/// an item's product when it is tapped, and hears completed purchases while enabled.
/// </summary>
public class IapMenuScript : MonoBehaviour
{
	public List<IapItemScript> Iaps = new List<IapItemScript>();

	public virtual void OnEnable ()
	{
		IapManager.PurchaseSucceeded += PurchaseSuccessful;

		if (IapManager.PurchasableItems == null)
			return;

		foreach (IapItemScript item in Iaps)
		{
			foreach (PurchasableItem product in IapManager.PurchasableItems)
			{
				if (product.sProductID == item.ProductID)
				{
					if (item.DescriptionText != null)
						item.DescriptionText.text = product.sDescription;
					if (item.PriceText != null)
						item.PriceText.text = product.sPrice;
				}
			}
		}
	}

	void OnDisable ()
	{
		IapManager.PurchaseSucceeded -= PurchaseSuccessful;
	}

	// Tapping an item asks the store to buy its product.
	public void BindButtons ()
	{
		foreach (IapItemScript item in Iaps)
		{
			item.OnClick += sender => IapManager.PurchaseProduct(item.ProductID);
		}
	}

	public virtual void PurchaseSuccessful (string productIdentifier)
	{
		Debug.Log("Purchase successful: " + productIdentifier);
	}
}
