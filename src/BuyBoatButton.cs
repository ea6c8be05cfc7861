/*
 * Boat shop carousel. Next and Previous both call CycleBoat, which hides the current boat, steps
 * boatIndex with wraparound over indices 0 to 2, shows the new boat and updates its price or
 * status text. BuySelectBoat either buys the shown boat, then selects it, or just selects it if it
 * is already owned.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyBoatButton : MenuButtonScript
{
	int iPurchaseCost;
	public TextMesh CoinsText;
	Boats currentBoat;
	int boatIndex;
	public MenuButtonScript PreviousButton;
	public MenuButtonScript NextButton;
	public MenuButtonScript BuyButton;
	public TextMesh textPrice;
	public TextMesh textDesc;
	
	public List<Boats> boats = new List<Boats>();
	
	// Use this for initialization
	void Start()
	{
		currentBoat = boats [0];
		NextButton.OnClick += CycleBoat;
		PreviousButton.OnClick += CycleBoat;
		BuyButton.OnClick += BuySelectBoat;
		// Boat 0 is treated as owned here, so its label is either Selected or Purchased.
		if (SaveData.GetInt ("SelectedBoat") == 0) 
		{
			textPrice.text = "Selected";
		} else {
			textPrice.text = "Purchased";
		}
	}

	private void CycleBoat(MenuButtonScript sender) 
	{
		int iIncr;
		// The direction comes from the sender's GameObject name; any button not named Next steps
		// backward.
		if (sender.gameObject.name == "Next") 
		{
			iIncr = 1;
		} else 
		{
			iIncr = -1;
		}
		
		currentBoat.gameObject.SetActive (false);
		if (iIncr == -1) 
		{
			// Wraps within three boats: Previous at 0 goes to 2, and Next at 2 goes back to 0.
			if (boatIndex >= 1) 
			{
				boatIndex--;
			} else 
			{
				boatIndex = 2;
			}
		} else 
		{
			if (boatIndex <= 1) 
			{
				boatIndex++;
			} else 
			{
				boatIndex = 0;
			}
		}
		currentBoat = boats [boatIndex];
		currentBoat.gameObject.SetActive (true);
		if(Inventory.Instance.BoatPurchased(boatIndex))
		{
			if (SaveData.GetInt ("SelectedBoat") == boatIndex) 
			{
				textPrice.text = "Selected";
			} else {
				textPrice.text = "Purchased";
			}
		} else {
			textPrice.text = currentBoat.price.ToStringWithCommas () + " Coins";
		}
		textDesc.text = currentBoat.desc;
	}

	private void BuySelectBoat(MenuButtonScript sender) 
	{
		int iCurrency = 0;
		if (!currentBoat.purchased) 
		{
			// On failure Spend reports the player's coins in iCurrency, which is passed on to the
			// not-enough-coins menu.
			if (VirtualCurrencyManager.Spend (currentBoat.price, out iCurrency, 0)) 
			{
				Inventory.Instance.BuyBoat (boatIndex);
				currentBoat.purchased = true;
				SaveData.SetInt ("SelectedBoat", boatIndex);
				textPrice.text = "Selected";
			} else 
			{
				BaitShopScript.Instance.ShowNotEnoughCoinsMenu (iCurrency);
			}
		} else 
		{
			SaveData.SetInt ("SelectedBoat", boatIndex);
			textPrice.text = "Selected";
		}
	}
	
}
