using System;
using System.IO;
using System.Threading;
using Steamworks;
using UnityEngine;
using Xunit;
using W = PhotonServer.Wire;
using static Play;

// The Steam build's jobs: the example's scenes started with the Steam flavour and the Steam client
// stand-in running, driven by the typed commands.
public class SteamTests
{
	// A new start of the Steam build with the Steam client stand-in running.
	static void Start(Action setUp = null)
	{
		// The Steam flags are set before setUp, so setUp can change them.
		Play.Start(null, () => { SteamAPI.clientRunning = GameUtils.buildSettings.steam = true; if (setUp != null) setUp(); });
	}

	[Fact]
	public void WithoutSteamRunningTheMenuSaysSoAndQuitsAfterFiveSecondsElseThePersonaNameIsTheDefault()
	{
		string prefs = Path.GetTempFileName();
		string output = Example("--steam --prefs \"" + prefs + "\"", "show\nwait 3\nshow\nwait 2\nshow\n");
		Assert.Contains("\nSteam Is Closed!\n", output);
		// Three parts means two scene lines: the shows at 0 and 3 seconds. By 5 seconds the
		// process has quit.
		Assert.Equal(3, output.Split("scene: MainMenu").Length);
		File.Delete(prefs);

		Start(() => SteamFriends.personaName = "Ann");
		Assert.Equal("Ann", PlayerManager.A.playerName);
	}

	[Fact]
	public void SavingTheProfileUploadsLevelTimes100ToTheXPBoardWhichTheLeaderboardsButtonOpensInTheOverlay()
	{
		Start(Returning);
		Run("press OnPress_OpenLeaderboards");
		Assert.Equal("leaderboards", SteamFriends.overlaysOpened[SteamFriends.overlaysOpened.Count - 1]);
		Assert.False(MainMenuGUI.instance.leaderBoardsGrid.gameObject.activeInHierarchy);
		Run("press OnPress_Garage", "wait 2", "press OnPress_Color1");
		// The score is the player level times 100, truncated to int.
		Assert.Equal((int)(PlayerManager.A.GetPlayerLevelFloat() * 100), SteamUserStats.GetScore(PlayerManager.LeaderboardName));
	}

	[Fact]
	public void AJoinedRoomOpensALobbyWhoseJoinRequestLeavesTheGameForThatRoomOrSaysTheFriendIsGone()
	{
		var relay = new PhotonServer.Relay(0);
		relay.Start();
		try
		{
			Start(() => { PhotonNetwork.ServerPort = relay.Port; Returning(); });
			Until(() => PhotonNetwork.insideLobby);
			Run("press OnPress_Play", "press OnPress_PlayLevel");
			MINEVELSteamworks steam = MINEVELSteamworks.A;
			// The game scene opens a Steam lobby for its room once it is in that room.
			Until(() => PhotonNetwork.room != null && steam.openSteamLobbyToJoinID.m_SteamID != 0);
			string room = PhotonNetwork.room.name;
			GameLobbyJoinRequested_t request = new GameLobbyJoinRequested_t();
			request.m_steamIDLobby = steam.openSteamLobbyToJoinID;
			Assert.Equal(room, SteamMatchmaking.GetLobbyData(request.m_steamIDLobby, "room"));

			Peer friend = new Peer(relay.Port, "Ann");
			friend.Send("join", room, new W.Hashtable());
			// In the level, the request leaves the game for the menu, which joins that room.
			SteamAPI.PostCallback(request);
			// The menu scene (1) loads first, then the friend's game scene (3).
			Until(() => Application.loadedLevel == 1);
			Until(() => Application.loadedLevel == 3 && PhotonNetwork.room != null && steam.openSteamLobbyToJoinID.m_SteamID != 0);
			Assert.Equal(room, PhotonNetwork.room.name);
			request.m_steamIDLobby = steam.openSteamLobbyToJoinID;
			friend.Close();

			// From the menu, with the room gone, it says so.
			Run("press OnPress_OpenMenu", "press OnPress_QuitGame");
			Until(() => Application.loadedLevel == 1 && PhotonNetwork.insideLobby);
			SteamAPI.PostCallback(request);
			Until(() => Run("show").Contains("\nFailed to Join Friend\n"));
		}
		finally
		{
			relay.Stop();
		}
	}

	[Fact]
	public void AnAchievementUnlockedInTheGameIsStoredOnSteam()
	{
		// Twenty set flags are enough for the 20-cars achievement.
		Start(() => { for (int i = 0; i < 20; i++) PlayerPrefs.SetInt(rd.qu() + i + rd.qV(), 1); });
		Assert.True(SteamUserStats.storedAchievements[Achievement.COLLECT_20_CARS.ToString()]);
	}

	[Fact]
	public void QuittingAfterTwoHoursAsksForAReviewWhoseYesOpensTheReviewPageAndQuits()
	{
		string prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, "f\tplayTime\t7300\ni\tFirstTime\t1\n");
		string output = Example("--steam --steam-client --prefs \"" + prefs + "\"", "press OnPress_QuitGame\nshow\npress OnPress_PopupYes\nshow\n");
		Assert.Contains("\nLove You !\n", output);
		// Only the show before Yes prints a scene. Yes quits the process.
		Assert.Equal(2, output.Split("scene: MainMenu").Length);
		File.Delete(prefs);
	}

	[Fact]
	public void SteamBuildsStartWith215000AndRestoreCashEditedOutOfStepWithItsCopy()
	{
		Start();
		Assert.Equal(215000, PlayerManager.A.GetCash());
		Start(() => { PlayerPrefs.SetInt("_cash1", 900000); PlayerPrefs.SetInt("_cash3v2", 6 * 20000); });
		// _cash3v2 holds six times the cash. 120000 / 6 = 20000 is smaller than 900000, so 20000
		// is kept.
		Assert.Equal(20000, PlayerManager.A.GetCash());
	}

	[Fact]
	public void TheCloudHelpersWriteReadAndWipeValuesAndArrays()
	{
		Start();
		MINEVELSteamworks.SetInt("i", 7);
		MINEVELSteamworks.SetString("s", "Ann");
		MINEVELSteamworks.SetIntArray("a", new[] { 1, 2 });
		MINEVELSteamworks.SetStringArray("b", new[] { "x" });
		Assert.Equal(7, MINEVELSteamworks.GetInt("i", 0));
		Assert.Equal("Ann", MINEVELSteamworks.GetString("s", ""));
		Assert.Equal(new[] { 1, 2 }, MINEVELSteamworks.GetIntArray("a"));
		Assert.Equal(new[] { "x" }, MINEVELSteamworks.GetStringArray("b"));
		// A missing key returns the given default.
		Assert.Equal(5f, MINEVELSteamworks.GetFloat("f", 5f));
		MINEVELSteamworks.A.WipeSteamCloud();
		Assert.Equal(0, MINEVELSteamworks.GetInt("i", 0));
		// After the wipe, reads fall back to their defaults and an empty array.
		Assert.Empty(MINEVELSteamworks.GetIntArray("a"));
	}
}
