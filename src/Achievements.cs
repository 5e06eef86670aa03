using UnityEngine;

/// <summary>
/// Unlocks achievements once and keeps them in PlayerPrefs. Titles and descriptions come from
/// Language; Steam builds also hand each unlock on to Steam.
/// </summary>
public class Achievements : MonoBehaviour
{
	public static Achievements instance;

	// Left out of the web build, which lacks those levels, most cars and shooting.
	static readonly Achievement[] webHidden = new Achievement[] {
		Achievement.COMPLETED_LEVEL_3, Achievement.COMPLETED_LEVEL_4, Achievement.COLLECT_30_CARS, Achievement.FULLY_LEVEL_30_CARS,
		Achievement.FULLY_LEVEL_20_CARS, Achievement.COLLECT_20_CARS, Achievement.GET_SPECIAL_CARS, Achievement.SHOT_PLAYER };

	void Awake()
	{
		instance = this;
	}

	public static bool GotAchievement(Achievement achievement)
	{
		return PlayerPrefs.GetInt("Achievement_" + achievement, 0) == 1;
	}

	/// <summary>
	/// Unlocks the achievement when the condition holds and it is not unlocked yet.
	/// </summary>
	public void CheckAchievement(Achievement achievement, bool condition)
	{
		if (!condition || GotAchievement(achievement))
			return;

		PlayerPrefs.SetInt("Achievement_" + achievement, 1);
		PlayerPrefs.Save();

		if (EventGUI.A != null)
			EventGUI.A.ShowFeedback(Language.Get("ACHIEVEMENT_UNLOCKED", "Achievements") + ": " + GetAchievTitle(achievement, "Title"), Color.yellow, 3f);

		if (GameUtils.IsSteam())
			MINEVELSteamworks.UnlockAchievement(achievement.ToString());
	}

	public void CheckUnlockedCars()
	{
		int owned = PlayerManager.A.GetNumUnlockedCars();
		CheckAchievement(Achievement.COLLECT_20_CARS, owned >= 20);
		CheckAchievement(Achievement.COLLECT_30_CARS, owned >= 30);

		int specials = 0;
		int ownedSpecials = 0;
		foreach (CarInfo car in PlayerManager.A.cars)
		{
			if (car.specialUnlockType == CarSpecialUnlockType.none)
				continue;
			specials++;
			if (car.unlocked)
				ownedSpecials++;
		}
		CheckAchievement(Achievement.GET_SPECIAL_CARS, specials > 0 && ownedSpecials == specials);
	}

	public void CheckMaxedOutCars()
	{
		int maxed = PlayerManager.A.GetNumMaxedCars();
		CheckAchievement(Achievement.FULLY_LEVEL_20_CARS, maxed >= 20);
		CheckAchievement(Achievement.FULLY_LEVEL_30_CARS, maxed >= 30);
	}

	public void CheckEventsWon(int wins)
	{
		CheckAchievement(Achievement.WIN_10_EVENTS, wins >= 10);
		CheckAchievement(Achievement.WIN_100_EVENTS, wins >= 100);
	}

	/// <summary>
	/// The achievement's text: type "Title" and "Desc" give its title and description, an empty type
	/// the text shown before it is earned.
	/// </summary>
	public string GetAchievTitle(Achievement achievement, string type)
	{
		string key = type == string.Empty ? achievement.ToString() : achievement + "_" + type;
		return Language.Get(key, "Achievements");
	}

	public int GetTotalAchievements()
	{
		return System.Enum.GetValues(typeof(Achievement)).Length;
	}

	public int GetTotalAvailableAchievements()
	{
		return GetTotalAchievements() - (GameUtils.IsWeb() ? webHidden.Length : 0);
	}

	public int GetUnlockedAchievments()
	{
		int unlocked = 0;
		foreach (Achievement achievement in System.Enum.GetValues(typeof(Achievement)))
		{
			if (GotAchievement(achievement) && !(GameUtils.IsWeb() && System.Array.IndexOf(webHidden, achievement) >= 0))
				unlocked++;
		}
		return unlocked;
	}
}
