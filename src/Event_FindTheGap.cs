using UnityEngine;

/// <summary>
/// Find-the-gap event: a gap of the level is the target and the arrow points at it. Jumping the
/// target gap scores one and picks the next target.
/// </summary>
public class Event_FindTheGap : BaseEvent
{
	SimpleGapTrigger target;

	public override void EventStart()
	{
		timeLeft = 120f;
		score = 0;
		scoreSent = false;
		SetupSingleplayer(3, 1, Language.Get("EVENT_FINDTHEGAP", "EventGoal"));
		NewTarget();
	}

	void NewTarget()
	{
		Object[] gaps = FindObjectsOfType(typeof(SimpleGapTrigger));
		target = gaps.Length > 0 ? (SimpleGapTrigger)gaps[Random.Range(0, gaps.Length)] : null;
	}

	public override void EventUpdate()
	{
		EventGUI.A.SetEventText(Language.Get("EVENT_FINDTHEGAP_TEXT", "EventGoal") + " " + score + " " + Language.Get("EVENT_TIMELEFT", "EventGoal") + "<br>", (int)timeLeft);
	}

	/// <summary>
	/// Told by VehicleStunting when the player jumps a gap.
	/// </summary>
	public void GapFound(string gapName)
	{
		if (!enabled || target == null || target.gapName != gapName)
			return;
		score += 1;
		AudioManager.A.PlaySound("Event_RaceCheckpoint");
		NewTarget();
	}

	public override Vector3 GetIndicatorTarget()
	{
		return target != null ? target.transform.position : Vector3.zero;
	}

	public override void EventEnd(PhotonPlayer winner)
	{
		CheckSPWin((int)score);
		EventGUI.A.SetEventAnnouncement(Language.Get("EVENT_FINDTHEGAP_VICTORY", "EventAnnouncer") + " " + score, -1f);
	}

	public override int GetPlayerReward()
	{
		return (int)score * 1000;
	}
}
