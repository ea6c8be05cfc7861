using UnityEngine;

/// <summary>
/// The archer's bow: a press held on the water aims (angle, path dots), its release fires the
/// stacked arrows or one grenade arrow. Reload time shortens with the bow level, like the animators.
/// </summary>
public class WeaponController : MonoBehaviour {

	public static WeaponController Instance = null;

	public GameObject ArrowPrefab;
	public GameObject GrenadeArrowPrefab;
	public float fReloadTime = 1.5f;	// seconds at speed 1
	public float fMaxForce;
	public float fForcePerUnit;
	public float fSpread;	// degrees between stacked arrows

	[HideInInspector]
	public bool weaponLoaded = false;
	[HideInInspector]
	public float fCurrentAngle = 0;	// radians
	[HideInInspector]
	public float fTimeSinceLastAttack = 0;
	[HideInInspector]
	public bool bGrenadeArrowLoaded = false;

	ArrowPathScript arrowPath;
	bool bIgnorePress = false;	// the press belongs to a button

	void Awake () {
		Instance = this;
	}

	void Start () {
		arrowPath = GetComponent<ArrowPathScript>();
	}

	void Update () {
		// Reload; no animation events here, so the weapon ends the reload itself.
		fTimeSinceLastAttack += Time.deltaTime;
		float fReload = GetReloadTime();
		if (fTimeSinceLastAttack >= fReload && !weaponLoaded)
		{
			CharacterControllerScript.Instance.WeaponLoaded();
		}
		HUDScript.Instance.reloadMeter.fTargetRatio = Mathf.Clamp01(fTimeSinceLastAttack / fReload);

		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			bIgnorePress = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)
				&& hit.collider.GetComponent<MenuButtonScript>() != null;
		}

		GameObject goPrefab = bGrenadeArrowLoaded ? GrenadeArrowPrefab : ArrowPrefab;
		Vector2 vForce = Vector2.zero;
		bool bRelease = Input.GetMouseButtonUp(0);
		bool bRoundRuns = !GameControllerScript.Instance.levelEnd && Time.timeScale != 0;

		if (bRoundRuns && !bIgnorePress && (Input.GetMouseButton(0) || bRelease))
		{
			// Aim at the pressed point; the further away, the stronger (capped).
			Vector3 vTarget = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 vDir = new Vector2(vTarget.x - transform.position.x, vTarget.y - transform.position.y);
			fCurrentAngle = Mathf.Atan2(vDir.y, vDir.x);
			vForce = vDir.normalized * Mathf.Min(fMaxForce, vDir.magnitude * fForcePerUnit);

			if (bRelease)
			{
				if (weaponLoaded && !CharacterControllerScript.Instance.hitByFish && fTimeSinceLastAttack >= fReload)
				{
					Fire(vForce);
				}
				vForce = Vector2.zero;
			}
		}
		if (bRelease)
		{
			bIgnorePress = false;
		}

		arrowPath.vForce = vForce;
		arrowPath.fArrowMass = goPrefab.GetComponent<Rigidbody2D>().mass;
	}

	void Fire (Vector2 vForce) {
		if (bGrenadeArrowLoaded)
		{
			bGrenadeArrowLoaded = false;
			SpawnArrow(GrenadeArrowPrefab, vForce);
		}
		else
		{
			// Stack level + 1 arrows fanned fSpread degrees apart around the aim.
			int iCount = Inventory.Instance.GetArrowStackLevel() + 1;
			for (int i = 0; i < iCount; i++)
			{
				float fAngle = (i - (iCount - 1) * 0.5f) * fSpread * Mathf.Deg2Rad;
				float fCos = Mathf.Cos(fAngle);
				float fSin = Mathf.Sin(fAngle);
				SpawnArrow(ArrowPrefab, new Vector2(vForce.x * fCos - vForce.y * fSin, vForce.x * fSin + vForce.y * fCos));
			}
		}

		CharacterControllerScript.Instance.shoot = true;
		weaponLoaded = false;
		fTimeSinceLastAttack = 0;
	}

	void SpawnArrow (GameObject goPrefab, Vector2 vForce) {
		float fDegrees = Mathf.Atan2(vForce.y, vForce.x) / Mathf.Deg2Rad;
		GameObject goArrow = (GameObject)Instantiate(goPrefab, transform.position, Quaternion.Euler(0, 0, fDegrees));
		Rigidbody2D rb = goArrow.GetComponent<Rigidbody2D>();
		// Starts with the boat's speed, then the bow's push.
		rb.velocity = transform.root.GetComponent<Rigidbody2D>().velocity;
		rb.AddForce(vForce);
		ArrowScript arrowScript = goArrow.GetComponent<ArrowScript>();
		arrowScript.arrowVelocity = vForce.magnitude / rb.mass * Time.fixedDeltaTime;
		arrowScript.SetWeapon(gameObject);
	}

	// Same 1..3 speed the character's animators get; frenzy gives the top speed.
	float GetReloadTime () {
		float fSpeed = 3f;
		if (GameControllerScript.Instance.fFrenzyTime <= 0)
		{
			fSpeed = Utility.Blend(Utility.RatioInRange(Inventory.Instance.GetBowLevel(), 0f, 9f), 1f, 3f);
		}
		return fReloadTime / fSpeed;
	}

	public void WeaponLoaded () {
		weaponLoaded = true;
	}

	// The round continues after a refill: ready to fire, no aim held.
	public void ResetWeaponForRefilledTimer () {
		if (fTimeSinceLastAttack < GetReloadTime())
		{
			fTimeSinceLastAttack = GetReloadTime();
		}
		bIgnorePress = true;
		arrowPath.vForce = Vector2.zero;
		CharacterControllerScript.Instance.WeaponLoaded();
	}

	public void LoadGrenadeArrow () {
		bGrenadeArrowLoaded = true;
	}
}
