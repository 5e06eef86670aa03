using System;
using UnityEngine;
using Xunit;
using static Play;

// The events' jobs (issue 11): the first level of the example, reached from the menu and played offline,
// waiting for events. The messages the car sends (CheckpointEnter, ComboEnded, OnObjectHit, gaps, crates)
// come from putting the car into the level's triggers and objects.
public class EventTests
{
	static EventManager Level()
	{
		Start(null, Returning);
		Run("press OnPress_Play", "press OnPress_PlayLevel");
		Until(() => PhotonNetwork.room != null);
		return EventManager.A;
	}

	// The master's pick, as EventManager sends it, of the event under test; then the warmup runs out.
	static BaseEvent Play(GameEventType type)
	{
		PhotonView view = EventManager.A.GetComponents<PhotonView>()[1];
		if (type == GameEventType.Race)
			view.RPC("SetRaceTrack", PhotonTargets.All, 1);
		view.RPC("SetNextEvent", PhotonTargets.All, PhotonNetwork.time + (type == GameEventType.Race ? 10.5 : 0.5), (int)type);
		Run(type == GameEventType.Race ? "wait 11" : "wait 1");
		Assert.Equal(GameEventState.InEvent, EventManager.A.eventState);
		return EventManager.A.eventBehaviour;
	}

	// The event's time runs out; the rewards come 9 s later.
	static void End(BaseEvent running)
	{
		running.timeLeft = 0f;
		Run("wait 9.5");
	}

	static T Find<T>() where T : Component
	{
		UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(typeof(T));
		return found.Length > 0 ? (T)found[0] : null;
	}

	static void DriveInto(Component target)
	{
		GameManager.A.GetPlayer().transform.position = target.transform.position;
		Run("wait 0.2");
	}

	[Fact]
	public void TheCycleCountsDownPicksWarmsUpRunsTheEventAndWaitsAgain()
	{
		EventManager events = Level();
		Assert.Contains("\nEVENT_NEXT_IN IN \n0:0", Run("show"));
		while (events.eventState == GameEventState.Waiting)
			Host.Step();
		Host.Step();
		GameEventType first = events.eventType;
		Assert.NotEqual(GameEventType.Tag, first);
		Assert.Contains("\nEVENT_" + first.ToString().ToUpper() + " IN 20\n", Run("show"));
		Run("wait 16");
		Assert.Null(GameObject.Find("EventCountDown"));
		Run("wait 0.5");
		Assert.NotNull(GameObject.Find("EventCountDown"));
		Run("wait 3");
		Assert.Equal(GameEventState.InEvent, events.eventState);
		Assert.Contains(first == GameEventType.PassTheBomb ? "KingOfTheCrown" : first.ToString(), events.eventBehaviour.GetType().Name);
		End(events.eventBehaviour);
		Run("wait 1");
		Assert.Equal(GameEventState.Waiting, events.eventState);
		Assert.True(events.eventBehaviour == null);
		Assert.Contains("EVENT_NEXT_IN IN \n0:29\n", Run("show"));
		Run("wait 30");
		Assert.Equal(GameEventState.Warmup, events.eventState);
		Assert.NotEqual(first, events.eventType);
	}

	[Fact]
	public void ARaceCanBeSkippedBeforeItsTenSecondMark()
	{
		EventManager events = Level();
		events.GetComponents<PhotonView>()[1].RPC("SetNextEvent", PhotonTargets.All, PhotonNetwork.time + 12, (int)GameEventType.Race);
		Run("wait 1");
		Assert.Contains("\nEVENT_RACE IN 11\nCLICK_TO_SKIP\n", Run("show"));
		Run("press EventMessageClicked", "wait 14");
		Assert.Equal(GameEventState.Waiting, events.eventState);
		Assert.True(events.eventBehaviour == null);
	}

	[Fact]
	public void ARaceStartsOnTheGridColoursItsCheckpointsAndPaysByFinishTime()
	{
		EventManager events = Level();
		GameObject car = GameManager.A.GetPlayer();
		Event_Race race = (Event_Race)Play(GameEventType.Race);
		RaceCheckpoint start = events.GetRaceFirstCheckpoint();
		Assert.True(Vector3.Distance(start.transform.position + Vector3.down * 4, car.transform.position) < 1f);
		Vector3 grid = car.transform.position;
		Run("key UpArrow 1");
		Assert.True(Vector3.Distance(grid, car.transform.position) > 2f);
		Assert.Equal(Color.yellow, race.nextCheckpoint.renderer.material.color);
		Assert.False(start.renderer.enabled);
		for (int passed = 1; !race.hasFinished; passed++)
		{
			DriveInto(race.nextCheckpoint);
			Assert.True(race.hasFinished || passed == (int)Math.Round(race.score));
		}
		Assert.Equal(Color.green, start.renderer.material.color);
		int cash = PlayerManager.A.GetCash();
		Run("wait 10");
		Assert.Equal(cash + 10000, PlayerManager.A.GetCash());
		Assert.Equal(1, PlayerManager.A.wins);
		Assert.Equal(1f, PhotonNetwork.player.customProperties[PhotonPlayerPropKeys.EVENT_WIN]);
		Assert.Equal(1, LevelManager.instance.axs[0]);
	}

	[Fact]
	public void StuntPointsScoredDuringTheEventPayAThousandPerTenThousand()
	{
		Level();
		Run("wait 10");
		SimpleGapTrigger[] gaps = (SimpleGapTrigger[])UnityEngine.Object.FindObjectsOfType(typeof(SimpleGapTrigger));
		DriveInto(gaps[0]);
		Event_Stunt stunt = (Event_Stunt)Play(GameEventType.Stunt);
		Assert.Equal(0f, stunt.score);
		foreach (SimpleGapTrigger gap in gaps)
			DriveInto(gap);
		Assert.InRange(stunt.score, 10000f, 100000f);
		int cash = PlayerManager.A.GetCash();
		End(stunt);
		Assert.Equal(cash + (int)stunt.score / 10000 * 1000, PlayerManager.A.GetCash());
	}

	[Fact]
	public void CratesFallWhereTheySpawnAndScoreWhenTakenDuringTheCollectEvent()
	{
		EventManager events = Level();
		Event_Collect collect = (Event_Collect)Play(GameEventType.Collect);
		GameObject car = GameManager.A.GetPlayer();
		events.photonView.RPC("SpawnPickup", PhotonTargets.All, car.transform.position + new Vector3(20f, 30f, 0f));
		Run("wait 3");
		PickupCrate crate = Array.Find((PickupCrate[])UnityEngine.Object.FindObjectsOfType(typeof(PickupCrate)), c => c.transform.position.y < 1f);
		Assert.Equal(car.transform.position.x + 20f, crate.transform.position.x, 1f);
		DriveInto(crate);
		Assert.Equal(1f, collect.score);
		Assert.True(crate == null);
	}

	[Fact]
	public void FindTheGapScoresTheTargetGapTheArrowPointsAt()
	{
		EventManager events = Level();
		Run("wait 10");
		Event_FindTheGap find = (Event_FindTheGap)Play(GameEventType.FindTheGap);
		Vector3 target = find.GetIndicatorTarget();
		Run("wait 2");
		Transform arrow = events.eventOffScreenIndicator.transform;
		Assert.True(arrow.gameObject.activeSelf);
		Vector3 toTarget = target - arrow.position;
		toTarget.y = 0f;
		Assert.True(Vector3.Angle(arrow.forward, toTarget) < 5f);
		foreach (SimpleGapTrigger gap in (SimpleGapTrigger[])UnityEngine.Object.FindObjectsOfType(typeof(SimpleGapTrigger)))
			if (gap.transform.position != target)
				DriveInto(gap);
		Assert.Equal(0f, find.score);
		GameManager.A.GetPlayer().transform.position = target;
		Run("wait 0.2");
		Assert.Equal(1f, find.score);
	}

	[Fact]
	public void TheBombHoldersTimeCountsAndTheEndExplodes()
	{
		EventManager events = Level();
		Event_KingOfTheCrown bomb = (Event_KingOfTheCrown)Play(GameEventType.PassTheBomb);
		Assert.Equal(PhotonNetwork.player, bomb.target);
		Assert.Equal(PhotonNetwork.player, events.eventPlayer);
		Assert.True(GameManager.A.GetPlayer().GetComponent<PlayerController>().hasCrown);
		Run("wait 2");
		Assert.InRange(bomb.score, 2f, 4f);
		bomb.score = 59.5f;
		Run("wait 6");
		Assert.False(bomb.enabled);
		Assert.NotNull(GameObject.Find("TheBombExplosion(Clone)"));
		Assert.True(Achievements.GotAchievement(Achievement.EXPLODED_BOMB));
	}

	[Fact]
	public void TagObjectsHitInACombosAreClaimed()
	{
		EventManager events = Level();
		Run("wait 10");
		Event_Tag tag = (Event_Tag)Play(GameEventType.Tag);
		Transform hit = events.tagObjectsRoot.transform.GetChild(1);
		DriveInto(hit);
		DriveInto(Find<SimpleGapTrigger>());
		Run("wait 3");
		Assert.Equal(1f, tag.score);
		Assert.Equal(new Color(0.5f, 1f, 0f), hit.renderer.material.color);
	}

	[Fact]
	public void ALostSingleplayerEventPaysNothingAndSaysWhyTheScoreboardShowsTheScore()
	{
		EventManager events = Level();
		Event_Collect collect = (Event_Collect)Play(GameEventType.Collect);
		events.photonView.RPC("SpawnPickup", PhotonTargets.All, GameManager.A.GetPlayer().transform.position);
		Run("wait 0.5");
		Assert.Contains("\n[d8d30b]1[-]\n", Run("show"));
		int cash = PlayerManager.A.GetCash();
		End(collect);
		Assert.Equal(cash, PlayerManager.A.GetCash());
		Assert.Equal(collect.completeFeedback, EventGUI.A.ajw.text);
	}

	[Fact]
	public void GapsEventsWonAndScoreMoveTheLevelsGoalsAndCompletingItUnlocksTheNextLevel()
	{
		Level();
		Run("wait 10");
		SimpleGapTrigger[] gaps = (SimpleGapTrigger[])UnityEngine.Object.FindObjectsOfType(typeof(SimpleGapTrigger));
		DriveInto(gaps[0]);
		PlayerManager.A.GiveCash(5000);
		Run("press OnPress_OpenMenu");
		Assert.Equal("1" + rd.cA() + "4", GameGUI.A.F.text);
		Assert.Equal("0" + rd.cA() + "3", GameGUI.A.f.text);
		Assert.Equal(5000, LevelManager.instance.b[0]);
		Run("press OnPress_CloseMenu");
		LevelManager.instance.axs[0] = 3;
		PlayerManager.A.GiveCash(20000);
		for (int i = 1; i < gaps.Length; i++)
			DriveInto(gaps[i]);
		Assert.True(Achievements.GotAchievement(Achievement.COMPLETED_LEVEL_1));
		Run("press OnPress_OpenMenu", "press OnPress_QuitGame", "wait 2", "press OnPress_Play", "press OnPress_NextLevel", "press OnPress_PlayLevel", "wait 1");
		Assert.Equal(4, Application.loadedLevel);
	}

	// A second player: the example as its own process on the same game server, joining late; both race, it
	// times out 20 s after this one finishes, and this one is paid for the time and for beating it.
	[Fact]
	public void ARaceWithASecondProcessRunsToRewardsAndTheLateJoinerIsSentTheState()
	{
		var relay = new PhotonServer.Relay(0);
		relay.Start();
		System.Diagnostics.Process other = null;
		try
		{
			Start(null, () => { PhotonNetwork.ServerPort = relay.Port; Returning(); });
			Run("press OnPress_Play", "press OnPress_PlayLevel");
			Until(() => PhotonNetwork.room != null && GameManager.A.GetPlayer() != null);
			EventManager events = EventManager.A;
			string prefs = System.IO.Path.GetTempFileName();
			System.IO.File.WriteAllText(prefs, "i\tFirstTime\t1\n");
			other = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("dotnet",
				"\"" + typeof(Scenes).Assembly.Location + "\" --prefs " + prefs + " --server 127.0.0.1:" + relay.Port)
				{ RedirectStandardInput = true, RedirectStandardOutput = true });
			var output = new System.Text.StringBuilder();
			sent = begun = 0;
			other.OutputDataReceived += (sender, line) => { lock (output) output.AppendLine(line.Data); if (line.Data == "> wait 0") begun++; };
			other.BeginOutputReadLine();
			other.StandardInput.WriteLine("press OnPress_Play\npress OnPress_PlayLevel");
			Until(() => { Both(0.6f, other); return PhotonNetwork.playerList.Length == 2; });
			Both(1f, other);
			lock (output) Assert.Contains("setting time for new guy", output.ToString());
			PhotonView view = events.GetComponents<PhotonView>()[1];
			view.RPC("SetRaceTrack", PhotonTargets.All, 1);
			view.RPC("SetNextEvent", PhotonTargets.All, PhotonNetwork.time + 12, (int)GameEventType.Race);
			Both(12.5f, other);
			Event_Race race = (Event_Race)events.eventBehaviour;
			GameObject rival = GameManager.A.GetCarFromPlayer(PhotonNetwork.otherPlayers[0]);
			Assert.Equal(7f, Vector3.Distance(GameManager.A.GetPlayer().transform.position, rival.transform.position), 0.5f);
			while (!race.hasFinished)
			{
				GameManager.A.GetPlayer().transform.position = race.nextCheckpoint.transform.position;
				Both(0.3f, other);
			}
			int cash = PlayerManager.A.GetCash();
			Both(35f, other);
			Assert.Equal(cash + 10500, PlayerManager.A.GetCash());
			other.StandardInput.WriteLine("show\nquit");
			other.WaitForExit();
			System.IO.File.Delete(prefs);
			Assert.Contains("\n[ffffff]Racer", output.ToString());
			Assert.Contains("\n[ffffff]1[-]\n[d8d30b]0[-]\n", output.ToString());
		}
		finally
		{
			if (other != null && !other.HasExited)
				other.Kill();
			relay.Stop();
		}
	}

	// Both games run in step: the other process has begun each 0.6 s wait before this one takes the next.
	static int sent, begun;

	static void Both(float seconds, System.Diagnostics.Process other)
	{
		for (float t = 0f; t < seconds; t += 0.6f)
		{
			other.StandardInput.WriteLine("wait 0");
			sent++;
			Host.Wait(0.6f);
			while (begun < sent && !other.HasExited)
				System.Threading.Thread.Sleep(1);
		}
	}
}
