using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using ExitGames.Client.DemoParticle;
using UnityEngine;
using Xunit;
using W = PhotonServer.Wire;

// PUN jobs: PlayerScoreSort, the PUN demo components, and two clients meeting on the game-server stand-in.
public class PhotonJobsTests
{
	public class PunRecorder : MonoBehaviour
	{
		public List<string> seen = new List<string>();
		/// <summary>
		/// Records PUN callbacks and the Hello RPC in arrival order, for the assertions to read.
		/// </summary>
		void OnPhotonPlayerConnected(PhotonPlayer p) { seen.Add("connected " + p.name); }
		[RPC] void Hello(string text, PhotonMessageInfo info) { seen.Add(text + " from " + info.sender.name); }
	}

	static void Until(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done())
		{
			// A five-second cap, so a message that never comes fails instead of hanging.
			Assert.True(sw.ElapsedMilliseconds < 5000, "timed out");
			Host.Step();
			// The short sleep gives the relay's own thread time to answer.
			Thread.Sleep(2);
		}
	}

	// Player "A" connected to a fresh in-process server, inside its lobby, in a room of its own.
	static PhotonServer.Relay OnlineInRoom(string room, ExitGames.Client.Photon.Hashtable props, string[] lobbyProps)
	{
		Fresh.Run();
		PhotonServer.Relay relay = new PhotonServer.Relay(0);
		relay.Start();
		PhotonNetwork.ServerPort = relay.Port;
		PhotonNetwork.playerName = "A";
		PhotonNetwork.ConnectUsingSettings("1");
		Until(() => PhotonNetwork.insideLobby);
		// lobbyProps names the room properties the lobby lists. The rest stay hidden.
		PhotonNetwork.CreateRoom(room, true, true, 4, props, lobbyProps);
		Until(() => PhotonNetwork.room != null);
		return relay;
	}

	[Fact]
	public void PlayerScoreSortRanksHighestFirstAndUnscoredLast()
	{
		List<PhotonPlayer> players = new List<PhotonPlayer>();
		foreach (object score in new object[] { 5f, null, 9f, -2f })
		{
			// The PhotonPlayer constructor is not public. Names come out as "p5", "p", "p9" and
			// "p-2", and null scores none.
			PhotonPlayer p = (PhotonPlayer)Activator.CreateInstance(typeof(PhotonPlayer), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { false, -1, "p" + score }, null);
			if (score != null) p.customProperties["score"] = score;
			players.Add(p);
		}
		players.Sort(new PlayerScoreSort("score"));
		// Highest score first. A player with no score goes last, below a negative score.
		Assert.Equal(new[] { "p9", "p5", "p-2", "p" }, players.ConvertAll(p => p.name));
	}

	[Fact]
	public void TimeKeeperFiresOnlyAfterItsInterval()
	{
		TimeKeeper keeper = new TimeKeeper(100);
		// Not before 100 ms, and Reset starts the interval again.
		Assert.False(keeper.ShouldExecute);
		Thread.Sleep(150);
		Assert.True(keeper.ShouldExecute);
		keeper.Reset();
		Assert.False(keeper.ShouldExecute);
	}

	[Fact]
	public void PointedAtGameObjectInfoLabelsTheViewUnderThePointer()
	{
		Fresh.Run();
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<PointedAtGameObjectInfo>();
		GameObject box = new GameObject("Box");
		box.AddComponent<BoxCollider>();
		box.AddComponent<PhotonView>().viewID = 3;
		box.transform.position = new Vector3(0, 0, 10);
		Host.mousePosition = new Vector3(640, 360, 0);
		Host.Step();
		Assert.Contains("fW", Host.Screen());
		Host.mousePosition = Vector3.zero;
		Host.Step();
		// Pointing away from the box removes its label.
		Assert.DoesNotContain("fW", Host.Screen());
	}

	[Fact]
	public void ManualPhotonViewAllocatorSpawnsWithTheSameViewIdOnEveryClient()
	{
		PhotonServer.Relay relay = OnlineInRoom("R", null, null);
		try
		{
			GameObject prefab = new GameObject("Box");
			prefab.AddComponent<OnClickDestroy>();
			Host.RegisterResource("Box", prefab);
			ManualPhotonViewAllocator allocator = new GameObject("Allocator").AddComponent<ManualPhotonViewAllocator>();
			allocator.GetComponent<PhotonView>().viewID = 2;
			allocator.myPrefab = prefab;
			allocator.AllocateManualPhotonView();
			OnClickDestroy spawned = (OnClickDestroy)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(OnClickDestroy)));
			// The first id in this player's block: with player ID 1 it is MAX_VIEW_IDS + 1.
			Assert.Equal(PhotonNetwork.player.ID * PhotonNetwork.MAX_VIEW_IDS + 1, spawned.photonView.viewID);
			Assert.True(spawned.destroyByRpc);

			// A player joining later gets the buffered call with the same id.
			Peer b = new Peer(relay.Port, "B");
			b.Send("join", "R", new W.Hashtable());
			// Element 3 of the rpc message holds the serialized call. In that call, element 1 is
			// the method name and element 2 the arguments, with the view id first.
			object[] rpc = (object[])W.Protocol.Deserialize((byte[])b.Next("rpc")[3]);
			Assert.Equal("InstantiateRpc", rpc[1]);
			Assert.Equal(spawned.photonView.viewID, ((object[])rpc[2])[0]);
		}
		finally { relay.Stop(); }
	}

	[Fact]
	public void TwoClientsMeetInALobbyRoomAndExchangeRpcs()
	{
		ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable { { "vv", "3" }, { "secret", 1 } };
		PhotonServer.Relay relay = OnlineInRoom("R1", props, new[] { "vv" });
		try
		{
			PunRecorder rec = new GameObject("Net").AddComponent<PunRecorder>();
			PhotonView view = rec.gameObject.AddComponent<PhotonView>();
			view.viewID = 7;

			Peer b = new Peer(relay.Port, "B");
			b.Send("lobby");
			W.Hashtable listed = (W.Hashtable)((object[])b.Next("lobby")[1])[0];
			Assert.Equal("R1", listed["n"]);
			Assert.Equal("3", ((W.Hashtable)listed["p"])["vv"]);
			// "secret" is not in lobbyProps, so the listing leaves it out.
			Assert.Null(((W.Hashtable)listed["p"])["secret"]);
			b.Send("join", "R1", new W.Hashtable());
			int bId = (int)b.Next("joined")[2];
			Until(() => rec.seen.Count == 1);
			Assert.Equal("connected B", rec.seen[0]);

			b.Send("rpc", -1, false, 7, W.Protocol.Serialize(new object[] { 7, "Hello", new object[] { "hi" } }));
			Until(() => rec.seen.Count == 2);
			Assert.Equal("hi from B", rec.seen[1]);

			view.RPC("Hello", PhotonTargets.Others, "yo");
			object[] got = b.Next("rpc");
			Assert.Equal(PhotonNetwork.player.ID, got[1]);
			Assert.NotEqual(bId, got[1]);
			// Others excludes the sender, so the local recorder still holds two entries.
			Assert.Equal(2, rec.seen.Count);
		}
		finally { relay.Stop(); }
	}
}
