/// <summary>
/// Settings of the web build's Steam page prompt (GUIUtils.ShowSteamGreenlight): the sites it is
/// shown on (';'-separated parts of the page address), its PlayerPrefs keys and the page it opens.
/// </summary>
public static class MobBot
{
	public static string STEAM_DEV_ARRAY = "games.example";
	public const string STEAM_USER_PLAYED = "SteamUserPlayed";
	public const string STEAM_TUTORIAL_LEVEL_STILLPLAYED = "SteamTutorialLevel";
	public static string STEAM_ADD_LINK = "http://store.steampowered.com/app/STEAM_APP_ID";
}
