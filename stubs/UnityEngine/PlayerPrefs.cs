// Stand-in for UnityEngine.PlayerPrefs: typed key/value storage kept in memory and written to the file
// Host.PrefsPath on Save (and when the application quits); loaded from it on first use.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == Host.PrefsPath) return values;
				values = new Dictionary<string, object>();
				loadedFrom = Host.PrefsPath;
				if (loadedFrom != null && File.Exists(loadedFrom))
					foreach (string line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3) continue;
						string key = Unescape(parts[1]), v = Unescape(parts[2]);
						if (parts[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (parts[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
						else values[key] = v;
					}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			if (Host.PrefsPath == null) return;
			var sb = new StringBuilder();
			foreach (var pair in Values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string v = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : pair.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : (string)pair.Value;
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(Host.PrefsPath, sb.ToString(), Encoding.UTF8);
		}

		internal static void Reset() { values = null; loadedFrom = null; }
	}
}
