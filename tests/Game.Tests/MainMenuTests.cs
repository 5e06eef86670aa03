using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using W = PhotonServer.Wire;
using static Play;

// The main menu's jobs: the example's scenes on the engine stand-in, driven by the typed commands.
public class MainMenuTests
{
	/// <summary>
	/// Whole days since the fixed start, the same count the tests write under PlayerDay. The
	/// seconds are truncated to int before the integer division by 86400.
	/// </summary>
	static readonly int today = (int)(DateTime.UtcNow - new DateTime(2013, 1, 1)).TotalSeconds / 86400;

	static string TempPrefs()
	{
		// A fresh file per call, so starts that share one file see each other's saves and no two
		// tests share a file.
		return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
	}

	[Fact]
	public void FirstStartAsksANameAndStartsTheTutorialThenTheNextStartShowsTheMenu()
	{
		Start();
		string deviceName = PlayerManager.A.playerName;
		// A one-letter name is not taken: the name stays the device default.
		Run("type A", "press OnPress_WelcomeContinue");
		Assert.Equal(deviceName, PlayerManager.A.playerName);

		string prefs = TempPrefs();
		Start(prefs);
		// A new profile starts with 15000 cash and a car index between 0 and 2.
		Assert.Equal(15000, PlayerManager.A.GetCash());
		Assert.InRange(PlayerManager.A.selectedCar, 0, 2);
		// The welcome prompt is prefilled with the device name.
		Assert.EndsWith("buttons: OnPress_WelcomeContinue\ninput: " + deviceName, Run("show"));
		// Quitting saves to the prefs file, so the next start on the same file skips the welcome.
		Run("type Ann", "press OnPress_WelcomeContinue", "quit");
		Assert.Equal("Ann", PlayerManager.A.playerName);
		Assert.Equal(TutorialState.MainMenu, Tutorial.tutorial_state);

		Start(prefs);
		Run("wait 5");
		MainMenuGUI gui = MainMenuGUI.instance;
		string screen = Run("show");
		Assert.Contains("OnPress_Play", screen);
		foreach (UILabel shown in new[] { gui.IAPLabel, gui.playerLevel, gui.gameProgressLabel, gui.statsGUI2 })
			Assert.Contains("\n" + shown.text + "\n", screen);
		// A new profile is level 1.
		Assert.Equal(rd.JU() + rd.iJ() + "1", gui.playerLevel.text);
		File.Delete(prefs);
	}

	[Fact]
	public void DuringTheTutorialOnlyItsButtonsShowFromTheWelcomeThroughTheGarageToTheFirstGame()
	{
		Start();
		Run("press OnPress_WelcomeContinue");
		// The added newline lets the buttons line match even when it is the last line.
		Assert.Contains("\nbuttons: OnPress_Garage\n", Run("show") + "\n");
		// During the tutorial only its own buttons exist, so Play reports "no button".
		Assert.Equal("no button OnPress_Play", Run("press OnPress_Play"));
		Run("press OnPress_Garage", "wait 2");
		Assert.Equal("no button OnPress_BackToMain", Run("press OnPress_BackToMain"));
		Run("press OnPress_Unlock", "press OnPress_SelectCar", "press SelectCar", "wait 2");
		Assert.Contains("\nbuttons: OnPress_PlayLevel\n", Run("show") + "\n");
		Run("press OnPress_PlayLevel", "wait 1");
		Assert.Equal(TutorialState.Game, Tutorial.tutorial_state);
	}

	[Fact]
	public void ALaterDayPaysWelcomeBackAndAClockTurnedBackZeroesCashExceptOnSteam()
	{
		// Three days after the stored day pays the welcome-back bonus: 15000 + 500 = 15500.
		Start(null, () => PlayerPrefs.SetInt("PlayerDay", today - 3));
		Assert.Equal(15500, PlayerManager.A.GetCash());
		Assert.Contains("\nWelcome Back!\n", Run("show"));

		// A stored day ahead of today means the clock went back, and cash drops to 0.
		Start(null, () => PlayerPrefs.SetInt("PlayerDay", today + 1));
		Assert.Equal(0, PlayerManager.A.GetCash());

		Start(null, () => { PlayerPrefs.SetInt("PlayerDay", today + 1); GameUtils.buildSettings.steam = Steamworks.SteamAPI.clientRunning = true; });
		// On Steam the clock check does not zero cash, and the Steam start of 215000 remains.
		Assert.Equal(215000, PlayerManager.A.GetCash());
	}

	[Fact]
	public void LevelSelectWrapsOverFiveLevelsAndPlaysOnlyAnUnlockedOne()
	{
		Start(null, Returning);
		Run("press OnPress_Play");
		// Five presses come back to level 0, so the list has five levels.
		for (int i = 0; i < 5; i++)
			Run("press OnPress_NextLevel");
		Assert.Equal(0, PlayerManager.A.level);
		Run("key RightArrow");
		Assert.Equal(1, PlayerManager.A.level);
		// 1 → 0 → 4: stepping back from level 0 wraps to the last level.
		Run("press OnPress_PrevLevel", "key LeftArrow");
		Assert.Equal(4, PlayerManager.A.level);
		Run("press OnPress_PlayLevel", "wait 1");
		// Level 4 is locked, so the menu scene (1) stays loaded.
		Assert.Equal(1, Application.loadedLevel);

		Run("press OnPress_BackToMain", "wait 1");
		Assert.True(MainMenuGUI.instance.statsGUI1.isVisible);
		Run("press OnPress_Play", "press OnPress_NextLevel", "press OnPress_PlayLevel", "wait 1");
		// An unlocked level loads game scene 3.
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void PopupsShowAchievementsLeaderboardsCreditsOptionsAndLinksOneAtATime()
	{
		Start(null, () => { LeaderboardServer.PostScore("Rival", 5000); Returning(); });
		Run("press OnPress_OpenAchievements");
		MainMenuGUI gui = MainMenuGUI.instance;
		int total = Achievements.instance.GetTotalAchievements();
		// One grid entry per achievement. The description reads 0 of the total.
		Assert.Equal(total, gui.achievementsGrid.childCount);
		Assert.Equal(rd.JW() + rd.cM() + "0" + rd.cA() + total, gui.achievementDescription.text);
		Run("press OnPress_OpenCredits");
		// Credits do not open while the achievements popup is open.
		Assert.False(gui.creditsHolder.gameObject.activeSelf);
		Run("press OnPress_CloseAchievements", "press OnPress_OpenCredits", "press OnPress_CloseCredits");

		Run("press OnPress_OpenLeaderboards");
		Assert.Contains("\n1. Rival\n", Run("show"));
		Assert.Equal("1. Rival", gui.weeklyleaderBoardsGrid.GetChild(0).GetComponent<LeaderboardsGUIItem>().nameLabel.text);
		Run("press OnPress_SetLocalLeaderboard");
		// The local toggle shows the monthly grid and hides the main one.
		Assert.True(gui.monthlyleaderBoardsGrid.gameObject.activeSelf && !gui.leaderBoardsGrid.gameObject.activeSelf);
		Run("press OnPress_CloseLeaderboards");

		Run("press OnPress_OpenOptions", "press OnPress_ToggleSFX", "press OnPress_ToggleMusic", "press OnPress_CloseOptions");
		// Both flags default to 1, so a sum of 0 means both toggles turned them off.
		Assert.Equal(0, PlayerPrefs.GetInt("isSFX", 1) + PlayerPrefs.GetInt("musicEnabled", 1));

		Run("press OnPress_OpenMoreGames", "press OnPress_MINEVELSite");
		Assert.Equal(2, Host.openedURLs.Count);
		Assert.Contains("r=y", Host.openedURLs[0]);
		Assert.Contains("r=m", Host.openedURLs[1]);
	}

	[Fact]
	public void QuitAsksForAReviewAfterTwoHoursAtMostTwiceElseEndsTheProcess()
	{
		string prefs = TempPrefs();
		// Prefs lines are a type tag, a key and a value, separated by tabs.
		File.WriteAllText(prefs, "i\tFirstTime\t1\n");
		for (int i = 0; i < 4; i++)
		{
			if (i == 1)
				File.AppendAllText(prefs, "f\tplayTime\t15000\n");
			string output = Example("--prefs \"" + prefs + "\"", "press OnPress_QuitGame\nshow\npress OnPress_PopupNo\n");
			Assert.Contains("> press OnPress_QuitGame", output);
			// Runs 1 and 2 ask for a review and run 3 does not, so it asks at most twice. Without
			// the popup, quit ends the process before "show" runs, so no scene line is printed.
			Assert.Equal(i == 1 || i == 2, output.Contains("\nWe Hate You !\n"));
			Assert.Equal(i == 1 || i == 2, output.Contains("scene:"));
		}
		File.Delete(prefs);
	}

	[Fact]
	public void JoiningAFriendLoadsTheFriendsLevelOrSaysWhyNot()
	{
		// Port 0 lets the relay take a free port, read back through relay.Port.
		var relay = new PhotonServer.Relay(0);
		relay.Start();
		try
		{
			Start(null, () => { PhotonNetwork.ServerPort = relay.Port; Returning(); });
			Until(() => PhotonNetwork.insideLobby);
			Run("press OnPress_OpenFriendJoin", "type Ann", "press OnPress_FriendJoin");
			Until(() => MainMenuGUI.instance.join_friend_button.activeSelf);
			Assert.Equal("Ann" + rd.cM() + rd.Jt(), MainMenuGUI.instance.join_friend_location.text);

			// Ann makes room R with "vv" listed in the lobby, so the second join press can find
			// her room.
			new Peer(relay.Port, "Ann").Send("create", "R", true, true, 10, new W.Hashtable { { "vv", "3" } }, new[] { "vv" }, new W.Hashtable());
			Until(() => PhotonNetwork.GetRoomList().Length == 1);
			Run("press OnPress_FriendJoin");
			Until(() => Application.loadedLevel == 3);
		}
		finally
		{
			// Stopped in finally so a timed-out wait still frees the port.
			relay.Stop();
		}
	}

	[Fact]
	public void TheMenuStoresAQualityLevelSwaysSpawnsPersistentsOncePlaysMusicAndWebBadgesOpenStores()
	{
		Start(null, () => { Host.platform = RuntimePlatform.WindowsWebPlayer; Returning(); });
		Run("wait 4");
		Assert.Equal(0, PlayerPrefs.GetInt("QualityLevel", -1));
		Quaternion view = Camera.main.transform.localRotation;
		Run("wait 1");
		Assert.NotEqual(view, Camera.main.transform.localRotation);

		AudioSource music = ((MusicObject)UnityEngine.Object.FindObjectsOfType(typeof(MusicObject))[0]).audio;
		Assert.True(music.isPlaying && !music.mute);
		Run("press OnPress_OpenOptions", "press OnPress_ToggleMusic");
		Assert.True(music.mute);

		Run("press OnPress_Google");
		Assert.Equal(new[] { "OpenGooglePlayLink" }, SpilGamesAPI.requests);
		Application.LoadLevel(1);
		Run("wait 1");
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(PlayerManager)));
	}
}
