using System;
using System.Diagnostics;
using UnityEngine;
using Xunit;
using static Play;
using W = PhotonServer.Wire;

// Entering a level and playing with others: the example's level scene, from the menu's Play.
public class LevelTests
{
	// A new run of the game (game server at the port, 9: none) through the menu's Play into scene 3.
	static void Enter(int port = 9, Action setUp = null)
	{
		// The port is set in setUp, so it is in place before the game first connects.
		Start(null, () => { PhotonNetwork.ServerPort = port; Returning(); if (setUp != null) setUp(); });
		if (port != 9)
			Until(() => PhotonNetwork.insideLobby);
		Run("press OnPress_Play", "press OnPress_PlayLevel", "wait 1");
	}

	// Another player's game on the same server, speaking its protocol as PhotonNetwork does.
	class Other : Peer
	{
		public Other(int port, string name) : base(port, name) { }
		// GameManager's RPC on its view 1, as the game sends it.
		public void Rpc(string method, params object[] args) { Send("rpc", -1, false, 1, W.Protocol.Serialize(new object[] { 1, method, args })); }
	}

	static object[] Args(object[] rpc, string method)
	{
		object[] call = (object[])ExitGames.Client.Photon.Protocol.Deserialize((byte[])rpc[3]);
		Assert.Equal(method, call[1]);
		return (object[])call[2];
	}

	[Fact]
	public void EnteringALevelJoinsAListedRoomOfItsLevelWithFreeSlotsAndDrivesTheCarItSpawns()
	{
		var relay = new PhotonServer.Relay(0);
		relay.Start();
		try
		{
			Other full = new Other(relay.Port, "Full"), rob = new Other(relay.Port, "Rob");
			// F has no free slots and R has two, so R is the only room to join.
			full.Send("create", "F", true, true, 10, new W.Hashtable { { "vv", "3" }, { "fs", 0 } }, new[] { "vv", "fs" }, new W.Hashtable());
			rob.Send("create", "R", true, true, 10, new W.Hashtable { { "vv", "3" }, { "fs", 2 } }, new[] { "vv", "fs" }, new W.Hashtable());
			// Rob is in R before the game enters, so R is listed.
			rob.Next("joined");
			Enter(relay.Port);
			Until(() => PhotonNetwork.room != null && PhotonNetwork.player.customProperties["playerLevel"] != null);
			Assert.Equal("R", PhotonNetwork.room.name);
			Assert.Equal(new object[] { 0f, PlayerManager.A.GetPlayerLevel(), PlayerManager.A.GetPlayerBattleLevel(), "R", "Level1" }, new object[] {
				PhotonNetwork.player.customProperties["skin"], PhotonNetwork.player.customProperties["playerLevel"],
				PhotonNetwork.player.customProperties["battleLevel"], PlayerManager.A.lastRoomName, PlayerManager.A.lastLevelName });

			VehiclePhysics car = GameManager.A.playerVehicle;
			// Substring(5) drops the "Cars/" prefix from the resource path.
			Assert.StartsWith(PlayerManager.A.GetCarOrTankResource(PlayerManager.A.selectedCar).Substring(5), car.name);
			Assert.Equal(car.GetComponent<PhotonView>().viewID, Args(rob.Next("rpc"), "SetPlayerViewIDAndCar")[1]);
			// Matched on x within 1 unit, since the car may drop or settle on its spawn point.
			Assert.Contains((SpawnPoint[])UnityEngine.Object.FindObjectsOfType(typeof(SpawnPoint)), p => p.isOccupied && Mathf.Abs(p.transform.position.x - car.transform.position.x) < 1f);
			Assert.Same(car.transform, Camera.main.GetComponent<FollowCamera>().target);
			Assert.True(GameManager.A.GetComponent<EventManager>().enabled);
			// Spawned before the room was joined, the car still counts as the player's own: it earns distance.
			Host.SetKey(KeyCode.UpArrow, true);
			Run("wait 1");
			Assert.True(car.input.throttle > 0f);
			Assert.True(PlayerManager.A.distanceDriven > 1f && car.GetComponent<VehicleStatsModifier>().enabled);
		}
		finally
		{
			relay.Stop();
		}
	}

	[Fact]
	public void ASecondPlayerJoinsAndEachSeesTheOthersNamedCarUntilItLeaves()
	{
		var relay = new PhotonServer.Relay(0);
		relay.Start();
		try
		{
			Enter(relay.Port);
			Until(() => PhotonNetwork.room != null);
			// Taken before Bob joins, so only his arrival shows in racersMet.
			int met = LevelManager.instance.racersMet, mine = GameManager.A.playerVehicle.GetComponent<PhotonView>().viewID;
			Other bob = new Other(relay.Port, "Bob9");
			bob.Send("lobby");
			W.Hashtable listed = (W.Hashtable)((object[])bob.Next("lobby")[1])[0];
			Assert.Equal(new W.Hashtable { { "vv", "3" }, { "fs", 7 }, { "vw", GameUtils.buildSettings.A } }, listed["p"]);
			string room = (string)listed["n"];
			bob.Send("join", room, new W.Hashtable());
			// Bob's first view ID: his actor number times MAX_VIEW_IDS, plus 1.
			int bobView = (int)bob.Next("joined")[2] * PhotonNetwork.MAX_VIEW_IDS + 1;
			Assert.Equal(mine, Args(bob.Next("rpc"), "SetPlayerViewIDAndCar")[1]);
			// The first call names an ID next to this player's own; the test expects only Bob's
			// real ID to give his car, and racersMet to rise by one.
			bob.Rpc("SetPlayerViewIDAndCar", 3, mine + 1);
			bob.Rpc("SetPlayerViewIDAndCar", 3, bobView);
			Until(() => GameObject.FindGameObjectsWithTag("Player").Length == 2);
			GameObject car = Array.Find(GameObject.FindGameObjectsWithTag("Player"), c => c.GetPhotonView().viewID == bobView);
			Assert.StartsWith(Scenes.cars[3], car.name);
			Assert.False(car.GetComponent<VehicleStatsModifier>().enabled);
			Assert.Equal(met + 1, LevelManager.instance.racersMet);

			// Each car follows what its owner's NetworkRigidbody sends; the other's shows its name over it.
			object[] sent = (object[])((object[])ExitGames.Client.Photon.Protocol.Deserialize((byte[])bob.Next("ser")[3]))[0];
			Assert.Equal(mine, sent[0]);
			// Beside this player's car, in the view of its camera (which rises over a parked car); the name ends
			// the label, which an event marks while Bob is its player.
			object[] state = { GameManager.A.playerVehicle.transform.position + new Vector3(5f, 2.3f, 0f), Quaternion.identity, Vector3.zero, Vector3.zero };
			bob.Send("ser", ExitGames.Client.Photon.Protocol.Serialize(new object[] { new object[] { bobView, state } }));
			Until(() => car.transform.position.y > 0f && Host.Screen().Exists(line => line.EndsWith("Bob9")));

			// The master client updates the free slots each minute.
			Run("wait 61");
			// After a minute the 7 free slots drop to 6 with Bob in the room.
			Assert.Equal(6, PhotonNetwork.room.customProperties["fs"]);

			bob.Send("leave");
			Until(() => car == null && !Host.Screen().Exists(line => line.EndsWith("Bob9")));
			// Bob joining again brings the player list back to 2 but doesn't count as a new racer
			// met.
			bob.Send("join", room, new W.Hashtable());
			Until(() => PhotonNetwork.playerList.Length == 2);
			Assert.Equal(met + 1, LevelManager.instance.racersMet);
		}
		finally
		{
			relay.Stop();
		}
	}

	[Fact]
	public void AMasterClientWhoseCarNeverArrivesIsLeftForAnotherRoom()
	{
		var relay = new PhotonServer.Relay(0);
		relay.Start();
		try
		{
			new Other(relay.Port, "Mute").Send("create", "M", true, true, 10, new W.Hashtable { { "vv", "3" } }, new[] { "vv" }, new W.Hashtable());
			Enter(relay.Port);
			Until(() => PhotonNetwork.room != null);
			Assert.Equal("M", PhotonNetwork.room.name);
			// Mute never sends a car; after the wait the game leaves M and lists it in
			// roomsNotToJoin, so the next room joined is another.
			Run("wait 16");
			Until(() => PhotonNetwork.room != null && PhotonNetwork.room.name != "M");
			Assert.Contains("M", PlayerManager.roomsNotToJoin);
		}
		finally
		{
			relay.Stop();
		}
	}

	[Fact]
	public void AfkOrAloneOrBannedGoesOfflineAndAnEventEndedOfflineConnectsAgain()
	{
		var relay = new PhotonServer.Relay(0);
		relay.Start();
		try
		{
			Enter(relay.Port);
			Until(() => PhotonNetwork.room != null);
			// 183 seconds with no input: the game goes offline but stays in a room.
			Run("wait 183");
			Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.room != null);

			// A player at the keys again: the next event's end connects and joins a room, alone there it goes offline.
			Host.SetKey(KeyCode.F1, true);
			// A real-time limit of 20 seconds, so a reconnect that never comes fails the test
			// instead of hanging it.
			Stopwatch clock = Stopwatch.StartNew();
			while (PhotonNetwork.offlineMode || PhotonNetwork.room == null)
			{
				Assert.True(clock.ElapsedMilliseconds < 20000, "timed out");
				Run("wait 1");
			}
			// 212 seconds alone in the room logs the message below and goes offline.
			Run("wait 212");
			Assert.Contains("Alone in Room ... 3 MINUTEN !!", Host.log);
			Assert.True(PhotonNetwork.offlineMode);

			Host.SendToAll("OnCustomAuthenticationFailed", "Ban:900");
			// The ban's end is stored in seconds (ticks over 10,000,000) about 900 ahead; 899
			// allows a second to pass.
			Assert.InRange(long.Parse(PlayerPrefs.GetString("amprb", "0")) - DateTime.Now.Ticks / 10000000, 899, 900);
		}
		finally
		{
			relay.Stop();
		}
	}

	[Fact]
	public void TheInGameMenuOpensOptionsShopNextLevelGarageAndQuitsSaving()
	{
		Enter();
		Until(() => PhotonNetwork.offlineMode && PhotonNetwork.room != null);
		Run("key Escape");
		string menu = Run("show");
		Assert.True(GameGUI.menuOpen);
		foreach (UILabel shown in new[] { GameGUI.A.E, GameGUI.A.F, GameGUI.A.f, GameGUI.A.e })
			Assert.Contains("\n" + shown.text + "\n", menu);
		Run("key Escape");
		// The second Escape closes the menu, so its quit button is no longer shown.
		Assert.DoesNotContain("OnPress_QuitGame", Run("show"));

		Run("press OnPress_OpenMenu", "press OnPress_OpenOptions");
		Assert.True(OptionsGUI.s_Instance.bOpen);
		Run("press OnPress_CloseOptions", "press OnPress_Shop");
		Assert.True(ShopGUI.instance.isVisible);
		Run("press OnPress_CloseShop", "press OnPress_OpenNextLevel", "wait 1");
		// The next level is scene 4.
		Assert.Equal(4, Application.loadedLevel);

		Run("wait 3", "press OnPress_OpenMenu", "press OnPress_QuitGame", "wait 2");
		Assert.Equal(1, Application.loadedLevel);
		// The saved play time may trail the live counter by up to half a second.
		Assert.InRange(PlayerPrefs.GetFloat("playTime", 0f), PlayerManager.A.playTime - 0.5f, PlayerManager.A.playTime);
		Run("press OnPress_Play", "press OnPress_PlayLevel", "wait 3", "press OnPress_OpenMenu", "press OnPress_OpenGarage", "wait 2");
		Assert.Equal(2, Application.loadedLevel);
		// Opening the garage from a level disconnects from the server.
		Assert.False(PhotonNetwork.connected);
	}

	[Fact]
	public void PlayTimeCountsWhilePlayingAndF11TogglesTheGuiCameraOnDesktop()
	{
		Enter(9, () => GameUtils.buildSettings.tankMode = true);
		float car = PlayerManager.A.playTime, tank = PlayerManager.A.playTimeTank;
		Run("wait 10", "key F11");
		// 10 to 12 seconds leaves room for frame steps; in tank mode the tank counter grows by the
		// same amount.
		Assert.InRange(PlayerManager.A.playTime - car, 10f, 12f);
		Assert.Equal(PlayerManager.A.playTime - car, PlayerManager.A.playTimeTank - tank, 3);
		Assert.False(GameGUI.A.GetComponentInChildren<Camera>().enabled);
		// Quitting saves the play time, and the GUI camera is on again after the second F11.
		Run("key F11", "quit");
		Assert.True(GameGUI.A.GetComponentInChildren<Camera>().enabled);
		Assert.Equal(PlayerManager.A.playTime, PlayerPrefs.GetFloat("playTime", 0f));
	}
}
