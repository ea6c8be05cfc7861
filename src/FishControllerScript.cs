/*
 * Controls one fish: its armor, the homing dive of kamikaze fish, splash effects as it crosses the
 * water plane, and its death. Start finds the shared scene objects and adds armor when hit points
 * exceed 1. Update handles homing, counting a miss when the fish falls below y = -4, and the jump
 * and land splashes. DealDamage lowers hit points, and KillFish removes the fish from the game
 * controller's list. When shot, KillFish pays out coins, score and time scaled by distance, spawns
 * effects and reports stats; the object is destroyed two seconds later in every case.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishControllerScript : MonoBehaviour {

    public int iCoins = 1;
    public int iScore = 100;
    public float fTimeBonus = 2;
    public int iHitPoints = 1;
	
	//game objects required
	GameObject jumpSplash;
	GameObject landSplash;
	GameObject gameController;
	GameObject scoreTarget;
    GameObject waterPlane;
    GameObject character;

	//used to check a few things
	GameControllerScript gameControllerScript;
	bool jumpSplashSpawned;
	bool landSplashSpawned;
	
	//animators
	Animator animSplash;
	
	public bool kamiKaziFish;
	public GameObject armor;

	[HideInInspector]
	public bool deadFish = false;

    public AudioClip HitAudio;

	[HideInInspector]
	public bool hitPlayer = false;

    float fLifeTime;
	
	void Start () {

        // Each fish gets a random size from 0.75 to 1.25 times its prefab scale.
        transform.localScale *= Random.Range(0.75f, 1.25f);

		//find objects
		gameController  = GameObject.Find("GameController");
		character = GameObject.Find("Character");
	      gameControllerScript = gameController.GetComponent<GameControllerScript>();
        waterPlane = GameObject.Find("WaterPlane");
        scoreTarget = HUDScript.Instance.transform.FindChild("LeftPanel/scoreTarget").gameObject;
    
		//if the fish is supposed to have armor the create the armor object
		if(iHitPoints > 1) {
			armor = Instantiate(ResourceManager.GetResource("Prefabs/Fish/Armor"), transform.position, transform.rotation) as GameObject;
			armor.transform.localScale = transform.localScale;
			armor.transform.parent = transform;
			armor.transform.localPosition = new Vector3(0f, 0f, -0.1f);
			iCoins *= 5;
		}
	}

    void Update()
    {
        fLifeTime += Time.deltaTime;
        if (kamiKaziFish)
        {
            // Homing starts once upward speed is at most 1, near the top of the jump or while
            // falling. It also needs a positive x scale, no hit on the player yet, and more than
            // 0.5 s of life. The fish is then aimed at the character at speed 20.
            if (GetComponent<Rigidbody2D>().velocity.y <= 1.0f)
                {
                    if (transform.localScale.x > 0f && !hitPlayer && fLifeTime > 0.5f)
                    {
                        GetComponent<Rigidbody2D>().velocity = (character.transform.position - transform.position).normalized * 20f;
                    }
                    
                }
        }

        // deadFish makes the miss count only once, even though the fish stays below -4 until it is
        // destroyed.
        if (transform.position.y < -4f && !deadFish)
        {
            deadFish = true;
            gameControllerScript.iFishMissedCount++;
            KillFish(false);
        }

        #region Splash Stuff
        // The jump splash fires the first frame the fish is at or above the water plane. The land
        // splash can only fire after that, once the fish is back at or below the plane.
        if (!jumpSplashSpawned)
        {
            if (waterPlane.transform.InverseTransformPoint(transform.position).y >= 0)
            {

                Vector3 jumpSplashLocation = new Vector3(transform.position.x, transform.position.y + 0.7f, transform.position.z);
                jumpSplash = Instantiate(ResourceManager.GetResource("Prefabs/Fish/SplashPrefab"), jumpSplashLocation, transform.rotation) as GameObject;
                animSplash = jumpSplash.GetComponent<Animator>();

                animSplash.SetTrigger("JumpSplash");
                jumpSplashSpawned = true;
            }
        }

        if (jumpSplashSpawned && !landSplashSpawned)
        {
            if (waterPlane.transform.InverseTransformPoint(transform.position).y <= 0)
            {

                Vector3 landSplashLocation = new Vector3(transform.position.x, transform.position.y + 0.7f, transform.position.z);
                landSplash = Instantiate(ResourceManager.GetResource("Prefabs/Fish/SplashPrefab"), landSplashLocation, transform.rotation) as GameObject;
                animSplash = landSplash.GetComponent<Animator>();
                animSplash.SetTrigger("LandSplash");
                landSplashSpawned = true;
            }
        }
        #endregion
    }

	//if player shoots the fish
	public void DealDamage(int iDamage = 1) {
		// With 3 hit points and 1 damage, the fish drops to 2 and nothing shows. At 1 the armor is
		// destroyed, and at 0 or less the fish is killed.
		iHitPoints -= iDamage;

		if(iHitPoints == 1) {
			Destroy(armor);
		} else if(iHitPoints <= 0) {
			KillFish(true);
		}
	}
	
	public void KillFish(bool sendToScore) {
		
		gameControllerScript.fishArray.Remove(transform);

		if(sendToScore) {
            PlayHitAudio();
			float distance = (transform.position - character.transform.position).magnitude;

		    // Zero mass and a disabled collider let the fish drift toward the score panel under
		    // the AddForce below without hitting anything.
		    GetComponent<Rigidbody2D>().mass = 0;
			GetComponent<Collider2D>().enabled = false;
		
			Vector2 target = new Vector2(scoreTarget.transform.position.x,scoreTarget.transform.position.y);
			Vector2 me = new Vector2(transform.position.x, transform.position.y);
			
			Vector2 direction = target - me;

			gameControllerScript.iFishKilledCount++;

			//Coins
            iCoins = (int)(iCoins * (1 + Utility.RatioInRange(distance, 0f, 15f)));
            GameControllerScript.Instance.iCoinsEarned += iCoins;
            VirtualCurrencyManager.AddVirtualCurrency(iCoins, 0);
            
            iScore = (int)(iScore * Utility.RatioInRange(distance, 0f, 15f));

			//send score
			GameControllerScript.Instance.fScore = GameControllerScript.Instance.fScore + iScore;

            fTimeBonus = fTimeBonus * Utility.RatioInRange(distance, 0f, 15f);
			
			GameControllerScript.Instance.AddTime(fTimeBonus);

			GetComponent<Rigidbody2D>().AddForce(direction);

            Vector3 effectPosition = transform.position;
            effectPosition.z = (GameControllerScript.Instance.waterPlane.position.z + 1.0f);

            GameObject clone = Instantiate(ResourceManager.GetResource("Prefabs/CoinsPrefab"), effectPosition, Quaternion.identity) as GameObject;

			//used to set coins particles by the number acquired
			clone.transform.FindChild("CoinsParticle").GetComponent<ParticleSystem>().maxParticles = iCoins;

            GameObject fishScoreText = Instantiate(ResourceManager.GetResource("Prefabs/FishScorePrefab"), effectPosition, Quaternion.identity) as GameObject;
            FishScoreScript fishScoreScript = fishScoreText.GetComponent<FishScoreScript>();
            fishScoreScript.ScoreText.text = Utility.FormatNumberWithCommas(iScore);

            GameObject splat = Instantiate(ResourceManager.GetResource("Prefabs/SplatPrefab"), effectPosition, Quaternion.identity) as GameObject;

            Destroy(splat, 0.75f);
            StatsManager.CarpShot();
            if (distance >= 20f)
            {
                StatsManager.DeadEye();
            }
            // A land splash means the fish was shot after falling back into the water.
            if (landSplashSpawned)
            {
                StatsManager.LuckyShot();
            }
		}

        Destroy(transform.gameObject, 2f);
	}

    void PlayHitAudio()
    {
        AudioSource sound = GetComponent<AudioSource>();
        if (!sound.isPlaying)
        {
            // Pitch varies randomly from 0.65 to 1.35. A hit is skipped if the source is still
            // playing.
            sound.pitch = 1 - Random.Range(-0.35f, 0.35f);
            sound.volume = 0.5f * SoundControllerScript.Instance.soundEffectsVolume;
            Debug.Log("VOLLL " + sound.volume);
            sound.clip = HitAudio;
            sound.Play();
        }
    }
}
