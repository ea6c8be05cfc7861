using UnityEngine;

/// <summary>
/// One-shot sound object that plays its clip at the current effects volume and removes itself two
/// seconds later.
/// </summary>
public class PlaySoundScript : MonoBehaviour 
{
	public AudioClip audioClip;
	// Use this for initialization
	void Start () 
	{
		this.GetComponent<AudioSource>().volume = SoundControllerScript.Instance.soundEffectsVolume;
		GetComponent<AudioSource>().Play();
		// Clips longer than two seconds get cut off when the object is destroyed.
		Invoker.InvokeDelayed(new Invokable(DestroyObject), 2f);
	}

	// Update is called once per frame
	void Update () 
	{

	}
	void DestroyObject ()
	{
		Destroy(gameObject);
	}
}
