/*
 * Runs one play session each frame: it spends a shared countdown meter on the HUD, rolls random
 * fish schools and powerups, tracks frenzy time with its boat pitch and voice lines, and adds
 * distance to score and saved stats. Update drives the session while levelEnd is false, and an
 * empty meter ends it. FixedUpdate pushes the player forward at the boat's speed. AddTime and
 * AddFrenzyTime let other objects change the two timers. KeepPlaying resets the end flags so
 * Update resumes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameControllerScript : MonoBehaviour {
	

	public bool godMode;
	/// <summary>
	/// Seconds of frenzy left, kept at zero or above by AddFrenzyTime.
	/// </summary>
	public float fFrenzyTime = 0;
	/// <summary>
	/// Added to the per-frame fish spawn chance while a frenzy runs.
	/// </summary>
	public float fFrenzyModifier = 0.05f;
	public Transform waterPlane;
	public BoatControllerScript boatController;
	public SoundControllerScript soundController;
	public PlayerControllerScript PlayerScriptInstance;
	
	[HideInInspector]
	public int iFishKilledCount;
	[HideInInspector]
	public int iShotsMissedCount;
	[HideInInspector]
	public int iFishMissedCount;
	
	/// <summary>
	/// Counts up every frame; stats are pushed once it passes three seconds, and it is reset only
	/// in the gameplay part of Update.
	/// </summary>
	private float fStatsUpdatetimer = 0;

	[HideInInspector]
	public static GameControllerScript Instance = null;

	public Camera gameCamera;
	
	private GameObject player;
	private GameObject boat;


	// Unsaved Stats
	[HideInInspector]
	public List<Transform> fishArray;
	[HideInInspector]
	public int fishShotInARow = 0;
	public float fScore = 0;
	public int iCoinsEarned = 0;
	public float fDistance = 0;
	/// <summary>
	/// Seconds a full meter lasts; with 5, a full meter drains in five seconds.
	/// </summary>
	public float fPlayTime = 5.0f;
	private float totalDistanceTraveled = 0;
	private float totalTimePlayed = 0;

	private List<GameObject> fishInstances = new List<GameObject>();

    [HideInInspector]
    public bool levelEnd = true;
    /// <summary>
    /// Keeps the game-over panel and fish cleanup to one run per level end; KeepPlaying clears it.
    /// </summary>
    private bool gameOverShowing = false;
	
	/// <summary>
	/// Armed while frenzy exceeds 8.5 seconds, so each voice line plays once per long frenzy.
	/// </summary>
	private bool bPlayFishFrenzyStartingSound = false;
	private bool bPlayFishFrenzyOverSound = false;
	
	// Use this for initialization
	void Awake () {

		// Both timestep limits follow the chosen rate, e.g. 60 gives about 0.0167 s, so one frame
		// never advances timers by more than one frame's worth.
		if( LodManager.Instance.lodLevel >= LodLevel.Medium ){
			Application.targetFrameRate = 60;
		} else {
			Application.targetFrameRate = 30;
		}		
		Time.maximumDeltaTime = 1.0f / Application.targetFrameRate;
		Time.fixedDeltaTime = 1.0f / Application.targetFrameRate;


		GameCenterManager.Instance.IsUserAuthenticated();
		
	}

	// Use this for initialization
	void Start () {

		// Instance is only assigned here in Start, so it reads null before this runs.
		Instance = this;

		fishArray = new List<Transform>();
			
		player = GameObject.Find("PlayerPrefab");
		boat = player.transform.FindChild("BoatGamePrefab").gameObject;
		boatController = boat.GetComponent<BoatControllerScript>();

		HUDScript.Instance.TimerMeter.fTargetRatio = 1.0f;

		// Unsaved Stat
		totalDistanceTraveled = SaveData.GetFloat("stat_distance_traveled", 0.0f);
		totalTimePlayed = SaveData.GetFloat("stat_total_time_played", 0.0f);
		
		// Preload some things
		ResourceManager.GetResource("Prefabs/CoinsPrefab");
		ResourceManager.GetResource("Prefabs/FishScorePrefab");
		ResourceManager.GetResource("Prefabs/SplatPrefab");
		ResourceManager.GetResource("Prefabs/Fish/BigheadKarpPrefab");
		ResourceManager.GetResource("Prefabs/Fish/SilverKarpPrefab");
		ResourceManager.GetResource("Prefabs/Fish/SilverSmallKarpPrefab");
		ResourceManager.GetResource("Prefabs/Fish/BigheadSmallKarpPrefab");
		
		ResourceManager.GetResource("Prefabs/Powerups/FrenzyPrefab");
		ResourceManager.GetResource("Prefabs/Powerups/TimeBoostPrefab");
		ResourceManager.GetResource("Prefabs/Powerups/CoinsRewardPrefab");
	}

	private void SpawnPlayer(){
	}

	// Update is called once per frame
	private void Update () {

		fStatsUpdatetimer += Time.deltaTime;
		
		if( Time.timeScale != 0.0f && !this.levelEnd ){
			gameCamera.GetComponent<AudioSource>().volume = 0.5f * SoundControllerScript.Instance.soundEffectsVolume;
			
			// Update passive stats
			totalTimePlayed += Time.deltaTime;

			// Fires every frame once the timer passes three seconds, until the block below resets
			// it in the same frame.
			if( fStatsUpdatetimer > 3.0f ) {
				StatsManager.ThreeHourTour(totalTimePlayed);
			}
		} else if ( this.levelEnd ) {
			gameCamera.GetComponent<AudioSource>().volume= 0.0f;
		}
		
		if(levelEnd == true) {
			return;
		}
		
		this.SpawnFish();

		if( this.fFrenzyTime == 0 ){
		    this.SpawnPowerup();	
		}

		if(this.fFrenzyTime > 0) {
			boatController.GetComponent<AudioSource>().pitch = 1.6f;
		}
		else {
			boatController.GetComponent<AudioSource>().pitch = 1.0f;
		}
		
		// Because these checks are chained, the start line plays the first frame frenzy is at or
		// below 8.5. The end line can only play on a later frame once frenzy is clamped to exactly
		// 0. A frenzy granted with 8.5 seconds or less arms neither sound.
		if(this.fFrenzyTime > 8.5f) {	// bigger than 8.5
			this.bPlayFishFrenzyStartingSound = true;
			this.bPlayFishFrenzyOverSound = true;	
		}
		else if(this.fFrenzyTime < 9.0f && this.bPlayFishFrenzyStartingSound == true) {	// less than 9.0
			this.FrenzyFishStarting();
			this.bPlayFishFrenzyStartingSound = false;
		}
		else if(this.fFrenzyTime == 0.0f && this.bPlayFishFrenzyOverSound == true) {
			this.FrenzyFishOver();
			this.bPlayFishFrenzyOverSound = false;
		}
		
		// Distance
		float distanceTraveled = player.GetComponent<Rigidbody2D>().velocity.magnitude * Time.deltaTime;
		this.fDistance += distanceTraveled;
		// Ten points per unit of distance.
		this.fScore += distanceTraveled * 10;
		
		// Unsaved Stat
		this.totalDistanceTraveled += distanceTraveled;
		
		if( fStatsUpdatetimer > 3.0f ) {
			StatsManager.DistanceTraveled(totalDistanceTraveled);
			StatsManager.CoinsCollected(GameControllerScript.Instance.iCoinsEarned);
			fStatsUpdatetimer = 0;
		}

		// Subtracting deltaTime / fPlayTime empties a full meter in fPlayTime seconds of scaled
		// time.
		HUDScript.Instance.TimerMeter.fTargetRatio -= Time.deltaTime / fPlayTime;
		
		this.AddFrenzyTime( -Time.deltaTime );
		
		if (HUDScript.Instance.TimerMeter.fTargetRatio <= 0f) {
			levelEnd = true;
		}

		// game over logic
		if(levelEnd == true && !gameOverShowing) {

			HUDScript.Instance.ShowGameOver();

			foreach (Transform f in this.fishArray ) {
				Destroy(f.gameObject);
			}
			this.fishArray.Clear();

			this.gameOverShowing = true;
			return;
		}

	}
	
	
	public void AddTime(float fTime) {
		// The added seconds become a meter fraction capped at full: with fPlayTime 5, AddTime(2)
		// adds 0.4.
		HUDScript.Instance.TimerMeter.fTargetRatio += fTime / fPlayTime;
		if(HUDScript.Instance.TimerMeter.fTargetRatio > 1.0f) {
			HUDScript.Instance.TimerMeter.fTargetRatio = 1.0f;
		}
	}
	
	public void AddFrenzyTime(float fTime) {
		this.fFrenzyTime += fTime;
		if(this.fFrenzyTime < 0) {
			this.fFrenzyTime = 0;	
		}
	}

    /// <summary>
    /// Restarts play after a game over: hides the panel, refills the meter, clears both end flags,
    /// restores time scale and resets the weapon.
    /// </summary>
    public void KeepPlaying() {
        HUDScript.Instance.GameOverPanel.gameObject.SetActive(false);
        HUDScript.Instance.TimerMeter.fTargetRatio = 1.0f;
        GameControllerScript.Instance.levelEnd = false;
        GameControllerScript.Instance.gameOverShowing = false;
        Time.timeScale = 1.0f;

        WeaponController.Instance.ResetWeaponForRefilledTimer();
    }

	// Called at a fixed rate
	// Update boat movement
	void FixedUpdate () {

		// Only the horizontal velocity is overridden, so gravity and other vertical forces still
		// act on the player.
		if(!this.levelEnd ) {
			// Update player (boat) position
			player.GetComponent<Rigidbody2D>().velocity = new Vector2(boatController.speed, player.GetComponent<Rigidbody2D>().velocity.y);
		}
		else {
			player.GetComponent<Rigidbody2D>().velocity = new Vector2(0.0f, player.GetComponent<Rigidbody2D>().velocity.y);
		}
	}
	

	
	/// <summary>
	/// Rolls once per frame to spawn a single fish or a school of four, then launches each one with
	/// a force. Example: with no boat bonus and 100 s elapsed, the chance is 0.01 + 0.01 = 0.02 per
	/// frame, or 0.07 during a frenzy.
	/// </summary>
	private void SpawnFish() {
		// Added slight scaling based on elapsed playtime and Boat Upgrades
		float fishSpawnPerSecond = ( 0.01f * ( 1 + ( boatController.fishJumpPercentIncrease / 100  ) ) ) +
								        ( 0.0001f * PlayerScriptInstance.fTimeElapsed );

		if(fFrenzyTime > 0) {
			fishSpawnPerSecond += fFrenzyModifier;
		}
		
		if ( UnityEngine.Random.value < fishSpawnPerSecond && !this.levelEnd && Time.timeScale != 0) {
			// Integer Range excludes the max, so the offset is 7 to 13 along x, 4 down and -2 to 1
			// along z, and it is subtracted from the boat position.
			Vector3 fishSpawnPosition = new Vector3(UnityEngine.Random.Range(7, 14), 4, UnityEngine.Random.Range(-2, 2));
			
			fishSpawnPosition = boat.transform.position - fishSpawnPosition;
			
			Quaternion fishRotation = player.transform.rotation;
			
			// Roll 1 to 100 for the type: 18 each for the four regular fish, 73 to 79 kamikaze, 80
			// to 86 a school, and 87 to 100 spawns nothing.
			int fishType = UnityEngine.Random.Range(1, 101);
			
			// Range(1, 10) yields 1 to 9, so one fish in nine gets two hit points.
			int iHitPoints = UnityEngine.Random.Range(1, 10) == 1 ? 2 : 1;
			
			// The list is reused across calls, so it is cleared before this spawn fills it.
			fishInstances.Clear();
			if(fishType >= 1 && fishType <= 18) {
				fishInstances.Add(Instantiate(ResourceManager.GetResource("Prefabs/Fish/BigheadKarpPrefab"), fishSpawnPosition, fishRotation) as GameObject);
			} else if(fishType >= 19 && fishType <= 36) {
				fishInstances.Add(Instantiate(ResourceManager.GetResource("Prefabs/Fish/BigheadSmallKarpPrefab"), fishSpawnPosition, fishRotation) as GameObject);
			} else if(fishType >= 37 && fishType <= 54) {
				fishInstances.Add(Instantiate(ResourceManager.GetResource("Prefabs/Fish/SilverKarpPrefab"), fishSpawnPosition, fishRotation) as GameObject);
			} else if(fishType >= 55 && fishType <= 72) {
				fishInstances.Add(Instantiate(ResourceManager.GetResource("Prefabs/Fish/SilverSmallKarpPrefab"), fishSpawnPosition, fishRotation) as GameObject);
			} else if(fishType >= 73 && fishType <= 79 && fFrenzyTime <= 0 ) {
				fishInstances.Add(Instantiate(ResourceManager.GetResource("Prefabs/Fish/KamikazeKarpPrefab"), fishSpawnPosition, fishRotation) as GameObject);
			} else if(fishType >= 80 && fishType <= 86) {
				fishSpawnPosition.x = boat.transform.position.x - 7;
				int fishRandomType = UnityEngine.Random.Range(1, 5);
				UnityEngine.Object resource = null;
				
				if(fishRandomType == 1) {
					resource = ResourceManager.GetResource("Prefabs/Fish/BigheadKarpPrefab");
				} else if(fishRandomType == 2) {
					resource = ResourceManager.GetResource("Prefabs/Fish/SilverKarpPrefab");
				} else if(fishRandomType == 3) {
					resource = ResourceManager.GetResource("Prefabs/Fish/SilverSmallKarpPrefab");
				} else if(fishRandomType == 4) {
					resource = ResourceManager.GetResource("Prefabs/Fish/BigheadSmallKarpPrefab");
				}
				
				// Four of the same type, staggered 3 units apart and rising 1 unit each, starting
				// from a point fixed 7 units behind the boat.
				fishInstances.Add(Instantiate(resource, fishSpawnPosition + new Vector3(-9, -1, 0), fishRotation) as GameObject);
				fishInstances.Add(Instantiate(resource, fishSpawnPosition + new Vector3(-6, 0, 0), fishRotation) as GameObject);
				fishInstances.Add(Instantiate(resource, fishSpawnPosition + new Vector3(-3, 1, 0), fishRotation) as GameObject);
				fishInstances.Add(Instantiate(resource, fishSpawnPosition + new Vector3(0, 2, 0), fishRotation) as GameObject);
			} else if(fishType >= 87 && fishType <= 100) {
				return;
			} else {
				fishInstances.Add(Instantiate(ResourceManager.GetResource("Prefabs/Fish/SilverKarpPrefab"), fishSpawnPosition, fishRotation) as GameObject);
			}
			
			// The first fish sets launch direction and force for the whole group; if it has no
			// FishControllerScript, none are launched or added to fishArray.
			FishControllerScript fishController = fishInstances[0].GetComponent<FishControllerScript>();
			if(fishController != null) {
				float side;
				if(fishController.kamiKaziFish == true) {
					side = 1;
				} else {
					// Range(-1, 1) yields -1 or 0, and Split snaps -1 to -1 and 0 to 1, so a
					// regular fish gets either side evenly.
					side = Split(UnityEngine.Random.Range(-1, 1), -1, 1);
				}
				float x;
					// Leftward fish and kamikaze fish get a push of 1000 to 3000, while rightward
					// regular fish get 3000 to 8000.
					if(side < 0) {
						x = UnityEngine.Random.Range(1000 * side, 3000 * side);
					} else if(fishController.kamiKaziFish == true) {
						x = UnityEngine.Random.Range(1000 * side, 3000 * side);
					} else {
						x = UnityEngine.Random.Range(3000 * side, 8000 * side);
					}
				
				float y;
				if(fishInstances.Count > 1) {
					y = UnityEngine.Random.Range(28000, 34000);
				} else if(fishController.kamiKaziFish == true) {
					y = UnityEngine.Random.Range(24000, 28000);
				} else {
					y = UnityEngine.Random.Range(18000, 28000);
				}
				
				// The step is negative, so each later school member gets less upward force than
				// the one before.
				int step = UnityEngine.Random.Range(-1500, -2500);
				for(int i = 0; i < fishInstances.Count; i++) {
					fishInstances[i].GetComponent<FishControllerScript>().iHitPoints = iHitPoints;
					// Force is scaled by targetFrameRate / 60. Unity applies it over one
					// fixedDeltaTime of 1 / targetFrameRate, so the impulse stays the same at 30
					// or 60 fps.
					fishInstances[i].GetComponent<Rigidbody2D>().AddForce(new Vector2(x, y + i * step) / 60.0f * Application.targetFrameRate );
					// Flipping the x scale by side makes the sprite face its launch direction.
					fishInstances[i].transform.localScale = new Vector3(side * fishInstances[i].transform.localScale.x, fishInstances[i].transform.localScale.y, fishInstances[i].transform.localScale.z);
					
					this.fishArray.Add(fishInstances[i].transform);
				}
			}
		}
	}
	
	private void SpawnPowerup() {
		// At 60 fps this gives about 0.06 spawns per second; Update only calls it while frenzy is
		// zero.
		float powerupsSpawnPerSecond = 0.001f; // As percent of updates per second
		if (UnityEngine.Random.value < powerupsSpawnPerSecond && !this.levelEnd && Time.timeScale != 0) {
			Vector3 spawnPosition = new Vector3(UnityEngine.Random.Range(6, 20), 4, UnityEngine.Random.Range(-2, 2));
			
			spawnPosition = boat.transform.position - spawnPosition;
			
			int randomType = UnityEngine.Random.Range(1, 4);
			
			if(randomType == 1) {
				Instantiate(ResourceManager.GetResource("Prefabs/Powerups/FrenzyPrefab"), spawnPosition, Quaternion.identity);
			} else if(randomType == 2) {
				Instantiate(ResourceManager.GetResource("Prefabs/Powerups/TimeBoostPrefab"), spawnPosition, Quaternion.identity);
			} else if(randomType == 3) {
				Instantiate(ResourceManager.GetResource("Prefabs/Powerups/CoinsRewardPrefab"), spawnPosition, Quaternion.identity);
			}
		}
	}
	
	/// <summary>
	/// Returns an out-of-range value unchanged, and otherwise snaps it to the nearer end, with the
	/// midpoint going to highValue. Example: Split(0, -1, 1) returns 1 and Split(-0.5, -1, 1)
	/// returns -1.
	/// </summary>
	public float Split(float referenceValue, float lowValue, float highValue) {
		if(referenceValue < lowValue || referenceValue > highValue) {
			return referenceValue;
		} else {
			float midValue = ((highValue - lowValue) / 2) + lowValue;
			if (referenceValue < midValue) {
				return lowValue;
			} else {
				return highValue;	
			}
		}
	}

	public void Pause(){
		Time.timeScale = 0.0f;
		boatController.GetComponent<AudioSource>().volume = 0.0f;
		this.gameCamera.GetComponent<AudioSource>().volume = 0.0f;
	}

	/// <summary>
	/// The camera audio volume comes back through Update on the next frame once time runs again.
	/// </summary>
	public void UnPause(){
		Time.timeScale = 1.0f;
		AudioListener.pause = false;
	}
	
	private void FrenzyFishStarting() {
		GameObject sound = Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), this.transform.position, this.transform.rotation) as GameObject;
		
		// Nine lines by a 1 to 100 roll: eight bands of 11 and a last band of 12.
		int soundType = UnityEngine.Random.Range(1, 101);
		
		if(soundType >= 1 && soundType <= 11) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/get ready here they come", typeof(AudioClip));
		} else if(soundType >= 12 && soundType <= 22) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/get ready", typeof(AudioClip));
		} else if(soundType >= 23 && soundType <= 33) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/get you some", typeof(AudioClip));
		} else if(soundType >= 34 && soundType <= 44) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/getcha some'a that", typeof(AudioClip));
		} else if(soundType >= 45 && soundType <= 55) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/get'em get'em get'em get'em shoot shoot", typeof(AudioClip));
		} else if(soundType >= 56 && soundType <= 66) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/lets shoot'em up boys", typeof(AudioClip));
		} else if(soundType >= 67 && soundType <= 77) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/look at'em all shoot'em", typeof(AudioClip));
		} else if(soundType >= 78 && soundType <= 88) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/SHOOT EM", typeof(AudioClip));
		} else if(soundType >= 89 && soundType <= 100) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/here they come", typeof(AudioClip));
		}
	}
	
	private void FrenzyFishOver() {
		GameObject sound = Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), this.transform.position, this.transform.rotation) as GameObject;

		int soundType = UnityEngine.Random.Range(1, 101);
		
		// Two lines with equal odds.
		if(soundType >= 1 && soundType <= 50) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/aint nuthin cooler than that", typeof(AudioClip));
		} else if(soundType >= 51 && soundType <= 100) {
			sound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/aint nuthin safe", typeof(AudioClip));
		}
	}
}
