/*
 * Drives the bait shop scene through taps on named buttons, then checks coins, text meshes, saved
 * inventory and printed output. Shop loads the scene once to reset everything and writes the
 * balance and any other saved data. It then loads the scene again so that the shop's start reads
 * them. Saved() rebuilds the inventory from saved data, so upgrade and item counts are checked as
 * stored, not only as shown. PressAt and Player.Tap report without asserting, for buttons that
 * must not respond.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The bait shop, through taps on the shop as the player builds it.</summary>
public class ShopTests : RoundPlay
{
	/// <summary>The shop loaded with these coins (and any other saved data) already saved.</summary>
	protected void Shop(int iCoins, System.Action saved = null)
	{
		// Start wipes saved data and loads the shop once; the balance and data written after it
		// reach only the second load.
		Start("BaitShop");
		PlayerPrefs.SetInt("virtual_currency_0", iCoins);
		saved?.Invoke();
		Player.Start("BaitShop");
	}

	protected string Out => output.ToString();
	protected static bool Shown(string sName) => GameObject.Find(sName) != null;
	protected static void Escape() { Engine.KeyUp(KeyCode.Escape); Engine.RunFrame(); }

	/// <summary>A press and a release at a world point, whatever lies there.</summary>
	protected static void PressAt(float x, float y)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
		Engine.MouseDown(p.x, p.y);
		Engine.RunFrame();
		Engine.MouseUp();
		Engine.RunFrame();
	}

	[Fact]
	public void CoinBalanceShowsOnEntryAndAfterEveryChange()
	{
		Shop(1234567);
		Assert.Equal("1,234,567 Coins", Text("CoinsText"));
		VirtualCurrencyManager.AddVirtualCurrency(-1234000, 0);
		Assert.Equal("567 Coins", Text("CoinsText"));
	}

	[Fact]
	public void UpgradesChargeCoinsAndRaiseTheSavedLevel()
	{
		// 3500 is exactly 500 + 1000 + 2000, the three first-level prices, leaving 0.
		Shop(3500);
		Tap("EnterBaitShopButtonScript");
		Assert.Equal("Reload faster\n500 coins", Text("ReduceReloadTextMesh"));
		Assert.Equal("Shoot through 1 fish\n1000 coins", Text("ShootThroughFishTextMesh"));
		Assert.Equal("Stack 2 arrows\n2000 coins", Text("StackArrowsTextMesh"));
		Tap("ReduceReloadButtonScript");
		Tap("UpgradeShootThroughFishButtonScript");
		Tap("UpgradeStackArrowsButtonScript");
		Assert.Equal("0 Coins", Text("CoinsText"));
		// Each next price has risen: reload to 1000, shoot-through to 2500, stacking to 5000.
		Assert.Equal("Reload faster\n1000 coins", Text("ReduceReloadTextMesh"));
		Assert.Equal("Shoot through 2 fish\n2500 coins", Text("ShootThroughFishTextMesh"));
		Assert.Equal("Stack 3 arrows\n5000 coins", Text("StackArrowsTextMesh"));
		Assert.Equal(1, Saved().GetBowLevel());
		Assert.Equal(1, Saved().GetArrowCanGoThroughFish());
		Assert.Equal(1, Saved().GetArrowStackLevel());
	}

	[Fact]
	public void AnExactBalanceBuysAndAShortOneShowsTheShortfall()
	{
		// 1500 covers the first two reload levels at 500 and 1000; the third costs 2000, all of it
		// short.
		Shop(1500);
		Tap("EnterBaitShopButtonScript");
		Tap("ReduceReloadButtonScript");
		Tap("ReduceReloadButtonScript");
		Assert.Equal("0 Coins", Text("CoinsText"));
		Assert.False(Shown("NotEnoughCoinsMenu"));
		Tap("ReduceReloadButtonScript");
		Assert.Equal("You need\n2000\nmore coins", Text("NeedMoreCoinsTextMesh"));
		Assert.Equal("0 Coins", Text("CoinsText"));
		Assert.Equal(2, Saved().GetBowLevel());
	}

	[Fact]
	public void UpgradeCostsRiseByLevelUntilMaxedOutThenTheButtonTakesNoTaps()
	{
		// 37000 is 2000 + 5000 + 10000 + 20000, the four stack prices up to level 4, where the
		// upgrade is maxed.
		Shop(37000);
		Tap("EnterBaitShopButtonScript");
		foreach (string sNext in new[] { "Stack 3 arrows\n5000 coins", "Stack 4 arrows\n10000 coins", "Stack 5 arrows\n20000 coins", "Upgrade is maxed out" })
		{
			Tap("UpgradeStackArrowsButtonScript");
			Assert.Equal(sNext, Text("StackArrowsTextMesh"));
		}
		Assert.Equal("0 Coins", Text("CoinsText"));
		VirtualCurrencyManager.AddVirtualCurrency(50000, 0);
		// A tap on the maxed upgrade charges nothing and raises no engine error.
		Tap("UpgradeStackArrowsButtonScript");
		Assert.Equal("50,000 Coins", Text("CoinsText"));
		Assert.Equal(4, Saved().GetArrowStackLevel());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NotEnoughCoinsPromptOpensTheStoreOrCloses()
	{
		// 500 against 320 leaves 180 short.
		Shop(320);
		Tap("EnterBaitShopButtonScript");
		Tap("ReduceReloadButtonScript");
		Assert.Equal("You need\n180\nmore coins", Text("NeedMoreCoinsTextMesh"));
		Tap("MaybeLaterButton");
		Assert.False(Shown("NotEnoughCoinsMenu"));
		Tap("ReduceReloadButtonScript");
		Tap("GetMoreCoinsButton");
		Assert.False(Shown("NotEnoughCoinsMenu"));
		Assert.True(Shown("IapMenu"));
	}

	[Fact]
	public void CoinStoreListsPacksAnswersUnpaidAndCreditsACompletedPurchase()
	{
		Shop(0);
		Tap("GetMoreCoinsButton");
		var pond = Find<IapItemScript>("pond_of_coins");
		Assert.Equal("Pond of Coins", pond.DescriptionText.text);
		Assert.Equal("$49.99", pond.PriceText.text);
		Assert.Equal("$0.99", Find<IapItemScript>("handful_of_coins").PriceText.text);
		Tap("pond_of_coins");
		Assert.Contains("Store: selrelia.kamikazekarp.pond_of_coins not paid", Out);
		Assert.Equal("0 Coins", Text("CoinsText"));
		// The 250,000 coins arrive only when the purchase completes, not when the pack is tapped.
		Drarador.Iap.IapManager.CompletePurchase("selrelia.kamikazekarp.pond_of_coins");
		Assert.Equal("250,000 Coins", Text("CoinsText"));
		Tap("ExitButton");
		Assert.False(Shown("IapMenu"));
	}

	[Fact]
	public void BoatsCycleBuySelectAndTheSelectedBoatSailsTheRound()
	{
		Shop(40000);
		Tap("EnterBaitShopButtonScript");
		Tap("BuyBoatsButtonScript");
		Assert.Equal("Selected", Text("textPrice"));
		// Next shows the second boat at 15,000; Next, Next and Previous then land on the 40,000
		// boat, which takes every coin.
		Tap("Next");
		Assert.Equal("15,000 Coins", Text("textPrice"));
		Assert.Equal("Bass boat: faster, more fish jump", Text("textDesc"));
		Tap("Next");
		Tap("Next");
		Tap("Previous");
		Assert.Equal("40,000 Coins", Text("textPrice"));
		Tap("BuyButton");
		Assert.Equal("Selected", Text("textPrice"));
		Assert.Equal("0 Coins", Text("CoinsText"));
		Tap("Previous");
		Tap("BuyButton");
		Assert.Equal("You need\n15000\nmore coins", Text("NeedMoreCoinsTextMesh"));
		Tap("MaybeLaterButton");
		// The first boat shows Purchased, and buying it selects it for free; the asserts fit three
		// boats that wrap, as Previous from the first reaches the bought one, saved as 2.
		Tap("Previous");
		Assert.Equal("Purchased", Text("textPrice"));
		Tap("BuyButton");
		Tap("Previous");
		Assert.Equal("Purchased", Text("textPrice"));
		Tap("BuyButton");
		Assert.Equal("Selected", Text("textPrice"));
		Assert.Equal("0 Coins", Text("CoinsText"));
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedBoat"));
		// Player.Start loads the round without wiping data, so the saved choice sets speed 4 and a
		// jump increase of 200.
		Player.Start("Beginner");
		Assert.Equal(4f, Find<BoatControllerScript>("BoatGamePrefab").speed);
		Assert.Equal(200, Find<BoatControllerScript>("BoatGamePrefab").fishJumpPercentIncrease);
	}

	[Fact]
	public void FenrotecArrowIsBoughtOnceAndArmsTheRound()
	{
		// 10000 coins buy it exactly; afterwards Player.Tap returns false because the button is no
		// longer on screen, also after a reload.
		Shop(10000);
		Tap("EnterBaitShopButtonScript");
		Assert.Equal("10,000 Coins", Find<BuyFENROTECArrowButton>("BuyFENROTECArrowButton").CoinsText.text);
		Tap("BuyFENROTECArrowButton");
		Assert.Equal("0 Coins", Text("CoinsText"));
		Assert.True(Shown("PurchasedText"));
		Assert.False(Player.Tap("BuyFENROTECArrowButton"));
		Player.Start("BaitShop");
		Tap("EnterBaitShopButtonScript");
		Assert.True(Shown("PurchasedText"));
		Assert.False(Player.Tap("BuyFENROTECArrowButton"));
		Player.Start("Beginner");
		// In the round the special quiver replaces the plain one, and its arrows show the special
		// model.
		Assert.True(Shown("FENROTEC_Quiver"));
		Assert.False(Shown("Quiver"));
		Wait(2);
		Shoot(GameObject.Find("PlayerPrefab").transform.position + new Vector3(-8, 2, 0));
		ArrowScript arrow = Arrows().Single().GetComponent<ArrowScript>();
		Assert.True(arrow.fenrotec_arrow.activeSelf);
		Assert.False(arrow.arrow.activeSelf);
	}

	[Fact]
	public void GrenadeArrowsAddFiveToTheSavedInventoryOrShowTheShortfall()
	{
		// 2000 − 1500 leaves 500, 1000 short of a second pack; the first pack takes the five held
		// to ten.
		Shop(2000);
		Tap("EnterBaitShopButtonScript");
		var grenades = Find<BuyGrenadeArrowButton>("BuyGrenadeArrowButton");
		Assert.Equal("1,500 Coins", grenades.CoinsText.text);
		Assert.Equal("5 Grenade Arrows", grenades.QuantityText.text);
		Tap("BuyGrenadeArrowButton");
		Assert.Equal("10 Grenade Arrows", grenades.QuantityText.text);
		Assert.Equal(10, Saved().GetGrenadeArrowCount());
		Assert.Equal("500 Coins", Text("CoinsText"));
		Tap("BuyGrenadeArrowButton");
		Assert.Equal("You need\n1000\nmore coins", Text("NeedMoreCoinsTextMesh"));
		Assert.Equal("10 Grenade Arrows", grenades.QuantityText.text);
	}

	[Fact]
	public void HelmetsAddThreeToTheSavedInventory()
	{
		// Exactly 5000 buys three helmets on top of the three held.
		Shop(5000);
		Tap("EnterBaitShopButtonScript");
		var helmets = Find<BuyHelmetButton>("BuyHelmetButton");
		Assert.Equal("5,000 Coins", helmets.CoinsText.text);
		Assert.Equal("3 Helmets", helmets.QuantityText.text);
		Tap("BuyHelmetButton");
		Assert.Equal("6 Helmets", helmets.QuantityText.text);
		Assert.Equal(6, Saved().GetHelmetCount());
		Assert.Equal("0 Coins", Text("CoinsText"));
	}

	[Fact]
	public void PersonalBestsShowTheSavedBestsAndTotals()
	{
		Shop(0, () =>
		{
			StatsManager.HighestFishKilledInSingleRound = 12;
			StatsManager.HighestCoinsEarnedInSingleRound = 340;
			StatsManager.HighestDistanceTraveledInSingleRound = 250;
			StatsManager.HighestScoreInSingleRound = 98765;
			StatsManager.DistanceTraveled(1500);
			// 93784 s = 1 day (86400 s) + 2 h (7200 s) + 3 min (180 s) + 4 s, shown as "01 Days
			// 02:03:04".
			StatsManager.ThreeHourTour(93784);
			PlayerPrefs.SetInt("stat_total_fish_killed", 321);
		});
		Tap("EnterBaitShopButtonScript");
		Tap("PersonalBestButtonScript");
		Assert.Equal("Most fish: 12", Text("GotFishTextMesh"));
		Assert.Equal("Most coins: 340", Text("GotCoinsTextMesh"));
		Assert.Equal("Longest distance: 250 m", Text("GotDistanceTextMesh"));
		Assert.Equal("Best score: 98765", Text("GotScoreTextMesh"));
		Assert.Equal("Total distance: 1500 m", Text("TotalDistanceTextMesh"));
		Assert.Equal("Total fish: 321", Text("TotalFishTextMesh"));
		Assert.Equal("01 Days 02:03:04", Text("TotalTimeTextMesh"));
		Tap("ClosePersonalBestButtonScript");
		Assert.False(Shown("PersonalBestPanel"));
	}

	[Fact]
	public void AchievementsShowSavedProgressAndResetAsksFirst()
	{
		Shop(0, () =>
		{
			// Saved progress of 40 shows on the meter as 0.4.
			PlayerPrefs.SetInt("achievement_grp.novice_fisherman_0128", 40);
			PlayerPrefs.SetInt("stat_total_fish_killed", 20);
		});
		Tap("AchievementsButtonScript");
		// Seventeen achievement items are active once the panel opens, each with instructions.
		var items = Engine.SceneObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<AchievementMenuItemScript>()).Where(i => i != null).ToList();
		Assert.Equal(17, items.Count);
		Assert.All(items, i => Assert.NotEqual("", i.InstructionTextMesh.text));
		var novice = Find<AchievementMenuItemScript>("AchievementNoviceFisherman");
		Assert.Equal("Novice Fisherman", novice.DescriptionTextMesh.text);
		Assert.Equal("Shoot 50 karp", novice.InstructionTextMesh.text);
		Assert.Equal(0.4f, novice.AchievementMeter.fTargetRatio, 3);
		// AchievementMenuScript.Start hides its own ResetButton and nothing shows it again: shown here by hand.
		Find<AchievementMenuScript>("AchievementsPanel").ResetButton.gameObject.SetActive(true);
		Tap("ResetButton");
		Tap("ResetNoButton");
		Assert.False(Shown("ResetAreYouSurePanel"));
		Assert.Equal(0.4f, novice.AchievementMeter.fTargetRatio, 3);
		Tap("ResetButton");
		// Yes zeroes the meter, the saved progress and the total fish killed, where No changes
		// nothing.
		Tap("ResetYesButton");
		Assert.Equal(0f, novice.AchievementMeter.fTargetRatio);
		Assert.Equal(0, PlayerPrefs.GetInt("achievement_grp.novice_fisherman_0128"));
		Assert.Equal(0, StatsManager.GetTotalFishKilled);
		Tap("CloseButton");
		Assert.False(Shown("AchievementsPanel"));
	}

	[Fact]
	public void OptionsSetVolumesLiveToggleVibrateShowCreditsAndBackSaves()
	{
		Shop(0);
		Tap("OptionsButtonScript");
		// Turned vertical, the same slider reads and keeps its thumb on y alone.
		var music = GameObject.Find("musicSlider").GetComponent<SliderScript>();
		music.bVerticalSlider = true;
		// The asserted volumes fit a six-unit track mapped onto 0 to 1 around its centre: 0.3
		// above it gives 0.55, the centre gives 0.5, and 1.5 left of the effects slider's centre
		// gives 0.25.
		PressAt(0, music.transform.position.y + 0.3f);
		Assert.Equal(0.55f, SoundControllerScript.Instance.musicVolume, 2);
		Assert.Equal(0f, music.ThumbTransform.localPosition.x, 3);
		Assert.Equal(0.3f, music.ThumbTransform.localPosition.y, 3);
		music.bVerticalSlider = false;
		PressAt(0, music.transform.position.y);
		Assert.Equal(0.5f, SoundControllerScript.Instance.musicVolume, 2);
		PressAt(-1.5f, GameObject.Find("soundEffectsSlider").transform.position.y);
		Assert.Equal(0.25f, SoundControllerScript.Instance.soundEffectsVolume, 2);
		// Moving the effects slider plays a sample at the new volume.
		Assert.Contains("Sound RegisterandCoins at volume 0.25", Out);
		// Each tap flips the saved vibrate flag.
		Tap("VibrateButton");
		Assert.False(SaveData.GetBool("vibrate_when_hit", true));
		Tap("VibrateButton");
		Assert.True(SaveData.GetBool("vibrate_when_hit", false));
		Tap("CreditsButton");
		Assert.True(Shown("CreditsPanel"));
		Tap("CloseCreditsButton");
		Assert.False(Shown("CreditsPanel"));
		// Back saves both volumes, and the shop's music source plays at the music volume.
		Tap("BackButton");
		Wait(0.1f);
		Assert.False(Shown("OptionsPanel"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"), 2);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("SoundEffectsVolume"), 2);
		Assert.Equal(0.5f, BaitShopScript.Instance.audioSource.volume, 2);
	}

	[Fact]
	public void ResetGameAsksThenWipesEverythingAndReloadsTheShop()
	{
		Shop(5000, () => PlayerPrefs.SetInt("stat_total_fish_killed", 20));
		Tap("EnterBaitShopButtonScript");
		Tap("ReduceReloadButtonScript");
		Tap("ExitBaitShopButtonScript");
		Tap("OptionsButtonScript");
		Tap("ResetButton");
		Tap("ResetNoButton");
		Assert.False(Shown("ResetAreYouSurePanel"));
		// After No the balance stays 5000 − 500 for the reload upgrade.
		Assert.Equal("4,500 Coins", Text("CoinsText"));
		Tap("ResetButton");
		Tap("ResetYesButton");
		Wait(0.1f);
		// Three loads of the shop: Shop's two and the one after Yes.
		Assert.Equal(3, Regex.Matches(Out, "Scene BaitShop loaded").Count);
		Assert.Equal("0 Coins", Text("CoinsText"));
		Assert.False(PlayerPrefs.HasKey("stat_total_fish_killed"));
		Tap("EnterBaitShopButtonScript");
		// The wiped upgrade is back at its first price of 500.
		Assert.Equal("Reload faster\n500 coins", Text("ReduceReloadTextMesh"));
	}

	[Fact]
	public void LeaderboardsSignInAndShowTheReportedBests()
	{
		Shop(0);
		// Signed out after the shop's start, so the tap signs in
		Social.localUser.authenticated = false;
		// A score already on the board is printed once the tap has signed in.
		Social.scores["grp.highscore"] = 4321;
		Tap("LeaderboardsButtonScript");
		Assert.True(Social.localUser.authenticated);
		Assert.Contains("Event: User Is Logged Game Center", Out);
		Assert.Contains("Leaderboards: grp.highscore 4321", Out);
	}

	[Fact]
	public void LeaderboardsNotSignedInTrackTheEventAndPromptOnIPhone()
	{
		// A user whose sign-in fails, set before the second load so the shop keeps it.
		Shop(0, () => Social.localUser = new LocalUser { signInFails = true });
		Tap("LeaderboardsButtonScript");
		Assert.Contains("Event: User Is Not Logged Game Center", Out);
		Assert.DoesNotContain("Leaderboards:", Out);
		Assert.False(Shown("LoginToGameCenterPrompt"));
		// Only on the iPhone platform does a failed sign-in show the prompt.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Tap("LeaderboardsButtonScript");
		Assert.True(Shown("LoginToGameCenterPrompt"));
		Tap("OkButton");
		Assert.False(Shown("LoginToGameCenterPrompt"));
	}

	[Fact]
	public void WebsiteButtonsOpenTheirUrls()
	{
		Shop(0);
		// Each button prints its address.
		Tap("GoToWebsiteButtonScript");
		Tap("GoToFenrotecWebsiteButtonScript");
		Assert.Contains("Open URL http://game-site.example/shop/", Out);
		Assert.Contains("Open URL http://gear-partner.example/", Out);
	}

	[Fact]
	public void InteriorEntersAndExitsAndEscapeTogglesTheQuitPrompt()
	{
		Shop(0);
		Tap("EnterBaitShopButtonScript");
		Assert.True(Shown("BaitShopInterior"));
		Tap("ExitBaitShopButtonScript");
		Assert.False(Shown("BaitShopInterior"));
		// With nothing open, Escape opens the quit prompt and a second Escape closes it; No closes
		// it too, and Yes quits.
		Escape();
		Tap("ExitGameNoButtonScript");
		Assert.False(Shown("ExitGamePanel"));
		Escape();
		Escape();
		Assert.False(Shown("ExitGamePanel"));
		Escape();
		Tap("ExitGameYesButtonScript");
		Assert.Contains("Application.Quit", Out);
	}

	[Fact]
	public void EscapeClosesTheTopmostOverlayInTheShopsOrder()
	{
		Shop(0);
		BaitShopScript s = BaitShopScript.Instance;
		// Listed in the order Escape closes them, topmost first.
		Transform[] order = { s.optionsPanelScript.CreditsPanel, s.IapMenuTransform, s.OptionsPanel, s.AchievementsPanel, s.BuyBoatsPanel, s.PersonalBestPanel, s.BaitShopInterior };
		foreach (Transform t in order)
			t.gameObject.SetActive(true);
		Wait(0.1f);
		for (int i = 0; i < order.Length; i++)
		{
			Escape();
			// After the i-th Escape, exactly the overlays after index i are still shown.
			Assert.Equal(order.Select((t, j) => j > i), order.Select(t => t.gameObject.activeSelf));
		}
		// With all closed, Escape opens the quit prompt and the next Escape closes it.
		Escape();
		Assert.True(Shown("ExitGamePanel"));
		Escape();
		Assert.False(Shown("ExitGamePanel"));
	}

	[Fact]
	public void GoFishinBlocksTapsPlaysAVoiceLineAndLoadsTheRoundAfterOneAndAHalfSeconds()
	{
		Shop(0);
		Tap("GoFishinButtonScript");
		Vector3 options = GameObject.Find("OptionsButtonScript").transform.position;
		// After Go Fishin, a press on the options button does nothing, and the round loads between
		// 1.4 s and 1.6 s.
		PressAt(options.x, options.y);
		Assert.False(Shown("OptionsPanel"));
		Assert.Matches("Sound (YeeHaw|lets shoot'em up boys|aint nuthin safe|WooHoo) at volume", Out);
		Wait(1.4f);
		Assert.Equal("BaitShop", Engine.sceneName);
		Wait(0.2f);
		Assert.Equal("Beginner", Engine.sceneName);
	}

	[Fact]
	public void ShopStartSchedulesRemindersSetsProductsReportsAchievementsAndBlinksTheSign()
	{
		Start("BaitShop");
		// Progress of 30 saved before the second load is reported to the platform as the shop
		// starts, one of 17 reports.
		PlayerPrefs.SetInt("achievement_grp.karp_killer_0128", 30);
		Player.Start("BaitShop");
		// The reminders print with 3 and 7 at the start of their lines.
		Assert.Contains(" 3: C'mon boys, let's go shoot some karp.  Booyah!!!!!", Out);
		Assert.Contains(" 7: Good day to shoot some karp.", Out);
		Assert.Equal(7, Drarador.Iap.IapManager.PurchasableItems.Count);
		Assert.Equal(17, Social.progress.Count);
		Assert.Equal(30, Social.progress["grp.karp_killer_0128"]);
		BaitShopScript s = BaitShopScript.Instance;
		// The open sign switches about once a second.
		Assert.True(s.openSignOn.enabled);
		Wait(1.1f);
		Assert.False(s.openSignOn.enabled);
		Assert.True(s.openSignOff.enabled);
		Wait(1.1f);
		Assert.True(s.openSignOn.enabled);
	}
}
