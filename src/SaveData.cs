/*
 * Each call goes straight to PlayerPrefs under the given string key. Every getter returns the
 * default passed in when the key has never been set, so HasKey is the only way to tell a stored
 * zero or false from a missing key.
 */
using UnityEngine;

/// <summary>
/// The game's saved values, kept in the engine's PlayerPrefs. Bools are kept as 1 or 0.
/// </summary>
public static class SaveData
{
	public static int GetInt(string sKey, int iDefault = 0)
	{
		return PlayerPrefs.GetInt(sKey, iDefault);
	}

	public static void SetInt(string sKey, int iValue)
	{
		PlayerPrefs.SetInt(sKey, iValue);
	}

	public static float GetFloat(string sKey, float fDefault = 0f)
	{
		return PlayerPrefs.GetFloat(sKey, fDefault);
	}

	public static void SetFloat(string sKey, float fValue)
	{
		PlayerPrefs.SetFloat(sKey, fValue);
	}

	public static bool GetBool(string sKey, bool bDefault = false)
	{
		// Any stored nonzero int reads as true, so a key set with SetInt(key, 5) also gives true
		// here.
		return PlayerPrefs.GetInt(sKey, bDefault ? 1 : 0) != 0;
	}

	public static void SetBool(string sKey, bool bValue)
	{
		PlayerPrefs.SetInt(sKey, bValue ? 1 : 0);
	}

	public static bool HasKey(string sKey)
	{
		return PlayerPrefs.HasKey(sKey);
	}
}
