/*
 * Scores a 120 s stunt session as the stunt points gained since the start. The VehicleStunting
 * score is recorded after any open sequence is closed, then subtracted each frame from the
 * realtime score.
 */
using UnityEngine;

public class Event_Stunt : BaseEvent
{
	VehicleStunting stunting;
	int startScore;

	public override void EventStart()
	{
		this.timeLeft = 120f;
		stunting = GameManager.A.GetPlayer().GetComponent<VehicleStunting>();
		stunting.EndSequence();
		stunting.stuntScoreMultiplier = 1f;
		startScore = stunting.score;
		SetupSingleplayer(10000, 2500, Language.Get("RACE", "EventGoal"));
	}

	public override void EventUpdate()
	{
		score = stunting.GetRealtimeScore() - startScore;
		if (IsSingleplayer()) {
			EventGUI.A.SetEventText(Language.Get("EVENT_SCORE", "EventGoal") + " " + singleplayerGoal.ToString("0") + "/" + Language.Get("EVENT_SCORE2", "EventGoal") + " " + Language.Get("EVENT_TIMELEFT", "EventGoal") + "<br>", (int)this.timeLeft);
		} else {
			EventGUI.A.SetEventText(Language.Get("EVENT_STUNT_TEXT", "EventGoal") + " " + Language.Get("EVENT_TIMELEFT", "EventGoal") + "<br>", (int)this.timeLeft);
		}
	}

	public override void EventEnd(PhotonPlayer winner)
	{
		stunting.EndSequence();
		// Runs after the sequence is closed, so the final score includes it.
		EventUpdate();
		CheckSPWin((int)score);
		EventGUI.A.SetEventText(Language.Get("EVENT_VICTORY", "EventGoal"));
		EventGUI.A.SetEventAnnouncement(Language.Get("EVENT_STUNT_VICTORY", "EventAnnouncer") + " " + score.ToString("0"), -1f);
		if (EventManager.A.myRank == 1 && (!IsSingleplayer () || WonSingleplayer ())) {
			AudioManager.A.PlaySound("mpSingleplayerWon");
		} else {
			AudioManager.A.PlaySound("Singleplayer_Failed");
		}
	}

	public override int GetPlayerReward()
	{
		// Pays 1000 for each full 10000 points. For example, 25400 gives 2000.
		int MP = ((int)score) / 10000;
		return MP * 1000;
	}
}
