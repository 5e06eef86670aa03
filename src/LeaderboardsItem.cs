/// <summary>
/// One leaderboard row: the player's name and score as shown.
/// </summary>
public class LeaderboardsItem
{
	public string name;
	public string score;
}
