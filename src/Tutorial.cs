using UnityEngine;

/// <summary>
/// The first-run tutorial: from the welcome screen to the garage, buying and choosing a car, level
/// select and the first game. The menu, the garage and the game advance it with NextTut; the step
/// is kept in PlayerPrefs.
/// </summary>
public static class Tutorial
{
	public static TutorialState tutorial_state
	{
		get { return (TutorialState)PlayerPrefs.GetInt("TutorialState", (int)TutorialState.None); }
		set { PlayerPrefs.SetInt("TutorialState", (int)value); }
	}

	public static void StartTut()
	{
		tutorial_state = TutorialState.MainMenu;
	}

	/// <summary>
	/// Moves to the next step; after the game step the tutorial is finished. Does nothing while no
	/// tutorial runs.
	/// </summary>
	public static void NextTut()
	{
		TutorialState state = tutorial_state;
		if (state == TutorialState.None)
			return;

		if (state == TutorialState.Game)
		{
			tutorial_state = TutorialState.None;
		}
		else
		{
			tutorial_state = state + 1;
		}
		PlayerPrefs.Save();
	}

	public static bool DoingTutorial()
	{
		return tutorial_state != TutorialState.None;
	}

	/// <summary>
	/// The welcome screen was passed (MainMenu stores "FirstTime" when it is continued).
	/// </summary>
	public static bool HasFinishedTutorial()
	{
		return PlayerPrefs.GetInt("FirstTime", 0) == 1;
	}

	public static bool DoneTankTutorial()
	{
		return PlayerPrefs.GetInt("TankTutorialDone", 0) == 1;
	}

	public static void FinishTankTutorial()
	{
		PlayerPrefs.SetInt("TankTutorialDone", 1);
		PlayerPrefs.Save();
	}
}
