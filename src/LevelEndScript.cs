using UnityEngine;

/// <summary>
/// Flags the end of the level when any 2D collider enters this trigger.
/// </summary>
public class LevelEndScript : MonoBehaviour {

	GameObject gameController;
	GameControllerScript gameControllerScript;

	// Use this for initialization
	void Start () {

		gameController = GameObject.Find ("GameController");
		// Requires an object named "GameController" in the scene, or Start throws.
		gameControllerScript = gameController.GetComponent <GameControllerScript>();
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		gameControllerScript.levelEnd = true;
	}
}
