using UnityEngine;

/// <summary>
/// Collect event: every crate the player picks up during the event scores one.
/// </summary>
public class Event_Collect : BaseEvent
{
	public override void EventStart()
	{
		// Two minutes of event time.
		timeLeft = 120f;
		score = 0;
		scoreSent = false;
		SetupSingleplayer(5, 1, Language.Get("EVENT_COLLECT", "EventGoal"));
	}

	public override void EventUpdate()
	{
		EventGUI.A.SetEventText(Language.Get("EVENT_COLLECT_TEXT", "EventGoal") + " " + score + " " + Language.Get("EVENT_TIMELEFT", "EventGoal") + "<br>", (int)timeLeft);
	}

	public void CrateCollected()
	{
		score += 1;
		AudioManager.A.PlaySound("Event_RaceCheckpoint");
	}

	public override void EventEnd(PhotonPlayer winner)
	{
		CheckSPWin((int)score);
		EventGUI.A.SetEventAnnouncement(Language.Get("EVENT_COLLECT_VICTORY", "EventAnnouncer") + " " + score, -1f);
	}

	public override int GetPlayerReward()
	{
		// The reward is 500 per crate collected, so seven crates give 3500.
		return (int)score * 500;
	}
}
