/*
 * Drives the player character: it picks the bow sprite and quiver from inventory upgrades, sets
 * animation speed from bow level or frenzy, and turns body parts to follow the weapon's aim angle.
 * It also runs the dazed state after a kamikaze fish hits. Start caches the weapon, player and
 * character objects, and Update uses them. Update consumes the shoot flag once per frame and
 * counts the daze timer down. BuyOutDaze ends the daze early by zeroing that timer, and the next
 * Update then clears the daze.
 */
using UnityEngine;
public class CharacterControllerScript : MonoBehaviour {

    public GameObject weapon;
	public Animator animCharacter;
	public Animator animBowArrow;

	public SpriteRenderer Bow1;
    public SpriteRenderer Bow2;
    public SpriteRenderer Bow3;
    public SpriteRenderer Bow4;
    public SpriteRenderer Bow5;

	public SpriteRenderer Quiver;
	public SpriteRenderer FENROTEC_Quiver;

	public BoxCollider2D KamikazeCollider;

	[HideInInspector]
	public bool       shoot = false;
	[HideInInspector]
	public GameObject character;
	[HideInInspector]
	public bool       weaponLoaded = false;
	
	public Transform UpperBody;
	public Transform Head;
	public Transform Arms;
	public Transform Legs;
	
	public WeaponController weaponController;
	
	[HideInInspector]
	public GameObject player;
    public bool hitByFish;
    public float hitByFishTimer;
    public float hitByFishDazedTime = 5f;
    public ParticleEmitter stars;

    public TextMesh BuyOutDazeText;
    public MenuButtonScript BuyOutDazeButton;
    public int iBuyOutDazeCostMultiplier = 1000;

    /// <summary>
    /// Points to the last instance whose Start ran, so other scripts can reach the character
    /// without a lookup.
    /// </summary>
    public static CharacterControllerScript Instance = null;

    void Start() {
        Instance = this;

        weapon = transform.FindChild("Weapon").gameObject;
		weaponController = weapon.GetComponent<WeaponController>();
		player = GameObject.Find("PlayerPrefab");
		character = player.transform.FindChild("Character").gameObject;

        Bow1.enabled = false;
        Bow2.enabled = false;
        Bow3.enabled = false;
        Bow4.enabled = false;
        Bow5.enabled = false;

        // The pierce level picks one bow sprite for levels 1 to 5, and any other value, including
        // 0, falls back to Bow1. All five are disabled first, so exactly one shows.
        if (Inventory.Instance.GetArrowCanGoThroughFish() == 1)
        {
            Bow1.enabled = true;
        }
        else if (Inventory.Instance.GetArrowCanGoThroughFish() == 2)
        {
            Bow2.enabled = true;
        }
        else if (Inventory.Instance.GetArrowCanGoThroughFish() == 3)
        {
            Bow3.enabled = true;
        }
        else if (Inventory.Instance.GetArrowCanGoThroughFish() == 4)
        {
            Bow4.enabled = true;
        }
        else if (Inventory.Instance.GetArrowCanGoThroughFish() == 5)
        {
            Bow5.enabled = true;
        }
        else
        {
            Bow1.enabled = true;
        }
        
        if (Inventory.Instance.IsFENROTECArrowPurchased())
        {
            FENROTEC_Quiver.gameObject.SetActive(true);
            Quiver.gameObject.SetActive(false);
        }

        // The bow level is mapped over 0 to 9 by RatioInRange and then blended between speeds 1
        // and 3, so both animators play in step.
        var bowLevelRatio = Utility.RatioInRange(Inventory.Instance.GetBowLevel(), 0f, 9f);
        var bowSpeed = Utility.Blend(bowLevelRatio, 1f, 3f);
        animCharacter.speed = bowSpeed;
        animBowArrow.speed = bowSpeed;
    }

	void Update() {
        // Speed is recomputed every frame rather than only at Start, so it returns to the
        // bow-based value once frenzy time runs out.
        if (GameControllerScript.Instance.fFrenzyTime > 0)
        {
            animCharacter.speed = 3f;
            animBowArrow.speed = 3f;
        }
        else
        {
            var bowLevelRatio = Utility.RatioInRange(Inventory.Instance.GetBowLevel(), 0f, 9f);
            var bowSpeed = Utility.Blend(bowLevelRatio, 1f, 3f);
            animCharacter.speed = bowSpeed;
            animBowArrow.speed = bowSpeed;
        }

		// A pending shot resets the draw, reload and ready flags on both animators and marks the
		// weapon unloaded. The flag is cleared afterwards either way, so each request is handled
		// once.
		if(shoot) {

			animCharacter.SetBool("DrawComplete", false);
			animBowArrow.SetBool("DrawComplete", false);

			animCharacter.SetBool("ReloadComplete",false);
			animBowArrow.SetBool("ReloadComplete",false);

			animCharacter.SetBool("IdleComplete",true);
			animBowArrow.SetBool("IdleComplete",true);

			animCharacter.SetBool("ReadyToShoot",false);
			animBowArrow.SetBool("ReadyToShoot",false);

			weaponController.weaponLoaded = false;
			weaponLoaded = false;

		}

		shoot = false;

        if (hitByFish)
        {
            hitByFishTimer -= Time.deltaTime;
        }
		
		// Only the z component of each local rotation is overwritten, with the weapon angle scaled
		// and negated: 0.46 for upper body and head, 0.08 for arms.
		Quaternion UpperBodyRotation = UpperBody.localRotation;
		UpperBodyRotation.z = -weaponController.fCurrentAngle * 0.46f;
		UpperBody.localRotation  = UpperBodyRotation;

		Quaternion HeadRotation = Head.localRotation;
		HeadRotation.z = -weaponController.fCurrentAngle * 0.46f;
		Head.localRotation = HeadRotation;
		
		Quaternion ArmsRotation = Arms.localRotation;
		ArmsRotation.z = -weaponController.fCurrentAngle * 0.08f;
		Arms.localRotation = ArmsRotation;

        // Runs every frame once the timer is at or below zero. The attack timer is reset only on
        // the first such frame, while hitByFish is still true.
        if (hitByFishTimer <= 0 ) {
			BuyOutDazeButton.gameObject.SetActive(false);
            stars.GetComponent<ParticleEmitter>().emit = false;

            if (hitByFish)
            {
                weaponController.fTimeSinceLastAttack = 0;
            }
            hitByFish = false;
		} else {
			// While dazed, the cost label is refreshed each frame as the timer drops.
			BuyOutDazeText.text = GetBuyOutDazeAmount().ToStringWithCommas();
		}
	}

	/// <summary>
	/// Zeroing the timer makes the next Update hide the button and stop the stars.
	/// </summary>
	public void BuyOutDaze() {
		hitByFishTimer = 0;
		HelmetScript.Instance.EnableInvincibility();
	}

	public int GetBuyOutDazeAmount() {
		// The cost is the remaining daze seconds times the multiplier, truncated. For example,
		// 3.27 s × 1000 gives 3270.
		return (int)(hitByFishTimer * iBuyOutDazeCostMultiplier);
	}
	
	public void WeaponLoaded() {
		weaponLoaded = true;
		weaponController.WeaponLoaded();
	}

	void OnCollisionEnter2D(Collision2D collision) {
        FishControllerScript fish = collision.gameObject.GetComponent<FishControllerScript>();
        if (fish != null && fish.kamiKaziFish)
        {
            // Setting hitPlayer stops the fish from homing in again.
            fish.hitPlayer = true;
            // The daze applies only when the helmet does not absorb the hit.
            if (!HelmetScript.Instance.AbsorbHit()) {
                // Vibration is on by default, so it happens when the setting was never saved.
                if (!SaveData.HasKey("vibrate_when_hit") || SaveData.GetBool("vibrate_when_hit"))
                {
                    Debug.Log("Buzzzzz");
                    Handheld.Vibrate();
                }
                hitByFish = true;
                stars.GetComponent<ParticleEmitter>().emit = true;
                hitByFishTimer = hitByFishDazedTime;
                BuyOutDazeText.text = GetBuyOutDazeAmount().ToStringWithCommas();
                BuyOutDazeButton.gameObject.SetActive(true);
                GameObject playScare = Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation) as GameObject;
                // An integer Random.Range excludes the upper bound, so the clip is one of hit 1 to
                // hit 19.
                int playRandom = Random.Range(1, 20);
                playScare.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/hit " + playRandom, typeof(AudioClip));
            }
        }
	}
}
