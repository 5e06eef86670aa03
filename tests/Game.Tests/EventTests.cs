using System;
using UnityEngine;
using Xunit;
using static Play;
using W = PhotonServer.Wire;

// The events' jobs: the first level of the example, reached from the menu and played offline,
// waiting for events. The messages the car sends (CheckpointEnter, ComboEnded, OnObjectHit, gaps, crates)
// come from driving it by the keys through the level's triggers and into its objects.
public class EventTests
{
	// A returning player's profile, set up further by profile, played into the first level.
	static EventManager Level(Action profile = null)
	{
		Start(null, () => { Returning(); if (profile != null) profile(); });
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
		Host.Wait(running.timeLeft);
		Run("wait 9.5");
	}

	// The player drives through the race's next checkpoint (each frame run by frame).
	static void DriveThroughTheNextCheckpoint(Event_Race race, Action frame = null)
	{
		RaceCheckpoint next = race.nextCheckpoint;
		DriveTo(() => next.transform.position, () => race.nextCheckpoint != next, frame);
	}

	// The player drives to the start of the gaps' line (z = -60) and east along it, until done or past x.
	static void DriveAlongTheGaps(float x, Func<bool> done = null)
	{
		Transform car = GameManager.A.GetPlayer().transform;
		if (car.position.x < 0f || car.position.z > -50f)
			DriveTo(() => new Vector3(-40f, 0f, -60f), () => Vector3.Distance(car.position, new Vector3(-40f, 0.7f, -60f)) < 15f);
		DriveTo(() => new Vector3(car.position.x + 60f, 0f, -60f), () => car.position.x > x || (done != null && done()));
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
		Assert.Equal(Color.yellow, race.nextCheckpoint.renderer.material.color);
		Assert.False(start.renderer.enabled);
		for (int passed = 1; !race.hasFinished; passed++)
		{
			DriveThroughTheNextCheckpoint(race);
			Assert.True(race.hasFinished || passed == (int)Math.Round(race.score));
		}
		Assert.Equal(Color.green, start.renderer.material.color);
		Assert.Contains("\nEVENT_RACE_WIN " + race.timePassed.ToString("00") + "\n", Run("show"));
		int cash = PlayerManager.A.GetCash();
		Assert.Contains("\nYOU_WON 10,000$\n", Run("wait 10", "show"));
		Assert.Contains("\n[d8d30b]1[-]\n", Run("show"));
		Assert.Equal(cash + 10000, PlayerManager.A.GetCash());
		Assert.Equal(1, PlayerManager.A.wins);
		Assert.Equal(1f, PhotonNetwork.player.customProperties[PhotonPlayerPropKeys.EVENT_WIN]);
		Assert.Equal(new[] { 1, 10000 }, new[] { LevelManager.instance.eventsWon[0], LevelManager.instance.scores[0] });
	}

	// A time goal is met only by beating it: a race driven but not finished when its goal time (here 30 s,
	// after 30 wins) runs out is lost, pays nothing and says why.
	[Fact]
	public void ARaceNotFinishedInTheGoalTimeIsLostPaysNothingAndSaysWhy()
	{
		Level(() => PlayerPrefs.SetInt("SPWinsEvent_Race", 30));
		Event_Race race = (Event_Race)Play(GameEventType.Race);
		DriveThroughTheNextCheckpoint(race);
		int cash = PlayerManager.A.GetCash();
		End(race);
		Assert.Equal(cash, PlayerManager.A.GetCash());
		Assert.Equal(race.completeFeedback, EventGUI.A.ajw.text);
		Assert.Equal(30, PlayerPrefs.GetInt("SPWinsEvent_Race"));
	}

	[Fact]
	public void StuntPointsScoredDuringTheEventPayAThousandPerTenThousand()
	{
		Level();
		Run("wait 10");
		DriveAlongTheGaps(62f);
		Event_Stunt stunt = (Event_Stunt)Play(GameEventType.Stunt);
		Assert.Equal(0f, stunt.score);
		DriveAlongTheGaps(155f);
		Run("wait 4");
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
		// At the height the master spawns crates, over the level.
		events.photonView.RPC("SpawnPickup", PhotonTargets.All, car.transform.position + new Vector3(20f, 290f, 0f));
		Run("wait 8");
		PickupCrate crate = Array.Find((PickupCrate[])UnityEngine.Object.FindObjectsOfType(typeof(PickupCrate)), c => c.transform.position.y < 1f);
		Assert.Equal(car.transform.position.x + 20f, crate.transform.position.x, 1f);
		DriveTo(() => crate.transform.position, () => crate == null);
		Assert.Equal(1f, collect.score);
		Assert.Contains("\n[d8d30b]1[-]\n", Run("wait 0.5", "show"));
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
		// Along the line, the gaps before the target score nothing; then the target scores and the next is picked.
		DriveAlongTheGaps(155f, () => find.score > 0f);
		Assert.Equal(1f, find.score);
		Assert.Equal(target.x, GameManager.A.GetPlayer().transform.position.x, 5f);
		// Three gaps meet the goal; each pays a thousand.
		while (find.score < 3f)
		{
			Vector3 next = find.GetIndicatorTarget();
			DriveTo(() => next, () => find.GetIndicatorTarget() != next);
		}
		int cash = PlayerManager.A.GetCash();
		End(find);
		Assert.Equal(cash + 3000, PlayerManager.A.GetCash());
	}

	// Counts the frames in which an event's music loop plays (seen before the frame's destroyed objects go).
	public class MusicLoops : MonoBehaviour
	{
		public int frames;
		void LateUpdate() { if (Array.Exists(Camera.main.GetComponentsInChildren<AudioSource>(), s => s.name.StartsWith("EventRace"))) frames++; }
	}

	[Fact]
	public void TheBombHoldersTimeCountsAndTheEndExplodes()
	{
		EventManager events = Level();
		Event_KingOfTheCrown bomb = (Event_KingOfTheCrown)Play(GameEventType.PassTheBomb);
		Assert.Equal(PhotonNetwork.player, bomb.target);
		Assert.Equal(PhotonNetwork.player, events.eventPlayer);
		Assert.True(GameManager.A.GetPlayer().GetComponent<PlayerController>().hasCrown);
		MusicLoops music = new GameObject("MusicLoops").AddComponent<MusicLoops>();
		Run("wait 2");
		Assert.InRange(bomb.score, 2f, 4f);
		Assert.True(music.frames > 0);
		Run("wait 58");
		Assert.False(bomb.enabled);
		Assert.NotNull(GameObject.Find("TheBombExplosion(Clone)"));
		Assert.True(Achievements.GotAchievement(Achievement.EXPLODED_BOMB));
		// The music ends with the event and does not start again while the rewards wait.
		music.frames = 0;
		Run("wait 1");
		Assert.Equal(0, music.frames);
	}

	// This player in a level on the game server, another player (a peer speaking the server's protocol) in its
	// room; then play.
	static void WithAnotherPlayer(Action<Peer> play)
	{
		var relay = new PhotonServer.Relay(0);
		relay.Start();
		try
		{
			Start(null, () => { PhotonNetwork.ServerPort = relay.Port; Returning(); });
			Run("press OnPress_Play", "press OnPress_PlayLevel");
			Until(() => PhotonNetwork.room != null && GameManager.A.GetPlayer() != null);
			Peer other = new Peer(relay.Port, "Bea");
			other.Send("join", PhotonNetwork.room.name, new W.Hashtable());
			Until(() => PhotonNetwork.otherPlayers.Length == 1);
			play(other);
		}
		finally { relay.Stop(); }
	}

	// The other player's time reaches the bomb's: the event ends naming it.
	[Fact]
	public void AnotherPlayerReachingTheBombsTimeEndsTheEventNamingThem()
	{
		WithAnotherPlayer(other =>
		{
			BaseEvent bomb = Play(GameEventType.PassTheBomb);
			other.Send("props", PhotonNetwork.otherPlayers[0].ID, new W.Hashtable { { PhotonPlayerPropKeys.EVENT_SCORE, 60f }, { PhotonPlayerPropKeys.TEAM, 0f } });
			Until(() => !bomb.enabled);
			Assert.Contains("\nBeaEVENT_KINGOFTHECROWN_VICTORY_OTHER\n", Run("show"));
		});
	}

	// Two players take different crates at nearly the same moment: this one's car takes a crate spawned where it
	// stands while the other's removal of a later crate is on its way. Both removals are made here as everywhere.
	[Fact]
	public void CratesTakenByTwoPlayersAtOnceAreAllRemoved()
	{
		WithAnotherPlayer(other =>
		{
			PhotonView view = EventManager.A.photonView;
			int before = UnityEngine.Object.FindObjectsOfType(typeof(PickupCrate)).Length;
			view.RPC("SpawnPickup", PhotonTargets.All, GameManager.A.GetPlayer().transform.position);
			view.RPC("SpawnPickup", PhotonTargets.All, new Vector3(500f, 300f, 500f));
			other.Send("rpc", -3, false, view.viewID, W.Protocol.Serialize(new object[] { view.viewID, "RemovePickup", new object[] { before + 1 } }));
			System.Threading.Thread.Sleep(300);
			Until(() => UnityEngine.Object.FindObjectsOfType(typeof(PickupCrate)).Length == before);
		});
	}

	[Fact]
	public void TagObjectsHitInACombosAreClaimed()
	{
		EventManager events = Level();
		Run("wait 10");
		Event_Tag tag = (Event_Tag)Play(GameEventType.Tag);
		Transform hit = events.tagObjectsRoot.transform.GetChild(1);
		// Through the gaps, then on into the tag object across the line while their combo runs.
		DriveAlongTheGaps(155f);
		DriveTo(() => hit.position, () => GameManager.A.GetPlayer().transform.position.x > 170f);
		Run("wait 4");
		Assert.Equal(1f, tag.score);
		Assert.Equal(new Color(0.5f, 1f, 0f), hit.renderer.material.color);
	}

	// The profile holds the events won and the cash earned in the first level; its gaps are driven.
	[Fact]
	public void GapsDrivenMoveTheLevelsGoalCompletingItUnlocksTheNextLevelWhoseGoalsShowThere()
	{
		Level(() => { PlayerPrefs.SetInt("Level0EventsWon", 3); PlayerPrefs.SetInt("Level0Score", 25000); });
		Run("wait 10");
		DriveAlongTheGaps(62f);
		Run("press OnPress_OpenMenu");
		Assert.Equal(new[] { "1" + rd.cA() + "4", "3" + rd.cA() + "3" }, new[] { GameGUI.A.F.text, GameGUI.A.f.text });
		Run("press OnPress_CloseMenu");
		DriveAlongTheGaps(155f);
		Assert.True(Achievements.GotAchievement(Achievement.COMPLETED_LEVEL_1));
		Run("press OnPress_OpenMenu", "press OnPress_OpenNextLevel", "wait 2", "press OnPress_OpenMenu");
		Assert.Equal(new[] { "0" + rd.cA() + "4", "0" + rd.cA() + "5" }, new[] { GameGUI.A.F.text, GameGUI.A.f.text });
		Run("press OnPress_QuitGame", "wait 2", "press OnPress_Play", "press OnPress_NextLevel", "press OnPress_PlayLevel", "wait 1");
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
			sent = begun = frames = 0;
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
				DriveThroughTheNextCheckpoint(race, () => Frame(other));
			int cash = PlayerManager.A.GetCash();
			Both(35f, other);
			// Paid for the time (the drive takes 19 s, at times about 25 with the other process's timing: 11,000
			// capped at 10,000, or 9,000) and 500 for beating the other.
			Assert.InRange(race.GetPlayerReward(), 9000, 11000);
			Assert.Equal(cash + Math.Min(race.GetPlayerReward(), 10000) + 500, PlayerManager.A.GetCash());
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

	// Both games run in step: every 0.6 s (30 frames) the other process begins a wait of its own 30 frames,
	// once it has begun the one before.
	static int sent, begun, frames;

	static void Both(float seconds, System.Diagnostics.Process other)
	{
		for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--)
			Frame(other);
	}

	static void Frame(System.Diagnostics.Process other)
	{
		if (frames++ % 30 == 0)
		{
			while (begun < sent && !other.HasExited)
				System.Threading.Thread.Sleep(1);
			other.StandardInput.WriteLine("wait 0");
			sent++;
		}
		Host.Step();
	}
}
