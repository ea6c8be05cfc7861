/*
 * Registers each scene's builder with the engine and builds the menu scenes: the main menu, the
 * social test, and the bait shop with its interior, buy-boats and personal-best panels. The shared
 * pieces are the options, achievements, coin store, store items and login prompt, and they are
 * public so Round's HUD reuses them. Each overlay is a Build panel: inactive, with a full-view
 * collider, and placed at a z that keeps later overlays in front. Wire fills a script's button and
 * text fields by name and puts buttons with no position on the parent's grid.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static Build;

/// <summary>
/// The game's scenes as the engine would load them: built from the project's scripts with their
/// fields wired and plain numbers for the inspector values. Art is blank.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// Only builders are registered here; a scene is built when Engine.LoadScene runs it.
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("BaitShop", BaitShop);
		Engine.RegisterScene("Beginner", Round.Beginner);
		Engine.RegisterScene("SocialTest", SocialTest);
		// Prefab paths are registered here as well, before Player.Start loads any scene, so the
		// round's Resources.Load calls find them.
		Round.RegisterPrefabs();
	}

	public static Camera Camera(string name, float fSize, Transform parent = null)
	{
		// At z -10 the camera sits ten units in front of the scenes' plane at z 0.
		var cam = Add<Camera>(name, parent, 0, 0, -10);
		cam.orthographicSize = fSize;
		cam.gameObject.AddComponent<AudioSource>();
		return cam;
	}

	static void MainMenu()
	{
		Camera("Main Camera", 5);
		Add<SoundControllerScript>("SoundController");
		var menu = Add<MainMenuScript>("MainMenu");
		menu.PlayButtonScript = Button("PlayButtonScript", menu.transform, 0, 0);
	}

	static void SocialTest()
	{
		Camera("Main Camera", 5);
		Add<SocialTest>("SocialTest");
	}

	static void BaitShop()
	{
		Camera("Main Camera", 5);
		Add<SoundControllerScript>("SoundController");
		var shop = Add<BaitShopScript>("BaitShop");
		Transform root = shop.transform;
		shop.audioSource = shop.gameObject.AddComponent<AudioSource>();
		shop.audioSource.clip = Clip("sounds/BaitShopMusic");
		shop.introLoop = Add<AudioSource>("introLoop", root);
		// Of these nine fields only CoinsText is a TextMesh. The eight buttons take slots 0 to 7
		// of the shop root: two rows of four, at y 3.5 and 2.5.
		Wire(shop, root, "GoFishinButtonScript EnterBaitShopButtonScript AchievementsButtonScript LeaderboardsButtonScript OptionsButtonScript GoToWebsiteButtonScript GoToFenrotecWebsiteButtonScript GetMoreCoinsButton CoinsText");
		shop.openSignOn = Sprite("openSignOn", root);
		shop.openSignOff = Sprite("openSignOff", root);
		// The off signs are hidden by disabling their renderer, not their object.
		shop.openSignOff.enabled = false;

		// the shop's interior: upgrades, boats, bests and the one-off items
		Transform inside = shop.BaitShopInterior = Panel("BaitShopInterior", root);
		shop.openSignOnInside = Sprite("openSignOnInside", inside);
		shop.openSignOffInside = Sprite("openSignOffInside", inside);
		shop.openSignOffInside.enabled = false;
		// These six buttons take interior slots 0 to 5, so the next three buttons land in slots 6,
		// 7 and 8. Slot 8 starts a third row at x -6, y 1.5, because 3.5 - 8 / 4 uses integer
		// division.
		Wire(shop, inside, "ReduceReloadButtonScript UpgradeShootThroughFishButtonScript UpgradeStackArrowsButtonScript BuyBoatsButtonScript PersonalBestButtonScript ExitBaitShopButtonScript");
		// There is one cost per level. Reload has nine levels, from 500 to 15000; shoot-through
		// has five and stacked arrows four.
		shop.ReduceReloadTextMesh = Upgrade(shop.ReduceReloadButtonScript, "ReduceReloadTextMesh", 500, 1000, 2000, 3000, 4500, 6000, 8000, 10000, 15000);
		shop.ShootThroughFishTextMesh = Upgrade(shop.UpgradeShootThroughFishButtonScript, "ShootThroughFishTextMesh", 1000, 2500, 5000, 10000, 20000);
		shop.StackArrowsTextMesh = Upgrade(shop.UpgradeStackArrowsButtonScript, "StackArrowsTextMesh", 2000, 5000, 10000, 20000);
		var fenrotec = Button<BuyFENROTECArrowButton>("BuyFENROTECArrowButton", inside);
		fenrotec.CoinsText = Text("CoinsText", fenrotec.transform);
		fenrotec.PurchasedText = Text("PurchasedText", fenrotec.transform, "Purchased");
		fenrotec.PurchasedText.gameObject.SetActive(false);
		var grenades = Button<BuyGrenadeArrowButton>("BuyGrenadeArrowButton", inside);
		Wire(grenades, grenades.transform, "CoinsText QuantityText");
		var helmets = Button<BuyHelmetButton>("BuyHelmetButton", inside);
		Wire(helmets, helmets.transform, "CoinsText QuantityText");

		Transform boatsPanel = shop.BuyBoatsPanel = Panel("BuyBoatsPanel", inside);
		var buyBoat = Add<BuyBoatButton>("BuyBoatButton", boatsPanel);
		// Next, Previous and Buy take slots 0 to 2 of the boats panel, and the close button wired
		// after the texts takes slot 3.
		buyBoat.NextButton = Button("Next", boatsPanel);
		buyBoat.PreviousButton = Button("Previous", boatsPanel);
		buyBoat.BuyButton = Button("BuyButton", boatsPanel);
		Wire(buyBoat, boatsPanel, "CoinsText textPrice textDesc");
		buyBoat.boats = Round.Boats(boatsPanel);
		// Round.Boats leaves every boat inactive, so the panel turns on the first one, the free
		// jon boat, here.
		buyBoat.boats[0].gameObject.SetActive(true);
		Wire(shop, boatsPanel, "CloseBuyBoatsButtonScript");

		Transform bests = shop.PersonalBestPanel = Panel("PersonalBestPanel", inside);
		shop.GotFishTextMesh = Text("GotFishTextMesh", bests, "Most fish: {0}");
		shop.GotCoinsTextMesh = Text("GotCoinsTextMesh", bests, "Most coins: {0}");
		shop.GotDistanceTextMesh = Text("GotDistanceTextMesh", bests, "Longest distance: {0} m");
		shop.GotScoreTextMesh = Text("GotScoreTextMesh", bests, "Best score: {0}");
		shop.TotalDistanceTextMesh = Text("TotalDistanceTextMesh", bests, "Total distance: {0} m");
		shop.TotalFishTextMesh = Text("TotalFishTextMesh", bests, "Total fish: {0}");
		shop.TotalTimeTextMesh = Text("TotalTimeTextMesh", bests, "Total time: {0}");
		Wire(shop, bests, "ClosePersonalBestButtonScript");

		// overlays over the whole shop
		shop.optionsPanelScript = Options(root);
		// Options and achievements sit at z -3, the not-enough-coins prompt at -4, the store at
		// -5, and the login and exit panels at -6. Each is in front of the interior at -1.
		shop.OptionsPanel = shop.optionsPanelScript.transform;
		shop.AchievementsPanel = Achievements(root).transform;
		shop.IapMenuTransform = CoinStore(root).transform;
		Transform prompt = Panel("NotEnoughCoinsMenu", root, -4);
		var notEnough = shop.NotEnoughCoinsMenuScriptInstance = prompt.gameObject.AddComponent<NotEnoughCoinsMenuScript>();
		Wire(notEnough, prompt, "GetMoreCoinsButton MaybeLaterButton NeedMoreCoinsTextMesh");
		// The prompt holds the same store transform as the shop, so both open one store.
		notEnough.IapMenuTransform = shop.IapMenuTransform;
		var login = LoginPrompt(root);
		shop.LoginToGameCenterPrompt = login.transform;
		shop.LoginToGameCenterPromptOk = login.OkButton;
		shop.ExitGamePanel = Panel("ExitGamePanel", root, -6);
		Text("QuitText", shop.ExitGamePanel, "Quit the game?");
		Wire(shop, shop.ExitGamePanel, "ExitGameYesButtonScript ExitGameNoButtonScript");
		// At z -9 the blocker is nearer the camera than every panel, and its full-view collider
		// would catch every tap. It is built disabled.
		shop.buttonClickBlocker = Obj("buttonClickBlocker", root, 0, 0, -9).AddComponent<BoxCollider>();
		shop.buttonClickBlocker.size = new Vector3(40, 24, 0.1f);
		shop.buttonClickBlocker.enabled = false;
	}

	/// <summary>An upgrade button's costs by level and its outlined label.</summary>
	static OutlinedTextScript Upgrade(MenuButtonScript button, string sName, params int[] costs)
	{
		// The costs go to a WeaponUpgradeScript on the button, and the button's userData points to
		// that script.
		var upgrade = button.gameObject.AddComponent<WeaponUpgradeScript>();
		upgrade.LevelCosts.AddRange(costs);
		button.userData = upgrade;
		var label = Add<OutlinedTextScript>(sName, button.transform);
		// The label keeps two text meshes: its own and one on an Outline child.
		label.TextMeshes.Add(label.gameObject.AddComponent<TextMesh>());
		label.TextMeshes.Add(Text("Outline", label.transform));
		return label;
	}

	public static OptionsScript Options(Transform parent)
	{
		Transform panel = Panel("OptionsPanel", parent, -3);
		var options = panel.gameObject.AddComponent<OptionsScript>();
		Wire(options, panel, "BackButton ResetButton VibrateButton CreditsButton");
		// VibrateButton is the only toggle set in the options.
		options.VibrateButton.bToggle = true;
		options.musicSlider = Slider("musicSlider", panel, -1);
		options.soundEffectsSlider = Slider("soundEffectsSlider", panel, -2.5f);
		options.soundEffectsSliderButton = options.soundEffectsSlider.GetComponent<MenuButtonScript>();
		options.audioSource = panel.gameObject.AddComponent<AudioSource>();
		options.ResetAreYouSurePanel = Panel("ResetAreYouSurePanel", panel);
		Text("ResetText", options.ResetAreYouSurePanel, "Reset the whole game?");
		Wire(options, options.ResetAreYouSurePanel, "ResetYesButton ResetNoButton");
		options.CreditsPanel = Panel("CreditsPanel", panel);
		Text("CreditsText", options.CreditsPanel, "Credits: the game's makers");
		Wire(options, options.CreditsPanel, "CloseCreditsButton");
		return options;
	}

	/// <summary>A slider: its own button over a track from -3 to 3, and a thumb.</summary>
	static SliderScript Slider(string sName, Transform parent, float y)
	{
		var go = Obj(sName, parent, 0, y, -0.1f);
		// The 7-wide collider covers the thumb's track from -3 to 3, plus half a unit on each
		// side.
		go.AddComponent<BoxCollider>().size = new Vector3(7, 0.8f, 0.1f);
		go.AddComponent<MenuButtonScript>();
		Obj("Thumb", go.transform);
		var slider = go.AddComponent<SliderScript>();
		slider.fMinPos = -3;
		slider.fMaxPos = 3;
		return slider;
	}

	public static AchievementMenuScript Achievements(Transform parent)
	{
		Transform panel = Panel("AchievementsPanel", parent, -3);
		var menu = panel.gameObject.AddComponent<AchievementMenuScript>();
		menu.AchievementsPanel = panel;
		menu.scrollList = Obj("scrollList", panel).transform;
		int i = 0;
		// Items follow the order GetFields returns and are made with Add, so they use no grid
		// slot. They form two columns at x -4 and 4, with each pair 0.6 lower: i 0 and 1 at y 2.5,
		// i 2 at x -4, y 1.9. Both coordinates use the same i, because the x argument is computed
		// before i++.
		foreach (FieldInfo f in typeof(AchievementMenuScript).GetFields())
		{
			if (f.FieldType != typeof(AchievementMenuItemScript)) continue;
			var item = Add<AchievementMenuItemScript>(f.Name, menu.scrollList, -4 + 8 * (i % 2), 2.5f - i++ / 2 * 0.6f);
			// Only the AchievementLuckyShot item starts hidden until complete.
			item.hiddenUntilComplete = f.Name == "AchievementLuckyShot";
			Wire(item, item.transform, "DescriptionTextMesh InstructionTextMesh");
			item.AchievementMeter = Meter("AchievementMeter", item.transform);
			f.SetValue(menu, item);
		}
		Wire(menu, panel, "CloseButton ResetButton");
		menu.ResetAreYouSurePanel = Panel("ResetAreYouSurePanel", panel);
		Text("ResetText", menu.ResetAreYouSurePanel, "Reset achievements and stats?");
		Wire(menu, menu.ResetAreYouSurePanel, "ResetYesButton ResetNoButton");
		return menu;
	}

	/// <summary>The coin packs; the store's own list gives their names and prices.</summary>
	public static KarpIapMenuScript CoinStore(Transform parent)
	{
		Transform panel = Panel("IapMenu", parent, -5);
		var store = panel.gameObject.AddComponent<KarpIapMenuScript>();
		// Each pack name maps to its coin amount, from 1000 to 250000. Descriptions and prices
		// come from the store's list when IapMenuScript.OnEnable runs.
		var packs = new Dictionary<string, int> { { "handful_of_coins", 1000 }, { "bucket_of_coins", 2500 }, { "cooler_of_coins", 5000 },
			{ "boat_load_of_coins", 30000 }, { "trailer_of_coins", 75000 }, { "pond_of_coins", 250000 } };
		foreach (var pack in packs)
			store.Iaps.Add(Item(pack.Key, panel, pack.Value));
		// The six packs take grid slots 0 to 5 of the panel, so the exit button lands in slot 6.
		Wire(store, panel, "ExitButton");
		return store;
	}

	public static IapItemScript Item(string sName, Transform parent, int iCoins)
	{
		var item = Button<IapItemScript>(sName, parent);
		// The product id is this prefix plus the name. It must equal a store product's id for
		// IapMenuScript to fill the labels and buy the right product.
		item.ProductID = "selrelia.kamikazekarp." + sName;
		item.iCoins = iCoins;
		Wire(item, item.transform, "DescriptionText PriceText");
		return item;
	}

	public static LoginToGameCenterPromptScript LoginPrompt(Transform parent)
	{
		Transform panel = Panel("LoginToGameCenterPrompt", parent, -6);
		var login = panel.gameObject.AddComponent<LoginToGameCenterPromptScript>();
		// text is a TextMesh field, so it becomes a text, and OkButton becomes a button in the
		// panel's first grid slot.
		Wire(login, panel, "text OkButton");
		return login;
	}
}
