/*
 * Panel that tells the player how many more coins are needed. The shop fills in the count through
 * SetCoinsNeeded. One button opens the IAP menu, the other simply closes the panel.
 */
using UnityEngine;

public class NotEnoughCoinsMenuScript : MonoBehaviour
{
	private const string NeedMoreCoinsText = "You need\n{0}\nmore coins";
	
	public MenuButtonScript GetMoreCoinsButton = null;
	public MenuButtonScript MaybeLaterButton = null;
	public Transform IapMenuTransform = null;
	public TextMesh NeedMoreCoinsTextMesh = null;
	// Use this for initialization
	void Start ()
	{
		GetMoreCoinsButton.OnClick += ShowIapMenu;
		MaybeLaterButton.OnClick += ExitMenu;
	}
	
	public void SetCoinsNeeded(int iCoinsNeeded)
	{
		NeedMoreCoinsTextMesh.text = string.Format(NeedMoreCoinsText, iCoinsNeeded);
	}
	
	void ShowIapMenu(MenuButtonScript sender)
	{
		IapMenuTransform.gameObject.SetActive(true);
		// The panel closes itself after opening the IAP menu, so the store is left showing alone.
		gameObject.SetActive (false);
	}
	
	void ExitMenu(MenuButtonScript sender)
	{
		gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
