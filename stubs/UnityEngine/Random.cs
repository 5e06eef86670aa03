// Stand-in for UnityEngine.Random: Unity's random numbers (float ranges inclusive, int ranges exclusive of max).
namespace UnityEngine
{
	public sealed class Random
	{
		static readonly System.Random rng = new System.Random();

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
