using UnityEngine;

public class MainMenuScript : MonoBehaviour
{
	public MenuButtonScript PlayButtonScript;

	// Use this for initialization
	void Start ()
	{
		PlayButtonScript.OnClick += LoadBaitShop;
	}
	
	void LoadBaitShop(MenuButtonScript sender)
	{
		// Play leads to the bait shop scene, not straight into a level.
		Utility.LoadLevel("BaitShop");
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
