/*
 * Checks the round's scoring and combat rules. Each test places fish where one shot will meet
 * them, forces controller fields such as the timer ratio, streak counts or frenzy time, and reads
 * back coins, score, saved achievement progress, HUD objects and printed output. Every test opens
 * with RoundCase.Begin, which wipes saved data and starts a calm round, so nothing carries over;
 * some tests call it again partway through to start over. Wait and RunFrame give the engine the
 * frames it needs to act on each shot before the asserts.
 */
using System.Linq;
using Drarador.Iap;
using UnityEngine;
using Xunit;

public class RoundRuleTests : RoundCase
{
	[Fact]
	public void KillRewardsGrowWithDistanceUpToFifteenAndFarOrFallingKillsEarnStats()
	{
		Begin();
		Hud.TimerMeter.fTargetRatio = 0.5f;
		// The near fish sits 7.5 left of the boat and the far one 20 to its right; DealDamage is
		// called directly, so no arrow or aim is involved.
		var near = Spawn("Prefabs/Fish/BigheadKarpPrefab", -7.5f, 1).GetComponent<FishControllerScript>();
		var far = Spawn("Prefabs/" + Karp, 20, 1).GetComponent<FishControllerScript>();
		Engine.RunFrame();
		near.DealDamage();
		// Taking ten points per unit of fDistance off the score leaves what the kill added: 3
		// coins, counted both as earned and in the wallet, and 75 points.
		Assert.Equal((3, 3, 75), (Game.iCoinsEarned, Coins, (int)System.Math.Round(Game.fScore - 10 * Game.fDistance)));
		Assert.Equal(0.5f + 1f / 30, Hud.TimerMeter.fTargetRatio, 2);
		Assert.Equal((0, 0), (Progress("dead_eye"), Progress("lucky_shot")));
		// The second kill adds 2 coins, 100 points and 2/30 of the timer, for totals of 5, 175 and
		// 0.5 + 3/30, and lifts both stats from 0 to 100.
		far.transform.position += new Vector3(0, -3, 0);
		Engine.RunFrame();
		far.DealDamage();
		Assert.Equal((5, 175), (Game.iCoinsEarned, (int)System.Math.Round(Game.fScore - 10 * Game.fDistance)));
		Assert.Equal(0.5f + 3f / 30, Hud.TimerMeter.fTargetRatio, 2);
		Assert.Equal((100, 100), (Progress("dead_eye"), Progress("lucky_shot")));
	}

	[Fact]
	public void AnArrowPassesAsManyFishAsItsUpgradeOrFourInAFrenzyAndFiveMakeAShishKabob()
	{
		Begin();
		// One shoot-through level lets the arrow kill two karp and stop in neither, leaving the
		// third alive: "xxo".
		Inventory.Instance.AddArrowCanGoThroughFish(1);
		var row = Row(Karp, Karp, Karp);
		Fire();
		Wait(0.5f);
		Assert.Equal("xxo", Kills(row));
		Assert.Empty(Arrows());
		// Begin wipes saved data and rebuilds the inventory, so the upgrade is gone and the frenzy
		// alone must carry the arrow through four fish into a fifth.
		Begin();
		Game.fFrenzyTime = 10;
		row = Row(Karp, Karp, Karp, Karp, Karp, Karp);
		Fire();
		Wait(0.5f);
		Assert.Equal("xxxxxo", Kills(row));
		Assert.Equal(100, Progress("shish_kabob"));
	}

	[Fact]
	public void ArmourTakesTheFirstHitAndTheArmouredFishPaysFiveTimes()
	{
		Begin();
		var fish = Spawn("Prefabs/" + Karp, -1.5f, 1.43f);
		// Two hit points make armour appear by the next frame; the first hit strips it and leaves
		// the fish alive, and the second kills it.
		fish.GetComponent<FishControllerScript>().iHitPoints = 2;
		Engine.RunFrame();
		Assert.NotNull(fish.transform.Find("Armor(Clone)"));
		Fire();
		Wait(1.5f);
		Assert.Null(fish.transform.Find("Armor(Clone)"));
		Assert.Equal("o", Kills(new[] { fish }));
		Fire();
		Wait(0.5f);
		Assert.Equal("x", Kills(new[] { fish }));
		// five coins, and a fifth more for the distance
		Assert.Equal(6, Game.iCoinsEarned);
	}

	[Fact]
	public void HitsInARowFeedTheStreaksAndAMissBreaksThemAndCountsTowardPoorAim()
	{
		Begin();
		// One more hit makes 25 in a row, which completes heating_up and leaves on_fire at 50.
		Game.fishShotInARow = 24;
		Row(Karp);
		Fire();
		Wait(0.2f);
		Assert.Equal((100, 50), (Progress("heating_up"), Progress("on_fire")));
		Game.iShotsMissedCount = 23;
		Wait(1.5f);
		// Aimed at (-8, 6) from the boat the arrow meets nothing, since calm fish do not leap and
		// the only karp is already dead.
		Shoot(Boat + new Vector3(-8, 6, 0));
		Wait(3);
		// The miss clears the streak and brings misses to 24, still at 0 progress; on_fire's
		// partial progress drops to 0 while the completed heating_up stays at 100.
		Assert.Equal((0, 24, 0), (Game.fishShotInARow, Game.iShotsMissedCount, Progress("shots_missed")));
		Assert.Equal((100, 0), (Progress("heating_up"), Progress("on_fire")));
		Shoot(Boat + new Vector3(-8, 6, 0));
		Wait(3);
		Assert.Equal(100, Progress("shots_missed"));
	}

	[Fact]
	public void BowLevelNineReloadsInAThird()
	{
		Begin();
		Inventory.Instance.AddBowLevel(9);
		Fire();
		Wait(0.25f);
		// Nine added bow levels put the meter between 0.5 and 0.7 after a quarter second, and half
		// a second after the first shot a second arrow flies while the first is still out.
		Assert.InRange(Hud.reloadMeter.fTargetRatio, 0.5f, 0.7f);
		Wait(0.25f);
		Fire();
		Assert.Equal(2, Arrows().Length);
	}

	[Fact]
	public void AGrenadeBlowsUpAtAScreenEdge()
	{
		Begin();
		Tap("GrenadeArrowButton");
		// Aimed almost straight up, the grenade meets no fish, so its one blast and its removal
		// must come from reaching the screen's edge.
		Shoot(Boat + new Vector3(0.3f, 8, 0));
		Wait(1);
		Assert.Empty(Arrows());
		Assert.Equal(1, Count("Sound Grenade_1"));
	}

	[Fact]
	public void TotalsAndCoinsCompleteAchievementsOnceAndTheirAlertsQueueFiveSecondsEach()
	{
		Begin(() =>
		{
			// One short of each mark, 499 of 500 m and 10799 of the 10800 seconds in three hours,
			// so the round's first second and a half completes both.
			SaveData.SetFloat("stat_distance_traveled", 499);
			SaveData.SetFloat("stat_total_time_played", 10799);
		});
		Game.iCoinsEarned = 200;
		Wait(1.5f);
		Assert.Equal("Achievement Three Hour Tour Completed", Text("AchievementAlert"));
		Assert.Equal(new[] { 100, 31, 5, 1, 100, 6 }, new[] { "500_m", "going_the_mile", "going_the_distance", "marathon_angler", "pocket_full_of_change", "money_bags" }.Select(Progress));
		// The platform keeps the bare id, while SaveData stores it behind the achievement_ prefix
		// that Progress adds.
		Assert.Equal(100, Social.progress["grp.500_m_0128"]);
		// Each alert stays five seconds before the next one shows, three alerts in all, each with
		// one boo sound.
		Wait(5.1f);
		Assert.Equal("Achievement 500m Completed", Text("AchievementAlert"));
		Wait(5.1f);
		Assert.Equal("Achievement Pocket Full of Change Completed", Text("AchievementAlert"));
		Wait(5.1f);
		Assert.False(On("AchievementAlert"));
		Assert.Equal(3, Count("Sound boo"));
	}

	[Fact]
	public void BestsAreStampedOnlyWhenAStoredBestAboveZeroIsBeatenAndOverAchieverAt150000()
	{
		Begin();
		GameOver();
		int iDistance = StatsManager.HighestDistanceTraveledInSingleRound;
		Assert.True(iDistance > 0);
		Assert.False(On("DistanceRecordStamp"));
		Assert.Equal(1, Count("Sound (laugh|Kama Kaze Kar|kamakaze karp 2)"));
		Tap("PlayAgainButton");
		Wait(3);
		Game.iFishKilledCount = 3;
		Game.fScore = 150000;
		GameOver();
		// Fish go from 0 to 3 and coins stay at 0, with no stamp for either, while score and
		// distance beat stored bests above zero and get stamped; 150000 also goes to the
		// leaderboard and completes over_achiever.
		Assert.Equal((3, 150000), (StatsManager.HighestFishKilledInSingleRound, StatsManager.HighestScoreInSingleRound));
		Assert.True(StatsManager.HighestDistanceTraveledInSingleRound > iDistance);
		Assert.Equal((false, true, true, false), (On("FishRecordStamp"), On("ScoreRecordStamp"), On("DistanceRecordStamp"), On("CoinsRecordStamp")));
		Assert.Equal(150000, Social.scores["grp.kamikazi_karp_leaderboard_0128"]);
		Assert.Equal(100, Progress("over_achiever"));
		Assert.Equal(1, Count("Sound (boo ya AGRO|thaswhat im talkin about 2|gotta love it|Kama Kaze Kar|kamakaze karp 2|you gotta love it)"));
	}

	[Fact]
	public void TheHelmetGoesFromWholeToCrackedToGoneSavedBetweenRoundsThenHitsStun()
	{
		Begin();
		Tap("HelmetButton");
		Kamikaze();
		Assert.Equal((false, true, false), (On("NormalHelmet"), On("CrackedHelmet"), On("BuyOutDazeButton")));
		// LoadScene keeps saved data, so the cracked helmet seen after it must have been saved.
		Engine.LoadScene("Beginner");
		Wait(0.1f);
		Assert.True(On("CrackedHelmet"));
		Kamikaze();
		Assert.Equal((false, false, false), (On("NormalHelmet"), On("CrackedHelmet"), On("BuyOutDazeButton")));
		Kamikaze();
		Assert.True(On("BuyOutDazeButton"));
		Assert.Equal(1, Count("Handheld.Vibrate"));
	}

	[Fact]
	public void ABuyOutEndsTheStunForItsFallingPriceAndGivesTwoSecondsOfInvincibility()
	{
		Begin();
		SaveData.SetBool("vibrate_when_hit", false);
		VirtualCurrencyManager.AddVirtualCurrency(10000);
		Kamikaze();
		Wait(1);
		int iPrice = Number("BuyOutDazeText");
		// The price falls from 5000 at about 1000 a second, so one second in it reads 3900 to
		// 4000; the 40-coin slack lets the charge come in slightly below the price read.
		Assert.InRange(iPrice, 3900, 4000);
		Tap("BuyOutDazeButton");
		Wait(0.05f);
		Assert.InRange(Coins, 10000 - iPrice, 10000 - iPrice + 40);
		Assert.False(On("BuyOutDazeButton"));
		Assert.True(On("NormalHelmet"));
		// The whole helmet shown after the buy-out lasts the two invincible seconds: a hit inside
		// them does not stun, and a hit after them does.
		Kamikaze();
		Assert.False(On("BuyOutDazeButton"));
		Wait(2);
		Assert.False(On("NormalHelmet"));
		Kamikaze();
		Assert.True(On("BuyOutDazeButton"));
		Assert.Equal(0, Count("Handheld.Vibrate"));
	}

	[Fact]
	public void TooFewCoinsForTheBuyOutStopTimeWithThePromptAndCoinsBoughtInTheStoreBuyOutOnClosing()
	{
		Begin();
		Kamikaze();
		Tap("BuyOutDazeButton");
		Tap("NotEnoughCoinsMaybeLaterButton");
		// Maybe later closes the prompt and restores time, while reopening the prompt stops time.
		Assert.Equal((false, 1f), (On("NotEnoughCoinsMenu"), Time.timeScale));
		Tap("BuyOutDazeButton");
		Assert.Equal(0, Time.timeScale);
		int iPrice = CharacterControllerScript.Instance.GetBuyOutDazeAmount();
		Assert.Equal("You need\n" + iPrice.ToString("N0") + "\nmore coins", Text("NotEnoughCoinsTextMesh"));
		Tap("NotEnoughCoinsBuyNowButton");
		Assert.True(On("IapMenu"));
		Tap("ExitButton");
		Assert.Equal((false, true), (On("IapMenu"), On("NotEnoughCoinsMenu")));
		Tap("NotEnoughCoinsBuyNowButton");
		// The purchase completes while the store is open; closing the store then closes the prompt
		// too and pays the buy-out out of the 5000 credited.
		IapManager.CompletePurchase("selrelia.kamikazekarp.cooler_of_coins");
		Tap("ExitButton");
		Assert.Equal((false, false, 1f), (On("IapMenu"), On("NotEnoughCoinsMenu"), Time.timeScale));
		Assert.Equal(5000 - iPrice, Coins);
		Wait(0.05f);
		Assert.False(On("BuyOutDazeButton"));
	}

	[Fact]
	public void EscapeClosesCreditsOptionsPauseStoreAndPromptInTurnAndLeavesTheGameOver()
	{
		Begin();
		// Each Escape closes only the topmost panel: credits, then options, then pause, which
		// restores time; the store closes before the coins prompt beneath it.
		Escape();
		Assert.Equal((true, 0f), (On("PausePanel"), Time.timeScale));
		Tap("OptionsButton");
		Tap("CreditsButton");
		Escape();
		Assert.Equal((false, true), (On("CreditsPanel"), On("OptionsPanel")));
		Escape();
		Assert.Equal((false, true), (On("OptionsPanel"), On("PausePanel")));
		Escape();
		Assert.Equal((false, 1f), (On("PausePanel"), Time.timeScale));
		Kamikaze();
		Tap("BuyOutDazeButton");
		Tap("NotEnoughCoinsBuyNowButton");
		Escape();
		Assert.Equal((false, true), (On("IapMenu"), On("NotEnoughCoinsMenu")));
		Escape();
		Assert.Equal((false, 1f), (On("NotEnoughCoinsMenu"), Time.timeScale));
		GameOver();
		Escape();
		Assert.Equal("BaitShop", Engine.sceneName);
	}
}
