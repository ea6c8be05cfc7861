/*
 * An expanding trigger circle that kills every fish it touches and adds each kill to the shot
 * streak stats.
 */
using UnityEngine;

public class GrenadeExplosionScript : MonoBehaviour {

	public CircleCollider2D explosionCollider;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Grows at 15 units per second and stops detecting once the radius reaches 5, about a
		// third of a second after starting from zero.
		if(explosionCollider.radius < 5) {
			explosionCollider.radius += 15 * Time.deltaTime;
		}
		else {
			explosionCollider.enabled = false;
		}
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		FishControllerScript fishController = other.transform.GetComponent<FishControllerScript>();

		if(fishController) {
			fishController.KillFish(true);
			
			GameControllerScript.Instance.fishShotInARow++;
			StatsManager.OnFire(GameControllerScript.Instance.fishShotInARow);
			StatsManager.HeatingUp(GameControllerScript.Instance.fishShotInARow);
		}
	}
}
