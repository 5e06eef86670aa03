// Stand-in for UnityEngine.Application: levels registered by the host (Host.RegisterScene) and loaded at the
// end of the frame; platform and web player flavour set by the host; OpenURL, ExternalEval and screenshots
// are recorded in Host.log (OpenURL also in Host.openedURLs); Quit sets Host.quitRequested.
namespace UnityEngine
{
	public static class Application
	{
		internal static int loadedLevelValue = -1;
		internal static string loadedLevelNameValue = "";

		public static int loadedLevel { get { return loadedLevelValue; } }
		public static string loadedLevelName { get { return loadedLevelNameValue; } }

		public static int levelCount
		{
			get
			{
				int count = 0;
				foreach (int index in Engine.scenes.Keys) count = Mathf.Max(count, index + 1);
				return count;
			}
		}

		public static void LoadLevel(int index)
		{
			if (!Engine.scenes.ContainsKey(index))
			{
				Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLevel = index;
		}

		public static void LoadLevel(string name)
		{
			foreach (var scene in Engine.scenes)
				if (scene.Value.name == name) { LoadLevel(scene.Key); return; }
			Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}

		// Every registered level is on disk (nothing streams).
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return Engine.scenes.ContainsKey(levelIndex); }

		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			foreach (var scene in Engine.scenes.Values)
				if (scene.name == levelName) return true;
			return false;
		}

		public static float GetStreamProgressForLevel(int levelIndex) { return CanStreamedLevelBeLoaded(levelIndex) ? 1f : 0f; }

		public static RuntimePlatform platform { get { return Host.platform; } }

		public static bool isWebPlayer
		{
			get { return Host.isWebPlayer || Host.platform == RuntimePlatform.WindowsWebPlayer || Host.platform == RuntimePlatform.OSXWebPlayer; }
		}

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		// The web player's data file address, and its src: the file name relative to the page.
		public static string absoluteURL { get { return Host.absoluteURL ?? ""; } }

		public static string srcValue
		{
			get { return absoluteURL.Substring(absoluteURL.LastIndexOf('/') + 1); }
		}

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static bool runInBackground { get; set; }

		public static void OpenURL(string url)
		{
			Host.openedURLs.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }

		public static void CaptureScreenshot(string filename, int superSize = 0) { Debug.Log("CaptureScreenshot: " + filename); }

		// The player quits at the end of the frame: OnApplicationQuit to every script, PlayerPrefs saved.
		public static void Quit()
		{
			Host.quitRequested = true;
			Engine.quitPending = true;
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13,
		FlashPlayer = 15, MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21,
		BB10Player = 22, TizenPlayer = 23, PSP2 = 24, PS4 = 25, PSMPlayer = 26, XboxOne = 27
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum Space { World, Self }

	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
}
