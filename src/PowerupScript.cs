/*
 * Makes a pickup that is launched upward with a random velocity. It spawns one splash when it
 * rises through the water plane and another when it falls back through it. When an ArrowScript
 * collider touches it, it grants one reward: frenzy time, time boost or coins, checked in that
 * order. It spawns PlaySound objects carrying voice or coin clips, then destroys itself. It also
 * destroys itself once it falls below y = -10.
 */
using UnityEngine;

public class PowerupScript : MonoBehaviour 
{
	public float fFrenzyTime;
	public float fTimeBoost;
	public int iCoins;
	private GameObject jumpSplash;
	private GameObject landSplash;
	private bool jumpSplashSpawned = false;
	private bool landSplashSpawned = false;
	private GameObject waterPlane;
	private Animator animSplash;

	// Use this for initialization
	void Start () 
	{
		
		// The float Random.Range is inclusive at both ends: x drifts within ±0.3 while y starts
		// between 10 and 15, giving a mostly vertical launch.
		GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-0.3f, 0.3f),
		                                                   Random.Range(10.0f, 15.0f));
		// Found by name; if no object called WaterPlane exists, Update throws when it reads this
		// field.
		waterPlane = GameObject.Find("WaterPlane");
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Destroy takes effect at the end of the frame, so the splash checks below still run this
		// frame.
		if(transform.position.y < -10.0f)
			Destroy(gameObject);
			
		if(jumpSplashSpawned == false)
		{
			// InverseTransformPoint converts the position into the plane's local space, so a y of
			// zero or more means the pickup is at or above the surface along the plane's own up
			// axis.
			if (waterPlane.transform.InverseTransformPoint(transform.position).y >= 0)
			{
				Vector3 splashPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				jumpSplash = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/Fish/SplashPrefab"), 
				                              splashPos,
				                              transform.rotation);
				animSplash = jumpSplash.GetComponent<Animator>();
				animSplash.SetTrigger("JumpSplash");
				jumpSplashSpawned = true;
			}
		}
		// Only checked once the jump splash exists, so the second crossing found is the fall back
		// down, and each splash spawns at most once.
		if(jumpSplashSpawned == true && landSplashSpawned == false)
		{
			if (waterPlane.transform.InverseTransformPoint(transform.position).y <= 0)
			{
				Vector3 splashPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
				landSplash = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/Fish/SplashPrefab"), 
				                                     splashPos,
				                                     transform.rotation);
				animSplash = landSplash.GetComponent<Animator>();
				animSplash.SetTrigger("LandSplash");
				landSplashSpawned = true;
			}
		}
	}
	void OnTriggerEnter2D (Collider2D other)
	{
		ArrowScript arrow = other.transform.GetComponent<ArrowScript>(); 
		
		if(arrow)
		{
			// The checks run in order: a pickup with several positive fields grants only the first
			// one, and the else-if chain skips the others.
			if(fFrenzyTime > 0)
			{
				GameObject newSound = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation);
				// The integer Random.Range excludes its upper bound, so x runs from 1 to 100.
				// Eleven clips each get 8 values (8%) over 1 to 88, and the last clip gets 89 to
				// 100 (12%).
				int x = Random.Range (1,101);
				if( x >= 1 && x <= 8)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/fish frenzy SHORT", typeof(AudioClip));
				}
				else if( x >= 9 && x <= 16)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/dude i just shot the frenzy fish", typeof(AudioClip));
				}
				else if( x >= 17 && x <= 24)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/Fish on 1.1", typeof(AudioClip));
				}
				else if( x >= 25 && x <= 32)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/Fish on 1", typeof(AudioClip));
				}
				else if( x >= 33 && x <= 40)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/Fish on 3", typeof(AudioClip));
				}
				else if( x >= 41 && x <= 48)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/Fish on 4", typeof(AudioClip));
				}
				else if( x >= 49 && x <= 56)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/Fish on 5", typeof(AudioClip));
				}
				else if( x >= 57 && x <= 64)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/fish frenzy LONG", typeof(AudioClip));
				}
				else if( x >= 65 && x <= 72)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/fish on LONG DLR", typeof(AudioClip));
				}
				else if( x >= 73 && x <= 80)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/fish on LONG", typeof(AudioClip));
				}
				else if( x >= 81 && x <= 88)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/fish on QUIC", typeof(AudioClip));
				}
				else if( x >= 89 && x <= 100)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/WooHoo", typeof(AudioClip));
				}
				Invoke("FrenzyFishStarting", 1);
				GameControllerScript.Instance.AddFrenzyTime(fFrenzyTime);
			}
			else if(fTimeBoost > 0)
			{
				GameObject newSound = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation);
				int x = Random.Range (1,101);
				// x runs from 1 to 100, so each of the two clips has a 50% chance.
				if( x >= 1 && x <= 50)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/yes", typeof(AudioClip));
				}
				else if( x >= 51 && x <= 100)
				{
					newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/thas what im talkin about", typeof(AudioClip));
				}
				GameControllerScript.Instance.AddTime(fTimeBoost);
			}
			else if(iCoins > 0)
			{
				GameObject newSound = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation);
				newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/Coins", typeof(AudioClip));
				// Two sound objects play together: the first always plays the coin clip, and the
				// second is given a voice line by the roll below (33%, 33% or 34%).
				GameObject newSound2 = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation);
				newSound2.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/Coins", typeof(AudioClip));
				int x = Random.Range (1,101);
				if( x >= 1 && x <= 33)
				{
					newSound2.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/yes", typeof(AudioClip));
				}
				else if( x >= 34 && x <= 66)
				{
					newSound2.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/thas what im talkin about", typeof(AudioClip));
				}
				else if( x >= 67 && x <= 100)
				{
					newSound2.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/that ones money baby", typeof(AudioClip));
				}
				Vector3 coinFxPos = transform.position;
				// The effect's z is set one unit greater than the water plane's z, whatever the
				// pickup's own depth is.
				coinFxPos.z = GameControllerScript.Instance.waterPlane.position.z + 1.0f;
				GameObject coinsClone = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/CoinsPrefab"),
				                                                coinFxPos,
				                                                Quaternion.identity);
				// The particle cap equals the coin count; for example, a pickup worth 25 coins
				// shows at most 25 particles.
				coinsClone.transform.FindChild("CoinsParticle").GetComponent<ParticleSystem>().maxParticles = iCoins;
				GameControllerScript.Instance.iCoinsEarned += iCoins;
				VirtualCurrencyManager.AddVirtualCurrency(iCoins, 0);
			}
			// Runs on any arrow hit, even when all three reward fields are zero and nothing was
			// granted.
			Destroy(gameObject);

		}
	}
}
