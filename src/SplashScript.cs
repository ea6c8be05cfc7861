/*
 * Sets its audio volume to 60% of the global sound-effects volume and plays the land clip once on
 * Start. Each play helper picks a new random pitch first.
 */
using UnityEngine;

public class SplashScript : MonoBehaviour 
{

	
	public AudioClip jumpSplash;
	public AudioClip landSplash;
	// Use this for initialization
	void Start () 
	{
		// For example, a sound-effects volume of 0.5 gives a splash volume of 0.3.
		GetComponent<AudioSource>().volume = .6f * SoundControllerScript.Instance.soundEffectsVolume;
		PlayLandSplash();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	void KillSplash ()
	{
		Destroy(gameObject);
	}
	void PlayJumpSplash ()
	{
		// Pitch is re-rolled between 0.8 and 1.3 before each play, so repeated splashes sound
		// different.
		GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.3f);
		GetComponent<AudioSource>().PlayOneShot(jumpSplash);
	}
	void PlayLandSplash ()
	{
		GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.3f);
		GetComponent<AudioSource>().PlayOneShot(landSplash);
	}
}
