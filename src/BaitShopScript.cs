/*
 * Drives the shop scene. Start connects each menu button's OnClick to a handler here, fills the
 * upgrade labels and the best-round and lifetime stats, and Update handles Escape and blinks the
 * open sign. Every upgrade purchase follows one chain: the handler reads the cost for the current
 * inventory level from the button's WeaponUpgradeScript, TryToChargeUser either deducts coins or
 * opens the not-enough-coins panel, and on success the level rises and the matching label is
 * rebuilt. The coin label follows currency events, which are subscribed in OnEnable and dropped in
 * OnDisable.
 */
using UnityEngine;
using System.Collections;

public class BaitShopScript : MonoBehaviour
{
	/// <summary>
	/// Holds only the number; UpdateCoinCount appends the word after formatting.
	/// </summary>
	private const string YouHaveXCoinsText = "{0}";
	private const string ReduceReloadText = "Reload faster\n{0} coins";
	/// <summary>
	/// Slot 0 is the fish count for the next level and slot 1 its cost; StackArrowsUpgradeText uses
	/// the same order.
	/// </summary>
	private const string ShootThroughFishUpgradeText = "Shoot through {0} fish\n{1} coins";
	private const string StackArrowsUpgradeText = "Stack {0} arrows\n{1} coins";
		
	public MenuButtonScript ReduceReloadButtonScript;
	public MenuButtonScript UpgradeShootThroughFishButtonScript;
	public MenuButtonScript UpgradeStackArrowsButtonScript;
	public MenuButtonScript GoFishinButtonScript;
	public MenuButtonScript GoToWebsiteButtonScript;
	public MenuButtonScript GoToFenrotecWebsiteButtonScript;
	public MenuButtonScript AchievementsButtonScript;
	public MenuButtonScript LeaderboardsButtonScript;
	public MenuButtonScript OptionsButtonScript;
	public MenuButtonScript EnterBaitShopButtonScript;
	public MenuButtonScript ExitBaitShopButtonScript;
	public MenuButtonScript BuyBoatsButtonScript;
	public MenuButtonScript CloseBuyBoatsButtonScript;
	public MenuButtonScript PersonalBestButtonScript;
	public MenuButtonScript ClosePersonalBestButtonScript;
	public MenuButtonScript ExitGameYesButtonScript;
	public MenuButtonScript ExitGameNoButtonScript;
	
	public OptionsScript optionsPanelScript;
	
	public Transform OptionsPanel;
	public Transform BaitShopInterior;
	public Transform BuyBoatsPanel;
	public Transform PersonalBestPanel;
	public Transform ExitGamePanel;
	
	public TextMesh CoinsText;
	/// <summary>
	/// Set in Awake, which runs before any Start, so other scripts can reach the shop from their
	/// own Start.
	/// </summary>
	public static BaitShopScript Instance = null;
	
	public OutlinedTextScript ReduceReloadTextMesh;
	public OutlinedTextScript ShootThroughFishTextMesh;
	public OutlinedTextScript StackArrowsTextMesh;
	
	public Transform IapMenuTransform = null;
	public NotEnoughCoinsMenuScript NotEnoughCoinsMenuScriptInstance = null;
	
	public MenuButtonScript GetMoreCoinsButton = null;
	public Transform AchievementsPanel = null;
	
	public AudioSource audioSource = null;
	public BoxCollider buttonClickBlocker = null;
	public AudioSource introLoop = null;
	
	public Transform LoginToGameCenterPrompt = null;
	public MenuButtonScript LoginToGameCenterPromptOk = null;
	
	//Score Text Meshes
	public TextMesh GotFishTextMesh;
	public TextMesh GotCoinsTextMesh;
	public TextMesh GotScoreTextMesh;
	public TextMesh GotDistanceTextMesh;
	public TextMesh TotalDistanceTextMesh;
	public TextMesh TotalFishTextMesh;
	public TextMesh TotalTimeTextMesh;
	/// <summary>
	/// These keep the labels' original scene text for use as format templates. Start copies them
	/// before overwriting the labels, so the {0} slots are not lost.
	/// </summary>
	private string fishText = string.Empty;
	private string coinsText = string.Empty;
	private string scoreText = string.Empty;
	private string distanceText = string.Empty;
	private string totalDistanceText = string.Empty;
	private string totalFishText = string.Empty;
	private string totalTimeText = string.Empty;
	
	void Awake()
	{
		Instance = this;
		// Awake queries authentication at the moment this object wakes.
		GameCenterManager.Instance.IsUserAuthenticated();
	}
	
	// Use this for initialization
	void OnEnable ()
	{
		// Callbacks are registered for as long as the shop is enabled and unregistered in
		// OnDisable.
		Drarador.Iap.IapManager.RegisterCallbacks();
		VirtualCurrencyManager.OnValueChanged += this.UpdateCoinCount;
		// Called after subscribing, so any notification it raises reaches UpdateCoinCount.
		VirtualCurrencyManager.ReportChanged(0);
	}
	
	void OnDisable ()
	{
		Drarador.Iap.IapManager.UnregisterCallbacks();
		// The event is static, so without this removal it would keep calling into a disabled or
		// destroyed shop.
		VirtualCurrencyManager.OnValueChanged -= this.UpdateCoinCount;
	}
	
	void OnLevelWasLoaded(int level)
	{
		// Plays audioSource whenever a scene finishes loading while this object exists.
		audioSource.Play();
	}
	
	void Start ()
	{			
		// Restores normal time scale, because the sign blink (Time.deltaTime) and the delayed
		// scene switch in GoFishin (Invoke) both run on scaled time.
		Time.timeScale = 1;
		Application.targetFrameRate = 60;
		
		NotificationManager.Instance.ScheduleOrUpdateNotification("C'mon boys, let's go shoot some karp.  Booyah!!!!!", 3f);
		NotificationManager.Instance.ScheduleOrUpdateNotification("Good day to shoot some karp.", 7f);
		// The saved volume defaults to 0.25 when nothing is stored. From then on, Update replaces
		// it with the sound controller's volume whenever options are hidden.
		musicVolume = SaveData.GetFloat("MusicVolume", 0.25f);
		GetComponent<AudioSource>().volume = musicVolume;
	
		GoFishinButtonScript.OnClick += GoFishin;
		ReduceReloadButtonScript.OnClick += ReduceReloadClicked;
		UpgradeStackArrowsButtonScript.OnClick += UpgradeStackArrowsClicked;
		UpgradeShootThroughFishButtonScript.OnClick += UpgradeShootThroughFishClicked;
		GetMoreCoinsButton.OnClick += ShowIapMenu;
		AchievementsButtonScript.OnClick += Achievements;
		LeaderboardsButtonScript.OnClick += Leaderboards;
		OptionsButtonScript.OnClick += Options;
		GoToWebsiteButtonScript.OnClick += GoToWebsite;
		GoToFenrotecWebsiteButtonScript.OnClick += GoToFenrotecWebsite;
		LoginToGameCenterPromptOk.OnClick += CloseLoginToGameCenterPrompt;
		EnterBaitShopButtonScript.OnClick += EnterBaitShop;
		ExitBaitShopButtonScript.OnClick += ExitBaitShop;
		BuyBoatsButtonScript.OnClick += BuyBoats;
		CloseBuyBoatsButtonScript.OnClick += CloseBuyBoats;
		PersonalBestButtonScript.OnClick += PersonalBest;
		ClosePersonalBestButtonScript.OnClick += ClosePersonalBest;
		ExitGameYesButtonScript.OnClick += ExitGameYes;
		ExitGameNoButtonScript.OnClick += ExitGameNo;
		
		// The labels need both Inventory levels and each button's userData. Each call also
		// disables its button if that upgrade is already maxed.
		UpdateReduceReloadText();
		UpdateStackArrowsText();
		UpdateShootThroughFishText();
		KarpIapMenuScript.GetProducts();
		
		StatsManager.ReportAllAchievements();
		
		//Score strings
		fishText = GotFishTextMesh.text;
		coinsText = GotCoinsTextMesh.text;
		scoreText = GotScoreTextMesh.text;
		distanceText = GotDistanceTextMesh.text;
		totalDistanceText = TotalDistanceTextMesh.text;
		totalFishText = TotalFishTextMesh.text;
		totalTimeText = TotalTimeTextMesh.text;	
		
		// A best round of zero fish counts as no round played, and the best-round labels show 0.
		if (StatsManager.HighestFishKilledInSingleRound == 0)
		{
			GotFishTextMesh.text = string.Format(fishText, 0);
			GotCoinsTextMesh.text = string.Format(coinsText, 0);
			GotDistanceTextMesh.text = string.Format(distanceText, 0);
			GotScoreTextMesh.text = string.Format (scoreText, 0);
			TotalTimeTextMesh.text = string.Format(totalTimeText, 0);
		}
		else
		{
			GotFishTextMesh.text = string.Format(fishText, StatsManager.HighestFishKilledInSingleRound);
			GotCoinsTextMesh.text = string.Format(coinsText, StatsManager.HighestCoinsEarnedInSingleRound);
			GotDistanceTextMesh.text = string.Format(distanceText, StatsManager.HighestDistanceTraveledInSingleRound);
			GotScoreTextMesh.text = string.Format (scoreText, StatsManager.HighestScoreInSingleRound);
		}
		TotalDistanceTextMesh.text = string.Format (totalDistanceText, StatsManager.GetTotalDistanceTraveled);
		TotalFishTextMesh.text = string.Format (totalFishText, StatsManager.GetTotalFishKilled);
		// Example: 93784 seconds gives 1 day, 2 h, 3 min, 4 s, which the format below renders as
		// "01 Days 02:03:04".
		System.TimeSpan t = System.TimeSpan.FromSeconds(StatsManager.GetTotalTimePlayed);
		string totalTime = string.Format("{0:D2} Days {1:D2}:{2:D2}:{3:D2}",
			t.Days,t.Hours, 
            t.Minutes, 
            t.Seconds);
		TotalTimeTextMesh.text = totalTime;
	}
	
	void EnterBaitShop (MenuButtonScript sender)
	{
		BaitShopInterior.gameObject.SetActive(true);
	}
	
	void ExitBaitShop (MenuButtonScript sender)
	{
		BaitShopInterior.gameObject.SetActive(false);
	}
	void CloseLoginToGameCenterPrompt(MenuButtonScript sender)
	{
		LoginToGameCenterPrompt.gameObject.SetActive(false);
	}
	// Update is called once per frame
	void Update ()
	{
		// The music follows the sound controller's volume except while options are open. Options
		// sets optionsShowing and mutes audioSource.
		if (optionsPanelScript.optionsShowing == false)
		{
			GetComponent<AudioSource>().volume = SoundControllerScript.Instance.musicVolume;
		}
		
		// Escape closes one layer per press, checked from the top down: credits, then the IAP
		// menu, options, achievements, the sub-panels inside the shop, and finally the interior
		// itself. Only when none of these is open does it toggle the exit prompt.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			GameObject a_goCredits = OptionsPanel.GetComponent<OptionsScript>().CreditsPanel.gameObject;
			
			if (a_goCredits.activeSelf == true)
			{
				a_goCredits.SetActive(false);
			}
			else if (KarpIapMenuScript.Instance != null && KarpIapMenuScript.Instance.gameObject.activeSelf == true)
			{
				// Exit ignores its sender, so passing null is accepted.
				KarpIapMenuScript.Instance.Exit(null);
			}
			else if (OptionsPanel.gameObject.activeSelf == true)
			{
				OptionsPanel.gameObject.SetActive(false);
			}
			else if (AchievementsPanel.gameObject.activeSelf == true)
			{
				AchievementsPanel.gameObject.SetActive(false);
			}
			else if (BaitShopInterior.gameObject.activeSelf)
			{
				if (Instance.BuyBoatsPanel.gameObject.activeSelf == true)
				{
					Instance.BuyBoatsPanel.gameObject.SetActive(false);
				}
				else if (Instance.PersonalBestPanel.gameObject.activeSelf == true)
				{
					Instance.PersonalBestPanel.gameObject.SetActive(false);
				}
				else
				{
					BaitShopInterior.gameObject.SetActive(false);
				}
			}
			else
			{
				// With nothing else open, each press toggles the exit prompt, so a second Escape
				// hides it again.
				ExitGamePanel.gameObject.SetActive(!ExitGamePanel.gameObject.activeSelf);
			}
		}
		
		// Once more than a second has built up, the timer restarts and every sign renderer flips
		// its enabled flag. On and off sprites therefore swap together, as long as they start in
		// opposite states.
		timer += Time.deltaTime;
		if (timer > 1f)
		{
			timer = 0f;
			openSignOn.enabled = !openSignOn.enabled;
			openSignOnInside.enabled = !openSignOnInside.enabled;
			openSignOff.enabled = !openSignOff.enabled;
			openSignOffInside.enabled = !openSignOffInside.enabled;
		}
	}
	
	float musicVolume;
	/// <summary>
	/// Started by GoFishin with activation held back; LoadLevel later releases it.
	/// </summary>
	AsyncOperation asyncOp = null;
	float timer = 0f;
	public SpriteRenderer openSignOn;
	public SpriteRenderer openSignOnInside;
	public SpriteRenderer openSignOff;
	public SpriteRenderer openSignOffInside;
	
	
	/// <summary>
	/// The button's userData holds a WeaponUpgradeScript whose LevelCosts[i] is the price of buying
	/// level i+1. When the current level reaches the list's count, the label reads maxed and the
	/// button script is disabled.
	/// </summary>
	void UpdateReduceReloadText()
	{
		WeaponUpgradeScript a_wusUpgrade = (WeaponUpgradeScript)ReduceReloadButtonScript.userData;
		int iCurLevel = Inventory.Instance.GetBowLevel();
		
		if (iCurLevel < a_wusUpgrade.LevelCosts.Count)
		{
			int iCost = a_wusUpgrade.LevelCosts[iCurLevel];
			ReduceReloadTextMesh.text = string.Format(ReduceReloadText, iCost);
		}
		else
		{
			ReduceReloadTextMesh.text = "Upgrade is maxed out";
			ReduceReloadButtonScript.enabled = false;
		}
	}
	
	void UpdateStackArrowsText()
	{
		WeaponUpgradeScript a_wusUpgrade = (WeaponUpgradeScript)UpgradeStackArrowsButtonScript.userData;
		int iCurLevel = Inventory.Instance.GetArrowStackLevel();
		
		if (iCurLevel < a_wusUpgrade.LevelCosts.Count)
		{
			int iCost = a_wusUpgrade.LevelCosts[iCurLevel];
			
			// Example: at stack level 0 the label offers "Stack 2 arrows" at LevelCosts[0].
			StackArrowsTextMesh.text = string.Format(StackArrowsUpgradeText, iCurLevel + 2, iCost);
		}
		else
		{
			StackArrowsTextMesh.text = "Upgrade is maxed out";
			UpgradeStackArrowsButtonScript.enabled = false;
		}
	}
	
	void UpdateShootThroughFishText()
	{
		WeaponUpgradeScript a_wusUpgrade = (WeaponUpgradeScript)UpgradeShootThroughFishButtonScript.userData;
		int iCurLevel = Inventory.Instance.GetArrowCanGoThroughFish();
		
		if (iCurLevel < a_wusUpgrade.LevelCosts.Count)
		{
			int iCost = a_wusUpgrade.LevelCosts[iCurLevel];

			// Example: at level 0 the label offers "Shoot through 1 fish" at LevelCosts[0]. Here
			// the offered count is level + 1, not + 2.
			ShootThroughFishTextMesh.text = string.Format(ShootThroughFishUpgradeText, iCurLevel + 1, iCost);
		}
		else
		{
			ShootThroughFishTextMesh.text = "Upgrade is maxed out";
			UpgradeShootThroughFishButtonScript.enabled = false;
		}
	}
	
	void GoToWebsite(MenuButtonScript sender)
	{
		Application.OpenURL("http://game-site.example/shop/");
	}
	
	void GoToFenrotecWebsite(MenuButtonScript sender)
	{
		Application.OpenURL("http://gear-partner.example/");
	}
	
	void ShowIapMenu(MenuButtonScript sender)
	{
		// Spawns the sound prefab, sets its clip, and opens the IAP menu.
		GameObject audClone = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation);
  		audClone.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/RegisterandCoins", typeof(AudioClip));
		IapMenuTransform.gameObject.SetActive(true);
	}
	
	public void ShowNotEnoughCoinsMenu(int iCoinsNeeded)
	{
		GameObject audClone = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation);
  		audClone.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/RegisterandCoins", typeof(AudioClip));
		// The count is set before the panel is activated, so the text is already in place when the
		// panel appears.
		NotEnoughCoinsMenuScriptInstance.SetCoinsNeeded(iCoinsNeeded);
		NotEnoughCoinsMenuScriptInstance.gameObject.SetActive(true);	
	}
	
	void UpgradeShootThroughFishClicked(MenuButtonScript sender)
	{
		WeaponUpgradeScript a_wusUpgrade = (WeaponUpgradeScript)sender.userData;
		// The cost is read at the current level before charging. The Update*Text methods disable
		// the button once the level reaches LevelCosts.Count.
		int iCost = a_wusUpgrade.LevelCosts[Inventory.Instance.GetArrowCanGoThroughFish()];
		
		if (TryToChargeUser(iCost) == true)
		{	
			// The level is raised only after a successful charge. The label is then rebuilt, and
			// it may now read maxed.
			Inventory.Instance.AddArrowCanGoThroughFish(1);
			UpdateShootThroughFishText();
		}
	}
	
	void UpgradeStackArrowsClicked(MenuButtonScript sender)
	{
		WeaponUpgradeScript a_wusUpgrade = (WeaponUpgradeScript)sender.userData;
		int iCost = a_wusUpgrade.LevelCosts[Inventory.Instance.GetArrowStackLevel()];

		
		if (TryToChargeUser(iCost) == true)
		{	
			Inventory.Instance.AddArrowStackLevel(1);
			UpdateStackArrowsText();
		}	
	}
	
	void ReduceReloadClicked(MenuButtonScript sender)
	{
		WeaponUpgradeScript a_wusUpgrade = (WeaponUpgradeScript)sender.userData;
		int iCost = a_wusUpgrade.LevelCosts[Inventory.Instance.GetBowLevel()];
	
		if (TryToChargeUser(iCost) == true)
		{	
			Inventory.Instance.AddBowLevel(1);	
			UpdateReduceReloadText();
		}	
	}
	
	void GoFishin(MenuButtonScript sender)
	{	
		// The click blocker is turned on before the scene load begins.
		buttonClickBlocker.enabled = true;
		
		GameObject audClone = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation);
		
		introLoop.volume = 0.0f;
		
		// The integer overload of Random.Range excludes its upper bound, so rand is 1 to 4 and
		// exactly one clip branch runs.
		int rand = Random.Range(1, 5);
		if (rand == 1)
		{
			audClone.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/YeeHaw", typeof(AudioClip));
		}
		else if (rand == 2)
		{
			audClone.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/lets shoot'em up boys", typeof(AudioClip));
		}
		else if (rand == 3)
		{
			audClone.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/aint nuthin safe", typeof(AudioClip));
		}
		else if (rand == 4)
		{
			audClone.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/WooHoo", typeof(AudioClip));
		}		
		
		// With allowSceneActivation false, the scene loads in the background but does not switch
		// in. LoadLevel releases it 1.5 s later, after the chosen clip has started.
		asyncOp = Application.LoadLevelAsync("Beginner");
		asyncOp.allowSceneActivation = false;
		Invoke("LoadLevel", 1.5f);		
	}
	
	void LoadLevel()
	{	
		asyncOp.allowSceneActivation = true;
	}
	
	void Achievements(MenuButtonScript sender)
	{
		AchievementsPanel.gameObject.SetActive(true);
		PlayAchievementAudio();
	}
	
	void ExitGameYes(MenuButtonScript sender)
	{
		Application.Quit();
	}
	
	void ExitGameNo(MenuButtonScript sender)
	{
		ExitGamePanel.gameObject.SetActive(false);
	}
	
	void PlayAchievementAudio()
	{
		GameObject audClone = (GameObject)Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position, transform.rotation);	
		// The result is 1 to 8, which picks one of "sounds/boo 1" through "sounds/boo 8".
		int rand = Random.Range (1, 9);
		audClone.GetComponent<AudioSource>().clip = (AudioClip)ResourceManager.GetResource("sounds/boo " + rand, typeof(AudioClip));
	}
	
	void Leaderboards(MenuButtonScript sender)
	{
		// Authentication is requested first, then checked straight away. If the check fails, the
		// in-game login prompt appears, but only on iPhone, and the outcome is tracked in both
		// cases.
		GameCenterManager.Instance.EnsureUserIsAuthenticated();
		if (GameCenterManager.Instance.IsUserAuthenticated())
		{
			Utility.TrackEvent("User Is Logged Game Center");
			Social.ShowLeaderboardUI();
		}
		else
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				LoginToGameCenterPrompt.gameObject.SetActive(true);
			}
			
			Utility.TrackEvent("User Is Not Logged Game Center");
		}
	}
	
	void UpdateCoinCount(VirtualCurrencyManager.ValueChangedInfo info)
	{
	    // Shows the new total from the event info followed by " Coins".
	    CoinsText.text = string.Format(YouHaveXCoinsText, Utility.FormatNumberWithCommas(info.iNewVal)) + " Coins";
	}
	
	bool TryToChargeUser(int iCost)
	{
		// Example: with 120 coins and a cost of 150, the remainder is -30. Nothing is deducted,
		// and the panel asks for 30 more coins.
		int iRemainingCurrency = VirtualCurrencyManager.GetVirtualCurrency(0) - iCost;
		
		// They got the cash
		if (iRemainingCurrency >= 0)
		{	
			// Spends by adding a negative amount to currency slot 0, the same slot that was read
			// above.
			VirtualCurrencyManager.AddVirtualCurrency(-iCost, 0);
			return true;
		}
		else // The sorry butt didn't have enough cash
		{
			ShowNotEnoughCoinsMenu(Mathf.Abs(iRemainingCurrency));
			return false;
		}	
	}
		
	void Options(MenuButtonScript sender)
	{	
		// The flag stops Update from restoring the music volume while options are shown.
		optionsPanelScript.optionsShowing = true;
		audioSource.volume = 0.0f;
		OptionsPanel.gameObject.SetActive(true);
	}
	
	void BuyBoats(MenuButtonScript sender)
	{
		BuyBoatsPanel.gameObject.SetActive(true);
	}
	
	void CloseBuyBoats(MenuButtonScript sender)
	{
		BuyBoatsPanel.gameObject.SetActive(false);
	}
	
	void PersonalBest(MenuButtonScript sender)
	{
		PersonalBestPanel.gameObject.SetActive(true);
	}
	
	void ClosePersonalBest(MenuButtonScript sender)
	{
		PersonalBestPanel.gameObject.SetActive(false);
	}
}
