/*
 * One-time purchase of the FENROTEC arrow for 10,000 coins by default. Once it is owned, at Start
 * or after a successful buy, the Purchased label is shown and the collider is disabled so the
 * button cannot be clicked again.
 */
using UnityEngine;

public class BuyFENROTECArrowButton : MenuButtonScript 
{
	public int iPurchaseCost = 10000;
	public TextMesh CoinsText;
	public TextMesh PurchasedText;

	// Use this for initialization
	void Start ()
	{
		base.Start();
		CoinsText.text = iPurchaseCost.ToStringWithCommas () + " Coins";
		if (Inventory.Instance.IsFENROTECArrowPurchased ()) 
		{
			PurchasedText.gameObject.SetActive (true);
			gameObject.GetComponent<Collider>().enabled = false;
		}
		OnClick += BuyButtonOnClick;
	}

	void BuyButtonOnClick(MenuButtonScript sender)
	{
		int iCurrency = 0;
		// When coins are short, iCurrency carries the player's balance to the not-enough-coins
		// menu.
		if(VirtualCurrencyManager.Spend(iPurchaseCost, out iCurrency, 0))
		{
			Inventory.Instance.PurchaseFENROTECArrow();
			PurchasedText.gameObject.SetActive (true);
			gameObject.GetComponent<Collider>().enabled = false;
		} else
		{
			BaitShopScript.Instance.ShowNotEnoughCoinsMenu(iCurrency);
		}
	}
}
