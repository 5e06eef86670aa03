/// <summary>
/// Localised texts, looked up by key and section. No language data ships with the game, so every
/// key reads as itself.
/// </summary>
public static class Language
{
	// Section of the in-game HUD texts.
	public const string hudLocal = "HUD";

	public static string Get(string key)
	{
		return key;
	}

	public static string Get(string key, string section)
	{
		return Get(key);
	}
}
