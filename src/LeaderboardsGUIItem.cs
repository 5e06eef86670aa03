using UnityEngine;

/// <summary>
/// On the leaderboard row prefab: the labels MainMenuGUI fills.
/// </summary>
public class LeaderboardsGUIItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel scoreLabel;
}
