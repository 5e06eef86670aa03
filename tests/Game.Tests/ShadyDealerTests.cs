using System;
using UnityEngine;
using Xunit;
using static Play;

// The shady dealer's race, from the start into level 1 (scene 3) with the typed commands.
public class ShadyDealerTests
{
	// A new start of a build on the platform, the profile set up first, played from the menu into level 1.
	static void Level(RuntimePlatform platform, Action setUp = null)
	{
		Start(null, () => { Host.platform = platform; Returning(); if (setUp != null) setUp(); });
		Run("press OnPress_Play", "press OnPress_PlayLevel", "wait 3");
	}

	// The player drives into the dealer's trigger (from the grid, in the lane ahead); the dealer's popup is answered.
	static string Offer(string answer, string drive = "UpArrow 1.5")
	{
		return Run("key " + drive, "wait 1", "press " + answer);
	}

	[Fact]
	public void TheDealersCarIsSpawnedAsADummyOnlyOnOSXOrSteamWhileTheCarIsNotOwned()
	{
		Level(RuntimePlatform.OSXPlayer);
		GameObject dummy = ShadyDealer.A.gameObject;
		Assert.Equal(ShadyDealerStart.A.transform, dummy.transform.parent);
		Assert.Equal("ShadyDealer", dummy.tag);
		Assert.Null(dummy.GetComponent<PlayerController>());
		Assert.Equal(55f, dummy.GetComponent<NavMeshAgent>().speed);

		Level(RuntimePlatform.OSXPlayer, () => PlayerPrefs.SetInt(rd.qu() + 25 + rd.qv(), 1));
		Assert.Null(GameObject.Find("ShadyDealer"));
		Level(RuntimePlatform.WindowsPlayer);
		Assert.Null(GameObject.Find("ShadyDealer"));
	}

	[Fact]
	public void NoClosesTheOfferAndYesAsksToPayWhichOnlyThePaidStoreAnswerTurnsIntoAWin()
	{
		Level(RuntimePlatform.OSXPlayer);
		Assert.Equal(string.Empty, Offer("ShadyNoPressed"));
		Assert.False(GameGUI.A.apc.gameObject.activeSelf);

		Offer("ShadyYesPressed", "DownArrow 4");
		Assert.Contains("buttons: PopupYesPressed PopupNoPressed", Run("show"));
		Run("press PopupYesPressed", "wait 5");
		Assert.True(ShadyDealerStart.raceRunning);
		Assert.False(ShadyDealer.A.playerWillWin);
		Assert.True(Billing.Pay("Iap_Ad_Remove.mp"));
		Assert.True(ShadyDealer.A.playerWillWin);
		Assert.True(ShadyDealerStart.shouldWinShadyDealer);
	}

	[Fact]
	public void TheRaceStopsTheEventGoesOfflineCountsDownAndTheDealerKeepsJustAhead()
	{
		Level(RuntimePlatform.OSXPlayer);
		Offer("ShadyYesPressed");
		Run("press PopupNoPressed");
		Host.SetKey(KeyCode.UpArrow, true);
		GameObject player = GameManager.A.GetPlayer();
		Assert.Equal(GameEventState.Waiting, EventManager.A.eventState);
		Assert.False(PhotonNetwork.connected || PhotonNetwork.offlineMode);
		Assert.Equal(32.6f, player.transform.position.x, 1);
		Assert.Contains("\n3\n", Run("show"));
		Assert.Contains("\n2\n", Run("wait 0.4", "show"));
		Assert.Contains("\n1\n", Run("wait 0.4", "show"));

		// Driven flat out from "go", the player keeps close and the dealer, not meant to lose, speeds up; once
		// the player falls back it slows to its floor, and wins.
		NavMeshAgent dealer = ShadyDealer.A.GetComponent<NavMeshAgent>();
		Run("wait 1");
		Assert.Equal(230f, dealer.destination.z);
		// Of the level's two finishes, the one shown is the one the dealer races to.
		Assert.Equal(dealer.destination.z, Assert.Single(ShadyDealerStart.A.endPos, end => end.gameObject.activeSelf).transform.position.z);
		Assert.True(dealer.speed > 55f);
		Run("wait 1.5");
		Assert.Equal(50f, dealer.speed);
		Assert.Contains("\nSHADY_LOSS_TITLE\n", Run("wait 2", "show"));
	}

	[Fact]
	public void WinningGivesTheCarAndLosingCosts1000UntilEnoughLossesForceAWin()
	{
		Level(RuntimePlatform.WindowsPlayer, () => GameUtils.buildSettings.steam = Steamworks.SteamAPI.clientRunning = true);
		Offer("ShadyYesPressed");
		Assert.Contains("\nSHADY_WIN_TITLE\n", Run("key UpArrow 10", "show"));
		Assert.True(PlayerManager.A.cars[25].hasUsedCar);
		Assert.Null(GameObject.Find("ShadyDealer"));

		Level(RuntimePlatform.OSXPlayer, () => PlayerPrefs.SetInt("lostShadyDealer3", 12));
		Offer("ShadyYesPressed");
		Run("press PopupNoPressed", "wait 10");
		Assert.Contains("\nSHADY_LOSS_TITLE\n", Run("show"));
		Assert.Equal(14000, PlayerManager.A.GetCash());
		Assert.Equal(13, ShadyDealerStart.lostShadyDealer);
		Assert.True(ShadyDealer.A.playerWillWin);
	}
}
