/*
 * Holds the player's upgrades and consumables in one lazily created instance. Each value is loaded
 * from SaveData on first access and written back on every change. Counts change only through the
 * Add methods, which the Consume methods call with -1 after checking that the count is above zero.
 * Boat 0 is owned from the start and never saved, while boats 1 and 2 and the special arrow are
 * saved flags. ClearInventory restores the starting values and also resets the selected boat.
 */
using UnityEngine;

public class Inventory {
	
	//prefs
	private const string BOW_LEVEL_PREF = "kiyh3(j90hj2";
	private const string ARROW_GOES_THROUGH_FISH_PREF = "MMAs$d.fR";
	private const string ARROW_STACK_LEVEL_PREF = "k.j342$j2";
	private const string HELMETS_PREF = ".qj3@4d2$jk2";
	private const string GRENADE_ARROW_PREF = "&**@#URFNJnmdjkn";
	
	private const string BOAT1_PURCHASED_PREF = "j$l%%AR,b.";
	private const string BOAT2_PURCHASED_PREF = "j$l%%AR,c.";
	private const string FENROTEC_ARROW_PURCHASED_PREF = "j$l%%AR,d.";
	
	
	//instance
	private static Inventory instance;

	//inventory	
	private int iBowLevel;						//stat & appearance
	private int iArrowCanGoThroughFish;			//stat
	private int iArrowStackLevel;				//appearance
	private int iHelmetCount;
	private int iGrenadeArrowCount;
	private bool[] boatPurchased;
	private bool bFENROTECArrowPurchased;
	
	/// <summary>
	/// Private so that Instance is the only way to get the object. It passes 3 helmets and 5
	/// grenade arrows as the second argument to GetInt, the same values ClearInventory restores.
	/// </summary>
	private Inventory()
	{
		iBowLevel = SaveData.GetInt(BOW_LEVEL_PREF);
		iArrowCanGoThroughFish = SaveData.GetInt(ARROW_GOES_THROUGH_FISH_PREF);
		iArrowStackLevel = SaveData.GetInt(ARROW_STACK_LEVEL_PREF);
		iHelmetCount = SaveData.GetInt(HELMETS_PREF, 3);
		iGrenadeArrowCount = SaveData.GetInt(GRENADE_ARROW_PREF, 5);
		
		boatPurchased = new bool[3];
		// The first boat is always owned and has no saved key.
		boatPurchased[0] = true;
		boatPurchased[1] = SaveData.GetBool(BOAT1_PURCHASED_PREF);
		boatPurchased[2] = SaveData.GetBool(BOAT2_PURCHASED_PREF);
		bFENROTECArrowPurchased = SaveData.GetBool(FENROTEC_ARROW_PURCHASED_PREF);
	}
	
	/// <summary>
	/// Created on first access, so saved values are read once and later reads use the cached
	/// fields.
	/// </summary>
	public static Inventory Instance
	{
		get
		{
			if(instance == null)
				instance = new Inventory();
			
			return instance;
		}
	}
	
	/// <summary>
	/// Valid indexes are 0 to 2; any other index throws IndexOutOfRangeException.
	/// </summary>
	public bool BoatPurchased(int index)
	{
		return boatPurchased[index];
	}
	
	public int GetArrowCanGoThroughFish()
	{
		return iArrowCanGoThroughFish;
	}
	
	public bool IsFENROTECArrowPurchased()
	{
		return bFENROTECArrowPurchased;
	}
	
	/// <summary>
	/// Only indexes 1 and 2 are stored; 0 is already owned and other values are ignored.
	/// </summary>
	public void BuyBoat(int index)
	{
		if(index == 1)
		{
			SaveData.SetBool(BOAT1_PURCHASED_PREF, true);
			boatPurchased[1] = true;
		}
		else if(index == 2)
		{
			SaveData.SetBool(BOAT2_PURCHASED_PREF, true);
			boatPurchased[2] = true;
		}
	}
	
	/// <summary>
	/// No bound is applied, so any value is added and saved as is.
	/// </summary>
	public void AddGrenadeArrow(int iAddVal)
	{
		iGrenadeArrowCount += iAddVal;
		SaveData.SetInt(GRENADE_ARROW_PREF, iGrenadeArrowCount);
	}
	
	public int GetGrenadeArrowCount()
	{
		return iGrenadeArrowCount;
	}
	
	/// <summary>
	/// Returns false without change at 0, so this path never takes the count below zero.
	/// </summary>
	public bool ConsumeGrenadeArrow()
	{
		if(iGrenadeArrowCount > 0)
		{
			AddGrenadeArrow(-1);
			return true;
		}
		return false;
	}
	
	public void AddHelmets(int iAddVal)
	{
		iHelmetCount += iAddVal;
		SaveData.SetInt(HELMETS_PREF, iHelmetCount);
	}
	
	public int GetHelmetCount()
	{
		return iHelmetCount;
	}
	
	public bool ConsumeHelmet()
	{
		if(iHelmetCount > 0)
		{
			AddHelmets(-1);
			return true;
		}
		return false;
	}
	
	public void PurchaseFENROTECArrow()
	{
		bFENROTECArrowPurchased = true;
		SaveData.SetBool(FENROTEC_ARROW_PURCHASED_PREF, bFENROTECArrowPurchased);
	}
	
	//stat
	public void AddArrowCanGoThroughFish(int iAddVal)
	{
		iArrowCanGoThroughFish += iAddVal;
		SaveData.SetInt(ARROW_GOES_THROUGH_FISH_PREF, iArrowCanGoThroughFish);
	}
	
	//appearance
	public int GetArrowStackLevel()
	{
		return iArrowStackLevel;
	}
	
	public void AddArrowStackLevel(int iAddVal)
	{
		iArrowStackLevel += iAddVal;
		SaveData.SetInt(ARROW_STACK_LEVEL_PREF, iArrowStackLevel);
	}
	
	//stat & appearance
	public int GetBowLevel()
	{
		return iBowLevel;
	}
	
	public void AddBowLevel(int iLevelChange)
	{
		iBowLevel += iLevelChange;
		SaveData.SetInt(BOW_LEVEL_PREF, iBowLevel);
	}
	
	public void ClearInventory()
	{
		iBowLevel = 0;
		SaveData.SetInt(BOW_LEVEL_PREF, iBowLevel);
		
		iArrowStackLevel = 0;
		SaveData.SetInt(ARROW_STACK_LEVEL_PREF, iArrowStackLevel);
		
		iArrowCanGoThroughFish = 0;
		SaveData.SetInt(ARROW_GOES_THROUGH_FISH_PREF, iArrowCanGoThroughFish);
	
		iHelmetCount = 3;
		SaveData.SetInt(HELMETS_PREF, iHelmetCount);
		
		iGrenadeArrowCount = 5;
		SaveData.SetInt(GRENADE_ARROW_PREF, iGrenadeArrowCount);
		
		SaveData.SetBool(BOAT1_PURCHASED_PREF, false);
		boatPurchased[1] = false;
		SaveData.SetBool(BOAT2_PURCHASED_PREF, false);
		boatPurchased[2] = false;
		SaveData.SetInt("SelectedBoat", 0);
		
		bFENROTECArrowPurchased = false;
		SaveData.SetBool(FENROTEC_ARROW_PURCHASED_PREF, bFENROTECArrowPurchased);
	}
}
