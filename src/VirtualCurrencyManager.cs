/// <summary>
/// Saved coin balances by index (0 is the coins the shop charges). Every change raises
/// OnValueChanged with the new balance.
/// </summary>
public static class VirtualCurrencyManager
{
	private const string CURRENCY_PREF = "virtual_currency_";

	public class ValueChangedInfo
	{
		public int iIndex;
		public int iNewVal;
		public int iChange;
	}

	public delegate void ValueChangedHandler(ValueChangedInfo info);
	public static event ValueChangedHandler OnValueChanged;

	public static int GetVirtualCurrency(int iIndex = 0)
	{
		return SaveData.GetInt(CURRENCY_PREF + iIndex);
	}

	public static void AddVirtualCurrency(int iAmount, int iIndex = 0)
	{
		SaveData.SetInt(CURRENCY_PREF + iIndex, GetVirtualCurrency(iIndex) + iAmount);
		ReportChanged(iAmount, iIndex);
	}

	/// <summary>
	/// Charges iCost when the balance covers it: true, and iCurrency is the new balance. Otherwise
	/// nothing changes: false, and iCurrency is the coins still needed.
	/// </summary>
	public static bool Spend(int iCost, out int iCurrency, int iIndex = 0)
	{
		int iBalance = GetVirtualCurrency(iIndex);
		if (iBalance < iCost)
		{
			iCurrency = iCost - iBalance;
			return false;
		}
		AddVirtualCurrency(-iCost, iIndex);
		iCurrency = iBalance - iCost;
		return true;
	}

	public static bool Spend(int iCost)
	{
		int iCurrency;
		return Spend(iCost, out iCurrency, 0);
	}

	public static void ClearCurrencies()
	{
		int iOld = GetVirtualCurrency(0);
		SaveData.SetInt(CURRENCY_PREF + 0, 0);
		ReportChanged(-iOld, 0);
	}

	// Raises OnValueChanged with the current balance.
	public static void ReportChanged(int iChange, int iIndex = 0)
	{
		if (OnValueChanged != null)
		{
			ValueChangedInfo info = new ValueChangedInfo();
			info.iIndex = iIndex;
			info.iNewVal = GetVirtualCurrency(iIndex);
			info.iChange = iChange;
			OnValueChanged(info);
		}
	}
}
