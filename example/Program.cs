// The start: does Unity's part for the game. Options set the build flavour as a Unity build target would,
// the PlayerPrefs file and the game server's address; then scene 0 loads and the typed commands (from a
// script file, then standard input) drive the frame loop.
//   dotnet run --project example -- [--platform <RuntimePlatform>] [--steam] [--steam-client] [--tank]
//       [--<BuildSettings field> [value]] [--prefs <file>] [--server host:port] [+connect_lobby <id>] [script]
// (a "+name value" pair is Steam's launch argument, read by the game itself).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.PrefsPath = Path.Combine(Path.GetTempPath(), "example-playerprefs.txt");
		string script = null;
		for (int i = 0; i < args.Length; i++)
		{
			string option = args[i];
			string value = i + 1 < args.Length ? args[i + 1] : string.Empty;
			if (option.StartsWith("+"))
				i++;
			else if (!option.StartsWith("--"))
				script = option;
			else if (option == "--platform")
				Host.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
			else if (option == "--prefs")
				Host.PrefsPath = args[++i];
			else if (option == "--server")
			{
				string[] address = args[++i].Split(':');
				PhotonNetwork.ServerAddress = address[0];
				if (address.Length > 1)
					PhotonNetwork.ServerPort = int.Parse(address[1]);
			}
			else if (option == "--steam-client")
				Steamworks.SteamAPI.clientRunning = true;
			else if (!SetFlavour(option.Substring(2) == "tank" ? "tankMode" : option.Substring(2), value, ref i))
				Console.WriteLine("unknown option " + option);
		}

		Scenes.Register();
		Host.LoadFirstScene();
		Host.Step(Commands.framesAfter);
		bool echo = script != null || Console.IsInputRedirected;
		int logged = 0;
		foreach (string line in Lines(script))
		{
			if (echo)
				Console.WriteLine("> " + line);
			string output = Commands.Run(line);
			if (output != string.Empty)
				Console.WriteLine(output);
			string last = null;
			for (; logged < Host.log.Count; logged++)
			{
				string entry = Host.log[logged].Split('\n')[0];
				if (entry != last)
					Console.WriteLine("  log: " + entry);
				last = entry;
			}
			if (Host.quitRequested)
				return;
		}
		// The input has ended: the player closes the game, which saves PlayerPrefs as Unity does.
		Commands.Run("quit");
	}

	static IEnumerable<string> Lines(string script)
	{
		if (script != null)
			foreach (string line in File.ReadAllLines(script))
				yield return line;
		string typed;
		while ((typed = Console.ReadLine()) != null)
			yield return typed;
	}

	// A field of GameUtils.buildSettings or of PlatformQualitySettings: a bool is set by its name alone
	// (or followed by true/false), other fields take the next argument.
	static bool SetFlavour(string name, string value, ref int i)
	{
		FieldInfo field = typeof(BuildSettings).GetField(name);
		object target = GameUtils.buildSettings;
		if (field == null)
		{
			field = typeof(PlatformQualitySettings).GetField(name);
			target = null;
		}
		if (field == null)
			return false;
		if (field.FieldType == typeof(bool) && value != "true" && value != "false")
			field.SetValue(target, true);
		else
		{
			field.SetValue(target, Convert.ChangeType(value, field.FieldType));
			i++;
		}
		return true;
	}
}
