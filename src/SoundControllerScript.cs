using UnityEngine;

/// <summary>
/// Holds the music and sound-effects volumes for the scene (one per scene), read from the saved
/// options in Awake.
/// </summary>
public class SoundControllerScript : MonoBehaviour
{
	public static SoundControllerScript Instance = null;

	public float musicVolume = 0.25f;
	public float soundEffectsVolume = 1.0f;

	void Awake ()
	{
		Instance = this;
		musicVolume = SaveData.GetFloat("MusicVolume", 0.25f);
		soundEffectsVolume = SaveData.GetFloat("SoundEffectsVolume", 1.0f);
	}
}
