using System;
using UnityEngine;
using Xunit;
using static Play;

// Tank mode's jobs, each from the start in tank mode, driven by the typed commands.
public class TankTests
{
	// A start in tank mode, past the welcome screen; "battle" goes on from the menu into level 7, where the
	// first battle starts after its 5 s warmup.
	static void StartTank(bool battle)
	{
		Start(null, () => GameUtils.buildSettings.tankMode = true);
		Run("type Tim", "press OnPress_WelcomeContinue");
		if (battle)
		{
			Run("press OnPress_Garage");
			Wait(() => EventManager.A != null && EventManager.A.eventBehaviour != null, 15f);
		}
	}

	static AIPlayer Bot(int i)
	{
		return GameObject.Find("AITank" + i).GetComponent<AIPlayer>();
	}

	// The first AI tank alone with the player (driving itself or not): the others switched off, far away.
	static AIPlayer Alone(bool driving)
	{
		for (int i = 1; i < 3; i++)
		{
			Bot(i).enabled = false;
			Bot(i).transform.position = new Vector3(-400f, 0.7f, -400f);
		}
		Bot(0).enabled = driving;
		return Bot(0);
	}

	// The target, turned the player's way, that far ahead of the player's gun (behind it when negative).
	static void Ahead(Component target, float distance)
	{
		Transform me = GameManager.A.GetPlayer().transform;
		me.rotation = target.transform.rotation = Quaternion.Euler(0f, me.eulerAngles.y, 0f);
		target.transform.position = me.position + me.forward * distance;
	}

	// The fire key with the target 60 units ahead of the player's gun.
	static void Shoot(Component target)
	{
		Ahead(target, 60f);
		Run("key H");
	}

	// Simulated seconds pass until done.
	static void Wait(Func<bool> done, float seconds)
	{
		for (float t = 0f; !done(); t += 0.5f)
		{
			Assert.True(t < seconds, "timed out");
			Run("wait 0.5");
		}
	}

	[Fact]
	public void TheGarageShowsATanksStatsSellsItFor25000PaintsItAndPlaysWithIt()
	{
		StartTank(true);
		PlayerManager.A.GiveCash(20000);
		Run("press OnPress_OpenMenu", "press OnPress_OpenGarage", "wait 2", "press OnPress_NextCar");
		GarageGUI gui = GarageGUI.A;
		TankStatsModifier stats = ((GameObject)Resources.Load("Tanks/" + Scenes.tanks[1])).GetComponent<TankStatsModifier>();
		Assert.Equal(new[] { stats.weight + Symbols.multspace, stats.fireRate + Symbols.multspace, stats.firePower + Symbols.multspace },
			new[] { gui.h.text, gui.I.text, gui.i.text });
		Assert.True(gui.arw.activeSelf);

		Run("press OnPress_Unlock", "press OnPress_Color1", "press OnPress_Camo");
		Assert.True(PlayerManager.A.tanksUnlocked[1] && !gui.arw.activeSelf);
		Assert.Equal(35000 - 25000, PlayerManager.A.GetCash());
		Assert.Equal(PlayerManager.A.colors[PlayerManager.A.selectedTankColor], gui.ast.color);
		Assert.Equal(PlayerManager.A.colorTextures[PlayerManager.A.lastSelectedSkin].name, gui.asv.spriteName);

		Run("press OnPress_SelectCar", "press PlayLevel", "wait 2");
		Assert.Equal(8, Application.loadedLevel);
		Assert.StartsWith(Scenes.tanks[1], GameManager.A.GetPlayer().name);
	}

	[Fact]
	public void ShootingFiresAMissileThatExplodesOnAHitAndThenReloads()
	{
		StartTank(true);
		AIPlayer bot = Alone(false);
		Shoot(bot);
		Assert.NotNull(GameObject.Find("MissileLauncher(Clone)"));
		Assert.NotNull(GameObject.Find("BossMissile(Clone)"));
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.Equal(new[] { 1, 1 }, new[] { PlayerManager.A.tankShots, PlayerManager.A.tankModeHits });
		Assert.Equal(20f, PhotonNetwork.player.customProperties["dmg"]);
		Assert.False(GameGUI.A.B.enabled);
		Assert.InRange(GameGUI.A.anw.fillAmount, 0.1f, 0.9f);

		Shoot(bot);
		Assert.Equal(1, PlayerManager.A.tankShots);
		Run("wait 2");
		Assert.True(GameGUI.A.B.enabled);
		Shoot(bot);
		Assert.Equal(2, PlayerManager.A.tankModeHits);
	}

	[Fact]
	public void TheBattleCountsKillsEndsWhenASideHasNoTanksLeftAndItsRewardRaisesTheBattleLevel()
	{
		StartTank(true);
		Event_TankBattle battle = (Event_TankBattle)EventManager.A.eventBehaviour;
		battle.hitPoints = 20f;
		AIPlayer bot = Alone(false);
		int cash = PlayerManager.A.GetCash();
		for (int i = 0; i < 8 && battle.enabled; i++)
		{
			Shoot(bot);
			Run("wait 2");
		}
		Assert.False(battle.enabled);
		Assert.Equal(new object[] { 5f, 0, 0f }, new[] { PhotonNetwork.player.customProperties["kill"], PhotonNetwork.player.customProperties["death"], bot.AIPlayerRef.customProperties[rd.IG()] });
		Assert.Equal(new[] { 5, 5 }, new[] { (int)bot.AIPlayerRef.customProperties["death"], PlayerManager.A.tankModeHits });
		Assert.True(EventGUI.A.eventOver && EventGUI.A.akf.activeSelf);
		Assert.Contains("\n500\n", Run("show"));

		Run("wait 10");
		Assert.Equal(cash + 500, PlayerManager.A.GetCash());
		Assert.Equal(500, PlayerManager.A.experience);
		Assert.True(EventGUI.A.battleLevel >= EventGUI.A.newBattleLevel && EventGUI.A.newBattleLevel > 1f);
	}

	[Fact]
	public void AITanksHaveNamesRoamChaseAndKillAPlayerGoOnWhenItsCarIsReplacedAreKnockedResetOnRespawnAndStartEachBattleAtZero()
	{
		StartTank(true);
		AIPlayer bot = Bot(0);
		NavMeshAgent agent = bot.GetComponent<NavMeshAgent>();
		Assert.Contains("\n[ffffff]" + GameManager.A.GetName(bot.AIPlayerRef) + "[-]\n", Run("show"));
		Assert.NotEqual(new Vector3(-60f, 1f, 150f), bot.transform.position);

		Alone(true);
		Wait(() =>
		{
			Ahead(bot, -15f);
			return bot.AIPlayerRef.customProperties["kill"] is float kill && kill > 0f;
		}, 60f);
		// Its target's car is replaced, as a new battle may do: it roams again.
		GameManager.A.RespawnVehicle();
		Wait(() => agent.enabled, 8f);
		Assert.DoesNotContain(Host.log, line => line.Contains("Exception"));

		Shoot(bot);
		Assert.False(agent.enabled);
		Run("wait 2");
		Event_TankBattle battle = (Event_TankBattle)EventManager.A.eventBehaviour;
		battle.hitPoints = 20f;
		Ahead(bot, 12f);
		Host.SetKey(KeyCode.H, true);
		Host.Step();
		Assert.Equal(1, bot.AIPlayerRef.customProperties["death"]);
		Assert.True(agent.enabled);

		// The battle ends with the AI side's tanks gone, and the next starts from zero for every tank, the AI's too.
		for (int i = 0; i < 8 && battle.enabled; i++)
		{
			Shoot(bot);
			Run("wait 2");
		}
		Wait(() => PlayerManager.A.tankBattleTimesEvent == 2, 20f);
		Assert.Equal(new object[] { 0f, 0f }, new[] { bot.AIPlayerRef.customProperties["kill"], PhotonNetwork.player.customProperties["kill"] });
	}
}
