/*
 * Shop button that sells grenade arrows in bundles of five for 1,500 coins by default, refreshing
 * the owned count after each purchase. If coins are short, the bait shop's not-enough-coins menu
 * is shown with the balance reported by Spend.
 */
using UnityEngine;

public class BuyGrenadeArrowButton : MenuButtonScript 
{
	public int iPurchaseCost = 1500;
	public TextMesh CoinsText;
	public TextMesh QuantityText;

	// Use this for initialization
	void Start ()
	{
		base.Start();
		CoinsText.text = iPurchaseCost.ToStringWithCommas () + " Coins";
		QuantityText.text = Inventory.Instance.GetGrenadeArrowCount ().ToStringWithCommas() + " Grenade Arrows";
		OnClick += BuyButtonOnClick;
	}

	void BuyButtonOnClick(MenuButtonScript sender)
	{
		int iCurrency = 0;
		if(VirtualCurrencyManager.Spend(iPurchaseCost, out iCurrency, 0))
		{
			Inventory.Instance.AddGrenadeArrow (5);
			QuantityText.text = Inventory.Instance.GetGrenadeArrowCount ().ToString() + " Grenade Arrows";
		} else
		{
			BaitShopScript.Instance.ShowNotEnoughCoinsMenu(iCurrency);
		}
	}
}
