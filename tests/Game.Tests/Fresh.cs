using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

// A new run of the game inside this test process, as a new process would start it: the engine is reset
// (Host.Reset) and every static field of the game's assembly (the game and the stand-ins compiled with it)
// gets back the value it had when the tests were loaded.
static class Fresh
{
	static readonly List<KeyValuePair<FieldInfo, object>> start = new List<KeyValuePair<FieldInfo, object>>();

	[ModuleInitializer]
	internal static void Snapshot()
	{
		foreach (Type type in typeof(PlayerManager).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters)
				continue;
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!field.IsLiteral)
					start.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
		}
	}

	public static void Run()
	{
		PhotonNetwork.Disconnect();
		Host.Reset();
		foreach (KeyValuePair<FieldInfo, object> pair in start)
		{
			object value = Copy(pair.Value);
			if (!pair.Key.IsInitOnly)
				pair.Key.SetValue(null, value);
			else if (value is IList && !(value is Array))
			{
				IList list = (IList)pair.Key.GetValue(null);
				list.Clear();
				foreach (object item in (IList)value)
					list.Add(item);
			}
			else if (value is IDictionary)
			{
				IDictionary dictionary = (IDictionary)pair.Key.GetValue(null);
				dictionary.Clear();
				foreach (DictionaryEntry entry in (IDictionary)value)
					dictionary[entry.Key] = entry.Value;
			}
		}
	}

	static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

	// Arrays, lists, dictionaries and the game's own plain objects (settings) are copied, so that what a
	// run changes in them is not kept.
	static object Copy(object value)
	{
		if (value != null && value.GetType().Assembly == typeof(PlayerManager).Assembly && value.GetType().IsClass && !(value is UnityEngine.Object) && !(value is Delegate))
			return memberwiseClone.Invoke(value, null);
		if (value is Array)
			return ((Array)value).Clone();
		if ((value is IList || value is IDictionary) && value.GetType().GetConstructor(Type.EmptyTypes) != null)
		{
			object copy = Activator.CreateInstance(value.GetType());
			if (value is IList)
				foreach (object item in (IList)value)
					((IList)copy).Add(item);
			else
				foreach (DictionaryEntry entry in (IDictionary)value)
					((IDictionary)copy)[entry.Key] = entry.Value;
			return copy;
		}
		return value;
	}
}

// The game started from the example's scenes and driven by the typed commands, as a user runs it.
static class Play
{
	// A new start of the game, with a stored profile (a PlayerPrefs file) or a flavour set up first. No game
	// server is reached unless setUp points PhotonNetwork at one.
	public static void Start(string prefs = null, Action setUp = null)
	{
		Fresh.Run();
		PhotonNetwork.ServerPort = 9;
		Host.PrefsPath = prefs;
		if (setUp != null)
			setUp();
		Scenes.Register();
		Host.LoadFirstScene();
		Run("wait 1.5");
	}

	// A returning player's profile: the first start's welcome, and the tutorial it starts, were passed.
	public static void Returning() { PlayerPrefs.SetInt("FirstTime", 1); }

	// The commands in turn; what the last one printed.
	public static string Run(params string[] lines)
	{
		string output = string.Empty;
		foreach (string line in lines)
			output = Commands.Run(line);
		return output;
	}

	// Network replies come in real time: frames run until they have.
	public static void Until(Func<bool> done)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done())
		{
			Xunit.Assert.True(clock.ElapsedMilliseconds < 10000, "timed out");
			Host.Step();
			System.Threading.Thread.Sleep(2);
		}
	}

	// The player drives toward the target by the arrow keys as long as it takes to be done: throttle held while
	// the target is ahead or the car is slow, steering left or right toward it. Each frame runs then.
	public static void DriveTo(Func<Vector3> target, Func<bool> done, Action frame = null)
	{
		Transform car = GameManager.A.GetPlayer().transform;
		for (int frames = 0; !done(); frames++)
		{
			Xunit.Assert.True(frames < 3000, "not reached");
			Vector3 to = car.InverseTransformPoint(target());
			float angle = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg;
			Host.SetKey(KeyCode.UpArrow, Mathf.Abs(angle) < 45f || car.rigidbody.velocity.magnitude < 8f);
			Host.SetKey(KeyCode.RightArrow, angle > 3f);
			Host.SetKey(KeyCode.LeftArrow, angle < -3f);
			(frame ?? (() => Host.Step()))();
		}
		foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.LeftArrow })
			Host.SetKey(key, false);
	}

	// The example as its own process (the game ends its process on quitting): its printed output.
	public static string Example(string options, string input)
	{
		var start = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + typeof(Scenes).Assembly.Location + "\" " + options)
		{ RedirectStandardInput = true, RedirectStandardOutput = true };
		System.Diagnostics.Process game = System.Diagnostics.Process.Start(start);
		game.StandardInput.Write(input);
		game.StandardInput.Close();
		string output = game.StandardOutput.ReadToEnd();
		game.WaitForExit();
		return output;
	}
}

// Another player's game on the game-server stand-in, speaking the server's protocol as PhotonNetwork does.
class Peer
{
	readonly System.Net.Sockets.NetworkStream stream;

	public Peer(int port, string name)
	{
		stream = new System.Net.Sockets.TcpClient("127.0.0.1", port).GetStream();
		stream.ReadTimeout = 5000;
		Send("hello", name, 0);
	}

	public void Send(params object[] message) { PhotonServer.Wire.Protocol.WriteFrame(stream, message); }

	public void Close() { stream.Close(); }

	// The next message of that kind; frames run while it comes.
	public object[] Next(string op)
	{
		object[] message;
		do
		{
			Play.Until(() => stream.DataAvailable);
			message = PhotonServer.Wire.Protocol.ReadFrame(stream);
		}
		while ((string)message[0] != op);
		return message;
	}
}
