/// <summary>
/// Which screen of the main menu is showing; MainMenu switches between them.
/// </summary>
public enum MainMenuState
{
	Main,
	LevelSelect
}
