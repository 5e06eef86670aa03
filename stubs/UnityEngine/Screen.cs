// Stand-in for UnityEngine.Screen and UnityEngine.SystemInfo: a fixed 1280x720 window on a plain machine.
namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 here; Unity reports the actual window width.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsImageEffects { get { return true; } }
		public static string deviceName { get { return System.Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
	}
}
