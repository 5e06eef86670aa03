/// <summary>
/// The popup open over the main menu. While it is not None the other menu buttons ignore presses.
/// </summary>
public enum PopUpState
{
	None,
	Options,
	Leaderboards,
	Achievements,
	Credits,
	FreeCredits,
	FriendJoin
}
