/*
 * Drives the in-game HUD: it wires menu buttons to pause, scene change, leaderboards, options,
 * achievements, coin purchases and Facebook sharing, refreshes the live stat readouts each frame,
 * and builds the game-over summary. Round figures come from GameControllerScript.Instance and the
 * coin balance from VirtualCurrencyManager. Best values go to StatsManager and leaderboards
 * through GameCenterManager. The coin and purchase menus freeze play by setting Time.timeScale to
 * 0, and closing them sets it back to 1. Achievement messages pass through a queue that Update
 * shows one at a time, and sharing runs SDK init, then login, then a screenshot coroutine that
 * posts the image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;


public class HUDScript : MonoBehaviour {

	/// <summary>
	/// Set in Awake, which runs before any Start, so other scripts can reach the HUD through this
	/// static from their own Start.
	/// </summary>
	public static HUDScript Instance = null; 

	/// <summary>
	/// Moved to the left and right camera edges in Start.
	/// </summary>
	public Transform leftPanel;
	public Transform rightPanel;

	public Transform GameOverPanel;
	public Transform PausePanel;
	public Transform AchievementPanel;
	public Transform OptionsPanel;
	public Transform AchievementAlert;
	public Transform FacebookPanel;
	public Transform LoginToGameCenterPrompt;
	public Transform ShareSucceededPanel;

	public MenuMeterScript TimerMeter;

	//game over
	public MenuButtonScript ReturnToBaitShopButton;
	public MenuButtonScript PlayAgainButton;

	//pause
	public MenuButtonScript PauseButton;
	public MenuButtonScript ReturnToGameButton;
	public MenuButtonScript ReturnToBaitShopFromPauseButton;

	public MenuButtonScript LeaderboardsButton;
	public MenuButtonScript AchievementsButtonScript;
	public MenuButtonScript OptionsButton;

	//fb
	public MenuButtonScript FacebookButton;

	public MenuButtonScript NotEnoughCoinsMaybeLaterButton;
	public MenuButtonScript NotEnoughCoinsBuyNowButton;
	public MenuButtonScript ExitIapMenuButton;

	public TextMesh GotFishText;
	public TextMesh GotCoinsText;
	public TextMesh GotScoreText;
	public TextMesh GotDistanceText;

	public TextMesh CoinsEarned;
	public TextMesh FishKilled;
	public TextMesh DistanceTraveled;
	public TextMesh CurrentScore;
	public TextMesh TotalCoins;

	/// <summary>
	/// Templates captured from the Got* meshes in Start and used as format strings by ShowGameOver,
	/// so the original text is formatted each time rather than already filled text.
	/// </summary>
	private string fishText = string.Empty;
	private string coinsText = string.Empty;
	private string scoreText = string.Empty;
	private string distanceText = string.Empty;

	public GameObject FishRecordStamp;
	public GameObject CoinsRecordStamp;
	public GameObject DistanceRecordStamp;
	public GameObject ScoreRecordStamp;

	public GameObject NotEnoughCoinsMenu;
	public GameObject IapMenu;

	public TextMesh NotEnoughCoinsTextMesh;
	public TextMesh RefillTheTimerTextMesh;


	public MenuMeterScript reloadMeter;

	public AudioSource achievementSound;

	/// <summary>
	/// Pending achievement messages that Update shows one at a time; achievementTimeShowing holds
	/// the Time.time at which the current one appeared.
	/// </summary>
	private Queue<string> achievementsQueue = new Queue<string>();
	private float achievementTimeShowing;
	private bool achievementAlertShowing;

	/// <summary>
	/// Original NotEnoughCoinsTextMesh text, kept as the format string for the number of coins
	/// needed.
	/// </summary>
	private string notEnoughCoinsFormatText = string.Empty;

	void Awake()
	{
		Instance = this;
	}

	void Start () {

		// Captured before anything writes to the mesh, because ShowNotEnoughCoinsMenu overwrites
		// this same text.
		notEnoughCoinsFormatText = NotEnoughCoinsTextMesh.text;

		FishRecordStamp.SetActive(false);
		CoinsRecordStamp.SetActive(false);
		DistanceRecordStamp.SetActive(false);
		ScoreRecordStamp.SetActive(false);


		fishText = GotFishText.text;
		coinsText = GotCoinsText.text;
		scoreText = GotScoreText.text;
		distanceText = GotDistanceText.text;

		// Camera edge offset; dividing it by this transform's x scale gives the panels' local x,
		// so the right panel sits at +edge and the left at -edge, with y set to 0 and z kept.
		float screenWidth = Utility.GetLocalPositionOfCameraEdge(transform.parent.GetComponent<Camera>());

		// position the Menu panels
		float panelZ = rightPanel.localPosition.z;
		rightPanel.localPosition = new Vector3(screenWidth / transform.localScale.x, 0, panelZ);
		panelZ = leftPanel.localPosition.z;
		leftPanel.localPosition = new Vector3(-screenWidth / transform.localScale.x, 0, panelZ);
		// Handlers are attached with += here, so each button gets one handler per Start call.
		ReturnToBaitShopButton.OnClick += ReturnToBaitShop;
		PlayAgainButton.OnClick += PlayAgain;
		PauseButton.OnClick += PauseGame;
		ReturnToGameButton.OnClick += UnPauseGame;
		ReturnToBaitShopFromPauseButton.OnClick += ReturnToBaitShop;
		LeaderboardsButton.OnClick += Leaderboards;
		OptionsButton.OnClick += Options;
		AchievementsButtonScript.OnClick += Achievements;

		FacebookButton.OnClick += RequestButtonClick;

		NotEnoughCoinsMaybeLaterButton.OnClick += HideNotEnoughCoinsMenu;
		NotEnoughCoinsBuyNowButton.OnClick += ShowIapMenu;
		ExitIapMenuButton.OnClick += IapMenuClosed;

	}

	/// <summary>
	/// Closes the coins prompt and resumes time; sender is never read, which lets Update pass null.
	/// </summary>
	public void HideNotEnoughCoinsMenu(MenuButtonScript sender)
	{
		NotEnoughCoinsMenu.gameObject.SetActive(false);
		Time.timeScale = 1;
	}

	/// <summary>
	/// Fills the cached template with the shortfall through ToStringWithCommas and freezes play
	/// with timeScale 0 until HideNotEnoughCoinsMenu runs.
	/// </summary>
	public void ShowNotEnoughCoinsMenu(int iCoinsNeeded)
	{
		NotEnoughCoinsTextMesh.text = string.Format(notEnoughCoinsFormatText, iCoinsNeeded.ToStringWithCommas());
		NotEnoughCoinsMenu.gameObject.SetActive(true);
		Time.timeScale = 0;
	}

	public void IapMenuClosed(MenuButtonScript sender)
	{
		// Checks the buy-out again after the purchase screen closes. With 300 coins and a buy-out
		// of 500 the result is -200, so the prompt reopens asking for 200. At 0 or more the cost
		// is spent, BuyOutDaze runs, and the prompt closes with time resumed.
		int coinsAfterPurchase = VirtualCurrencyManager.GetVirtualCurrency(0) - CharacterControllerScript.Instance.GetBuyOutDazeAmount();

		if(coinsAfterPurchase < 0)
		{
			ShowNotEnoughCoinsMenu(Mathf.Abs(coinsAfterPurchase));
		}
		else
		{
			VirtualCurrencyManager.Spend(CharacterControllerScript.Instance.GetBuyOutDazeAmount());
			CharacterControllerScript.Instance.BuyOutDaze();
			HideNotEnoughCoinsMenu(sender);
		}

		// The purchase menu is hidden in both branches; in the short branch timeScale stays 0
		// because the coins prompt is shown again.
		IapMenu.SetActive(false);

	}

	/// <summary>
	/// Opens the purchase menu over the frozen game; its exit button leads to IapMenuClosed.
	/// </summary>
	public void ShowIapMenu(MenuButtonScript sender)
	{
		IapMenu.gameObject.SetActive(true);
		Time.timeScale = 0;
	}

	/// <summary>
	/// Fills the summary texts, updates the per-round records, reports bests and picks an
	/// end-of-round clip, then opens the game-over panel last.
	/// </summary>
	public void ShowGameOver()
	{
		int fishKilled = GameControllerScript.Instance.iFishKilledCount;
		int coins = GameControllerScript.Instance.iCoinsEarned;
		// Distance and score are floats cut down to whole numbers, so 1234.9 becomes 1234 for both
		// the records and the texts.
		int distance = (int)GameControllerScript.Instance.fDistance;
		int score = (int)GameControllerScript.Instance.fScore;
		GotFishText.text = string.Format(fishText, GameControllerScript.Instance.iFishKilledCount);
		GotCoinsText.text = string.Format(coinsText, GameControllerScript.Instance.iCoinsEarned);
		GotDistanceText.text = string.Format(distanceText, (int)GameControllerScript.Instance.fDistance);
		GotScoreText.text = string.Format(scoreText, (int)GameControllerScript.Instance.fScore);

		// All four stats follow the same record rule. A stored 0 counts as no record, so the first
		// round saves its value without a stamp. After that a stamp shows only when the new value
		// is strictly greater. For example, a stored 40 and 55 this round shows the stamp and
		// stores 55, while 40 again changes nothing.
		int currentHighestFishKilled = StatsManager.HighestFishKilledInSingleRound;
		if(currentHighestFishKilled == 0)
		{
			StatsManager.HighestFishKilledInSingleRound = fishKilled;
		}
		else if(fishKilled > currentHighestFishKilled)
		{
			FishRecordStamp.SetActive(true);
			StatsManager.HighestFishKilledInSingleRound = fishKilled;
		}

		int currentHighestCoins = StatsManager.HighestCoinsEarnedInSingleRound;
		if(currentHighestCoins == 0)
		{
			StatsManager.HighestCoinsEarnedInSingleRound = coins;
		}
		else if(coins > currentHighestCoins)
		{
			CoinsRecordStamp.SetActive(true);
			StatsManager.HighestCoinsEarnedInSingleRound = coins;
		}

		int currentHighestDistance = StatsManager.HighestDistanceTraveledInSingleRound;
		if(currentHighestDistance == 0)
		{
			StatsManager.HighestDistanceTraveledInSingleRound = distance;
		}
		else if(distance > currentHighestDistance)
		{
			DistanceRecordStamp.SetActive(true);
			StatsManager.HighestDistanceTraveledInSingleRound = distance;
		}

		int currentHighestScore = StatsManager.HighestScoreInSingleRound;
		if(currentHighestScore == 0)
		{
			StatsManager.HighestScoreInSingleRound = score;
		}
		else if(score > currentHighestScore)
		{
			ScoreRecordStamp.SetActive(true);
			StatsManager.HighestScoreInSingleRound = score;
		}

		//submit leaderboards
		GameCenterManager.Instance.ReportLeaderboardScore(StatsManager.GetLeaderboardId("grp.kamikazi_karp_karp_shot_0128"), StatsManager.HighestFishKilledInSingleRound);
		// Like the fish-count report, these send the stored best values rather than this round's,
		// so an unchanged best is reported again.
		GameCenterManager.Instance.ReportLeaderboardScore(StatsManager.GetLeaderboardId("grp.kamikazi_karp_leaderboard_0128"), StatsManager.HighestScoreInSingleRound);
		GameCenterManager.Instance.ReportLeaderboardScore(StatsManager.GetLeaderboardId("grp.kamikazi_karp_distance_traveled_0128"), StatsManager.HighestDistanceTraveledInSingleRound);


		// Uses the truncated score, so 149999.9 does not qualify.
		if(score >= 150000)
		{
			StatsManager.Score150000();
		}

		//play weird sound
		GameObject soundObject = Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position , transform.rotation) as GameObject;
		
		// Any active stamp means a new record this round, which selects the cheering clips;
		// otherwise the laughing clips are used.
		if(ScoreRecordStamp.activeSelf || DistanceRecordStamp.activeSelf || FishRecordStamp.activeSelf || CoinsRecordStamp.activeSelf)
		{
			// Random.Range with int arguments excludes the upper bound, so values run from 1 to
			// 100. The first five clips get 16 values each and the last gets 20; for example, 70
			// picks the fifth clip.
			int random = Random.Range(1, 101);
			if(random >= 1 && random <= 16)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/boo ya AGRO", typeof(AudioClip));
			}
			else if(random >= 17 && random <= 32)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/thaswhat im talkin about 2", typeof(AudioClip));
			}
			else if(random >= 33 && random <= 48)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/gotta love it", typeof(AudioClip));
			}
			else if(random >= 49 && random <= 64)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/Kama Kaze Kar", typeof(AudioClip));
			}
			else if(random >= 65 && random <= 80)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/kamakaze karp 2", typeof(AudioClip));
			}
			else if(random >= 81 && random <= 100)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/you gotta love it", typeof(AudioClip));
			}
		}
		else
		{
			// Five equal bands of 20; for example, 45 picks the third laugh.
			int random = Random.Range(1, 101);
			if(random >= 1 && random <= 20)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/laugh 1", typeof(AudioClip));
			}
			else if(random >= 21 && random <= 40)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/laugh 2", typeof(AudioClip));
			}
			else if(random >= 41 && random <= 60)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/laugh 3", typeof(AudioClip));
			}
			else if(random >= 61 && random <= 80)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/Kama Kaze Kar", typeof(AudioClip));
			}
			else if(random >= 81 && random <= 100)
			{
				soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/kamakaze karp 2", typeof(AudioClip));
			}
		}
		// Opened after the stamps are decided, so the panel appears with its record stamps already
		// set.
		GameOverPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Undoes GameControllerScript's pause before loading, since this is reachable from the pause
	/// menu and from Escape.
	/// </summary>
	private void ReturnToBaitShop(MenuButtonScript sender)
	{
		GameControllerScript.Instance.UnPause();
		Utility.LoadLevel("BaitShop");
	}

	/// <summary>
	/// Same unpause-then-load order as ReturnToBaitShop, but it loads the round scene.
	/// </summary>
	private void PlayAgain(MenuButtonScript sender)
	{
		GameControllerScript.Instance.UnPause();
		Utility.LoadLevel("Beginner");
	}

	private void PauseGame(MenuButtonScript sender)
	{
		GameControllerScript.Instance.Pause();
		PausePanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Pauses play without opening PausePanel; Update's Escape branch closes OptionsPanel only
	/// while PausePanel is also active.
	/// </summary>
	private void Options(MenuButtonScript sender)
	{
		GameControllerScript.Instance.Pause();
		OptionsPanel.gameObject.SetActive(true);
	}

	private void UnPauseGame(MenuButtonScript sender)
	{
		GameControllerScript.Instance.UnPause();
		PausePanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Asks GameCenterManager to authenticate, then checks the state at once. If the user is not
	/// authenticated, the iPhone build shows the login prompt, while other platforms only track the
	/// event.
	/// </summary>
	private void Leaderboards(MenuButtonScript sender)
	{
		GameCenterManager.Instance.EnsureUserIsAuthenticated();
		
		if(GameCenterManager.Instance.IsUserAuthenticated())
		{
			Utility.TrackEvent("User Is Logged Game Center");
			Social.ShowLeaderboardUI();
		}
		else
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				LoginToGameCenterPrompt.gameObject.SetActive(true);
			}
			Utility.TrackEvent("User Is Not Logged Game Center");
		}
	}

	
	/// <summary>
	/// Escape closes the topmost layer first: credits, then the game-over panel (which leaves for
	/// the bait shop), the purchase menu, the coins prompt, options inside pause, and the pause
	/// panel. Only when none of these is open does it pause.
	/// </summary>
	void Update(){

		if(Input.GetKeyUp(KeyCode.Escape)){
			if(OptionsPanel.GetComponent<OptionsScript>().CreditsPanel.gameObject.activeSelf){
				OptionsPanel.GetComponent<OptionsScript>().CreditsPanel.gameObject.SetActive(false);
			}
			else if(GameOverPanel.gameObject.activeSelf){
				ReturnToBaitShop(null);
			}
			else if(IapMenu.gameObject.activeSelf)
			{
				// Escape on the purchase menu runs the same buy-out check as its exit button.
				IapMenuClosed(null);
			}
			else if(NotEnoughCoinsMenu.gameObject.activeSelf)
			{
				HideNotEnoughCoinsMenu(null);
			}
			else if(PausePanel.gameObject.activeSelf)
			{
				if(OptionsPanel.gameObject.activeSelf){
					OptionsPanel.gameObject.SetActive(false);
				}
				else{
					UnPauseGame(null);
				}
			}
			else{
				PauseGame(null);
			}
		}

		//set stats text
		CoinsEarned.text = Utility.FormatNumberWithCommas(GameControllerScript.Instance.iCoinsEarned);
		// These readouts, with CoinsEarned above, are rewritten every frame, so they follow the
		// round live.
		FishKilled.text = Utility.FormatNumberWithCommas(GameControllerScript.Instance.iFishKilledCount);
		DistanceTraveled.text = Utility.FormatNumberWithCommas((int)GameControllerScript.Instance.fDistance);
		CurrentScore.text = Utility.FormatNumberWithCommas((int)GameControllerScript.Instance.fScore);
		TotalCoins.text = Utility.FormatNumberWithCommas(VirtualCurrencyManager.GetVirtualCurrency(0));

		// Only one alert shows at a time; the next message is dequeued only after the current one
		// is hidden.
		if(achievementsQueue.Count > 0 && !achievementAlertShowing)
		{
			AchievementAlert.gameObject.SetActive(true);
			AchievementAlert.GetComponent<TextMesh>().text = achievementsQueue.Dequeue();
			achievementAlertShowing = true;
			achievementTimeShowing = Time.time;
			PlayAchievementAudio();
		}

		// Hides the alert once Time.time has moved on by more than 5. Time.time stops while
		// timeScale is 0, so an alert stays up while a modal menu freezes play.
		if(Time.time - achievementTimeShowing > 5 && achievementAlertShowing)
		{
			AchievementAlert.gameObject.SetActive(false);
			achievementAlertShowing = false;
		}
	}

	/// <summary>
	/// Spawns the sound prefab and gives its AudioSource one of eight clips; Random.Range(1, 9)
	/// yields 1 to 8, so 3 loads "sounds/boo 3".
	/// </summary>
	private void PlayAchievementAudio()
	{
		//play weird sound
		GameObject soundObject = Instantiate(ResourceManager.GetResource("Prefabs/PlaySound"), transform.position , transform.rotation) as GameObject;

		int random = Random.Range(1, 9);
		soundObject.GetComponent<AudioSource>().clip = (AudioClip) ResourceManager.GetResource("sounds/boo " + random, typeof(AudioClip));
	}

	/// <summary>
	/// Only enqueues; Update displays the messages, so several calls in one frame are shown one
	/// after another.
	/// </summary>
	public void Achievement(string description)
	{
		achievementsQueue.Enqueue("Achievement " + description + " Completed");
	}

	private void Achievements(MenuButtonScript sender)
	{
		AchievementPanel.gameObject.SetActive(true);
		PlayAchievementAudio();
	}

	/// <summary>
	/// Runs once FB.Init completes and goes straight to login with publish_actions; FBLogin then
	/// continues to the share.
	/// </summary>
	private void FBInit() 
	{
		FB.Login ("publish_actions", FBLogin);
	}

	// Log print out
	void LogCallback(FBResult response) 
	{
		Debug.Log(response.Text);
	}

	/// <summary>
	/// Initialises the SDK on first use, logs in when needed, and shares directly when a session
	/// already exists; each path ends in ShareImage.
	/// </summary>
	private void RequestButtonClick(MenuButtonScript sender)
	{
		if (!FB.isInitCalled)
		{
			FB.Init(FBInit);
		}
		else if(FB.IsLoggedIn)
		{
			ShareImage();
		}
		else 
		{
			FB.Login ("publish_actions", FBLogin);
		}
		
	}
	
	// Login callback
	private void FBLogin(FBResult result) 
	{
		// A login error is only logged; with no error but still no session, nothing else happens.
		if (result.Error != null)
		{
			Debug.Log(result.Error);
		}
		else if (FB.IsLoggedIn) 
		{
			ShareImage();
		}
	}

	private void ShareImage()
	{
		StartCoroutine(BeginShare());
	}

	/// <summary>
	/// Waits for the end of the frame because ReadPixels copies the rendered frame from the screen.
	/// </summary>
	private IEnumerator BeginShare()
	{
		yield return new WaitForEndOfFrame();
		
		var width = Screen.width;
		var height = Screen.height;
		// Full-screen RGB24 texture without mipmaps, so a 1920x1080 screen copies every pixel.
		var tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		// Encode texture into PNG
		var screenshot = tex.EncodeToPNG();
		
		// The PNG bytes are already held in screenshot, so the texture can be freed before the
		// upload.
		Destroy( tex );
		
		// The confirmation appears as soon as the image is encoded, before the upload request, and
		// Invoker hides it after a delay of 3.
		ShareSucceededPanel.gameObject.SetActive(true);
		Invoker.InvokeDelayed(delegate { ShareSucceededPanel.gameObject.SetActive(false); }, 3);

		// Create a Web Form
		WWWForm form = new WWWForm();
		form.AddField("message", "Check out these scores!!!");
		form.AddBinaryData("image", screenshot, "screenShot.png");
		
		// Posts the form with the image to the user's photos edge; PostImageCallback only logs the
		// outcome.
		FB.API("me/photos", HttpMethod.POST, PostImageCallback, form);
	}

	private void PostImageCallback( FBResult result )
	{
		if( !string.IsNullOrEmpty(result.Error))
		{
			Debug.LogError(result.Error);
		}
		else
		{
			Debug.Log("Picture posted to facebook");
		}
	}
	
	/// <summary>
	/// Parses the JSON reply and joins a "to" list of ids with commas, so ids 1 and 2 give "1,2".
	/// It checks "cancelled" before "request", so a cancelled reply logs only that.
	/// </summary>
	private void AppRequestCallback(FBResult result) 
	{
		if (result != null) 
		{
			var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
			object obj = 0;
			if (responseObject.TryGetValue ("to", out obj)) 
			{
				var friendIds = (List<object>)obj;
				string selectedFriends = string.Empty;
				foreach (var friendId in friendIds) 
				{
					if (selectedFriends != string.Empty)
					{
						selectedFriends += ",";
					}
					selectedFriends += (string)friendId;
				}
			}
			if (responseObject.TryGetValue ("cancelled", out obj)) 
			{
				Debug.Log("Request cancelled");
			}
			else if (responseObject.TryGetValue ("request", out obj)) 
			{
				Debug.Log("Request sent");
			}
		}
	}
}
