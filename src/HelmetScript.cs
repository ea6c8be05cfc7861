/*
 * Tracks the player's helmet as a hit counter of 2, 1 or 0. It shows the whole sprite at 2, the
 * cracked one at 1 and neither at 0, and saves the count through SaveData on each change.
 * AbsorbHit spends a hit unless an invincibility window is running. Update blinks the helmet
 * during that window, then restores the sprite that matches the count.
 */
using UnityEngine;

public class HelmetScript : MonoBehaviour {

	public static HelmetScript Instance = null; 

	public SpriteRenderer NormalHelmet;
	public Transform CrackedHelmet;
	public int iHitsRemaining;
	private float invincibleTimer;

	private string HITS_REMAINING_KEY = "2klnk4l#NMFkin2;";

	// Use this for initialization
	void Start() {
		Instance = this;
		EnableHelmet(SaveData.GetInt(HITS_REMAINING_KEY));

	}

	public void EnableInvincibility()
	{
		invincibleTimer = 2.0f;
	}

	public void EnableHelmet(int iHitsRemain = 2)
	{
		iHitsRemaining = iHitsRemain;
		NormalHelmet.gameObject.SetActive(iHitsRemaining == 2);
		CrackedHelmet.gameObject.SetActive(iHitsRemaining == 1);
		Color c = NormalHelmet.color;
		c.a = 1;
		NormalHelmet.color = c;
		
		SaveData.SetInt(HITS_REMAINING_KEY, iHitsRemaining);
	}
	
	public bool AbsorbHit() {

		// While invincible, a hit is absorbed without using up the helmet.
		if(invincibleTimer > 0)
			return true;


		if(iHitsRemaining > 0)
		{
			iHitsRemaining--;


			NormalHelmet.gameObject.SetActive(false);
			CrackedHelmet.gameObject.SetActive(iHitsRemaining == 1);

			SaveData.SetInt(HITS_REMAINING_KEY, iHitsRemaining);
			return true;
		}

		return false;
	}

	void Update()
	{
		if(invincibleTimer > 0)
		{
			invincibleTimer -= Time.deltaTime;
			NormalHelmet.gameObject.SetActive(true);
			Color c = NormalHelmet.color;
			// The remainder repeats every 0.15 of timer, so 1.0 leaves 0.1, and RatioInRange maps
			// it onto the alpha.
			c.a = ((invincibleTimer % .15f)).RatioInRange(0, .15f);
			NormalHelmet.color = c;

			//after timer done
			if(invincibleTimer <= 0){
				EnableHelmet(iHitsRemaining);
			}
		}
	}
}
