/*
 * Activates the boat saved under SelectedBoat, defaulting to 0, and copies that boat's speed and
 * fish-jump bonus. Each frame it then sets the engine sound's volume.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoatControllerScript : MonoBehaviour 
{
	public float speed = 2f;
	public int fishJumpPercentIncrease;
	public List<Boats> boats = new List<Boats>();
	public SoundControllerScript soundController;

	// Use this for initialization
	void Start () 
	{
		// The saved index must be a valid position in boats, or the lookup throws.
		int selectedBoat = SaveData.GetInt("SelectedBoat", 0);
		boats[selectedBoat].gameObject.SetActive(true);
		speed = boats[selectedBoat].speed;
		fishJumpPercentIncrease = boats[selectedBoat].fishJumpIncreasePercent;
	}

	// Update is called once per frame
	void Update ()
	{
		// While the game runs the volume is 0.2 times the effects volume, and at level end it is
		// silenced. While paused before level end, it keeps its last value.
		if (Time.timeScale != 0 && !GameControllerScript.Instance.levelEnd)
		{
			GetComponent<AudioSource>().volume = .2f * SoundControllerScript.Instance.soundEffectsVolume;
		} else if (GameControllerScript.Instance.levelEnd) 
		{
			GetComponent<AudioSource> ().volume = 0f;
		}
	}
	
	void FixedUpdate () 
	{
	}
}
