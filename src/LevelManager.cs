using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Progress on each of the GameInfo.numLevels levels and the play stats it is told to add. A level has
/// three goals: its gaps found, events won and score (cash earned there). A level is complete when
/// all three are met, and each level after the first can be played once the one before it is
/// complete. Loaded in Awake and saved with the profile (PlayerManager.SavePrefs calls SaveStuff).
/// </summary>
public class LevelManager : MonoBehaviour
{
	public static LevelManager instance;

	// Per level: gaps the level holds (counted when it is played), gaps found, events won and score.
	public int[] totalGaps;
	public int[] gapsFound;
	public int[] eventsWon;
	public int[] scores;

	public int racersMet;
	public int eventsDone;
	public float distanceDriven;

	List<string>[] gapNames;

	/// <summary>
	/// The level being played (scenes 3 on; in a room the last level is scene 8), or -1 outside a game.
	/// </summary>
	public int currentLevel
	{
		get { return GameUtils.AreWeInGame() ? Mathf.Min(Application.loadedLevel - 3, GameInfo.numLevels - 1) : -1; }
	}

	void Awake()
	{
		instance = this;

		int levels = GameInfo.numLevels;
		totalGaps = new int[levels];
		gapsFound = new int[levels];
		eventsWon = new int[levels];
		scores = new int[levels];
		gapNames = new List<string>[levels];

		for (int i = 0; i < levels; i++)
		{
			totalGaps[i] = PlayerPrefs.GetInt("Level" + i + "TotalGaps", 0);
			eventsWon[i] = PlayerPrefs.GetInt("Level" + i + "EventsWon", 0);
			scores[i] = PlayerPrefs.GetInt("Level" + i + "Score", 0);
			gapNames[i] = new List<string>();
			string saved = PlayerPrefs.GetString("Level" + i + "Gaps", string.Empty);
			if (saved != string.Empty)
				gapNames[i].AddRange(saved.Split(';'));
			gapsFound[i] = gapNames[i].Count;
		}

		racersMet = PlayerPrefs.GetInt("RacersMet", 0);
		eventsDone = PlayerPrefs.GetInt("EventsDone", 0);
		distanceDriven = PlayerPrefs.GetFloat("LevelDistanceDriven", 0);
	}

	void OnLevelWasLoaded(int sceneIndex)
	{
		int level = currentLevel;
		if (level < 0)
			return;

		// The level's gaps are its named gap triggers.
		List<string> names = new List<string>();
		foreach (SimpleGapTrigger gap in FindObjectsOfType(typeof(SimpleGapTrigger)))
		{
			if (gap.gapName != string.Empty && !names.Contains(gap.gapName))
				names.Add(gap.gapName);
		}
		totalGaps[level] = names.Count;
	}

	public void SaveStuff()
	{
		for (int i = 0; i < totalGaps.Length; i++)
		{
			PlayerPrefs.SetInt("Level" + i + "TotalGaps", totalGaps[i]);
			PlayerPrefs.SetInt("Level" + i + "EventsWon", eventsWon[i]);
			PlayerPrefs.SetInt("Level" + i + "Score", scores[i]);
			PlayerPrefs.SetString("Level" + i + "Gaps", string.Join(";", gapNames[i].ToArray()));
		}
		PlayerPrefs.SetInt("RacersMet", racersMet);
		PlayerPrefs.SetInt("EventsDone", eventsDone);
		PlayerPrefs.SetFloat("LevelDistanceDriven", distanceDriven);
	}

	public int GetLevelTargetEventsWon(int level)
	{
		return 3 + level * 2;
	}

	public int GetLevelTargetScore(int level)
	{
		return 25000 * (level + 1);
	}

	/// <summary>
	/// The average of the three goals, each counted up to its target: 0 to 1, where 1 is complete.
	/// A level whose gaps were never counted has its gap goal at 0.
	/// </summary>
	public float GetLevelProgress(int level)
	{
		if (level < 0 || level >= totalGaps.Length)
			return 0f;
		float gaps = totalGaps[level] > 0 ? Mathf.Clamp01((float)gapsFound[level] / totalGaps[level]) : 0f;
		float events = Mathf.Clamp01((float)eventsWon[level] / GetLevelTargetEventsWon(level));
		float score = Mathf.Clamp01((float)scores[level] / GetLevelTargetScore(level));
		return (gaps + events + score) / 3f;
	}

	/// <summary>
	/// The web build leaves out the third and fourth levels.
	/// </summary>
	public bool IsLevelLockedForPlatform(int level)
	{
		return GameUtils.IsWeb() && (level == 2 || level == 3);
	}

	public bool CanPlayLevel(int level)
	{
		if (IsLevelLockedForPlatform(level))
			return false;
		return level == 0 || GetLevelProgress(level - 1) >= 1f;
	}

	public int GetNumGapsHit()
	{
		int sum = 0;
		foreach (int hit in gapsFound)
			sum += hit;
		return sum;
	}

	public int GetTotalNumGaps()
	{
		int sum = 0;
		foreach (int total in totalGaps)
			sum += total;
		return sum;
	}

	/// <summary>
	/// A gap found in the current level counts once, however often it is jumped.
	/// </summary>
	public void AddGapHit(string gapName)
	{
		int level = currentLevel;
		if (level < 0 || gapNames[level].Contains(gapName))
			return;
		gapNames[level].Add(gapName);
		gapsFound[level] = gapNames[level].Count;
		CheckLevelCompleted(level);
	}

	public void AddEventWon()
	{
		int level = currentLevel;
		if (level < 0)
			return;
		eventsWon[level]++;
		CheckLevelCompleted(level);
	}

	/// <summary>
	/// Cash earned in a level is that level's score.
	/// </summary>
	public void AddStatCashEarned(int cash)
	{
		int level = currentLevel;
		if (level < 0)
			return;
		scores[level] += cash;
		CheckLevelCompleted(level);
	}

	public void AddStatEventsDone()
	{
		eventsDone++;
	}

	public void AddStatRacerMet()
	{
		racersMet++;
	}

	public void AddStatDistanceDriven(float distance)
	{
		distanceDriven += distance;
	}

	// The first four levels each have a completion achievement.
	void CheckLevelCompleted(int level)
	{
		if (level < 4)
			Achievements.instance.CheckAchievement(Achievement.COMPLETED_LEVEL_1 + level, GetLevelProgress(level) >= 1f);
	}
}
