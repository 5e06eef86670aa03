// Stand-in for Photon PUN's PhotonNetwork, NetworkingPeer and PhotonStream. Online it connects to the
// game-server stand-in (stubs/PhotonServer) at PhotonNetwork.ServerAddress:ServerPort (setting: the
// PHOTON_SERVER environment variable "host[:port]", default 127.0.0.1:5055); a background thread reads the
// server's messages and a hidden DontDestroyOnLoad object dispatches them each frame. Offline mode runs a
// local room with this player as master client.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;
using ExitGames.Client.Photon;
using Debug = UnityEngine.Debug;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer }

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;

	/// <summary>The game server's address and port.</summary>
	public static string ServerAddress = "127.0.0.1";
	public static int ServerPort = 5055;

	internal static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

	public static bool autoCleanUpPlayerObjects = true;
	public static bool automaticallySyncScene = false;
	public static bool isMessageQueueRunning = true;
	public static int sendRateOnSerialize = 10;
	public static List<FriendInfo> Friends { get; internal set; }

	static PhotonNetwork()
	{
		string setting = Environment.GetEnvironmentVariable("PHOTON_SERVER");
		if (!string.IsNullOrEmpty(setting))
		{
			string[] parts = setting.Split(':');
			ServerAddress = parts[0];
			if (parts.Length > 1) ServerPort = int.Parse(parts[1]);
		}
	}

	public static bool offlineMode
	{
		get { return networkingPeer.offline; }
		set { networkingPeer.SetOffline(value); }
	}

	public static bool connected { get { return networkingPeer.offline || networkingPeer.state == ConnectionState.Connected; } }

	public static ConnectionState connectionState { get { return networkingPeer.offline ? ConnectionState.Connected : networkingPeer.state; } }

	public static bool insideLobby { get { return networkingPeer.insideLobby; } }

	public static Room room { get { return networkingPeer.room; } }

	public static PhotonPlayer player { get { return networkingPeer.localPlayer; } }

	public static PhotonPlayer masterClient
	{
		get
		{
			if (networkingPeer.offline) return player;
			if (room == null) return null;
			return PhotonPlayer.Find(networkingPeer.masterId);
		}
	}

	public static bool isMasterClient { get { return networkingPeer.offline || (room != null && masterClient == player); } }

	public static PhotonPlayer[] playerList
	{
		get
		{
			List<PhotonPlayer> list = new List<PhotonPlayer>();
			list.Add(player);
			list.AddRange(networkingPeer.others);
			return list.ToArray();
		}
	}

	public static PhotonPlayer[] otherPlayers { get { return networkingPeer.others.ToArray(); } }

	public static string playerName
	{
		get { return player.name; }
		set
		{
			if (string.IsNullOrEmpty(value) || value == player.name) return;
			player.name = value;
			networkingPeer.Send("name", value);
		}
	}

	/// <summary>Server time in seconds (offline: the game's time).</summary>
	public static double time { get { return ((uint)networkingPeer.ServerTimeMs) / 1000.0; } }

	public static int GetPing() { return networkingPeer.ping; }

	public static bool ConnectUsingSettings(string gameVersion) { return networkingPeer.Connect(gameVersion); }

	public static void Disconnect() { networkingPeer.Disconnect(); }

	public static RoomInfo[] GetRoomList() { return networkingPeer.offline ? new RoomInfo[0] : networkingPeer.roomList; }

	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!networkingPeer.CanEnterRoom("CreateRoom")) return;
		if (networkingPeer.offline)
		{
			networkingPeer.EnterOfflineRoom(new Room(roomName, customRoomProperties, maxPlayers), true);
			return;
		}
		networkingPeer.Send("create", roomName, isVisible, isOpen, maxPlayers, customRoomProperties ?? new Hashtable(), propsToListInLobby ?? new string[0], player.customProperties);
	}

	public static void JoinRoom(string roomName)
	{
		if (!networkingPeer.CanEnterRoom("JoinRoom")) return;
		if (networkingPeer.offline)
		{
			networkingPeer.EnterOfflineRoom(new Room(roomName, null, 0), false);
			return;
		}
		networkingPeer.Send("join", roomName, player.customProperties);
	}

	public static void JoinRoom(RoomInfo listedRoom) { JoinRoom(listedRoom.name); }

	public static void LeaveRoom()
	{
		if (room == null)
		{
			Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
			return;
		}
		if (networkingPeer.offline)
		{
			networkingPeer.LeftRoom();
			Host.SendToAll("OnLeftRoom");
			return;
		}
		networkingPeer.Send("leave");
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties) { player.SetCustomProperties(customProperties); }

	/// <summary>A free view id in this player's range (player.ID * MAX_VIEW_IDS + 1..999).</summary>
	public static int AllocateViewID() { return networkingPeer.AllocateViewID(); }

	public static void UnAllocateViewID(int viewID)
	{
		networkingPeer.manuallyAllocatedViewIds.Remove(viewID);
		if (networkingPeer.photonViewList.ContainsKey(viewID))
		{
			Debug.LogWarning(string.Format("Unallocated manually used viewID: {0} but found it used still in a PhotonView: {1}", viewID, networkingPeer.photonViewList[viewID]));
		}
	}

	/// <summary>Destroys a networked object here and, through the server, on the other clients.</summary>
	public static void Destroy(GameObject targetGo)
	{
		PhotonView view = targetGo.GetPhotonView();
		if (view != null && !view.isMine && !isMasterClient)
		{
			Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view);
			return;
		}
		if (view != null && !networkingPeer.offline && room != null)
		{
			RemoveRPCs(view);
			networkingPeer.Send("destroy", view.viewID);
		}
		// An object with no PhotonView is still destroyed locally in this stub. Unlike PUN, which
		// logs an error and leaves such an object in place.
		UnityEngine.Object.Destroy(targetGo);
	}

	public static void RemoveRPCs(PhotonPlayer targetPlayer)
	{
		if (!targetPlayer.isLocal && !isMasterClient)
		{
			Debug.LogError("Error; Only the MasterClient can call RemoveRPCs for other players.");
			return;
		}
		if (!networkingPeer.offline && room != null) networkingPeer.Send("removerpcs", targetPlayer.ID, 0);
	}

	public static void RemoveRPCs(PhotonView targetPhotonView)
	{
		if (!networkingPeer.offline && room != null) networkingPeer.Send("removerpcs", 0, targetPhotonView.viewID);
	}

	/// <summary>Asks the server which of these players are online and in which room; OnUpdatedFriendList follows.</summary>
	public static bool FindFriends(string[] friendsToFind)
	{
		if (networkingPeer.offline || networkingPeer.state != ConnectionState.Connected) return false;
		networkingPeer.Send("friends", friendsToFind);
		return true;
	}

	/// <summary>Pauses message dispatch while the level loads; the master client's level is synced to the room when automaticallySyncScene is on.</summary>
	public static void LoadLevel(int levelNumber)
	{
		if (automaticallySyncScene && isMasterClient && room != null)
		{
			Hashtable h = new Hashtable();
			h[NetworkingPeer.CurrentSceneProperty] = levelNumber;
			room.SetCustomProperties(h);
		}
		isMessageQueueRunning = false;
		networkingPeer.loadingLevelAndPausedNetwork = true;
		Application.LoadLevel(levelNumber);
	}

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, params object[] parameters)
	{
		networkingPeer.RPC(view, methodName, target, null, parameters);
	}

	internal static void RPC(PhotonView view, string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		networkingPeer.RPC(view, methodName, PhotonTargets.Others, targetPlayer, parameters);
	}
}

/// <summary>The values an observed component writes in OnPhotonSerializeView, read back in the same order.</summary>
public class PhotonStream
{
	private readonly bool write;
	internal readonly List<object> data;
	private int currentItem;

	internal PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	public bool isWriting { get { return write; } }

	public void SendNext(object obj)
	{
		if (!write)
		{
			Debug.LogError("Error: you cannot write/send to a stream that's not in write mode.");
			return;
		}
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		if (write)
		{
			Debug.LogError("Error: you cannot read this stream for you are writing!");
			return null;
		}
		return data[currentItem++];
	}
}

public class NetworkingPeer
{
	internal const string CurrentSceneProperty = "curScn";

	public Dictionary<int, PhotonView> photonViewList = new Dictionary<int, PhotonView>();

	internal PhotonPlayer localPlayer = new PhotonPlayer(true, -1, "");
	internal readonly List<PhotonPlayer> others = new List<PhotonPlayer>();
	internal Room room;
	internal int masterId;
	internal bool offline;
	internal bool insideLobby;
	internal bool loadingLevelAndPausedNetwork;
	internal ConnectionState state = ConnectionState.Disconnected;
	internal RoomInfo[] roomList = new RoomInfo[0];
	internal int ping;

	internal readonly HashSet<int> manuallyAllocatedViewIds = new HashSet<int>();
	private int lastUsedViewSubId;
	private float lobbyAfter;
	private readonly ConcurrentQueue<KeyValuePair<TcpClient, object[]>> incoming = new ConcurrentQueue<KeyValuePair<TcpClient, object[]>>();
	private TcpClient client;
	private Stream stream;
	private readonly Stopwatch clock = Stopwatch.StartNew();
	private long serverTimeOffset;
	private long lastPing;
	private float lastSerialize;
	private PhotonHandler handler;

	static NetworkingPeer()
	{
		Protocol.RegisterType(typeof(Vector3), (byte)'V', o => Floats(((Vector3)o).x, ((Vector3)o).y, ((Vector3)o).z), b => new Vector3(F(b, 0), F(b, 1), F(b, 2)));
		Protocol.RegisterType(typeof(Vector2), (byte)'W', o => Floats(((Vector2)o).x, ((Vector2)o).y), b => new Vector2(F(b, 0), F(b, 1)));
		Protocol.RegisterType(typeof(Quaternion), (byte)'Q', o => Floats(((Quaternion)o).x, ((Quaternion)o).y, ((Quaternion)o).z, ((Quaternion)o).w), b => new Quaternion(F(b, 0), F(b, 1), F(b, 2), F(b, 3)));
		Protocol.RegisterType(typeof(PhotonPlayer), (byte)'P', o => BitConverter.GetBytes(((PhotonPlayer)o).ID), b => PhotonPlayer.Find(BitConverter.ToInt32(b, 0)));
	}

	static byte[] Floats(params float[] f)
	{
		byte[] b = new byte[f.Length * 4];
		for (int i = 0; i < f.Length; i++) BitConverter.GetBytes(f[i]).CopyTo(b, i * 4);
		return b;
	}

	static float F(byte[] b, int i) { return BitConverter.ToSingle(b, i * 4); }

	internal int ServerTimeMs
	{
		get { return offline ? (int)(Time.time * 1000f) : (int)(serverTimeOffset + clock.ElapsedMilliseconds); }
	}

	void EnsureHandler()
	{
		if (handler == null)
		{
			GameObject go = new GameObject("PhotonMono");
			handler = go.AddComponent<PhotonHandler>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
	}

	// ---- connection ----

	internal bool Connect(string gameVersion)
	{
		if (state != ConnectionState.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
			return false;
		}
		if (offline)
		{
			Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline.");
			SetOffline(false);
		}
		EnsureHandler();
		state = ConnectionState.Connecting;
		TcpClient c = new TcpClient();
		client = c;
		// The connection is made or refused here, so a failure reaches the game on the next frame however
		// the threads run; the reader thread then takes the server's messages.
		try
		{
			c.NoDelay = true;
			if (!c.ConnectAsync(PhotonNetwork.ServerAddress, PhotonNetwork.ServerPort).Wait(3000)) throw new TimeoutException();
			stream = c.GetStream();
			Protocol.WriteFrame(stream, new object[] { "hello", localPlayer.name, (int)clock.ElapsedMilliseconds });
		}
		catch (Exception)
		{
			incoming.Enqueue(new KeyValuePair<TcpClient, object[]>(c, new object[] { "_connectfail" }));
			c.Close();
			return true;
		}
		new Thread(() => Run(c)) { IsBackground = true, Name = "PhotonReader" }.Start();
		return true;
	}

	void Run(TcpClient c)
	{
		try
		{
			object[] m;
			Stream s = c.GetStream();
			while ((m = Protocol.ReadFrame(s)) != null) incoming.Enqueue(new KeyValuePair<TcpClient, object[]>(c, m));
		}
		catch (Exception) { }
		incoming.Enqueue(new KeyValuePair<TcpClient, object[]>(c, new object[] { "_lost" }));
	}

	internal void Send(params object[] message)
	{
		Stream s = stream;
		if (offline || s == null || client == null) return;
		try { Protocol.WriteFrame(s, message); }
		catch (Exception) { }
	}

	internal void Disconnect()
	{
		if (offline)
		{
			SetOffline(false);
			return;
		}
		if (client == null) return;
		client.Close();
		client = null;
		stream = null;
		bool wasInRoom = room != null;
		LeftRoom();
		insideLobby = false;
		roomList = new RoomInfo[0];
		state = ConnectionState.Disconnected;
		if (wasInRoom) Host.SendToAll("OnLeftRoom");
		Host.SendToAll("OnDisconnectedFromPhoton");
	}

	internal void SetOffline(bool value)
	{
		if (value == offline) return;
		if (value && state != ConnectionState.Disconnected)
		{
			Debug.LogError("Can't start OFFLINE mode while connected!");
			return;
		}
		offline = value;
		LeftRoom();
		if (value)
		{
			EnsureHandler();
			Host.SendToAll("OnConnectedToMaster");
		}
		else
		{
			Host.SendToAll("OnDisconnectedFromPhoton");
		}
	}

	/// <summary>Forgets everything without callbacks (the engine host was reset).</summary>
	internal void ResetState()
	{
		if (client != null) client.Close();
		client = null;
		stream = null;
		offline = false;
		LeftRoom();
		insideLobby = false;
		state = ConnectionState.Disconnected;
		roomList = new RoomInfo[0];
		photonViewList.Clear();
		localPlayer = new PhotonPlayer(true, -1, "");
		lastUsedViewSubId = 0;
		lobbyAfter = 0f;
		PhotonNetwork.isMessageQueueRunning = true;
		PhotonNetwork.Friends = null;
		KeyValuePair<TcpClient, object[]> item;
		while (incoming.TryDequeue(out item)) { }
	}

	// ---- rooms ----

	internal bool CanEnterRoom(string op)
	{
		if (room != null || (!offline && state != ConnectionState.Connected))
		{
			Debug.LogError(op + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
			return false;
		}
		return true;
	}

	internal void EnterOfflineRoom(Room offlineRoom, bool created)
	{
		room = offlineRoom;
		room.playerCountField = 1;
		localPlayer.ChangeLocalID(1);
		masterId = 1;
		if (created) Host.SendToAll("OnCreatedRoom");
		Host.SendToAll("OnJoinedRoom");
	}

	internal void LeftRoom()
	{
		room = null;
		others.Clear();
		masterId = 0;
		localPlayer.ChangeLocalID(-1);
		manuallyAllocatedViewIds.Clear();
	}

	void LoadLevelIfSynced()
	{
		if (!PhotonNetwork.automaticallySyncScene || PhotonNetwork.isMasterClient || room == null) return;
		object level = room.customProperties[CurrentSceneProperty];
		if (level is int && (int)level != Application.loadedLevel) PhotonNetwork.LoadLevel((int)level);
	}

	internal int AllocateViewID()
	{
		int ownerIdOffset = localPlayer.ID * PhotonNetwork.MAX_VIEW_IDS;
		for (int i = 1; i < PhotonNetwork.MAX_VIEW_IDS; i++)
		{
			lastUsedViewSubId = lastUsedViewSubId % (PhotonNetwork.MAX_VIEW_IDS - 1) + 1;
			int newViewId = ownerIdOffset + lastUsedViewSubId;
			if (!photonViewList.ContainsKey(newViewId) && !manuallyAllocatedViewIds.Contains(newViewId))
			{
				manuallyAllocatedViewIds.Add(newViewId);
				return newViewId;
			}
		}
		throw new Exception("AllocateViewID() failed. User " + localPlayer.ID + " is out of subIds, as all viewIDs are used.");
	}

	// ---- views ----

	public void RegisterPhotonView(PhotonView netView)
	{
		if (netView.viewID == 0) return;
		PhotonView listed;
		if (photonViewList.TryGetValue(netView.viewID, out listed) && listed != netView && listed != null)
		{
			Debug.LogError(string.Format("PhotonView ID duplicate found: {0}. New: {1} old: {2}.", netView.viewID, netView.gameObject.name, listed.gameObject.name));
		}
		photonViewList[netView.viewID] = netView;
	}

	public void LocalCleanPhotonView(PhotonView view)
	{
		PhotonView listed;
		if (view != null && photonViewList.TryGetValue(view.viewID, out listed) && (object)listed == view)
		{
			photonViewList.Remove(view.viewID);
		}
	}

	// ---- RPCs ----

	internal void RPC(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer player, object[] parameters)
	{
		if (view.viewID == 0)
		{
			Debug.LogError("Illegal view ID:" + view.viewID + " method: " + methodName + " GO:" + view.gameObject.name);
			return;
		}
		if (room == null)
		{
			Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped.");
			return;
		}
		bool local, remote;
		int to = -1;
		if (player != null)
		{
			local = player == localPlayer;
			remote = !local;
			to = player.ID;
		}
		else if (target == PhotonTargets.MasterClient)
		{
			local = PhotonNetwork.isMasterClient;
			remote = !local;
			to = -2;
		}
		else if (target == PhotonTargets.AllViaServer)
		{
			// The sender gets its own call back from the server, in the server's order; offline, at once.
			local = offline;
			remote = true;
			to = -3;
		}
		else
		{
			local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered;
			remote = true;
		}
		bool buffered = player == null && (target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered);
		if (remote && !offline)
		{
			Send("rpc", to, buffered, view.viewID, Protocol.Serialize(new object[] { view.viewID, methodName, parameters }));
		}
		if (local)
		{
			ExecuteRpc(view, methodName, parameters, localPlayer, ServerTimeMs);
		}
	}

	/// <summary>Calls every [RPC] method of that name on the view's components whose parameters fit the
	/// arguments (a last PhotonMessageInfo parameter gets the info); IEnumerator ones start as coroutines.</summary>
	void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonPlayer sender, int timestamp)
	{
		if (view == null)
		{
			Debug.LogWarning("Received RPC \"" + methodName + "\" for a PhotonView that does not exist!");
			return;
		}
		if (args == null) args = new object[0];
		PhotonMessageInfo info = new PhotonMessageInfo(sender, timestamp, view);
		int found = 0;
		foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
			for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != methodName || !mi.IsDefined(typeof(RPC), true) || !seen.Add(mi.GetBaseDefinition())) continue;
					object[] call = MatchParameters(mi.GetParameters(), args, info);
					if (call == null) continue;
					found++;
					object result;
					try { result = mi.Invoke(mb, call); }
					catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
					if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
				}
			}
		}
		if (found == 0)
		{
			Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [RPC](C#) or @RPC(JS) property! Args: " + args.Length);
		}
	}

	static object[] MatchParameters(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
	{
		int n = args.Length;
		bool withInfo = ps.Length == n + 1 && ps[n].ParameterType == typeof(PhotonMessageInfo);
		if (ps.Length != n && !withInfo) return null;
		object[] call = new object[ps.Length];
		for (int i = 0; i < n; i++)
		{
			object a = args[i];
			Type pt = ps[i].ParameterType;
			if (a == null)
			{
				if (pt.IsValueType) return null;
			}
			else if (!pt.IsInstanceOfType(a))
			{
				if (a is Enum && pt == Enum.GetUnderlyingType(a.GetType())) a = Convert.ChangeType(a, pt);
				else if (pt.IsEnum && a.GetType() == Enum.GetUnderlyingType(pt)) a = Enum.ToObject(pt, a);
				else return null;
			}
			call[i] = a;
		}
		if (withInfo) call[n] = info;
		return call;
	}

	// ---- observed components (OnPhotonSerializeView) ----

	void SerializeObserved()
	{
		if (offline || room == null || others.Count == 0 || Time.realtimeSinceStartup - lastSerialize < 1f / PhotonNetwork.sendRateOnSerialize) return;
		lastSerialize = Time.realtimeSinceStartup;
		List<object> updates = new List<object>();
		foreach (PhotonView view in new List<PhotonView>(photonViewList.Values))
		{
			if (view == null || !view.isMine || view.synchronization == ViewSynchronization.Off || !(view.observed is UnityEngine.MonoBehaviour)) continue;
			PhotonStream stream = new PhotonStream(true, null);
			CallSerialize(view, stream, localPlayer, ServerTimeMs);
			updates.Add(new object[] { view.viewID, stream.data.ToArray() });
		}
		if (updates.Count > 0) Send("ser", Protocol.Serialize(updates.ToArray()));
	}

	void CallSerialize(PhotonView view, PhotonStream stream, PhotonPlayer sender, int timestamp)
	{
		MethodInfo mi = view.observed.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (mi != null) mi.Invoke(view.observed, new object[] { stream, new PhotonMessageInfo(sender, timestamp, view) });
	}

	// ---- dispatch of the server's messages, once per frame ----

	internal void Dispatch()
	{
		if (state == ConnectionState.Connected && clock.ElapsedMilliseconds - lastPing > 1000)
		{
			lastPing = clock.ElapsedMilliseconds;
			Send("ping", (int)lastPing);
		}
		KeyValuePair<TcpClient, object[]> item;
		while (PhotonNetwork.isMessageQueueRunning && incoming.TryPeek(out item))
		{
			// Back from a room, the lobby is joined again only after the trip to the master server.
			if ((string)item.Value[0] == "lobby" && Time.realtimeSinceStartup < lobbyAfter) break;
			incoming.TryDequeue(out item);
			if (item.Key == client && client != null) Handle(item.Value);
		}
		if (PhotonNetwork.isMessageQueueRunning) SerializeObserved();
	}

	void Handle(object[] m)
	{
		switch ((string)m[0])
		{
			case "_connectfail":
				client = null;
				state = ConnectionState.Disconnected;
				Debug.LogWarning("Connect() to '" + PhotonNetwork.ServerAddress + ":" + PhotonNetwork.ServerPort + "' failed.");
				Host.SendToAll("OnFailedToConnectToPhoton");
				break;
			case "_lost":
				client = null;
				stream = null;
				LeftRoom();
				insideLobby = false;
				state = ConnectionState.Disconnected;
				Host.SendToAll("OnConnectionFail");
				Host.SendToAll("OnDisconnectedFromPhoton");
				break;
			case "welcome":
				state = ConnectionState.Connected;
				Pong((int)m[1], (int)m[2]);
				Host.SendToAll("OnConnectedToPhoton");
				Send("lobby");
				break;
			case "pong":
				Pong((int)m[1], (int)m[2]);
				break;
			case "lobby":
				roomList = Rooms((object[])m[1]);
				insideLobby = true;
				Host.SendToAll("OnReceivedRoomListUpdate");
				Host.SendToAll("OnJoinedLobby");
				break;
			case "rooms":
				roomList = Rooms((object[])m[1]);
				if (insideLobby) Host.SendToAll("OnReceivedRoomListUpdate");
				break;
			case "joined":
				insideLobby = false;
				room = new Room((Hashtable)m[1]);
				localPlayer.ChangeLocalID((int)m[2]);
				others.Clear();
				foreach (object[] p in (object[])m[3])
				{
					if ((int)p[0] != localPlayer.ID) others.Add(new PhotonPlayer(false, (int)p[0], (Hashtable)p[1]));
				}
				masterId = (int)m[4];
				if ((bool)m[5]) Host.SendToAll("OnCreatedRoom");
				Host.SendToAll("OnJoinedRoom");
				LoadLevelIfSynced();
				break;
			case "createfailed":
				Debug.LogWarning("CreateRoom failed: " + m[1]);
				Host.SendToAll("OnPhotonCreateRoomFailed");
				break;
			case "joinfailed":
				Debug.LogWarning("JoinRoom failed: " + m[1]);
				Host.SendToAll("OnPhotonJoinRoomFailed");
				break;
			case "left":
				// PUN leaves the game server and connects to the master server again, which takes a moment.
				lobbyAfter = Time.realtimeSinceStartup + 1.5f;
				LeftRoom();
				Host.SendToAll("OnLeftRoom");
				break;
			case "enter":
				if (room == null) break;
				PhotonPlayer newPlayer = new PhotonPlayer(false, (int)m[1], (Hashtable)m[2]);
				others.Add(newPlayer);
				room.playerCountField = others.Count + 1;
				Host.SendToAll("OnPhotonPlayerConnected", newPlayer);
				break;
			case "exit":
				if (room == null) break;
				PhotonPlayer gone = PhotonPlayer.Find((int)m[1]);
				others.Remove(gone);
				room.playerCountField = others.Count + 1;
				bool switched = masterId != (int)m[2];
				masterId = (int)m[2];
				if (gone != null) Host.SendToAll("OnPhotonPlayerDisconnected", gone);
				if (switched) Host.SendToAll("OnMasterClientSwitched", PhotonNetwork.masterClient);
				break;
			case "props":
				PhotonPlayer target = PhotonPlayer.Find((int)m[1]);
				if (target != null) target.InternalCacheProperties((Hashtable)m[2]);
				break;
			case "roomprops":
				if (room == null) break;
				room.InternalCacheProperties((Hashtable)m[1]);
				LoadLevelIfSynced();
				break;
			case "rpc":
				if (room == null) break;
				object[] rpc = (object[])Protocol.Deserialize((byte[])m[3]);
				PhotonView view;
				photonViewList.TryGetValue((int)rpc[0], out view);
				ExecuteRpc(view, (string)rpc[1], (object[])rpc[2], PhotonPlayer.Find((int)m[1]), (int)m[2]);
				break;
			case "ser":
				if (room == null) break;
				foreach (object[] update in (object[])Protocol.Deserialize((byte[])m[3]))
				{
					PhotonView observedView;
					if (photonViewList.TryGetValue((int)update[0], out observedView) && observedView != null && observedView.observed != null)
					{
						CallSerialize(observedView, new PhotonStream(false, (object[])update[1]), PhotonPlayer.Find((int)m[1]), (int)m[2]);
					}
				}
				break;
			case "destroy":
				PhotonView removed;
				if (photonViewList.TryGetValue((int)m[1], out removed) && removed != null) UnityEngine.Object.Destroy(removed.gameObject);
				break;
			case "friends":
				string[] names = (string[])m[1];
				bool[] online = (bool[])m[2];
				string[] rooms = (string[])m[3];
				List<FriendInfo> friends = new List<FriendInfo>();
				for (int i = 0; i < names.Length; i++)
				{
					friends.Add(new FriendInfo { Name = names[i], IsOnline = online[i], Room = rooms[i] });
				}
				PhotonNetwork.Friends = friends;
				Host.SendToAll("OnUpdatedFriendList");
				break;
		}
	}

	void Pong(int sentAt, int serverTime)
	{
		long now = clock.ElapsedMilliseconds;
		ping = (int)(now - sentAt);
		serverTimeOffset = serverTime + ping / 2 - now;
	}

	static RoomInfo[] Rooms(object[] list)
	{
		RoomInfo[] rooms = new RoomInfo[list.Length];
		for (int i = 0; i < list.Length; i++) rooms[i] = new RoomInfo((Hashtable)list[i]);
		return rooms;
	}

	internal void NewSceneLoaded()
	{
		if (loadingLevelAndPausedNetwork)
		{
			loadingLevelAndPausedNetwork = false;
			PhotonNetwork.isMessageQueueRunning = true;
		}
	}
}

/// <summary>The hidden object that runs the network dispatch each frame.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	void Update() { PhotonNetwork.networkingPeer.Dispatch(); }

	void OnLevelWasLoaded(int level) { PhotonNetwork.networkingPeer.NewSceneLoaded(); }

	void OnApplicationQuit() { PhotonNetwork.Disconnect(); }

	void OnDestroy() { PhotonNetwork.networkingPeer.ResetState(); }
}
