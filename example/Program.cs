// The start: a later issue fills in Unity's part (scenes, prefabs, frame loop, typed commands).
public static class Program
{
	public static void Main(string[] args)
	{
		System.Console.WriteLine("not yet: the scenes are registered by a later issue");
	}
}
