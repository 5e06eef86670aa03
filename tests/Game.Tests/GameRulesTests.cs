using System.IO;
using UnityEngine;
using Xunit;

// Rules of the game's own classes: level progress, achievements, the tutorial,
// car levels and names.
public class GameRulesTests
{
	/// <summary>
	/// The component is added to an inactive object, so Unity runs none of its Awake or Start; it
	/// only fills the static reference the rules read.
	/// </summary>
	static T Asleep<T>() where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void CompletingALevelsGoalsUnlocksTheNextAndIsSaved()
	{
		Fresh.Run();
		Host.RegisterScene(3, "Level1", () => { });
		Application.LoadLevel(3);
		Host.Step();
		PlayerManager.A = Asleep<PlayerManager>();
		GameManager.A = Asleep<GameManager>();
		new GameObject("Achievements").AddComponent<Achievements>();
		var levels = new GameObject("Levels").AddComponent<LevelManager>();
		// Level 0 gets two gaps, so the three hits below, one of them a repeat, must count as two.
		levels.totalGaps[0] = 2;

		levels.AddGapHit("bridge");
		levels.AddGapHit("bridge");
		levels.AddGapHit("tunnel");
		// The events target is met here, so the score target is the only goal left and level 1
		// stays locked until cash is earned.
		for (int i = 0; i < levels.GetLevelTargetEventsWon(0); i++)
			levels.AddEventWon();
		Assert.Equal(2, levels.GetNumGapsHit());
		Assert.False(levels.CanPlayLevel(1));

		levels.AddStatCashEarned(levels.GetLevelTargetScore(0));
		Assert.True(levels.CanPlayLevel(1));
		Assert.False(levels.CanPlayLevel(2));
		Assert.True(Achievements.GotAchievement(Achievement.COMPLETED_LEVEL_1));

		levels.SaveStuff();
		// A fresh LevelManager reads the saved progress, so level 1 is playable without replaying
		// level 0.
		Assert.True(new GameObject("Reloaded").AddComponent<LevelManager>().CanPlayLevel(1));
	}

	[Fact]
	public void AnAchievementUnlocksOnceAndIsKeptAcrossRuns()
	{
		string prefs = Path.GetTempFileName();
		try
		{
			Fresh.Run();
			// Fresh.Run is always followed by setting this path, so the second run reads the file
			// the first one wrote.
			Host.PrefsPath = prefs;
			var achievements = new GameObject("Achievements").AddComponent<Achievements>();
			// A false check never unlocks, and a second true check must not count the achievement
			// twice.
			achievements.CheckAchievement(Achievement.HONK_100_TIMES, false);
			Assert.Equal(0, achievements.GetUnlockedAchievments());
			achievements.CheckAchievement(Achievement.HONK_100_TIMES, true);
			achievements.CheckAchievement(Achievement.HONK_100_TIMES, true);
			Assert.Equal(1, achievements.GetUnlockedAchievments());

			Fresh.Run();
			Host.PrefsPath = prefs;
			Assert.True(Achievements.GotAchievement(Achievement.HONK_100_TIMES));
		}
		finally
		{
			// Cleared before the file is deleted, so later tests don't read or write a file that
			// is gone.
			Host.PrefsPath = null;
			File.Delete(prefs);
		}
	}

	[Fact]
	public void TheTutorialRunsFromTheWelcomeToTheFirstGameOnce()
	{
		Fresh.Run();
		// Before StartTut, NextTut leaves the tutorial off.
		Tutorial.NextTut();
		Assert.False(Tutorial.DoingTutorial());

		Tutorial.StartTut();
		Tutorial.NextTut();
		Assert.Equal(TutorialState.Garage, Tutorial.tutorial_state);
		Tutorial.NextTut();
		Tutorial.NextTut();
		Tutorial.NextTut();
		Assert.Equal(TutorialState.Game, Tutorial.tutorial_state);

		Tutorial.NextTut();
		Assert.False(Tutorial.DoingTutorial());
	}

	[Fact]
	public void CarLevelRunsFromATenthToOneAndNamesComeFromResources()
	{
		Fresh.Run();
		// With 1000 and 250, level 2 starts exactly at 2250; 2249 is still level 1.
		Assert.Equal(1, GameUtils.GetLevelFromCounter(2249f, 1000f, 250f));
		Assert.Equal(2, GameUtils.GetLevelFromCounter(2250f, 1000f, 250f));

		var car = new CarInfo();
		// A car with all counters at zero is at the 0.1 floor; all four at max XP gives exactly 1.
		Assert.Equal(0.1f, GameUtils.GetCarLevel(car), 4);
		car.topSpeed = car.acceleration = car.carExperience = car.dragMultiplier = GameUtils.GetXPForMaxLevel();
		Assert.Equal(1f, GameUtils.GetCarLevel(car));

		PlayerManager.A = Asleep<PlayerManager>();
		PlayerManager.A.carResources = new string[] { "Car13BigRigBobSpecialUnlock", "Car12VikingSteamSpecialUnlock" };
		Assert.Equal("Big Rig Bob", GameUtils.GetVehicleName(0));
		Assert.Equal("Viking", GameUtils.GetVehicleName(1));
	}
}
