// Stand-in for UnityEngine.Random: Unity's random numbers (float ranges inclusive, int ranges exclusive of max);
// a run started by Host.Reset gets the same sequence each time.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random rng = new System.Random();

		// Host.Reset starts every run on the same sequence, so that runs repeat.
		internal static void Reset() { rng = new System.Random(1); }

		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return min + (int)(rng.NextDouble() * ((long)max - min));
			return min - (int)(rng.NextDouble() * ((long)min - max));
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
				return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
			}
		}
	}
}
