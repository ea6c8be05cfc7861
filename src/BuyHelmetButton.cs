/*
 * Shop button that sells helmets in bundles of three for 5,000 coins by default, refreshing the
 * owned count after each purchase. If coins are short, the bait shop's not-enough-coins menu
 * appears.
 */
using UnityEngine;

public class BuyHelmetButton : MenuButtonScript 
{
	public int iPurchaseCost = 5000;
	public TextMesh CoinsText;
	public TextMesh QuantityText;

	// Use this for initialization
	void Start ()
	{
		base.Start();
		CoinsText.text = iPurchaseCost.ToStringWithCommas () + " Coins";
		QuantityText.text = Inventory.Instance.GetHelmetCount ().ToStringWithCommas() + " Helmets";
		OnClick += BuyButtonOnClick;
	}

	void BuyButtonOnClick(MenuButtonScript sender)
	{
		int iCurrency = 0;
		if(VirtualCurrencyManager.Spend(iPurchaseCost, out iCurrency, 0))
		{
			Inventory.Instance.AddHelmets (3);
			QuantityText.text = Inventory.Instance.GetHelmetCount ().ToString() + " Helmets";
		} else
		{
			BaitShopScript.Instance.ShowNotEnoughCoinsMenu(iCurrency);
		}
	}
}
