/*
 * Shows a fixed login message and hides its own object when the optional OK button is clicked.
 */
using UnityEngine;

public class LoginToGameCenterPromptScript : MonoBehaviour {

	public TextMesh text;
	public MenuButtonScript OkButton;

	private void Start(){
		text.text = "You need to launch the \nPlay Games app and login \nto see leaderboards";
		if(OkButton != null){
			OkButton.OnClick += Close;
		}
	}

	private void Close(MenuButtonScript sender)
	{
		gameObject.SetActive(false);
	}

	private void Update(){
	}
}
