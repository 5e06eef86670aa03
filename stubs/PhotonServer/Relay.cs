// Stand-in for Photon's game server (master + game server in one): a loopback TCP relay keeping the
// lobby's room list, rooms with their properties and players, the master client, server time, friends
// lookup, and routing RPCs (buffered ones kept for late joiners until removed).
// Frames are Protocol.WriteFrame'd object[] messages: { "op", args... }.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PhotonServer.Wire;

namespace PhotonServer
{
	public class Relay
	{
		public const int DefaultPort = 5055;

		class Conn
		{
			public Stream stream;
			public TcpClient client;
			public string name = "";
			public GameRoom room;
			public int actor;
			public Hashtable props = new Hashtable();
		}

		class GameRoom
		{
			public string name;
			public bool open, visible;
			public int maxPlayers, nextActor = 1, master;
			public Hashtable props = new Hashtable();
			public string[] lobbyProps = new string[0];
			public List<Conn> players = new List<Conn>();
			public List<object[]> buffered = new List<object[]>(); // { senderActor, viewId, message }
		}

		readonly TcpListener listener;
		readonly List<Conn> conns = new List<Conn>();
		readonly Dictionary<string, GameRoom> rooms = new Dictionary<string, GameRoom>();
		readonly object sync = new object();
		public TextWriter log;

		public Relay(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public static int ServerTime { get { return Environment.TickCount; } }

		public static void Main(string[] args)
		{
			int port = DefaultPort;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
			}
			Relay relay = new Relay(port);
			relay.log = Console.Out;
			relay.Start();
			Console.WriteLine("PhotonServer listening on 127.0.0.1:" + relay.Port);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			listener.Start();
			new Thread(AcceptLoop) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
			lock (sync) { foreach (Conn c in conns.ToArray()) c.client.Close(); }
		}

		void AcceptLoop()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					client.NoDelay = true;
					Conn c = new Conn { client = client, stream = client.GetStream() };
					lock (sync) conns.Add(c);
					new Thread(() => ReadLoop(c)) { IsBackground = true }.Start();
				}
			}
			catch (Exception) { }
		}

		void ReadLoop(Conn c)
		{
			try
			{
				object[] m;
				while ((m = Protocol.ReadFrame(c.stream)) != null)
				{
					lock (sync) Handle(c, m);
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException || e is ObjectDisposedException)) Log("error from " + c.name + ": " + e);
			}
			lock (sync)
			{
				LeaveRoom(c);
				conns.Remove(c);
			}
			c.client.Close();
			Log("disconnected: " + c.name);
		}

		void Log(string s)
		{
			if (log != null) lock (log) log.WriteLine(s);
		}

		static void Send(Conn c, params object[] m)
		{
			try { Protocol.WriteFrame(c.stream, m); }
			catch (Exception) { c.client.Close(); }
		}

		void Handle(Conn c, object[] m)
		{
			string op = (string)m[0];
			switch (op)
			{
				case "hello":
					c.name = (string)m[1];
					Log("connected: " + c.name);
					Send(c, "welcome", m[2], ServerTime);
					break;
				case "lobby":
					Send(c, "lobby", RoomList());
					break;
				case "ping":
					Send(c, "pong", m[1], ServerTime);
					break;
				case "name":
					c.name = (string)m[1];
					if (c.room != null)
					{
						Hashtable h = new Hashtable();
						h[(byte)255] = c.name;
						c.props[(byte)255] = c.name;
						Others(c, "props", c.actor, h);
					}
					break;
				case "create":
					string roomName = (string)m[1] ?? Guid.NewGuid().ToString();
					if (c.room != null || rooms.ContainsKey(roomName))
					{
						Send(c, "createfailed", "A game with the name " + roomName + " already exists.");
						break;
					}
					GameRoom r = new GameRoom
					{
						name = roomName, visible = (bool)m[2], open = (bool)m[3], maxPlayers = (int)m[4],
						props = (Hashtable)m[5] ?? new Hashtable(), lobbyProps = (string[])m[6] ?? new string[0]
					};
					rooms[roomName] = r;
					Log(c.name + " created room " + roomName);
					Join(c, r, (Hashtable)m[7], true);
					break;
				case "join":
					GameRoom room;
					if (c.room != null || !rooms.TryGetValue((string)m[1], out room)) Send(c, "joinfailed", "Game does not exist");
					else if (!room.open) Send(c, "joinfailed", "Game closed");
					else if (room.maxPlayers > 0 && room.players.Count >= room.maxPlayers) Send(c, "joinfailed", "Game full");
					else Join(c, room, (Hashtable)m[2], false);
					break;
				case "leave":
					LeaveRoom(c);
					Send(c, "left");
					Send(c, "lobby", RoomList());
					break;
				case "props":
					if (c.room == null) break;
					foreach (Conn p in c.room.players)
					{
						if (p.actor == (int)m[1]) Merge(p.props, (Hashtable)m[2]);
					}
					Others(c, "props", m[1], m[2]);
					break;
				case "roomprops":
					if (c.room == null) break;
					Merge(c.room.props, (Hashtable)m[1]);
					Others(c, "roomprops", m[1]);
					LobbyUpdate();
					break;
				case "rpc": // { "rpc", to (-1 others, -2 master, -3 all with the sender, actor), buffered, viewId, payload }
					if (c.room == null) break;
					int to = (int)m[1];
					object[] msg = new object[] { "rpc", c.actor, ServerTime, m[4] };
					foreach (Conn p in c.room.players)
					{
						if ((p != c && (to == -1 || (to == -2 && p.actor == c.room.master) || p.actor == to)) || to == -3) Send(p, msg);
					}
					if ((bool)m[2]) c.room.buffered.Add(new object[] { c.actor, (int)m[3], msg });
					Log("rpc from " + c.name + " to " + to + (((bool)m[2]) ? " (buffered)" : ""));
					break;
				case "ser": // observed components' state, to the others
					if (c.room != null) Others(c, "ser", c.actor, ServerTime, m[1]);
					break;
				case "destroy": // a networked object removed by its owner or the master client
					if (c.room != null) Others(c, "destroy", m[1]);
					break;
				case "removerpcs": // { "removerpcs", actor or 0, viewId or 0 }
					if (c.room == null) break;
					int actor = (int)m[1], view = (int)m[2];
					c.room.buffered.RemoveAll(b => (actor > 0 && (int)b[0] == actor) || (view > 0 && (int)b[1] == view));
					break;
				case "friends":
					string[] names = (string[])m[1];
					bool[] online = new bool[names.Length];
					string[] inRoom = new string[names.Length];
					for (int i = 0; i < names.Length; i++)
					{
						Conn f = conns.Find(x => x.name == names[i]);
						online[i] = f != null;
						inRoom[i] = (f != null && f.room != null) ? f.room.name : "";
					}
					Send(c, "friends", names, online, inRoom);
					break;
			}
		}

		static void Merge(Hashtable target, Hashtable changes)
		{
			foreach (KeyValuePair<object, object> p in changes)
			{
				if (p.Value == null) target.Remove(p.Key);
				else target[p.Key] = p.Value;
			}
		}

		void Others(Conn c, params object[] m)
		{
			foreach (Conn p in c.room.players)
			{
				if (p != c) Send(p, m);
			}
		}

		void Join(Conn c, GameRoom r, Hashtable props, bool created)
		{
			c.room = r;
			c.actor = r.nextActor++;
			c.props = props ?? new Hashtable();
			c.props[(byte)255] = c.name;
			if (r.players.Count == 0) r.master = c.actor;
			r.players.Add(c);
			List<object> players = new List<object>();
			foreach (Conn p in r.players) players.Add(new object[] { p.actor, p.props });
			Send(c, "joined", Info(r, false), c.actor, players.ToArray(), r.master, created);
			Others(c, "enter", c.actor, c.props);
			foreach (object[] b in r.buffered) Send(c, (object[])b[2]);
			Log(c.name + " joined room " + r.name + " as actor " + c.actor);
			LobbyUpdate();
		}

		void LeaveRoom(Conn c)
		{
			GameRoom r = c.room;
			if (r == null) return;
			r.players.Remove(c);
			c.room = null;
			if (r.players.Count == 0)
			{
				rooms.Remove(r.name);
			}
			else
			{
				if (r.master == c.actor)
				{
					r.master = int.MaxValue;
					foreach (Conn p in r.players) r.master = Math.Min(r.master, p.actor);
				}
				foreach (Conn p in r.players) Send(p, "exit", c.actor, r.master);
			}
			Log(c.name + " left room " + r.name);
			LobbyUpdate();
		}

		static Hashtable Info(GameRoom r, bool lobby)
		{
			Hashtable h = new Hashtable();
			h["n"] = r.name;
			h["o"] = r.open;
			h["v"] = r.visible;
			h["m"] = r.maxPlayers;
			h["c"] = r.players.Count;
			Hashtable props = r.props;
			if (lobby)
			{
				props = new Hashtable();
				foreach (string k in r.lobbyProps)
				{
					if (r.props.ContainsKey(k)) props[k] = r.props[k];
				}
			}
			h["p"] = props;
			return h;
		}

		object[] RoomList()
		{
			List<object> list = new List<object>();
			foreach (GameRoom r in rooms.Values)
			{
				if (r.visible) list.Add(Info(r, true));
			}
			return list.ToArray();
		}

		void LobbyUpdate()
		{
			object[] list = RoomList();
			foreach (Conn c in conns)
			{
				if (c.room == null && c.name != null) Send(c, "rooms", list);
			}
		}
	}
}
