/*
 * Drives a single fired arrow. Start picks the model and how many fish it may pass through, Update
 * keeps it pointed along its velocity, removes it once it is more than 50 units from its weapon,
 * and spawns one splash when it first drops to the water plane. The trigger handler damages fish,
 * updates the hit-streak stats, marks power-up hits, and detonates grenade arrows at screen edges
 * or on their first fish. An arrow that leaves range without hitting anything counts as a miss.
 * SetWeapon must be called before the first Update, since Update reads the weapon's position.
 */
using UnityEngine;
using System;

public class ArrowScript : MonoBehaviour 
{
	public AudioClip ArrowAudio;

	GameObject weapon;
	GameObject waterPlane;
	GameObject landSplash;
	bool bSplashSpawned;
	Animator animSplash;
	GameObject gameController;
	GameControllerScript gameControllerScript;
	/// <summary>
	/// Number of fish this arrow has hit; every hit from the fifth onward reports ShishKabob.
	/// </summary>
	int fishShotWithArrow;
	/// <summary>
	/// Set by any fish or power-up hit; if still false when the arrow leaves range, the shot counts
	/// as a miss.
	/// </summary>
	bool atLeastOneKarpShotOrPowerUp;

	/// <summary>
	/// Extra fish the arrow may pass through after a hit. With 4 (frenzy), hits one to four count
	/// it down to 0 and the fifth fish destroys the arrow.
	/// </summary>
	public int iCanGoThroughFish;

	public float arrowVelocity;
	public GameObject arrow;
	public GameObject fenrotec_arrow;
	public bool IsGrenadeArrow;
	public GameObject GrenadeExplosion;
	// Use this for initialization
	void Start () 
	{
		if (Inventory.Instance.IsFENROTECArrowPurchased ()) 
		{
			arrow.SetActive (false);
			fenrotec_arrow.SetActive (true);
		}
		if (GameControllerScript.Instance.fFrenzyTime > 0)
		{
			iCanGoThroughFish = 4;
		} else {
			iCanGoThroughFish = Inventory.Instance.GetArrowCanGoThroughFish ();
		}
		// Grenade arrows always stop at their first fish, overriding both frenzy and inventory.
		if (IsGrenadeArrow) 
		{
			iCanGoThroughFish = 0;
		}
		gameController = GameObject.Find ("GameController");
		gameControllerScript = gameController.GetComponent<GameControllerScript> ();
		waterPlane = GameObject.Find("WaterPlane");
		PlayArrowAudio ();
	}

	// Update is called once per frame
	void Update ()
	{
		transform.right = GetComponent<Rigidbody2D> ().velocity;
		// Reapplied every frame, so a grenade arrow still cannot pierce even if the count is
		// changed after Start.
		if (IsGrenadeArrow) 
		{
			iCanGoThroughFish = 0;
		}
		if ((transform.position - weapon.transform.position).magnitude > 50)
		{
			if (!atLeastOneKarpShotOrPowerUp)
			{
				SaveData.SetInt("achievement_on_fire_0128", 0);
				SaveData.SetInt("achievement_heating_up_0128", 0);
				StatsManager.OnFire (0);
				StatsManager.HeatingUp (0);
				gameControllerScript.fishShotInARow = 0;
				gameControllerScript.iShotsMissedCount++;
				// Uses equality, so ShotsMissed fires only when the count reaches exactly 25, not
				// on later misses.
				if (gameControllerScript.iShotsMissedCount == 25) 
				{
					StatsManager.ShotsMissed ();
				}
				// The integer overload excludes the upper bound, so the roll is 1 to 100 and the
				// voice clip plays on 5 of 100 rolls.
				int randomRange = UnityEngine.Random.Range (1, 101);
				if (randomRange >= 1 && randomRange <= 5)
				{
					GameObject sound = (GameObject)Instantiate (ResourceManager.GetResource ("Prefabs/PlaySound"), transform.position, transform.rotation);
					sound.GetComponent<AudioSource> ().clip = (AudioClip)ResourceManager.GetResource ("sounds/i cant believe it got away", typeof(AudioClip));
				}
			}
			// Out-of-range arrows are destroyed whether or not they hit anything.
			Destroy(gameObject);
		}

		if (!bSplashSpawned)
		{
			// At or below the water plane's local origin counts as in the water; bSplashSpawned
			// limits this to one splash per arrow.
			if (waterPlane.transform.InverseTransformPoint(transform.position).y <= 0)
			{
				Vector3 splashPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				landSplash = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/Fish/SplashPrefab"), splashPosition, transform.rotation);
				animSplash = landSplash.GetComponent<Animator>();
				animSplash.SetTrigger("LandSplash");
				bSplashSpawned = true;
			}
		}
	}

    public void SetWeapon(GameObject weaponObject)
    {
        weapon = weaponObject;
    }

	void OnTriggerEnter2D(Collider2D other)
	{		
		// Screen edges only matter for grenade arrows, and the bottom edge counts as an underwater
		// detonation.
		if (other.name == "EdgeOfScreenTop" || other.name == "EdgeOfScreenLeft" || other.name == "EdgeOfScreenBottom")
		{
			if (IsGrenadeArrow)
			{
				if (other.name == "EdgeOfScreenBottom")
				{
					DetonateGrenade(true);
				} else {
					DetonateGrenade(false);
				}
				Destroy(gameObject);
			}
		}
		FishControllerScript fishScript = other.transform.GetComponent<FishControllerScript>();
		
		if (fishScript)	// we have ourselves a fish
		{
			fishScript.DealDamage(1);
			fishShotWithArrow++;
			gameControllerScript.fishShotInARow++;
			StatsManager.OnFire (gameControllerScript.fishShotInARow);
			StatsManager.HeatingUp (gameControllerScript.fishShotInARow);
			atLeastOneKarpShotOrPowerUp = true;
			if (fishShotWithArrow >= 5)
			{
				StatsManager.ShishKabob ();
			}
			// When no pierces remain, this fish stops the arrow, and a grenade explodes here.
			if (iCanGoThroughFish <= 0) {
				if (IsGrenadeArrow) 
				{
					DetonateGrenade(false);
				}
				Destroy (gameObject);
			} else {
				iCanGoThroughFish--;
			}
		} else
		{
			PowerupScript powerup = other.transform.GetComponent<PowerupScript>();
		
			if (powerup)	// we have ourselves a powerup
			{
				atLeastOneKarpShotOrPowerUp = true;
			}
		}
	}

	/// <summary>
	/// Detaches the explosion so it outlives the arrow, plays a pitched sound and removes the
	/// explosion after one second. The integer Range(1, 2) can only return 1, so the clip loaded is
	/// always Grenade_1.
	/// </summary>
	void DetonateGrenade(bool underWater)
	{
		GrenadeExplosion.SetActive (true);
		GrenadeExplosion.transform.parent = null;
		GameObject sound = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation);
		int iFile = UnityEngine.Random.Range (1, 2);
		if (underWater)
		{
			// Underwater blasts use a lower pitch range, 0.2 to 0.3, than surface blasts at 0.4 to
			// 0.8.
			sound.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(.2f, .3f);
		} else {
			sound.GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(.4f, .8f);
		}
		sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/Grenade_" + iFile, typeof(AudioClip));
		Destroy (GrenadeExplosion, 1.0f);
	}


	void PlayArrowAudio()
	{
		// Starts the flight sound only if it is not already playing, with its pitch taken from
		// arrowVelocity and its volume from the effects setting.
		if(!this.GetComponent<AudioSource> ().isPlaying)
		{
			this.GetComponent<AudioSource>().pitch = Utility.RatioInRange(arrowVelocity, 1.0f, 75.0f);
			this.GetComponent<AudioSource>().volume = SoundControllerScript.Instance.soundEffectsVolume;
			this.GetComponent<AudioSource>().clip = this.ArrowAudio;
			this.GetComponent<AudioSource>().Play();
		}
	}
}
