/*
 * Runs the options screen. Awake publishes the component as a static Instance. Start loads the
 * vibrate toggle and both sliders from saved data and the sound controller, then attaches handlers
 * to the buttons' events. Each frame, Update copies the slider values into SoundControllerScript,
 * so volume changes take effect while dragging. CloseOptions hides the screen and saves both
 * volumes. Reset passes through a confirmation panel: ResetGamePanel shows it, ResetNo hides it,
 * and ResetYes wipes progress and reloads BaitShop.
 */
using UnityEngine;

public class OptionsScript : MonoBehaviour 
{
	public static OptionsScript Instance = null;
	void Awake()
	{
		// Awake runs before any Start, so other scripts can read Instance during their Start; if
		// several copies exist, the last one to wake wins.
		Instance = this;
	}
	public MenuButtonScript BackButton;
	public MenuButtonScript soundEffectsSliderButton;
	public MenuButtonScript ResetButton;
	public MenuButtonScript ResetYesButton;
	public MenuButtonScript ResetNoButton;
	public MenuButtonScript VibrateButton;
	public MenuButtonScript CreditsButton;
	public MenuButtonScript CloseCreditsButton;
	public Transform CreditsPanel;
	public SliderScript soundEffectsSlider;
	public SliderScript musicSlider;
	public AudioSource audioSource;
	public Transform ResetAreYouSurePanel;
	float soundEffectTimer = 0;
	float startTime;

	[HideInInspector]
	public bool optionsShowing = false;
	// Use this for initialization
	void Start () 
	{
		//FAILS WITHOUT THIS------------------------------------------
		VibrateButton.SetToggled(!SaveData.HasKey("vibrate_when_hit") || SaveData.GetBool("vibrate_when_hit"));
		
		// Update writes the slider values back into the sound controller every frame, so without
		// this seeding the sliders' inspector values would overwrite the stored volumes on the
		// first frame.
		musicSlider.fValue = SoundControllerScript.Instance.musicVolume;
		soundEffectsSlider.fValue = SoundControllerScript.Instance.soundEffectsVolume;

		//----------------------------------------------------------
		
		BackButton.OnClick += CloseOptions;
		soundEffectsSliderButton.OnClick += PlaySoundEffect;
		startTime = Time.realtimeSinceStartup;
		ResetButton.OnClick += ResetGamePanel;
		ResetYesButton.OnClick += ResetYes;
		ResetNoButton.OnClick += ResetNo;
		// The handler is bound to both press and click and saves the button's current pressed
		// state each time, so the stored flag ends up matching the toggle's final state.
		VibrateButton.OnPress += ToggleVibrateWhenHit;
		VibrateButton.OnClick += ToggleVibrateWhenHit;
		CreditsButton.OnClick += Credits;
		CloseCreditsButton.OnClick += CloseCredits;
		}
	
		//---------------------------------------------------------------------
	void CloseOptions (MenuButtonScript sender)
	{
		gameObject.SetActive(false);
		SaveData.SetFloat("SoundEffectsVolume", soundEffectsSlider.fValue);
		SaveData.SetFloat("MusicVolume", musicSlider.fValue);
		optionsShowing = false;
	}
	void ReturnToBaitShop (MenuButtonScript sender)
	{
		GameControllerScript.Instance.UnPause();
		Utility.LoadLevel("BaitShop");
	}
	// Update is called once per frame
	void Update () 
	{
		SoundControllerScript.Instance.soundEffectsVolume = soundEffectsSlider.fValue;
		SoundControllerScript.Instance.musicVolume = musicSlider.fValue;
		soundEffectTimer += Time.realtimeSinceStartup - startTime;
		audioSource.volume = SoundControllerScript.Instance.musicVolume;

	}
	void PlaySoundEffect (MenuButtonScript sender)
	{
		// Start on the spawned object runs only after Instantiate returns, so the clip assigned on
		// the next line is in place before playback begins.
		GameObject newSound = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation);
		newSound.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/RegisterandCoins",  typeof(AudioClip));
	}
	void ResetGamePanel (MenuButtonScript sender)
	{
		ResetAreYouSurePanel.gameObject.SetActive(true);
	}
	void ResetYes (MenuButtonScript sender)
	{
		StatsManager.ResetAchievementsAndStats();
		Inventory.Instance.ClearInventory();
		VirtualCurrencyManager.ClearCurrencies();
		// DeleteAll removes every PlayerPrefs key, not only the game's progress.
		PlayerPrefs.DeleteAll();
		ResetAreYouSurePanel.gameObject.SetActive(false);
		// Time.timeScale is global and survives a level load, so it is set back to 1 in case the
		// game was paused.
		Time.timeScale = 1;
		Utility.LoadLevel("BaitShop");
	}
	void ResetNo (MenuButtonScript sender)
	{
		ResetAreYouSurePanel.gameObject.SetActive(false);
	}
	void ToggleVibrateWhenHit(MenuButtonScript sender)
	{
		SaveData.SetBool("vibrate_when_hit", sender.GetPressed());
	}
	void Credits (MenuButtonScript sender)
	{
		CreditsPanel.gameObject.SetActive(true);
	}
	void CloseCredits (MenuButtonScript sender)
	{
		CreditsPanel.gameObject.SetActive(false);
	}
}
