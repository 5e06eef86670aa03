// Stand-in for the Unity player's host side (not a Unity API): what the starting program and tests use to
// register scenes and prefabs, run frames with simulated time, feed input and read the printed screen.
// Prefabs: build the GameObject inactive (SetActive(false) before adding scripts, so nothing wakes on the
// asset), set its fields, then RegisterResource: it leaves the scene, becomes an asset and its root is marked
// active, so Instantiate gives active copies whose scripts wake with the fields the host set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		// ---- registries ----

		public static void RegisterScene(int index, string name, Action build) { Engine.scenes[index] = (name, build); }

		public static void RegisterResource(string path, Object asset)
		{
			if (asset is GameObject go)
			{
				MarkAsset(go);
				go.activeSelfValue = true;
			}
			Resources.assets[path] = asset;
		}

		static void MarkAsset(GameObject go)
		{
			go.isAsset = true;
			Engine.objects.Remove(go);
			foreach (Transform child in go.transform.children) MarkAsset(child.gameObject);
		}

		public static void Reset()
		{
			Engine.Reset();
			Resources.assets.Clear();
			Time.Reset();
			Random.Reset();
			Input.Reset();
			GUI.Reset();
			EngineParts.Reset();
			log.Clear();
			openedURLs.Clear();
			quitRequested = false;
			PrefsPath = null;
			platform = RuntimePlatform.WindowsPlayer;
			isWebPlayer = false;
			absoluteURL = "";
			commandLineArgs = new string[0];
			PlayerPrefs.Reset();
			Application.loadedLevelValue = -1;
			Application.loadedLevelNameValue = "";
		}

		public static string PrefsPath;
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static bool isWebPlayer;
		public static string absoluteURL = "";
		public static string[] commandLineArgs = new string[0];

		// ---- frames ----

		public static float frameTime = 0.02f;

		public static void LoadFirstScene()
		{
			Engine.LoadLevelNow(0, false);
			Step();
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Engine.Frame();
		}

		public static void Wait(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds - 1e-4f;
			while (Time.realtimeSinceStartup < end) Engine.Frame();
		}

		// Calls the method by name on every enabled MonoBehaviour of every active GameObject (private too);
		// an IEnumerator result runs as a coroutine; objects without it are skipped.
		public static void SendToAll(string method, object arg = null) { Engine.SendToAll(method, arg); }

		// ---- input ----

		public static void SetKey(KeyCode key, bool held) { Input.SetKey(key, held); }
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }
		public static Vector3 mousePosition;
		public static void Click(string label) { GUI.pendingClick = label; }
		public static string inputString;

		// ---- output ----

		public static List<string> Screen()
		{
			var lines = new List<string> { "scene: " + Application.loadedLevelName };
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is IScreenText text && !c.destroyed && (!(c is Behaviour b) || b.enabled) && text.visibleOnScreen)
						lines.Add(text.screenText);
			}
			lines.AddRange(GUI.drawn);
			return lines;
		}

		public static readonly List<string> log = new List<string>();
		public static readonly List<string> openedURLs = new List<string>();
		public static bool quitRequested;
	}

	// A component that shows text on the printed screen (NGUI labels, popups).
	public interface IScreenText
	{
		bool visibleOnScreen { get; }
		string screenText { get; }
	}
}
