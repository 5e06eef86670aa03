// Stand-in for UnityEngine.Time: simulated time, advanced by the frame loop (Engine.Frame), never the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal static float timeValue, deltaTimeValue, fixedTimeValue, realtimeSinceStartupValue, levelLoadTime;
		internal static bool inFixedStep;

		// Inside FixedUpdate, time and deltaTime read the fixed step's, as in Unity.
		public static float time { get { return inFixedStep ? fixedTimeValue : timeValue; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTimeValue; } }
		public static float smoothDeltaTime { get { return deltaTimeValue; } }
		internal static float unscaledDeltaTime { get; set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return realtimeSinceStartupValue; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			timeValue = deltaTimeValue = fixedTimeValue = realtimeSinceStartupValue = levelLoadTime = unscaledDeltaTime = 0f;
			inFixedStep = false;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
