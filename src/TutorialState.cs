/// <summary>
/// The tutorial's steps in order. None: no tutorial running (not started or finished).
/// </summary>
public enum TutorialState
{
	None,
	MainMenu,
	Garage,
	GarageBought,
	LevelSelect,
	Game
}
