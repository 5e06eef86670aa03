// The main menu scene (scene 1), built in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// ---- the main menu (scene 1) ----

	static void MainMenuScene()
	{
		Persistents();
		Camera cam = MainCamera();
		MainMenuCam sway = cam.gameObject.AddComponent<MainMenuCam>();
		sway.ssao = cam.gameObject.AddComponent<SSAOPro>();
		sway.motionblur = cam.gameObject.AddComponent<MotionBlur>();
		cam.GetComponent<MotionBlur>().shader = Shader.Find("Hidden/MotionBlur");
		sway.ssao.enabled = sway.motionblur.enabled = false;

		MainMenu menu = Add<MainMenu>(null, "MainMenu");
		menu.bag = Obj(null, "VehicleHolder").transform;
		menu.bak = Obj(null, "NewCarTween");
		Transform levels = Obj(null, "Levels").transform;
		menu.bai = new GameObject[GameInfo.numLevels];
		for (int i = 0; i < GameInfo.numLevels; i++)
			menu.bai[i] = Obj(levels, "Level" + i);

		MainMenuGUI gui = Add<MainMenuGUI>(null, "UI Root");
		Transform ui = gui.transform;
		Transform templates = Obj(ui, "Templates", false).transform;
		float offscreen = GUIUtils.GetGUIWidth() * 1.1f;

		// The main page.
		gui.mainMenuHolder = Panel(ui, "MainMenuHolder");
		Transform main = gui.mainMenuHolder.transform;
		Transform buttons = Obj(main, "Buttons").transform;
		Buttons(buttons, menu, "OnPress_Play", "OnPress_Shop", "OnPress_OpenOptions", "OnPress_OpenLeaderboards",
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
		Transform arrows = Obj(select, "Arrows").transform;
		Buttons(arrows, menu, "OnPress_PrevLevel", "OnPress_NextLevel");
		gui.levelSelectPulseBtn = Button(select, menu, "OnPress_PlayLevel");
		gui.levelSelectPulseBtn.AddComponent<TweenScale>().enabled = false;
		gui.backBtn = Button(select, menu, "OnPress_BackToMain");
		// The tutorial leads through the pulsing garage and play buttons: the menu's other buttons are hidden meanwhile.
		gui.objectsToHideOnTutorial = new[] { buttons.gameObject, gui.exitGameHolder, gui.free_credits_open, gui.join_friend_open,
			arrows.gameObject, gui.backBtn };
		gui.levelControlObjs = new Transform[GameInfo.numLevels];
		for (int i = 0; i < GameInfo.numLevels; i++)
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

		Fill(gui, main, "levelControlObjs=" + GameInfo.numLevels);
	}

	// The free credits offers; with no close target the close button closes the panel itself.
	static void FreeCredits(Transform ui, Component closeTarget, string closeMessage)
	{
		FreeCreditsGUI credits = Add<FreeCreditsGUI>(ui, "FreeCredits");
		closeTarget = closeTarget ?? credits;
		credits.panel = Obj(credits.transform, "Panel", false);
		credits.closeButtonKeys = Button(credits.panel.transform, closeTarget, closeMessage).AddComponent<UIButtonKeys>();
		credits.itemContainer = Obj(credits.panel.transform, "Items").transform;
		credits.itemPrefab = Template(Obj(credits.transform, "Templates", false).transform, "Offer", "Title", "Reward", "Content");
		Add<UISprite>(credits.itemPrefab.transform, "Icon");
		Add<UIButtonMessage>(credits.itemPrefab.transform, "Button").gameObject.AddComponent<UIButtonKeys>();
	}
}
