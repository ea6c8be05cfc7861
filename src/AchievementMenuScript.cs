/*
 * Shows saved achievement progress in a menu and lets the player clear it. Start wires the close,
 * reset and confirm buttons to their handlers, and LoadAchievements fills each of the seventeen
 * achievement items with a title, a description and a progress bar read from SaveData. OnEnable
 * repeats the load, so reopening the menu shows current values. Resetting takes two steps: Reset
 * only opens a confirmation panel, and only ResetYes clears the stats through StatsManager,
 * reloads the items and hides that panel again.
 */
using UnityEngine;

public class AchievementMenuScript : MonoBehaviour
{
    public Transform scrollList;
    public MenuScrollListScript achievementScrollListScript;
	public AchievementMenuItemScript AchievementNoviceFisherman;
	public AchievementMenuItemScript AchievementKarpKiller;
	public AchievementMenuItemScript AchievementKarpSlayer;
	public AchievementMenuItemScript AchievementDeadEye;
	public AchievementMenuItemScript AchievementLuckyShot;
	public AchievementMenuItemScript AchievementShishKabob;
	public AchievementMenuItemScript AchievementHeatingUp;
	public AchievementMenuItemScript AchievementOnFire;
	public AchievementMenuItemScript AchievementOneMile;
	public AchievementMenuItemScript AchievementFiveHundredMeters;
    public AchievementMenuItemScript AchievementFiveThousandMeters;
	public AchievementMenuItemScript AchievementOverAchiever;
	public AchievementMenuItemScript AchievementThreeHourTour;
	public AchievementMenuItemScript AchievementMarathonAngler;
	public AchievementMenuItemScript AchievementShotsMissed;
	public AchievementMenuItemScript AchievementPocktFullofChange;
	public AchievementMenuItemScript AchievementMoneyBags;

	public MenuButtonScript ResetYesButton;
	public MenuButtonScript ResetNoButton;
	public MenuButtonScript CloseButton;
	public MenuButtonScript ResetButton;
	public Transform AchievementsPanel;
	public Transform ResetAreYouSurePanel;

	// Use this for initialization
	void Start ()
	{
		// The reset button starts hidden, but its click handler is still subscribed below, so
		// showing the button again later is enough to make the reset flow work.
		ResetButton.gameObject.SetActive (false);
		CloseButton.OnClick += Close;
		ResetButton.OnClick += Reset;
		ResetYesButton.OnClick += ResetYes;
        ResetNoButton.OnClick += ResetNo;
		LoadAchievements ();
	}
    /// <summary>
    /// Unity calls OnEnable before Start on the first activation, so the items load twice then; on
    /// later activations only this call runs, refreshing progress each time the menu is shown.
    /// </summary>
    void OnEnable()
    {
        LoadAchievements();
    }

	// Update is called once per frame
	void Update ()
	{
	    
	}

	void Close(MenuButtonScript sender)
	{
		AchievementsPanel.gameObject.SetActive (false);
	}

	/// <summary>
	/// Opens the confirmation panel only; nothing is cleared until ResetYes runs.
	/// </summary>
	void Reset(MenuButtonScript sender)
	{
		ResetAreYouSurePanel.gameObject.SetActive (true);
	}

	/// <summary>
	/// The distance on a live game controller is zeroed first, with a check because Instance can be
	/// null when the menu runs outside a game. The stats are reset next, and the items are reloaded
	/// only after that so they read the values StatsManager left behind.
	/// </summary>
	void ResetYes(MenuButtonScript sender)
	{
        if (GameControllerScript.Instance)
        {
            GameControllerScript.Instance.fDistance = 0;
        }
		StatsManager.ResetAchievementsAndStats ();
        LoadAchievements();
        ResetAreYouSurePanel.gameObject.SetActive (false);
	}

	void ResetNo(MenuButtonScript sender)
	{
		// Declining just hides the confirmation panel and leaves all saved progress untouched.
		ResetAreYouSurePanel.gameObject.SetActive (false);
	}

    /// <summary>
    /// Every achievement follows the same three steps: set its title and description, read its
    /// progress integer from SaveData, and pass progress times 0.01 as the bar ratio. A stored 25
    /// gives a ratio of 0.25 and 100 gives 1.0. Each item field must be assigned, since every one
    /// is used without a null check.
    /// </summary>
    void LoadAchievements()
    {
        Debug.Log("Achievements Load");
        AchievementNoviceFisherman.SetText("Novice Fisherman", "Shoot 50 karp");
        int achievementProgress = SaveData.GetInt("achievement_grp.novice_fisherman_0128");
        // Because the ratio is a plain multiplication, a stored value above 100 gives a ratio
        // above 1.
        AchievementNoviceFisherman.SetAchievementRatio(achievementProgress * 0.01f);
        Debug.Log(achievementProgress);
        AchievementKarpKiller.SetText("Karp Killer", "Shoot 1000 karp");
        achievementProgress = SaveData.GetInt("achievement_grp.karp_killer_0128");
        AchievementKarpKiller.SetAchievementRatio(achievementProgress * .01f);
        
        AchievementKarpSlayer.SetText("Karp Slayer", "Shoot 5000 karp");
        achievementProgress = SaveData.GetInt("achievement_grp.karp_slayer_0128");
        AchievementKarpSlayer.SetAchievementRatio(achievementProgress * .01f);

        AchievementDeadEye.SetText("Dead Eye", "Shoot a karp 20+ meters away");
        achievementProgress = SaveData.GetInt("achievement_grp.dead_eye_0128");
        AchievementDeadEye.SetAchievementRatio(achievementProgress * .01f);

        AchievementLuckyShot.SetText("Lucky Shot", "Shoot a karp under the water");
        achievementProgress = SaveData.GetInt("achievement_grp.lucky_shot_0128");
        AchievementLuckyShot.SetAchievementRatio(achievementProgress * .01f);

        AchievementShishKabob.SetText("Shish Kabob", "Shoot 5 karp with one shot");
        achievementProgress = SaveData.GetInt("achievement_grp.shish_kabob_0128");
        AchievementShishKabob.SetAchievementRatio(achievementProgress * .01f);

        AchievementHeatingUp.SetText("Heating Up", "Shoot 25 karp without missing");
        achievementProgress = SaveData.GetInt("achievement_grp.heating_up_0128");
        AchievementHeatingUp.SetAchievementRatio(achievementProgress * .01f);

        AchievementOnFire.SetText("On Fire", "Shoot 50 karp without missing");
        achievementProgress = SaveData.GetInt("achievement_grp.on_fire_0128");
        AchievementOnFire.SetAchievementRatio(achievementProgress * .01f);

        // SaveData is looked up by exact string, so each key here must match, character for
        // character, the key under which that achievement's progress is written elsewhere.
        AchievementFiveHundredMeters.SetText("500m", "Travel 500 meters");
        achievementProgress = SaveData.GetInt("achievement_grp.500_m_0128");
        AchievementFiveHundredMeters.SetAchievementRatio(achievementProgress * .01f);

        AchievementOneMile.SetText("Going the Extra Mile", "Travel 1609 meters");
        achievementProgress = SaveData.GetInt("achievement_grp.going_the_mile_0128");
        AchievementOneMile.SetAchievementRatio(achievementProgress * .01f);

        AchievementFiveThousandMeters.SetText("Going the Distance", "Travel 10,000 meters");
        achievementProgress = SaveData.GetInt("achievement_grp.going_the_distance_0128");
        AchievementFiveThousandMeters.SetAchievementRatio(achievementProgress * .01f);

        AchievementOverAchiever.SetText("Over Achiever", "Score 150,000 points in a single game");
        achievementProgress = SaveData.GetInt("achievement_grp.over_achiever_0128");
        AchievementOverAchiever.SetAchievementRatio(achievementProgress * .01f);
		
        AchievementThreeHourTour.SetText("Three Hour Tour", "Play Kamikaze Karp for 3+ hours");
        achievementProgress = SaveData.GetInt("achievement_grp.three_hour_tour_0128");
        AchievementThreeHourTour.SetAchievementRatio(achievementProgress * .01f);

		AchievementMarathonAngler.SetText("Marathon Angler", "Travel 42,194.988 meters");
		achievementProgress = SaveData.GetInt ("achievement_grp.marathon_angler_0128");
		AchievementMarathonAngler.SetAchievementRatio (achievementProgress * .01f);

		AchievementShotsMissed.SetText("Poor Aim", "Miss 25 shots in a single game");
		achievementProgress = SaveData.GetInt("achievement_grp.shots_missed_0128");
		AchievementShotsMissed.SetAchievementRatio(achievementProgress * .01f);

		AchievementPocktFullofChange.SetText("Pocket Full of Change", "Collect 200 coins in a single game");
		achievementProgress = SaveData.GetInt("achievement_grp.pocket_full_of_change_0128");
		AchievementPocktFullofChange.SetAchievementRatio(achievementProgress * .01f);

		AchievementMoneyBags.SetText("Money Bags", "Collect 3000 coins in a single game");
		achievementProgress = SaveData.GetInt("achievement_grp.money_bags_0128");
		AchievementMoneyBags.SetAchievementRatio(achievementProgress * .01f);
    }
}
