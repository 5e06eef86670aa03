// Unity's part of the start: the game's scenes and the prefabs it loads from Resources, built in code from
// the project's own components the way the scene and prefab files would wire them. Art that is missing is a
// blank placeholder (empty material, texture, sound, mesh); a UI field the code only writes gets a blank
// widget. Buttons are NGUI buttons: a GameObject with a UIButtonMessage naming the script's method.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	// 30 cars: the shady dealer's specials are 25-28 (ShadyDealerStart), the social-media special is 29
	// (MainMenuGUI's co-op button); PlayerManager picks them out by these names.
	public static readonly string[] cars = {
		"Car1Buggy", "Car2Hatchback", "Car3Pickup", "Car4Muscle", "Car5Jeep", "Car6Van", "Car7Sedan", "Car9Monster",
		"Car10Rally", "Car11Truck", "Car14Roadster", "Car15Hotrod", "Car16Police", "Car19Taxi", "Car20Bus",
		"Car21Limo", "Car22Formula", "Car23Tractor", "Car24Ambulance", "Car25Firetruck", "Car26Camper",
		"Car27Dragster", "Car28Hover", "Car29Rocket", "Car30Ghost", "Car17FlamethrowerSpecialUnlock",
		"Car13BigRigBobSpecialUnlock", "Car8ElectroSpecialUnlock", "Car18VladimirSpecialUnlock",
		"Car12VikingSteamSpecialUnlock" };
	public static readonly string[] tanks = { "Tank1Scout", "Tank2Panzer", "Tank3Titan" };
	static readonly Color[] colors = { Color.red, Color.blue, Color.green, Color.yellow, Color.white, Color.black, Color.cyan, Color.magenta };
	static readonly string[] sounds = { "Bet_Lost", "Bet_Revived", "EventCountDown", "EventRace1Loop", "EventRace2Loop", "EventRace3Loop",
		"Event_RaceCheckpoint", "Event_Tag", "Event_Tag2", "Singleplayer_Failed", "explosion", "mpSingleplayerWon", "shopping",
		rd.iI(), rd.ig(), rd.pX(), rd.pw(), rd.px(), rd.qa() };
	static readonly string[] effects = { "BossMissile", "Explosion", "MissileLauncher", "TheBombExplosion" };

	public static void Register()
	{
		// The menu is scene 1 (its code plays scene 1 + level + 2 and comes back to 1); scene 0 is where the
		// player starts: it spawns the persistents and goes on to the menu.
		Host.RegisterScene(0, "Start", () => { Persistents(); Application.LoadLevel(1); });
		Host.RegisterScene(1, "MainMenu", MainMenuScene);
		Host.RegisterScene(2, "Garage", GarageScene);
		for (int i = 3; i <= 8; i++)
		{
			int scene = i;
			Host.RegisterScene(scene, "Level" + (scene - 2), () => LevelScene(scene));
		}
		RegisterPrefabs();
	}

	// ---- small builders ----

	static GameObject Obj(Transform parent, string name, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		go.SetActive(active);
		return go;
	}

	static T Add<T>(Transform parent, string name, bool active = true) where T : Component
	{
		return Obj(parent, name, active).AddComponent<T>();
	}

	static UIPanel Panel(Transform parent, string name, bool active = true)
	{
		return Add<UIPanel>(parent, name, active);
	}

	static UILabel Label(Transform parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		label.font = label.gameObject.AddComponent<UIFont>();
		return label;
	}

	// A button sending message to target's scripts when clicked, with its caption as a child label.
	static GameObject Button(Transform parent, Component target, string message)
	{
		GameObject go = Obj(parent, message);
		UIButtonMessage button = go.AddComponent<UIButtonMessage>();
		button.target = target.gameObject;
		button.functionName = message;
		Label(go.transform, "Label");
		return go;
	}

	static UILabel Caption(GameObject button)
	{
		return button.transform.Find("Label").GetComponent<UILabel>();
	}

	static void Buttons(Transform parent, Component target, params string[] messages)
	{
		foreach (string message in messages)
			Button(parent, target, message);
	}

	static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 44100, 1, 44100, false, false);
	}

	// Fills the serialized fields of a UI script that the scene above left unset with blank placeholders:
	// a child per field holding the field's component; arrays get the sizes given as "field=size".
	static void Fill(MonoBehaviour script, Transform parent, params string[] sizes)
	{
		Transform under = Obj(parent != null ? parent : script.transform, "Widgets").transform;
		for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)))
					continue;
				object value = f.GetValue(script);
				if (!f.FieldType.IsArray)
				{
					if (value == null || (value is UnityEngine.Object o && !o))
						f.SetValue(script, Blank(f.FieldType, under, f.Name));
					continue;
				}
				string size = Array.Find(sizes, s => s.StartsWith(f.Name + "="));
				int n = size == null ? 0 : int.Parse(size.Substring(f.Name.Length + 1));
				if (value is Array old && old.Length >= n)
					continue;
				Type e = f.FieldType.GetElementType();
				Array array = Array.CreateInstance(e, n);
				for (int i = 0; i < n; i++)
					if (!e.IsValueType)
						array.SetValue(Blank(e, under, f.Name + i), i);
				f.SetValue(script, array);
			}
	}

	static object Blank(Type type, Transform under, string name)
	{
		if (type == typeof(GameObject))
			return Obj(under, name);
		if (type == typeof(Transform))
			return Obj(under, name).transform;
		if (type == typeof(UILabel))
			return Label(under, name);
		if (type == typeof(UIImageButton))
		{
			UIImageButton button = Add<UIImageButton>(under, name);
			button.background = button.gameObject.AddComponent<UISprite>();
			return button;
		}
		if (typeof(Component).IsAssignableFrom(type))
			return type.IsAbstract ? null : Obj(under, name).AddComponent(type);
		if (type == typeof(AudioClip))
			return Clip(name);
		UnityEngine.Object asset;
		if (type == typeof(Texture) || type == typeof(Texture2D))
			asset = new Texture2D(1, 1);
		else if (type == typeof(Material))
			asset = new Material((Shader)null);
		else if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !type.IsAbstract)
			asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
		else
			return null;
		asset.name = name;
		return asset;
	}

	// Every scene starts with the persistents spawner, so any scene can be the first one played.
	static void Persistents()
	{
		Add<SpawnPersistents>(null, "SpawnPersistents");
	}

	static Camera MainCamera()
	{
		GameObject go = Obj(null, "Main Camera");
		go.tag = "MainCamera";
		go.AddComponent<AudioListener>();
		return go.AddComponent<Camera>();
	}

	// A fade panel, shown to leave the scene: when it has faded in, it sends the message to the target.
	static UIPanel Fade(Transform parent, Component target, string message)
	{
		UIPanel panel = Panel(parent, "Fade" + message, false);
		TweenAlpha tween = panel.gameObject.AddComponent<TweenAlpha>();
		tween.from = 0f;
		tween.duration = 0.5f;
		tween.onFinished = t => target.SendMessage(message);
		return panel;
	}

	// A row template the code instantiates (an achievement, a leaderboard line, a free-credit offer): kept
	// under an inactive holder so only its copies show.
	static GameObject Template(Transform holder, string name, params string[] labels)
	{
		GameObject row = Obj(holder, name);
		foreach (string label in labels)
			Label(row.transform, label);
		return row;
	}

	// ---- the main menu (scene 1) ----

	static void MainMenuScene()
	{
		Persistents();
		Camera cam = MainCamera();
		MainMenuCam sway = cam.gameObject.AddComponent<MainMenuCam>();
		sway.ssao = cam.gameObject.AddComponent<SSAOPro>();
		sway.motionblur = cam.gameObject.AddComponent<MotionBlur>();
		sway.ssao.enabled = sway.motionblur.enabled = false;

		MainMenu menu = Add<MainMenu>(null, "MainMenu");
		menu.bag = Obj(null, "VehicleHolder").transform;
		menu.bak = Obj(null, "NewCarTween");
		Transform levels = Obj(null, "Levels").transform;
		menu.bai = new GameObject[GameInfo.A];
		for (int i = 0; i < GameInfo.A; i++)
			menu.bai[i] = Obj(levels, "Level" + i);

		MainMenuGUI gui = Add<MainMenuGUI>(null, "UI Root");
		Transform ui = gui.transform;
		Transform templates = Obj(ui, "Templates", false).transform;
		float offscreen = GUIUtils.GetGUIWidth() * 1.1f;

		// The main page.
		gui.mainMenuHolder = Panel(ui, "MainMenuHolder");
		Transform main = gui.mainMenuHolder.transform;
		Buttons(main, menu, "OnPress_Play", "OnPress_Shop", "OnPress_OpenOptions", "OnPress_OpenLeaderboards",
			"OnPress_OpenAchievements", "OnPress_OpenCredits", "OnPress_OpenMoreGames", "OnPress_MINEVELSite", "OnPress_AddToSite");
		gui.tutorialPulseBtn = Button(main, menu, "OnPress_Garage");
		gui.tutorialPulseBtn.AddComponent<TweenScale>().enabled = false;
		gui.exitGameHolder = Obj(main, "ExitGameHolder");
		Button(gui.exitGameHolder.transform, menu, "OnPress_QuitGame");
		gui.free_credits_open = Button(main, menu, "OnPress_OpenFreeCredits");
		gui.free_credits_open.SetActive(false);
		gui.join_friend_open = Button(main, menu, "OnPress_OpenFriendJoin");
		gui.coopBtn = Button(main, menu, "OnPress_NewsVan");
		gui.newCarText = Label(Obj(main, "NewCarBadge").transform, "NewCarText");
		foreach (string name in new[] { "statsGUI1", "statsGUI2" })
		{
			UILabel ticker = Label(main, name);
			TweenAlpha fade = ticker.gameObject.AddComponent<TweenAlpha>();
			fade.to = 0f;
			fade.enabled = false;
			if (name == "statsGUI1") gui.statsGUI1 = ticker; else gui.statsGUI2 = ticker;
		}

		// Level select, beside the main page until Play slides it in.
		gui.settingsHolder = Panel(ui, "LevelSelectHolder");
		Transform select = gui.settingsHolder.transform;
		select.localPosition = new Vector3(offscreen, 0, 0);
		Buttons(select, menu, "OnPress_PrevLevel", "OnPress_NextLevel");
		gui.levelSelectPulseBtn = Button(select, menu, "OnPress_PlayLevel");
		gui.levelSelectPulseBtn.AddComponent<TweenScale>().enabled = false;
		gui.backBtn = Button(select, menu, "OnPress_BackToMain");
		gui.levelControlObjs = new Transform[GameInfo.A];
		for (int i = 0; i < GameInfo.A; i++)
			gui.levelControlObjs[i] = Label(select, "LevelPanel" + i, "Level " + (i + 1)).transform;
		LevelSelectGUI levelSelect = Add<LevelSelectGUI>(select, "LevelSelectGUI");
		levelSelect.progressLabel = Label(levelSelect.transform, "Progress");
		levelSelect.lockedObject = Label(levelSelect.transform, "Locked", "Locked").gameObject;
		levelSelect.enabled = false;

		// The fades before a scene change: when one has faded in, the menu loads the level or the garage.
		gui.levelPlayerHolder = Fade(ui, menu, "PlayLevel");
		gui.levelGarageHolder = Fade(ui, menu, "GoGarage");
		gui.levelPlayerText = Label(gui.levelPlayerHolder.transform, "Text");
		gui.levelGarageText = Label(gui.levelGarageHolder.transform, "Text");

		// The welcome screen of the first start.
		gui.welcome = Panel(ui, "Welcome", false);
		gui.playerNameInput = Add<UIInput>(gui.welcome.transform, "NameInput");
		gui.welcomeSelectBtn = Button(gui.welcome.transform, menu, "OnPress_WelcomeContinue");

		// The minor popup (notices, the review question): its yes and no labels are the buttons.
		gui.exitPopupHolder = Panel(ui, "ExitPopup", false);
		Transform exit = gui.exitPopupHolder.transform;
		gui.bbu = Label(exit, "Title");
		gui.bbv = Label(exit, "Text");
		gui.bbw = Button(exit, menu, "OnPress_PopupYes").AddComponent<UILabel>();
		gui.bbx = Button(exit, menu, "OnPress_PopupNo").AddComponent<UILabel>();

		// Leaderboards: three lists, one shown at a time.
		gui.leaderBoardsHolder = Panel(ui, "Leaderboards", false);
		Transform boards = gui.leaderBoardsHolder.transform;
		Buttons(boards, menu, "OnPress_CloseLeaderboards", "OnPress_SetWorldLeaderboard", "OnPress_SetFriendsLeaderboard", "OnPress_SetLocalLeaderboard");
		gui.leaderFunctionButton = Label(boards, "Function");
		gui.leaderBoardsGrid = Obj(boards, "WorldGrid").transform;
		gui.weeklyleaderBoardsGrid = Obj(boards, "FriendsGrid").transform;
		gui.monthlyleaderBoardsGrid = Obj(boards, "LocalGrid").transform;
		gui.leaderboardItem = Template(templates, "LeaderboardItem", "Name", "Score");
		LeaderboardsGUIItem item = gui.leaderboardItem.AddComponent<LeaderboardsGUIItem>();
		item.nameLabel = gui.leaderboardItem.transform.Find("Name").GetComponent<UILabel>();
		item.scoreLabel = gui.leaderboardItem.transform.Find("Score").GetComponent<UILabel>();

		// Achievements: a row per achievement, with a locked and an unlocked marker.
		gui.achievementsHolder = Panel(ui, "Achievements", false);
		Transform achievements = gui.achievementsHolder.transform;
		Button(achievements, menu, "OnPress_CloseAchievements");
		gui.achievementDescription = Label(achievements, "Description");
		gui.achievementsGrid = Obj(achievements, "Grid").transform;
		gui.achievementItem = Template(templates, "AchievementItem", rd.he(), rd.Ju());
		Obj(gui.achievementItem.transform, rd.JV());
		Obj(gui.achievementItem.transform, rd.Jv(), false);

		gui.creditsHolder = Panel(ui, "Credits", false);
		gui.free_credits_close = Button(gui.creditsHolder.transform, menu, "OnPress_CloseCredits");

		// Joining a friend by name.
		gui.join_friend = Panel(ui, "JoinFriend", false);
		Transform join = gui.join_friend.transform;
		// The name field submits the search (NGUI's input sends its message on submit); the join button
		// comes back after a search that found nothing.
		gui.friendNameInput = Button(join, menu, "OnPress_FriendJoin").AddComponent<UIInput>();
		gui.join_friend_location = Label(join, "Location");
		gui.join_friend_button = Button(join, menu, "OnPress_FriendJoin");
		gui.join_friend_button.name = "JoinButton";
		gui.join_friend_back = Button(join, menu, "OnPress_CloseFriendJoin");

		// The free credits offers.
		FreeCredits(ui, menu, "OnPress_CloseFreeCredits");

		// The store badges of web builds.
		MobileBadges badges = Add<MobileBadges>(ui, "MobileBadges");
		foreach (string store in new[] { "Amazon", "Google", "iPhone" })
			Button(Obj(badges.transform, "Badge" + store).transform, badges, "OnPress_" + store);

		Fill(gui, main, "levelControlObjs=" + GameInfo.A);
	}

	static void FreeCredits(Transform ui, Component closeTarget, string closeMessage)
	{
		FreeCreditsGUI credits = Add<FreeCreditsGUI>(ui, "FreeCredits");
		credits.panel = Obj(credits.transform, "Panel", false);
		credits.closeButtonKeys = Button(credits.panel.transform, closeTarget, closeMessage).AddComponent<UIButtonKeys>();
		credits.itemContainer = Obj(credits.panel.transform, "Items").transform;
		credits.itemPrefab = Template(Obj(credits.transform, "Templates", false).transform, "Offer", "Title", "Reward", "Content");
		Add<UISprite>(credits.itemPrefab.transform, "Icon");
		Add<UIButtonMessage>(credits.itemPrefab.transform, "Button").gameObject.AddComponent<UIButtonKeys>();
	}

	// ---- the garage (scene 2) ----

	static void GarageScene()
	{
		Persistents();
		MainCamera();
		Garage garage = Add<Garage>(null, "Garage");
		garage.ark = Obj(null, "CarHolder").transform;
		GarageGUI gui = Add<GarageGUI>(null, "UI Root");
		foreach (MethodInfo method in typeof(Garage).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
			if (method.Name.StartsWith("OnPress_"))
				Button(gui.transform, garage, method.Name);
		// The buttons the tutorial pulses and the key navigation links.
		gui.asn = gui.transform.Find("OnPress_Unlock").gameObject;
		gui.aso = gui.transform.Find("OnPress_SelectCar").gameObject;
		gui.asx = gui.transform.Find("OnPress_MaxCar").gameObject;
		foreach (GameObject button in new[] { gui.asn, gui.aso, gui.asx })
		{
			button.AddComponent<TweenScale>().enabled = false;
			button.AddComponent<UIButtonKeys>();
		}
		FreeCredits(gui.transform, gui, "OnPress_CloseFreeCredits");
		Fill(garage, null);
		Fill(gui, null, "asm=4");
	}

	// ---- a game level (scenes 3 to 8) ----

	static void LevelScene(int scene)
	{
		Persistents();
		Camera cam = MainCamera();
		FollowCamera follow = cam.gameObject.AddComponent<FollowCamera>();
		Add<Camera>(cam.transform, "TankCamera").enabled = false;
		follow.soften = cam.gameObject.AddComponent<SSAOPro>();
		follow.lowqualsoften = cam.gameObject.AddComponent<SSAOPro>();
		follow.cameraAttachment = Obj(cam.transform, "Attachment");

		GameObject ground = Obj(null, "Ground");
		ground.transform.localScale = new Vector3(1000f, 1f, 1000f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider>();

		// The game's god object: GameManager and EventManager share it, with a view each for their RPCs.
		GameObject god = Obj(null, "GameManager");
		god.AddComponent<PhotonView>().viewID = 1;
		god.AddComponent<PhotonView>().viewID = 2;
		god.AddComponent<GameManager>();
		EventManager events = god.AddComponent<EventManager>();
		events.enabled = false;
		events.eventCheckpoint = Add<ParentObjectTo>(null, "EventIndicator").gameObject;
		events.eventOffScreenIndicator = Add<ParentObjectTo>(null, "OffScreenIndicator").gameObject;
		events.tagObjectsRoot = Obj(null, "TagObjects");
		for (int i = 0; i < 4; i++)
			Obj(events.tagObjectsRoot.transform, "TagObject" + i).AddComponent<BoxCollider>();
		// One race track: a loop of checkpoints, linked both ways.
		RaceCheckpoint[] track = new RaceCheckpoint[6];
		for (int i = 0; i < track.Length; i++)
		{
			track[i] = Add<RaceCheckpoint>(null, "Checkpoint" + i);
			track[i].transform.position = new Vector3(Mathf.Sin(i * 1.05f) * 100f, 1f, Mathf.Cos(i * 1.05f) * 100f);
			track[i].gameObject.AddComponent<BoxCollider>().isTrigger = true;
			track[i].gameObject.AddComponent<MeshRenderer>().sharedMaterial = (Material)Blank(typeof(Material), null, "Checkpoint");
		}
		for (int i = 0; i < track.Length; i++)
		{
			track[i].nextCheckpoint = track[(i + 1) % track.Length];
			track[i].reverseCheckpoint = track[(i + track.Length - 1) % track.Length];
		}
		track[track.Length - 1].isLast = true;
		events.eventCheckpoints = new GameObject[] { track[0].gameObject };
		Add<TutorialGUI>(null, "TutorialGUI");
		for (int i = 0; i < 8; i++)
			Add<SpawnPoint>(null, "SpawnPoint" + i).transform.position = new Vector3(i * 10f, 1f, 0f);
		for (int i = 1; i <= 5; i++)
			Obj(null, "tetp_" + i).transform.position = new Vector3(i * 40f, 1f, 40f);

		// The UI, away from the level so its button colliders touch nothing that drives.
		GameGUI gui = Add<GameGUI>(null, "UI Root");
		gui.transform.position = new Vector3(0f, -10000f, 0f);
		GameManager manager = god.GetComponent<GameManager>();
		gui.aoj = Panel(gui.transform, "Hud");
		Button(gui.aoj.transform, manager, "OnPress_OpenMenu");
		gui.aok = Panel(gui.transform, "Menu", false);
		Buttons(gui.aok.transform, manager, "OnPress_CloseMenu", "OnPress_QuitGame", "OnPress_OpenGarage", "OnPress_OpenNextLevel",
			"OnPress_Shop", "OnPress_OpenOptions");
		gui.aol = Panel(gui.transform, "MenuBackground", false);
		gui.aon = Fade(gui.transform, manager, "QuitTheGame");
		gui.aoo = Fade(gui.transform, manager, "GoGarage");
		MobileGUI mobile = Add<MobileGUI>(gui.transform, "MobileGUI");
		mobile.gameObject.AddComponent<MobileInput>();
		Fill(mobile, null);
		foreach (GameObject button in new[] { mobile.hornButton, mobile.hideHUDButton, mobile.changeCamButton, mobile.resetCamButton, mobile.lookBackButton, mobile.extraButton })
			button.AddComponent<BoxCollider>();
		EventGUI eventGUI = Add<EventGUI>(gui.transform, "EventGUI");
		eventGUI.ajy = Obj(eventGUI.transform, "Announcement");
		Add<UISprite>(eventGUI.ajy.transform, "Sprite");
		gui.aox = Obj(gui.transform, "ShopButtonHolder").transform;
		Add<UISprite>(gui.aox, rd.ic());
		gui.anz = Label(gui.transform, "Multiplier");
		gui.anz.gameObject.AddComponent<TweenScale>();
		FreeCredits(gui.transform, gui, "OnPress_CloseFreeCredits");
		Fill(gui, null, "anu=4");
		Fill(eventGUI, null, "akc=8");
	}

	// ---- prefabs loaded from Resources ----

	static void RegisterPrefabs()
	{
		Host.RegisterResource(rd.pk(), PersistentsPrefab());
		for (int i = 0; i < cars.Length; i++)
			Host.RegisterResource("Cars/" + cars[i], Vehicle(cars[i], false));
		for (int i = 0; i < tanks.Length; i++)
			Host.RegisterResource("Tanks/" + tanks[i], Vehicle(tanks[i], true));

		GameObject crate = Obj(null, "PickupCrate", false);
		crate.AddComponent<BoxCollider>().isTrigger = true;
		crate.AddComponent<PickupCrate>();
		Host.RegisterResource("Prefabs/PickupCrate", crate);
		Host.RegisterResource("Events/KotC_Effect", Obj(null, "KotC_Effect", false));
		foreach (string effect in effects)
			Host.RegisterResource("Effects/" + effect, Obj(null, effect, false));
		foreach (string sound in sounds)
			Host.RegisterResource("Sounds/" + sound, Clip(sound));
	}

	// What lives across scenes: the profile, the level progress, achievements, sound, the store, the shop,
	// analytics, leaderboards, the options and the popup of GUIUtils.
	static GameObject PersistentsPrefab()
	{
		GameObject root = Obj(null, "Persistents", false);
		PlayerManager profile = root.AddComponent<PlayerManager>();
		profile.carResources = cars;
		profile.tankResources = tanks;
		profile.colors = colors;
		profile.colorTextures = new Texture[colors.Length];
		for (int i = 0; i < colors.Length; i++)
			profile.colorTextures[i] = (Texture)Blank(typeof(Texture), null, "Camo" + i);
		root.AddComponent<M2HIAP>();
		foreach (Type part in new[] { typeof(LevelManager), typeof(Achievements), typeof(AudioManager), typeof(EffectsManager),
			typeof(M2HSPIL), typeof(MINEVELLeaderBoards), typeof(SocialManager), typeof(GoogleAnalyticsV3) })
			root.AddComponent(part);
		root.AddComponent<MINEVELAnalyticsLayer>().googleAnalytics = root.GetComponent<GoogleAnalyticsV3>();

		AudioSource music = Add<MusicObject>(root.transform, "Music").gameObject.AddComponent<AudioSource>();
		music.clip = Clip("Music");
		music.loop = true;

		GUIUtils popup = Add<GUIUtils>(root.transform, "Popup");
		popup.popUpTab = Obj(popup.transform, "Tab", false);
		Transform tab = popup.popUpTab.transform;
		popup.popUpTitle = Label(tab, "Title");
		popup.popUpMessage = Label(tab, "Message");
		popup.popUpButtonOK = Button(tab, popup, "PopupOKPressed");
		popup.popUpButtonText = Caption(popup.popUpButtonOK);
		popup.popUpButtonTextYes = Caption(Button(tab, popup, "PopupYesPressed"));
		popup.popUpButtonTextNo = Caption(Button(tab, popup, "PopupNoPressed"));
		popup.steamGreenlightObject = Button(tab, popup, "SteamClicked");

		GameObject shopObject = Obj(root.transform, "Shop");
		Shop shop = shopObject.AddComponent<Shop>();
		ShopGUI shopGUI = shopObject.AddComponent<ShopGUI>();
		shopGUI.shopWindow = Panel(shopObject.transform, "ShopWindow");
		Transform window = shopGUI.shopWindow.transform;
		Buttons(window, shop, "OnPress_CloseShop", "OnPress_Boosters", "OnPress_Cash", "OnPress_Bundles", "OnPress_EarnFreeCredits");
		shopGUI.cashLabel = Label(window, "Cash");
		shopGUI.cashPanel = Panel(window, "CashPanel");
		shopGUI.boosterPanel = Panel(window, "BoosterPanel");
		shopGUI.bundlesPanel = Panel(window, "BundlesPanel");
		for (int i = 1; i <= 7; i++)
			Button(shopGUI.cashPanel.transform, shop, "OnPress_CashTier" + i);
		shopGUI.purchaseButton = shopGUI.cashPanel.transform.Find("OnPress_CashTier1").gameObject;
		shopGUI.secondaryPurchaseButton = shopGUI.cashPanel.transform.Find("OnPress_CashTier2").gameObject;
		Buttons(shopGUI.boosterPanel.transform, shop, "OnPress_CashBoostDay", "OnPress_CashBoostWeek", "OnPress_XPBoostDay", "OnPress_XPBoostWeek");
		Buttons(shopGUI.bundlesPanel.transform, shop, "OnPress_DayBundle", "OnPress_WeekBundle");
		shopGUI.removeAdsOffer = Obj(shopGUI.bundlesPanel.transform, "RemoveAdsOffer");
		Fill(shop, shopGUI.cashPanel.transform, "creditAmounts=7", "creditLabels=7", "cashPrices=7", "cashPriceLabels=7");

		OptionsGUI options = Add<OptionsGUI>(root.transform, "Options");
		options.optionsPanel = Obj(options.transform, "Panel", false);
		Transform panel = options.optionsPanel.transform;
		options.sfxCheckbox = Button(panel, options, "OnPress_ToggleSFX").AddComponent<UICheckbox>();
		options.musicCheckbox = Button(panel, options, "OnPress_ToggleMusic").AddComponent<UICheckbox>();
		Button(panel, options, "OnPress_CloseOptions");
		return root;
	}

	// A car or a tank: a rigidbody body with the vehicle scripts and four wheels. Its driving parts are set
	// up by the vehicle classes themselves.
	static GameObject Vehicle(string name, bool tank)
	{
		GameObject body = Obj(null, name, false);
		body.tag = "Player";
		body.AddComponent<Rigidbody>();
		body.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 4f);
		body.AddComponent<PhotonView>();
		foreach (Type part in new[] { typeof(VehiclePhysics), typeof(PlayerController), typeof(VehicleSound),
			typeof(VehicleStatsModifier), typeof(VehicleGraphics), typeof(VehicleStunting), typeof(VehicleColor), typeof(NetworkRigidbody) })
			body.AddComponent(part);
		if (tank)
			body.AddComponent<TankStatsModifier>();
		GameObject mesh = Obj(body.transform, "Body");
		mesh.AddComponent<MeshRenderer>().sharedMaterial = (Material)Blank(typeof(Material), null, name);
		VehicleColor paint = body.GetComponent<VehicleColor>();
		paint.paintRenderers = new Renderer[] { mesh.GetComponent<Renderer>() };
		paint.secondRenderers = new Renderer[0];
		for (int i = 0; i < 4; i++)
			Add<Wheel>(body.transform, "Wheel" + i).transform.localPosition = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, -0.3f, i < 2 ? 1.4f : -1.4f);
		VehicleSound sound = body.GetComponent<VehicleSound>();
		sound.slipSounds = new AudioClip[] { Clip("slip") };
		foreach (string clip in new[] { "engineIdle", "engineIdlePitched", "airBrakeSound", "hornSound" })
			typeof(VehicleSound).GetField(clip).SetValue(sound, Clip(clip));
		return body;
	}
}
