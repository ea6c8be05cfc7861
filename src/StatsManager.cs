using UnityEngine;

/// <summary>
/// Saved stats and achievements. An achievement's progress is a percentage 0..100 saved under
/// "achievement_" + its id; once at 100 it stays there. Reaching 100 reports it to
/// GameCenterManager and shows it on the HUD when there is one.
/// </summary>
public static class StatsManager
{
	private const string ACHIEVEMENT_PREF = "achievement_";
	private const string DISTANCE_PREF = "stat_distance_traveled";
	private const string TIME_PLAYED_PREF = "stat_total_time_played";
	private const string FISH_KILLED_PREF = "stat_total_fish_killed";
	private const string BEST_FISH_PREF = "stat_highest_fish_killed";
	private const string BEST_COINS_PREF = "stat_highest_coins_earned";
	private const string BEST_DISTANCE_PREF = "stat_highest_distance_traveled";
	private const string BEST_SCORE_PREF = "stat_highest_score";

	// Ids and display names, in the achievements panel's order.
	private static readonly string[] achievementIds = {
		"grp.novice_fisherman_0128", "grp.karp_killer_0128", "grp.karp_slayer_0128",
		"grp.dead_eye_0128", "grp.lucky_shot_0128", "grp.shish_kabob_0128",
		"grp.heating_up_0128", "grp.on_fire_0128", "grp.500_m_0128",
		"grp.going_the_mile_0128", "grp.going_the_distance_0128", "grp.over_achiever_0128",
		"grp.three_hour_tour_0128", "grp.marathon_angler_0128", "grp.shots_missed_0128",
		"grp.pocket_full_of_change_0128", "grp.money_bags_0128"
	};
	private static readonly string[] achievementNames = {
		"Novice Fisherman", "Karp Killer", "Karp Slayer",
		"Dead Eye", "Lucky Shot", "Shish Kabob",
		"Heating Up", "On Fire", "500m",
		"Going the Extra Mile", "Going the Distance", "Over Achiever",
		"Three Hour Tour", "Marathon Angler", "Poor Aim",
		"Pocket Full of Change", "Money Bags"
	};

	// A karp was killed: adds one to the saved total.
	public static void CarpShot()
	{
		int iTotal = GetTotalFishKilled + 1;
		SaveData.SetInt(FISH_KILLED_PREF, iTotal);
		SetProgress(0, iTotal, 50);
		SetProgress(1, iTotal, 1000);
		SetProgress(2, iTotal, 5000);
	}

	public static void DeadEye() { SetProgress(3, 1, 1); }
	public static void LuckyShot() { SetProgress(4, 1, 1); }
	public static void ShishKabob() { SetProgress(5, 1, 1); }
	public static void Score150000() { SetProgress(11, 1, 1); }
	public static void ShotsMissed() { SetProgress(14, 1, 1); }

	// Progress follows the current streak, so 0 clears an unfinished one.
	public static void HeatingUp(int iInARow) { SetProgress(6, iInARow, 25); }
	public static void OnFire(int iInARow) { SetProgress(7, iInARow, 50); }

	// Saves the running total distance (meters).
	public static void DistanceTraveled(float fTotal)
	{
		SaveData.SetFloat(DISTANCE_PREF, fTotal);
		SetProgress(8, fTotal, 500f);
		SetProgress(9, fTotal, 1609f);
		SetProgress(10, fTotal, 10000f);
		SetProgress(13, fTotal, 42194.988f);
	}

	// Saves the running total time played (seconds); the tour is 3 hours.
	public static void ThreeHourTour(float fTotal)
	{
		SaveData.SetFloat(TIME_PLAYED_PREF, fTotal);
		SetProgress(12, fTotal, 10800f);
	}

	// Coins collected in the current game.
	public static void CoinsCollected(int iCoins)
	{
		SetProgress(15, iCoins, 200);
		SetProgress(16, iCoins, 3000);
	}

	private static void SetProgress(int iAchievement, float fValue, float fThreshold)
	{
		string sKey = ACHIEVEMENT_PREF + achievementIds[iAchievement];
		int iOld = SaveData.GetInt(sKey);
		if (iOld >= 100)
			return;

		int iNew = (int)Mathf.Clamp(fValue * 100f / fThreshold, 0f, 100f);
		SaveData.SetInt(sKey, iNew);
		if (iNew >= 100)
		{
			GameCenterManager.Instance.ReportAchievementProgress(achievementIds[iAchievement], 100);
			if (HUDScript.Instance != null)
				HUDScript.Instance.Achievement(achievementNames[iAchievement]);
		}
	}

	public static int HighestFishKilledInSingleRound
	{
		get { return SaveData.GetInt(BEST_FISH_PREF); }
		set { SaveData.SetInt(BEST_FISH_PREF, value); }
	}

	public static int HighestCoinsEarnedInSingleRound
	{
		get { return SaveData.GetInt(BEST_COINS_PREF); }
		set { SaveData.SetInt(BEST_COINS_PREF, value); }
	}

	public static int HighestDistanceTraveledInSingleRound
	{
		get { return SaveData.GetInt(BEST_DISTANCE_PREF); }
		set { SaveData.SetInt(BEST_DISTANCE_PREF, value); }
	}

	public static int HighestScoreInSingleRound
	{
		get { return SaveData.GetInt(BEST_SCORE_PREF); }
		set { SaveData.SetInt(BEST_SCORE_PREF, value); }
	}

	public static float GetTotalDistanceTraveled
	{
		get { return SaveData.GetFloat(DISTANCE_PREF); }
	}

	public static int GetTotalFishKilled
	{
		get { return SaveData.GetInt(FISH_KILLED_PREF); }
	}

	// Seconds.
	public static float GetTotalTimePlayed
	{
		get { return SaveData.GetFloat(TIME_PLAYED_PREF); }
	}

	public static void ReportAllAchievements()
	{
		foreach (string sId in achievementIds)
		{
			GameCenterManager.Instance.ReportAchievementProgress(sId, SaveData.GetInt(ACHIEVEMENT_PREF + sId));
		}
	}

	public static void ResetAchievementsAndStats()
	{
		foreach (string sId in achievementIds)
		{
			SaveData.SetInt(ACHIEVEMENT_PREF + sId, 0);
		}
		SaveData.SetFloat(DISTANCE_PREF, 0f);
		SaveData.SetFloat(TIME_PLAYED_PREF, 0f);
		SaveData.SetInt(FISH_KILLED_PREF, 0);
		HighestFishKilledInSingleRound = 0;
		HighestCoinsEarnedInSingleRound = 0;
		HighestDistanceTraveledInSingleRound = 0;
		HighestScoreInSingleRound = 0;
	}

	// One leaderboard id is set up on every platform, so the id is used as it is.
	public static string GetLeaderboardId(string sId)
	{
		return sId;
	}
}
