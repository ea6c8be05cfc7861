using UnityEngine;

public class SocialTest : MonoBehaviour
{
	private bool bUIShown = false;
	
	// Use this for initialization
	void Start ()
	{
		GameCenterManager.Instance.EnsureUserIsAuthenticated();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Authentication finishes some time after Start, so this is polled every frame. bUIShown
		// makes sure the achievements UI opens only once.
		if (GameCenterManager.Instance.IsUserAuthenticated() && !bUIShown)
		{
			bUIShown = true;
			 Social.ShowAchievementsUI();
			 Debug.Log ("!!!!!!!!!!!!!!!!!!!!!! SHOW UI !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
		}

	}
}
