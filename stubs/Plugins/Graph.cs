// Stands in for Rapid.Tools' Graph log (namespace Rapid.Tools): named log windows that keep the values and events
// logged into them, with their styles; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Rapid.Tools
{
	public class GraphLogStyle
	{
		public string name;
		public Color windowColor;
		public Color eventColor;
		public Color[] lineColors;

		public GraphLogStyle(string name, Color windowColor, Color eventColor, Color[] lineColors)
		{
			this.name = name;
			this.windowColor = windowColor;
			this.eventColor = eventColor;
			this.lineColors = lineColors;
		}
	}

	public class GraphLog
	{
		public string[] variables;
		public GraphLogStyle style;
		public readonly List<float[]> values = new List<float[]>();
		public readonly List<string> events = new List<string>();
	}

	public class Graph
	{
		public static Graph Instance { get; private set; }
		public readonly Dictionary<string, GraphLogStyle> styles = new Dictionary<string, GraphLogStyle>();
		public readonly Dictionary<string, GraphLog> logs = new Dictionary<string, GraphLog>();

		public static void Initialize() { Instance = new Graph(); }
		public static void Dispose() { Instance = null; }

		public void AddStyle(GraphLogStyle style) { styles[style.name] = style; }

		public GraphLog CreateLog(string name, string[] variables, string style = null)
		{
			GraphLog log = new GraphLog();
			log.variables = variables;
			if (style != null) styles.TryGetValue(style, out log.style);
			logs[name] = log;
			return log;
		}

		static GraphLog Window(string name, int count)
		{
			if (Instance == null) return null;
			GraphLog log;
			if (!Instance.logs.TryGetValue(name, out log))
			{
				string[] variables = new string[count];
				for (int i = 0; i < count; i++) variables[i] = name + i;
				log = Instance.CreateLog(name, variables);
			}
			return log;
		}

		public static void Log(string window, Vector2 value) { Log(window, value.x, value.y); }
		public static void Log(string window, params float[] values)
		{
			GraphLog log = Window(window, values.Length);
			if (log != null) log.values.Add(values);
		}
		public static void LogEvent(string window, string name) { LogEvent(window, name, Color.white); }
		public static void LogEvent(string window, string name, Color color)
		{
			GraphLog log = Window(window, 0);
			if (log != null) log.events.Add(name);
		}
	}
}
