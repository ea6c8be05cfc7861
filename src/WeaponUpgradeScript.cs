using UnityEngine;
using System.Collections.Generic;

public class WeaponUpgradeScript : MonoBehaviour
{
	/// <summary>
	/// Cost per upgrade level, indexed by the current level. The count is the number of levels that
	/// can be bought.
	/// </summary>
	public List<int> LevelCosts = new List<int>();
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
