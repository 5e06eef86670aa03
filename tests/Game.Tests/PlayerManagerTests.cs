using UnityEngine;
using Xunit;

// PlayerManager's profile rules, through its own code on a GameObject in the engine loop.
public class PlayerManagerTests
{
	// A profile as the persistents prefab carries it: three cars, one tank, two colours. Start loads
	// the saved profile (or the defaults) on the first frame.
	static PlayerManager Profile()
	{
		var go = new GameObject("PlayerManager");
		// Kept inactive while the arrays are set, so Awake does not run before they are filled.
		go.SetActive(false);
		var pm = go.AddComponent<PlayerManager>();
		pm.carResources = new[] { "Car0", "Car1", "Car2" };
		pm.tankResources = new[] { "Tank0" };
		pm.colors = new[] { Color.red, Color.blue };
		go.SetActive(true);
		Host.Step();
		return pm;
	}

	[Fact]
	public void CashCopiesReconcileToTheSmallerAndTheBoostDoublesOnlyGains()
	{
		Fresh.Run();
		// A cash boost running for another hour.
		PlayerPrefs.SetString("ExpireBoost0", System.DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond + 3600 + "");
		var pm = Profile();
		Assert.Equal(15000, pm.GetCash());

		pm.cash = 20000;
		pm.cash3 = 27000;
		pm.GiveCash(0);
		// cash3 holds three times the cash. 27000 / 3 = 9000 is smaller than 20000, so cash drops
		// to 9000 and cash3 is kept.
		Assert.Equal(9000, pm.GetCash());
		Assert.Equal(27000, pm.cash3);

		Assert.True(M2HIAP.IsCashBoostActive());
		int lifetime = pm.GetTotalCashEarned();
		pm.GiveCash(500);
		pm.GiveCash(-300);
		pm.GiveCash(100, true);
		// The boost doubles the 500 gain to 1000. The loss stays −300, and the 100 passed with
		// true is not doubled.
		Assert.Equal(9000 + 1000 - 300 + 100, pm.GetCash());
		// Lifetime earnings count gains only: 1000 + 100 = 1100.
		Assert.Equal(lifetime + 1100, pm.GetTotalCashEarned());
	}

	[Fact]
	public void TheProfileSurvivesASaveAndAReload()
	{
		Fresh.Run();
		new GameObject("Levels").AddComponent<LevelManager>();
		var pm = Profile();
		pm.GiveCash(1234, true);
		pm.playerName = "Tester";
		pm.selectedCar = 2;
		pm.cars[1].unlocked = true;
		pm.cars[1].topSpeed = 1500f;
		pm.tanksUnlocked[0] = false;
		pm.experience = 2500;
		pm.isSFX = false;
		pm.tankKills = 7;
		pm.SaveInfo();
		Object.Destroy(pm.gameObject);
		Host.Step();

		var loaded = Profile();
		// Cash and lifetime earnings are both the 15000 start plus 1234.
		Assert.Equal(15000 + 1234, loaded.GetCash());
		Assert.Equal(15000 + 1234, loaded.GetTotalCashEarned());
		Assert.Equal("Tester", loaded.playerName);
		Assert.Equal(2, loaded.selectedCar);
		Assert.True(loaded.cars[1].unlocked);
		Assert.False(loaded.cars[0].unlocked);
		Assert.Equal(1500f, loaded.cars[1].topSpeed);
		Assert.False(loaded.tanksUnlocked[0]);
		Assert.Equal(2500, loaded.experience);
		Assert.False(loaded.isSFX);
		Assert.Equal(7, loaded.tankKills);
		Assert.True(loaded.refreshPlayerStats);
	}

	[Fact]
	public void PlayerLevelGrowsWithUnlockedCarsLevels()
	{
		Fresh.Run();
		var pm = Profile();
		Assert.Equal(1, pm.GetPlayerLevel());

		float max = GameUtils.GetXPForMaxLevel();
		pm.cars[0].topSpeed = pm.cars[0].acceleration = pm.cars[0].carExperience = pm.cars[0].dragMultiplier = max;
		pm.cars[2].topSpeed = pm.cars[2].acceleration = pm.cars[2].carExperience = pm.cars[2].dragMultiplier = max;
		pm.cars[0].unlocked = true;
		// Car 2 is maxed but locked, so only car 0's levels count toward the player level.
		Assert.Equal(2f, pm.GetPlayerLevelFloat(), 3);
	}

	[Fact]
	public void BattleLevelStepsCost250MoreEachAndStopAt99()
	{
		Fresh.Run();
		var pm = Profile();
		pm.experience = 1000;
		// 1000 XP reaches level 2. The next steps cost 1250 and 1500, so 2500 − 2250 = 250 of 1500
		// into level 3.
		Assert.Equal(2f, pm.GetPlayerBattleLevelFloat(), 3);
		pm.experience = 2500;
		Assert.Equal(3f + 250f / 1500f, pm.GetPlayerBattleLevelFloat(), 3);
		Assert.Equal(3, pm.GetPlayerBattleLevel());
		pm.experience = 10000000;
		// The level stops at 99 however much XP there is.
		Assert.Equal(99f, pm.GetPlayerBattleLevelFloat());
	}
}
