using UnityEngine;

/// <summary>
/// Lazily created singleton over the engine's Social: sign-in, leaderboard scores and
/// achievement progress. Reports are only sent while the player is signed in; making the
/// manager starts the sign-in.
/// </summary>
public class GameCenterManager
{
	private static GameCenterManager instance;

	public static GameCenterManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameCenterManager();
				instance.EnsureUserIsAuthenticated();
			}

			return instance;
		}
	}

	public bool IsUserAuthenticated()
	{
		return Social.localUser.authenticated;
	}

	public void EnsureUserIsAuthenticated()
	{
		if (!IsUserAuthenticated())
		{
			Social.localUser.Authenticate(bSuccess => Debug.Log("Authenticated: " + bSuccess));
		}
	}

	public void ReportLeaderboardScore(string sId, long lScore)
	{
		if (IsUserAuthenticated())
		{
			Social.ReportScore(lScore, sId, bSuccess => Debug.Log("Reported score " + lScore + " to " + sId + ": " + bSuccess));
		}
	}

	public void ReportAchievementProgress(string sId, double dPercent)
	{
		if (IsUserAuthenticated())
		{
			Social.ReportProgress(sId, dPercent, bSuccess => Debug.Log("Reported achievement " + sId + " at " + dPercent + ": " + bSuccess));
		}
	}
}
