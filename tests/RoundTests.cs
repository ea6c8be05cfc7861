/*
 * Holds RoundCase, the base for round tests, and the tests of a round's main flow. RoundCase
 * builds on RoundPlay. Begin starts the Beginner scene through Play.Start, Row lines fish up on
 * the path of Fire's arrow, and short helpers read the controller, the HUD, saved achievement
 * progress and the printed log. Tests act only through touches, key presses and Wait. They then
 * assert on scene objects found by name, on saved values and on output matched by regular
 * expressions.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Drarador.Iap;
using UnityEngine;
using Xunit;

/// <summary>Round helpers: the controller and HUD, saved progress, fish in a row on one shot's path.</summary>
public abstract class RoundCase : RoundPlay
{
	protected const string Karp = "Fish/SilverKarpPrefab";
	protected static GameControllerScript Game => GameControllerScript.Instance;
	protected static HUDScript Hud => HUDScript.Instance;
	protected static Vector3 Boat => GameObject.Find("PlayerPrefab").transform.position;
	protected static bool On(string sName) => GameObject.Find(sName) != null;
	protected static int Coins => VirtualCurrencyManager.GetVirtualCurrency(0);
	/// <summary>
	/// Progress is read from SaveData under "achievement_grp." + id + "_0128".
	/// </summary>
	protected static int Progress(string sId) => SaveData.GetInt("achievement_grp." + sId + "_0128");
	/// <summary>
	/// Accepts thousands separators, so "4,950" reads as 4950.
	/// </summary>
	protected static int Number(string sName) => int.Parse(Text(sName), NumberStyles.AllowThousands);
	/// <summary>
	/// Counts regex matches across everything printed since Start, so a pattern with alternatives
	/// in parentheses counts any one of several voice lines.
	/// </summary>
	protected int Count(string sPattern) => Regex.Matches(output.ToString(), sPattern).Count;

	/// <summary>The round, reloaded after before() when given (saved data read as it starts), the bow
	/// loaded; calm: no fish leap on their own, so only the test's own fish are about.</summary>
	protected void Begin(Action before = null, bool bCalm = true)
	{
		Start("Beginner");
		// before() acts on the running round, and the reload that follows makes the round read
		// whatever it saved as it starts.
		if (before != null)
		{
			before();
			Engine.LoadScene("Beginner");
			Engine.RunFrame();
		}
		// A jump increase of -200 keeps fish from leaping on their own; the frenzy modifier is
		// zeroed as well.
		if (bCalm)
		{
			Game.boatController.fishJumpPercentIncrease = -200;
			Game.fFrenzyModifier = 0;
		}
		Wait(1.6f);
	}

	/// <summary>
	/// Heights above the boat for up to six row slots; a seventh prefab would run past the array.
	/// </summary>
	static readonly float[] path = { 1.43f, 1.48f, 1.47f, 1.38f, 1.25f, 1.03f };

	/// <summary>Fish or power-ups held still 1.5 apart on the path of Fire()'s arrows.</summary>
	protected static GameObject[] Row(params string[] prefabs)
	{
		// Slot i sits 1.5 × (i + 1) left of the boat, so three fish go at x = -1.5, -3 and -4.5.
		var row = prefabs.Select((p, i) => Spawn("Prefabs/" + p, -1.5f * (i + 1), path[i])).ToArray();
		var at = row.Select(go => go.transform.position).ToArray();
		// Positions are taken before one frame runs, then each fish is stopped and put back, which
		// undoes whatever that frame moved.
		Engine.RunFrame();
		for (int i = 0; i < row.Length; i++)
		{
			row[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			row[i].transform.position = at[i];
		}
		return row;
	}

	protected static void Fire() => Shoot(Boat + new Vector3(-8, 2.1f, 0));
	/// <summary>
	/// "x" for a fish that is destroyed (Unity's null check) or whose collider is off, "o"
	/// otherwise, in row order.
	/// </summary>
	protected static string Kills(GameObject[] row) => string.Concat(row.Select(f => !f || !f.GetComponent<Collider2D>().enabled ? "x" : "o"));
	/// <summary>
	/// Spawns a kamikaze karp just above the boat and gives it 0.05 s to strike.
	/// </summary>
	protected static void Kamikaze() { Spawn("Prefabs/Fish/KamikazeKarpPrefab", 0, 1); Wait(0.05f); }
	protected static void GameOver() { Hud.TimerMeter.fTargetRatio = 0; Wait(0.1f); }
	protected static void Escape() { Engine.KeyUp(KeyCode.Escape); Engine.RunFrame(); }
}

public class RoundTests : RoundCase
{
	[Fact]
	public void AnArrowKillsTheFishItMeets()
	{
		Start("Beginner");
		Wait(2);
		GameObject fish = Spawn("Prefabs/Fish/SilverKarpPrefab", -8, 1.3f);
		Shoot(fish.transform.position + new Vector3(0, 0.8f, 0));
		Assert.Single(Arrows());
		Wait(1);
		Assert.Equal(1, GameControllerScript.Instance.iFishKilledCount);
		Assert.True(GameControllerScript.Instance.iCoinsEarned > 0);
	}

	[Fact]
	public void TheBoatSailsTheCameraFollowsAndTheHudCounts()
	{
		// Not calm, so the round runs as played; 1234 coins are saved before the reload.
		Begin(() => VirtualCurrencyManager.AddVirtualCurrency(1234), false);
		float fBoat = Boat.x, fCamera = Camera.main.transform.position.x;
		Wait(3);
		// 6 units in 3 s is 2 a second; Begin's 1.6 s plus these 3 make 4.6 s of the 30 s timer,
		// and 4.6 s at 2 a second gives the 9 shown and, at ten per unit, the 92 score.
		Assert.Equal(6, Boat.x - fBoat, 1);
		Assert.Equal(Boat.x - fBoat, Camera.main.transform.position.x - fCamera, 3);
		Assert.Equal(1 - 4.6f / 30, Hud.TimerMeter.fTargetRatio, 2);
		Assert.Equal("9", Text("DistanceTraveled"));
		Assert.Equal("92", Text("CurrentScore"));
		Assert.Equal("0", Text("CoinsEarned"));
		Assert.Equal("0", Text("FishKilled"));
		Assert.Equal("1,234", Text("TotalCoins"));
	}

	[Fact]
	public void FishOfEveryKindLeapAndThoseFallingBackAreMissed()
	{
		Begin(null, false);
		var kinds = new System.Collections.Generic.HashSet<string>();
		bool bSchool = false, bArmour = false, bAboveWater = false;
		for (int i = 0; i < 1500; i++)
		{
			int iBefore = Game.fishArray.Count;
			Engine.RunFrame();
			// Four fish added in a single frame count as a school, and any fish above y = 0 counts
			// as having leapt.
			bSchool |= Game.fishArray.Count - iBefore == 4;
			foreach (Transform fish in Game.fishArray)
			{
				kinds.Add(fish.name);
				bArmour |= fish.Find("Armor(Clone)") != null;
				bAboveWater |= fish.position.y > 0;
			}
		}
		Assert.Equal(5, kinds.Count);
		Assert.True(bSchool && bArmour && bAboveWater);
		Assert.True(Game.iFishMissedCount > 0);
		Assert.True(Count("Sound LandSplash") > 0);
	}

	[Fact]
	public void AHeldTouchAimsAndItsReleaseFiresStackLevelPlusOneArrows()
	{
		Begin();
		Inventory.Instance.AddArrowStackLevel(2);
		Vector3 p = Camera.main.WorldToScreenPoint(Boat + new Vector3(-8, 2.1f, 0));
		// Held without release for 0.1 s, the touch turns the upper body and shows the aim dot;
		// the release fires stack level 2 plus one, three arrows.
		Engine.MouseDown(p.x, p.y);
		Wait(0.1f);
		Assert.NotEqual(0, GameObject.Find("UpperBody").transform.localRotation.z);
		Assert.True(On("Dot"));
		Engine.MouseUp();
		Wait(0.1f);
		Assert.Equal(3, Arrows().Length);
		Assert.False(On("Dot"));
		Assert.InRange(Hud.reloadMeter.fTargetRatio, 0, 0.1f);
		// Fired again at once, no arrow is added, since the reload meter has barely moved.
		Fire();
		Assert.Equal(3, Arrows().Length);
	}

	[Fact]
	public void AKillGivesCoinsScoreAndTimeWithABurstATextASplatAndTheStats()
	{
		Begin();
		Hud.TimerMeter.fTargetRatio = 0.5f;
		// The small bighead karp's kill gives 1 coin and 10 to 12 points, the same number its
		// floating text shows.
		Row("Fish/BigheadSmallKarpPrefab");
		Fire();
		Wait(0.1f);
		Assert.Equal(1, Game.iFishKilledCount);
		Assert.Equal(1, Game.iCoinsEarned);
		Assert.Equal(1, Coins);
		int iScore = int.Parse(Find<FishScoreScript>("FishScorePrefab(Clone)").ScoreText.text);
		Assert.InRange(iScore, 10, 12);
		Assert.Equal(iScore, Game.fScore - 10 * Game.fDistance, 2);
		Assert.InRange(Hud.TimerMeter.fTargetRatio, 0.501f, 0.504f);
		Assert.Equal(1, GameObject.Find("CoinsParticle").GetComponent<ParticleSystem>().maxParticles);
		Assert.True(On("SplatPrefab(Clone)"));
		Assert.Equal(1, StatsManager.GetTotalFishKilled);
		Assert.Equal(1, Game.fishShotInARow);
	}

	[Fact]
	public void PowerUpsGiveCoinsTimeAndAFrenzyWithItsVoiceLines()
	{
		Begin();
		Hud.TimerMeter.fTargetRatio = 0.5f;
		// One arrow takes all three power-ups: 25 coins, about 0.15 of the timer and a frenzy of
		// nearly 10 s at triple animation speed.
		Row("Powerups/CoinsRewardPrefab", "Powerups/TimeBoostPrefab", "Powerups/FrenzyPrefab");
		Fire();
		Wait(0.3f);
		Assert.Equal(25, Game.iCoinsEarned);
		Assert.Equal(25, Coins);
		Assert.InRange(Hud.TimerMeter.fTargetRatio, 0.64f, 0.67f);
		Assert.InRange(Game.fFrenzyTime, 9.5f, 10);
		Assert.Equal(3, Find<Animator>("Character").speed);
		Wait(2);
		Assert.Equal(1, Count("Sound (get ready|get you some|getcha|get'em|lets shoot|look at'em|SHOOT EM|here they come)"));
		// Eleven seconds in, the frenzy has ended with its closing line.
		Wait(9);
		Assert.Equal(0, Game.fFrenzyTime);
		Assert.Equal(1, Count("Sound aint nuthin"));
	}

	[Fact]
	public void WhenTheTimerEmptiesTheRoundEndsWithResultsAndBests()
	{
		Begin();
		// Begin's 1.6 s plus 28.5 s run past the 30 s timer.
		Wait(28.5f);
		Assert.True(On("GameOverPanel"));
		int iDistance = (int)Game.fDistance;
		Assert.Equal("Distance: " + iDistance + " m", Text("GotDistanceText"));
		Assert.Equal(iDistance, StatsManager.HighestDistanceTraveledInSingleRound);
		Assert.Equal(3, Social.scores.Count);
		Assert.Equal(iDistance, Social.scores["grp.kamikazi_karp_distance_traveled_0128"]);
		Assert.Equal(1, Count("Sound (laugh|Kama Kaze Kar|kamakaze karp 2)"));
		// A further second leaves the distance where it stopped.
		Wait(1);
		Assert.Equal(iDistance, (int)Game.fDistance);
		Tap("PlayAgainButton");
		Wait(0.1f);
		Assert.Equal("Beginner", Engine.sceneName);
		Assert.False(On("GameOverPanel"));
		GameOver();
		Tap("ReturnToBaitShopButton");
		Assert.Equal("BaitShop", Engine.sceneName);
	}

	[Fact]
	public void ARefillBoughtInTheGameOverContinuesTheRound()
	{
		Begin();
		GameOver();
		Tap("refill_timer");
		// Without a completed purchase the store only prints the product as unpaid, and the
		// game-over panel stays.
		Assert.Equal(1, Count("Store: selrelia.kamikazekarp.refill_timer not paid"));
		Assert.True(On("GameOverPanel"));
		float fDistance = Game.fDistance;
		IapManager.CompletePurchase("selrelia.kamikazekarp.refill_timer");
		Wait(1);
		Assert.False(On("GameOverPanel"));
		// A second after the refill, the timer target reads 1 − 1/30 and the boat has sailed 2
		// more units.
		Assert.Equal(1 - 1f / 30, Hud.TimerMeter.fTargetRatio, 2);
		Assert.Equal(2, Game.fDistance - fDistance, 1);
		Fire();
		Assert.NotEmpty(Arrows());
	}

	[Fact]
	public void AKamikazeHitStunsTheArcherForFiveSecondsWithAFallingBuyOut()
	{
		Begin();
		Kamikaze();
		Assert.Equal(1, Count("Handheld.Vibrate"));
		Assert.True(Find<ParticleEmitter>("stars").emit);
		// The buy-out starts just under 5000 and falls about 1000 a second; when the five-second
		// stun ends, another 1.6 s passes before an arrow flies again.
		Assert.InRange(Number("BuyOutDazeText"), 4900, 5000);
		Wait(2);
		Assert.InRange(Number("BuyOutDazeText"), 2900, 3000);
		Fire();
		Assert.Empty(Arrows());
		Wait(3);
		Assert.False(On("BuyOutDazeButton"));
		Assert.False(Find<ParticleEmitter>("stars").emit);
		Wait(1.6f);
		Fire();
		Assert.NotEmpty(Arrows());
	}

	[Fact]
	public void TheHelmetButtonPutsOnAWholeHelmetFromTheInventory()
	{
		Begin();
		Tap("HelmetButton");
		Assert.True(On("NormalHelmet"));
		Assert.Equal("2", Find<HelmetButton>("HelmetButton").CountText.text);
		// A second tap leaves the count at 2 and fires no arrow.
		Tap("HelmetButton");
		Assert.Equal(2, Inventory.Instance.GetHelmetCount());
		Assert.Empty(Arrows());
	}

	[Fact]
	public void AGrenadeFromTheButtonBlowsUpAtItsFirstFishAndTheBlastKillsThoseNear()
	{
		Begin();
		Tap("GrenadeArrowButton");
		Assert.Equal("4", Find<GrenadeArrowButton>("GrenadeArrowButton").CountText.text);
		// The first tap arms a grenade arrow and shows 4 left; a second tap leaves the count at 4,
		// and the next shot is still a grenade.
		Tap("GrenadeArrowButton");
		Assert.Equal(4, Inventory.Instance.GetGrenadeArrowCount());
		// Two karp lie on the arrow's path and a third lies well away at (-12, 5): the blast takes
		// the second karp and spares the third.
		var row = Row(Karp, Karp).Append(Spawn("Prefabs/" + Karp, -12, 5)).ToArray();
		Fire();
		Wait(0.5f);
		Assert.Equal("xxo", Kills(row));
		Assert.Empty(Arrows());
		Assert.Equal(1, Count("Sound Grenade_1"));
		Wait(1.5f);
		Fire();
		// After the blast the next arrow is a plain one.
		Assert.Equal("Arrow(Clone)", Arrows()[0].name);
	}

	[Fact]
	public void PauseStopsTimeOffersOptionsAndAchievementsAndResumesOrLeaves()
	{
		Begin();
		Tap("PauseButton");
		float fDistance = Game.fDistance;
		// While paused, a second passes without the distance changing.
		Wait(1);
		Assert.Equal(fDistance, Game.fDistance);
		Tap("OptionsButton");
		Assert.True(On("OptionsPanel"));
		Tap("BackButton");
		Tap("AchievementsButtonScript");
		Assert.True(On("AchievementsPanel"));
		Tap("CloseButton");
		Tap("ReturnToGameButton");
		Assert.False(On("PausePanel"));
		Wait(1);
		Assert.True(Game.fDistance > fDistance);
		Tap("PauseButton");
		Tap("ReturnToBaitShopFromPauseButton");
		Assert.Equal("BaitShop", Engine.sceneName);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void TheFiftiethKarpShowsItsAchievementForFiveSecondsWithASound()
	{
		Begin();
		// With 49 kills saved, this karp is the fiftieth.
		SaveData.SetInt("stat_total_fish_killed", 49);
		Row(Karp);
		Fire();
		Wait(0.2f);
		Assert.Equal("Achievement Novice Fisherman Completed", Text("AchievementAlert"));
		Assert.Equal((5, 1), (Progress("karp_killer"), Progress("karp_slayer")));
		Assert.Equal(1, Count("Sound boo [1-8] "));
		Wait(5);
		Assert.False(On("AchievementAlert"));
	}

	[Fact]
	public void TheFacebookButtonLogsInAndPostsAScreenshot()
	{
		Begin();
		GameOver();
		Tap("FacebookButton");
		var post = Assert.Single(Facebook.FB.posts);
		Assert.Equal(("me/photos", Facebook.HttpMethod.POST), (post.Item1, post.Item2));
		Assert.Equal("Check out these scores!!!", post.Item3.fields["message"]);
		Assert.Equal("screenShot.png", post.Item3.files["image"].Item2);
		// These four bytes open the standard PNG signature.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, post.Item3.files["image"].Item1.Take(4));
		Assert.True(On("ShareSucceededPanel"));
		Wait(3.1f);
		Assert.False(On("ShareSucceededPanel"));
	}

	[Fact]
	public void EffectsPlayAtTheirVolumesAndTheSceneryMoves()
	{
		// Sound effects are saved at 0.5 before the reload.
		Begin(() => SaveData.SetFloat("SoundEffectsVolume", 0.5f));
		Row(Karp);
		Fire();
		Wait(0.1f);
		// The trailing newline keeps "0.5" from also matching a longer number; the fish hit plays
		// at half the setting.
		Assert.Equal(1, Count("Sound ArrowWhoosh at volume 0.5\n"));
		Assert.Equal(1, Count("Sound FishHit at volume 0.25"));
		Assert.Equal(0.1f, Find<AudioSource>("BoatGamePrefab").volume, 3);
		Assert.Equal(0.25f, Find<AudioSource>("GameCamera").volume, 3);
		float fText = GameObject.Find("FishScorePrefab(Clone)").transform.position.y;
		Kamikaze();
		Assert.Equal(1, Count("Sound hit [0-9]+ at volume 0.5"));
		Assert.True(GameObject.Find("FishScorePrefab(Clone)").transform.position.y < fText);
		Assert.True(GameObject.Find("SplatPrefab(Clone)").transform.localScale.x > 1);
		Wait(1);
		Assert.True(On("CoinSplashPrefab(Clone)"));
		Wait(1);
		Assert.False(On("PlaySound(Clone)"));
		float fRock = GameObject.Find("PlayerPrefab").transform.rotation.z;
		// Over 18 more seconds the boat rocks and the first background ends at x = 60.
		Wait(18);
		Assert.NotEqual(fRock, GameObject.Find("PlayerPrefab").transform.rotation.z);
		Assert.Equal(60, GameObject.Find("Background0").transform.position.x, 3);
	}

	[Fact]
	public void TheSocialTestOpensTheAchievementsOnceSignedIn()
	{
		// With a default user who signs in, the scene prints the achievements once within a
		// second.
		Start("SocialTest");
		Wait(1);
		Assert.Equal(1, Count("Achievements:"));
	}
}
