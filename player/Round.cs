/*
 * Builds the round scene and registers the prefab factories that the game scripts load by path.
 * RegisterPrefabs maps each resource path to a factory. Most factories make a new object on every
 * call, while fish and power-ups are built once at registration and their factory hands back that
 * same object. Beginner then builds the player's boat, archer and weapon, three background tiles,
 * the level end, and a camera that carries the screen edges and the HUD, filling each script's
 * fields with the objects it makes. Boats is also used by the bait shop's buy-boats panel in
 * Scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The round (scene "Beginner") and the prefabs that the scripts load by path. The water is at y -1,
/// fish leap from y -4 behind the boat; masses are such that they rise above the water and fall back
/// on screen.
/// </summary>
public static class Round
{
	/// <summary>
	/// Player.Start reaches this through Scenes.Register before it loads the first scene, so the
	/// arrow paths that Beginner loads are already registered.
	/// </summary>
	public static void RegisterPrefabs()
	{
		// This lambda, like the splash, coins, score, splat, armor and arrow factories, builds a
		// fresh object each time the path is loaded.
		Resources.Register("Prefabs/PlaySound", () =>
		{
			var go = Obj("PlaySound");
			go.AddComponent<AudioSource>();
			go.AddComponent<PlaySoundScript>();
			return go;
		});
		Resources.Register("Prefabs/Fish/SplashPrefab", () => Splash("SplashPrefab"));
		Resources.Register("Prefabs/CoinSplashPrefab", () => Splash("CoinSplashPrefab"));
		Resources.Register("Prefabs/CoinsPrefab", () =>
		{
			var coins = Add<CoinsSplash>("CoinsPrefab");
			coins.ps = Add<ParticleSystem>("CoinsParticle", coins.transform);
			return coins.gameObject;
		});
		Resources.Register("Prefabs/FishScorePrefab", () =>
		{
			var score = Add<FishScoreScript>("FishScorePrefab");
			score.ScoreText = score.gameObject.AddComponent<TextMesh>();
			return score.gameObject;
		});
		Resources.Register("Prefabs/SplatPrefab", () => Add<SplatScript>("SplatPrefab").gameObject);
		Resources.Register("Prefabs/Fish/Armor", () => Sprite("Armor", null).gameObject);
		// The arguments are mass, coins and score. The bighead karp has mass 40 and gives 2 coins
		// and 150 points. The kamikaze karp gets its flag set on the returned script, which sits
		// on the same object its factory returns.
		Fish("BigheadKarpPrefab", 40, 2, 150);
		Fish("SilverKarpPrefab", 40, 1, 100);
		Fish("BigheadSmallKarpPrefab", 35, 1, 100);
		Fish("SilverSmallKarpPrefab", 35, 1, 75);
		Fish("KamikazeKarpPrefab", 35, 1, 200).kamiKaziFish = true;
		// Each power-up sets only the one field for its effect, and its other fields keep their
		// defaults.
		Powerup("FrenzyPrefab").fFrenzyTime = 10;
		Powerup("TimeBoostPrefab").fTimeBoost = 5;
		Powerup("CoinsRewardPrefab").iCoins = 25;
		// The two arrow prefabs are built by the same method and differ only in IsGrenadeArrow.
		Resources.Register("Prefabs/Arrow", () => Arrow("Arrow", false));
		Resources.Register("Prefabs/GrenadeArrow", () => Arrow("GrenadeArrow", true));
	}

	/// <summary>A splash removes itself when its animation ends (a clip event after one second).</summary>
	static GameObject Splash(string sName)
	{
		var splash = Add<SplashScript>(sName);
		splash.gameObject.AddComponent<AudioSource>();
		splash.jumpSplash = Clip("sounds/JumpSplash");
		splash.landSplash = Clip("sounds/LandSplash");
		splash.gameObject.AddComponent<Animator>().events.Add(new AnimationEvent { time = 1, functionName = "KillSplash" });
		return splash.gameObject;
	}

	static FishControllerScript Fish(string sName, float fMass, int iCoins, int iScore)
	{
		var fish = Add<FishControllerScript>(sName);
		fish.iCoins = iCoins;
		fish.iScore = iScore;
		fish.HitAudio = Clip("sounds/FishHit");
		fish.gameObject.AddComponent<AudioSource>();
		// Mass is the only physical setting that differs between fish types; coins and score
		// change only the reward.
		fish.gameObject.AddComponent<Rigidbody2D>().mass = fMass;
		fish.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.6f);
		// The fish is made here, once, and the factory returns this same object on every load
		// instead of building a new one. Powerup follows the same pattern.
		Resources.Register("Prefabs/Fish/" + sName, () => fish.gameObject);
		return fish;
	}

	static PowerupScript Powerup(string sName)
	{
		var powerup = Add<PowerupScript>(sName);
		powerup.gameObject.AddComponent<Rigidbody2D>();
		powerup.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
		Resources.Register("Prefabs/Powerups/" + sName, () => powerup.gameObject);
		return powerup;
	}

	static GameObject Arrow(string sName, bool bGrenade)
	{
		var arrow = Add<ArrowScript>(sName);
		arrow.ArrowAudio = Clip("sounds/ArrowWhoosh");
		arrow.gameObject.AddComponent<AudioSource>();
		arrow.gameObject.AddComponent<Rigidbody2D>();
		// A trigger collider reports contacts without a physical collision response, so the arrow
		// is not stopped or bounced by what it touches.
		var body = arrow.gameObject.AddComponent<BoxCollider2D>();
		body.size = new Vector2(1, 0.2f);
		body.isTrigger = true;
		arrow.arrow = Sprite("arrow", arrow.transform).gameObject;
		// Both looks are children of the arrow, and fenrotec_arrow starts inactive.
		arrow.fenrotec_arrow = Sprite("fenrotec_arrow", arrow.transform, false).gameObject;
		arrow.IsGrenadeArrow = bGrenade;
		// Every arrow carries this explosion child, inactive and with a trigger circle, whether or
		// not it is a grenade arrow.
		var blast = Add<GrenadeExplosionScript>("GrenadeExplosion", arrow.transform);
		blast.explosionCollider = blast.gameObject.AddComponent<CircleCollider2D>();
		blast.explosionCollider.isTrigger = true;
		blast.gameObject.SetActive(false);
		arrow.GrenadeExplosion = blast.gameObject;
		return arrow.gameObject;
	}

	/// <summary>The three boats: price, speed, jump bonus (whole hundreds count), description.</summary>
	public static List<Boats> Boats(Transform parent)
	{
		var boats = new List<Boats>();
		string[] descs = { "Jon boat: slow and steady", "Bass boat: faster, more fish jump", "Air boat: fastest, the most fish" };
		for (int i = 0; i < 3; i++)
		{
			var boat = Add<Boats>("Boat" + i, parent);
			boat.userPrefIndex = i;
			// Each value is picked by the index i. Boat 0 is free, has speed 2 and no jump bonus.
			// Boat 1 costs 15000, has speed 3 and 100 percent. Boat 2 costs 40000, has speed 4 and
			// 200 percent.
			boat.price = new[] { 0, 15000, 40000 }[i];
			boat.speed = 2 + i;
			boat.fishJumpIncreasePercent = 100 * i;
			boat.desc = descs[i];
			// Every boat starts inactive, so whoever shows them must activate one; the shop's buy
			// panel activates boats[0].
			boat.gameObject.SetActive(false);
			boats.Add(boat);
		}
		return boats;
	}

	public static void Beginner()
	{
		var sound = Add<SoundControllerScript>("SoundController");
		var game = Add<GameControllerScript>("GameController");
		game.soundController = sound;
		game.fPlayTime = 30;
		game.levelEnd = false;
		// The water is a bare transform at y -1 with no collider.
		game.waterPlane = Obj("WaterPlane", null, 0, -1).transform;

		// the boat, the archer and the bow
		var player = Add<PlayerControllerScript>("PlayerPrefab");
		game.PlayerScriptInstance = player;
		// Setting gravityScale to 0 keeps the physics step from pulling the boat down; the 4 by 1
		// box is its body.
		player.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
		player.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
		var boat = Add<BoatControllerScript>("BoatGamePrefab", player.transform);
		boat.gameObject.AddComponent<AudioSource>();
		boat.soundController = sound;
		boat.boats = Boats(boat.transform);
		var character = Add<CharacterControllerScript>("Character", player.transform, 0, 1);
		character.KamikazeCollider = character.gameObject.AddComponent<BoxCollider2D>();
		character.KamikazeCollider.size = new Vector2(1, 2);
		character.animCharacter = character.gameObject.AddComponent<Animator>();
		character.animBowArrow = Add<Animator>("BowArrow", character.transform);
		Transform bow = character.animBowArrow.transform;
		character.Bow1 = Sprite("Bow1", bow);
		character.Bow2 = Sprite("Bow2", bow);
		character.Bow3 = Sprite("Bow3", bow);
		character.Bow4 = Sprite("Bow4", bow);
		character.Bow5 = Sprite("Bow5", bow);
		character.Quiver = Sprite("Quiver", character.transform);
		character.FENROTEC_Quiver = Sprite("FENROTEC_Quiver", character.transform, false);
		character.UpperBody = Obj("UpperBody", character.transform).transform;
		character.Head = Obj("Head", character.transform).transform;
		character.Arms = Obj("Arms", character.transform).transform;
		character.Legs = Obj("Legs", character.transform).transform;
		character.stars = Add<ParticleEmitter>("stars", character.transform, 0, 1);
		var weapon = Add<WeaponController>("Weapon", character.transform, 0.3f, 0.3f);
		// These casts succeed only because RegisterPrefabs has already registered both arrow
		// paths.
		weapon.ArrowPrefab = (GameObject)Resources.Load("Prefabs/Arrow");
		weapon.GrenadeArrowPrefab = (GameObject)Resources.Load("Prefabs/GrenadeArrow");
		weapon.fReloadTime = 1.5f;
		// With 150 force per unit, the 1800 cap is reached at 12 units, since 1800 / 150 = 12.
		weapon.fMaxForce = 1800;
		weapon.fForcePerUnit = 150;
		weapon.fSpread = 5;
		weapon.gameObject.AddComponent<ArrowPathScript>();
		// Ten inactive children named Dot are created under the weapon, next to its
		// ArrowPathScript.
		for (int i = 0; i < 10; i++) Obj("Dot", weapon.transform, 0, 0, 0, false);
		var helmet = Add<HelmetScript>("Helmet", character.transform, 0, 1);
		helmet.NormalHelmet = Sprite("NormalHelmet", helmet.transform);
		helmet.CrackedHelmet = Obj("CrackedHelmet", helmet.transform).transform;

		// the level: background tiles recycled ahead of the boat, and the end of the level
		for (int i = 0; i < 3; i++)
		{
			// The tiles sit 20 units apart, at x 0, 20 and 40, with attachment points 10 to either
			// side, so one tile's end meets the next tile's start. Tile 0 ends at x 10, which is
			// where tile 1 starts (20 - 10).
			Transform tile = Obj("Background" + i, null, 20 * i).transform;
			Obj("AttachmentPointStart", tile, -10);
			Obj("AttachmentPointEnd", tile, 10);
			player.backgrounds.Add(tile);
		}
		// The level ends at x 1000, at a trigger collider that nothing blocks.
		Add<LevelEndScript>("LevelEnd", null, 1000).gameObject.AddComponent<BoxCollider2D>().isTrigger = true;

		// the camera follows the boat and carries the screen edges and the HUD
		var cam = Scenes.Camera("GameCamera", 8);
		// This overrides the position Scenes.Camera set, raising the camera one unit while keeping
		// z -10; orthographic size 8 gives a view 16 units tall.
		cam.transform.localPosition = new Vector3(0, 1, -10);
		game.gameCamera = cam;
		cam.gameObject.AddComponent<GameCamera>().target = player.transform;
		// As camera children at local z 10, the edges lie at world z 0 with the round. Top and
		// bottom sit at plus or minus 8.5 with height 1, so they span 8 to 9 units from the
		// centre, just outside the half-height of 8.
		Edge("EdgeOfScreenTop", cam.transform, 0, 8.5f, 32, 1);
		Edge("EdgeOfScreenBottom", cam.transform, 0, -8.5f, 32, 1);
		Edge("EdgeOfScreenLeft", cam.transform, -14.7f, 0, 1, 18);
		HUD(cam.transform, character);
	}

	static void Edge(string sName, Transform parent, float x, float y, float w, float h)
	{
		var edge = Add<BoxCollider2D>(sName, parent, x, y, 10);
		edge.size = new Vector2(w, h);
		edge.isTrigger = true;
	}

	static void HUD(Transform cam, CharacterControllerScript character)
	{
		// At local z 10, one unit below the camera's centre, the HUD lies in the round's plane and
		// moves with the camera.
		var hud = Add<HUDScript>("HUD", cam, 0, -1, 10);
		Transform root = hud.transform;
		hud.achievementSound = hud.gameObject.AddComponent<AudioSource>();
		hud.leftPanel = Obj("LeftPanel", root).transform;
		hud.rightPanel = Obj("RightPanel", root).transform;
		Obj("scoreTarget", hud.leftPanel, 2, 7);
		Transform left = Obj("Stats", hud.leftPanel, 4, 0).transform;
		// All five fields are TextMesh, so Wire makes texts for them, and texts take no grid slot.
		Wire(hud, left, "CoinsEarned FishKilled DistanceTraveled CurrentScore TotalCoins");
		hud.TimerMeter = Meter("TimerMeter", hud.leftPanel, 4, 7.5f);
		// These HUD controls get explicit positions in a column at x -2, one unit apart, so they
		// leave the rightPanel grid unused.
		hud.PauseButton = Button("PauseButton", hud.rightPanel, -2, 7.5f);
		var grenades = Button<GrenadeArrowButton>("GrenadeArrowButton", hud.rightPanel, -2, 6.5f);
		grenades.CountText = Text("CountText", grenades.transform);
		var helmets = Button<HelmetButton>("HelmetButton", hud.rightPanel, -2, 5.5f);
		helmets.CountText = Text("CountText", helmets.transform);
		hud.reloadMeter = Meter("reloadMeter", hud.rightPanel, -2, 4.5f);
		// The buy-out button is stored on the character but is built under the HUD root.
		var buyOut = character.BuyOutDazeButton = Button<BuyOutStunButton>("BuyOutDazeButton", root, 0, 3);
		character.BuyOutDazeText = Text("BuyOutDazeText", buyOut.transform);

		// Panels start inactive, and their z sets the stacking. A tap only counts when the ray
		// hits the button's own collider, so a nearer, more negative panel hides what is behind
		// it. Game over and pause sit at -1, share at -2, options and achievements at -3,
		// not-enough-coins at -4, the store at -5 and the login prompt at -6.
		Transform over = hud.GameOverPanel = Panel("GameOverPanel", root);
		// These result texts each start with a {0} placeholder.
		hud.GotFishText = Text("GotFishText", over, "Fish: {0}");
		hud.GotCoinsText = Text("GotCoinsText", over, "Coins: {0}");
		hud.GotDistanceText = Text("GotDistanceText", over, "Distance: {0} m");
		hud.GotScoreText = Text("GotScoreText", over, "Score: {0}");
		hud.FishRecordStamp = Text("FishRecordStamp", over, "New record!").gameObject;
		hud.CoinsRecordStamp = Text("CoinsRecordStamp", over, "New record!").gameObject;
		hud.DistanceRecordStamp = Text("DistanceRecordStamp", over, "New record!").gameObject;
		hud.ScoreRecordStamp = Text("ScoreRecordStamp", over, "New record!").gameObject;
		// These four buttons have no position, so they fill the game-over panel's grid in order.
		// Slots 0 to 3 give x -6, -2, 2 and 6 on the row at y 3.5.
		Wire(hud, over, "ReturnToBaitShopButton PlayAgainButton FacebookButton LeaderboardsButton");
		var refill = Add<IapRefillTimerMenuScript>("RefillTimerMenu", over, 0, -3);
		hud.RefillTheTimerTextMesh = Text("RefillTheTimerTextMesh", refill.transform, "Out of time? Refill the timer");
		// Item takes the refill menu's first grid slot, at x -6 and y 3.5 relative to the menu.
		refill.Iaps.Add(Scenes.Item("refill_timer", refill.transform, 0));

		Transform pause = hud.PausePanel = Panel("PausePanel", root);
		Wire(hud, pause, "ReturnToGameButton ReturnToBaitShopFromPauseButton OptionsButton AchievementsButtonScript");
		hud.OptionsPanel = Scenes.Options(root).transform;
		hud.AchievementPanel = Scenes.Achievements(root).transform;
		hud.AchievementAlert = Text("AchievementAlert", root, "", 0, 6).transform;
		hud.AchievementAlert.gameObject.SetActive(false);
		// The Facebook panel is built with Obj rather than Panel, so it has no collider and hides
		// nothing from taps.
		hud.FacebookPanel = Obj("FacebookPanel", root, 0, 0, 0, false).transform;
		hud.LoginToGameCenterPrompt = Scenes.LoginPrompt(root).transform;
		hud.ShareSucceededPanel = Panel("ShareSucceededPanel", root, -2);
		Text("ShareText", hud.ShareSucceededPanel, "Shared!");
		// The HUD stores only the game object of this prompt, and its two buttons go into the
		// HUD's own fields.
		Transform prompt = Panel("NotEnoughCoinsMenu", root, -4);
		hud.NotEnoughCoinsMenu = prompt.gameObject;
		hud.NotEnoughCoinsTextMesh = Text("NotEnoughCoinsTextMesh", prompt, "You need\n{0}\nmore coins");
		Wire(hud, prompt, "NotEnoughCoinsMaybeLaterButton NotEnoughCoinsBuyNowButton");
		var store = Scenes.CoinStore(root);
		hud.IapMenu = store.gameObject;
		// The exit button comes from the store built by Scenes.CoinStore.
		hud.ExitIapMenuButton = store.ExitButton;
	}
}
