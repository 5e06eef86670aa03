/*
 * Runs a checkpoint race along the forward or the reverse links, chosen by raceTrack. The score
 * holds the race state in bands. While racing it is checkpoints passed plus progress along the
 * current segment, which stays below 4000. A timeout sets 4500, and a finish sets 10000 minus the
 * finish time, above 5000. FormatScore, GetPlayerReward and the all-finished check read these
 * bands. Once any player finishes, the timeout shrinks to that player's time plus 20 s.
 */
using UnityEngine;

public class Event_Race : BaseEvent
{
	public bool hasFinished;
	public float timePassed;
	int checkpointsPassed;
	public RaceCheckpoint firstCheckpoint;
	public RaceCheckpoint previousCheckpoint;
	public RaceCheckpoint nextCheckpoint;

	/// <summary>
	/// Starts at 180 s and only shrinks while racing.
	/// </summary>
	float raceTimeout = 180f;

	public override void EventStart()
	{
		EventGUI.A.SetScoreTabText(Language.Get("SCORE_TIME", "EventScore"));
		firstCheckpoint = EventManager.A.GetRaceFirstCheckpoint();
		firstCheckpoint.SetAllColors(0);
		previousCheckpoint = firstCheckpoint;
		// A raceTrack above 0 follows the reverse links.
		if (EventManager.A.raceTrack > 0) {
			nextCheckpoint = previousCheckpoint.reverseCheckpoint;
		} else {
			nextCheckpoint = previousCheckpoint.nextCheckpoint;
		}
		// SetColor uses -1 for a checkpoint left behind, 1 for the next target and 2 when that
		// target is the last one.
		previousCheckpoint.SetColor(-1);
		nextCheckpoint.SetColor(1);
		SetupSingleplayer(180, -5, Language.Get("RACE", "EventGoal"));
		// The grid took the control away until the start.
		GameManager.A.GetPlayer().GetComponent<PlayerController>().AllowControl();
		if (IsSingleplayer()) {
			// In singleplayer the goal sets the starting countdown.
			this.timeLeft = singleplayerGoal;  // Start countdown
		} else {
			scoreSent = false;
		}
	}

	public override void EventUpdate()
	{
		if (!hasFinished) {
			float previousTimePassed = timePassed;
			timePassed += Time.deltaTime;
			if (IsSingleplayer()) {
				EventGUI.A.SetEventText(Language.Get("EVENT_TIMELEFT", "EventGoal") + "<br>", (int)this.timeLeft);
			} else {
				EventGUI.A.SetEventText(Language.Get("EVENT_RACE_TEXT_TIME", "EventGoal") + "<br>", (int)timePassed);
			}
			Vector3 deltaPos = GameManager.A.GetPlayer().transform.position - previousCheckpoint.transform.position;
			Vector3 trackDiff = nextCheckpoint.transform.position - previousCheckpoint.transform.position;
			float segmentLength = trackDiff.magnitude;
			Vector3 segmentDirection = trackDiff / segmentLength;
			// The player's position is projected onto the segment as a fraction of its length. For
			// example, 25 units along a 100-unit segment after 2 checkpoints gives a score of 2 +
			// 0.25 = 2.25.
			float traveled = Vector3.Dot(deltaPos, segmentDirection) / segmentLength;
			// The clamp keeps a player far off the segment from gaining or losing more than 3
			// checkpoints' worth of score.
			traveled = Mathf.Clamp(traveled, -3f, 3f);
			score = checkpointsPassed + traveled;
			float raceTimeoutAjusted = 20f;
			foreach (PhotonPlayer player in PhotonNetwork.playerList) {
				if (player.customProperties[PhotonPlayerPropKeys.EVENT_SCORE] == null) continue;
				if ((float)player.customProperties[PhotonPlayerPropKeys.EVENT_SCORE] > 5000f) {
					// A finished score gives back its time. For example, 9915 means 85 s, which
					// lowers the timeout to 105 s if that is smaller.
					float playerTimeTaken = 10000f - (float)player.customProperties[PhotonPlayerPropKeys.EVENT_SCORE];
					if (playerTimeTaken + raceTimeoutAjusted < raceTimeout) {
						raceTimeout = playerTimeTaken + raceTimeoutAjusted;
					}
				}
			}
			// The warning fires once, on the frame that crosses 10 s before the timeout.
			if (previousTimePassed < raceTimeout - 10f && timePassed >= raceTimeout - 10f) {
				EventGUI.A.SetEventAnnouncement(Language.Get("EVENT_RACE_FINISH", "EventAnnouncer"), -1f);
			}
			if (timePassed > raceTimeout) {
				// 4500 falls in the timeout band.
				score = 4500f;  // Timeout
				hasFinished = true;
				nextCheckpoint = null;
				firstCheckpoint.SetAllColors(-1);
			}
		} else {
			bool allFinished = true;
			foreach (PhotonPlayer player in PhotonNetwork.playerList) {
				if (player.customProperties[PhotonPlayerPropKeys.EVENT_SCORE] == null) continue;
				// Waits until every player with a published score is at 4000 or above, finished or
				// timed out; players without the property are skipped.
				if ((float)player.customProperties[PhotonPlayerPropKeys.EVENT_SCORE] < 4000f) {
					allFinished = false;
				}
			}
			if (allFinished) {
				EventEnd(null);
			}
		}
	}

	public override void EventEnd(PhotonPlayer winner)
	{
		CheckSPWin((int)timePassed);
		enabled = false;
		EventGUI.A.SetEventText(Language.Get("EVENT_VICTORY", "EventGoal"));
		if (EventManager.A.myRank == 1 && (!IsSingleplayer () || WonSingleplayer ())) {
			AudioManager.A.PlaySound("mpSingleplayerWon");
		} else {
			AudioManager.A.PlaySound("Singleplayer_Failed");
		}
		firstCheckpoint.SetAllColors(-1);
	}

	public void CheckpointEnter(RaceCheckpoint checkpoint)
	{
		// Only the current target counts, so checkpoints must be taken in order.
		if (checkpoint != nextCheckpoint) {
			return;  // enter wrong checkpoint
		}
		nextCheckpoint.SetColor(-1);
		if (nextCheckpoint.isLast) {
			EventManager.A.StopEventMusic();
			EventGUI.A.SetEventAnnouncement(Language.Get("EVENT_RACE_WIN", "EventAnnouncer") + " " + timePassed.ToString("00"), -1f);
			// A shorter time gives a higher score, so rankings sort finishers first. For example,
			// 72 s gives 9928.
			score = 10000f - timePassed;
			hasFinished = true;
			nextCheckpoint = null;
		} else {
			checkpointsPassed++;
			previousCheckpoint = nextCheckpoint;
			if (EventManager.A.raceTrack > 0) {
				nextCheckpoint = previousCheckpoint.reverseCheckpoint;
			} else {
				nextCheckpoint = previousCheckpoint.nextCheckpoint;
			}
			nextCheckpoint.SetColor(1);
			if (nextCheckpoint.isLast) {
				nextCheckpoint.SetColor(2);
			}
			AudioManager.A.PlaySound("Event_RaceCheckpoint");
		}
	}

	public override Vector3 GetIndicatorTarget()
	{
		if (enabled && !hasFinished && nextCheckpoint) {
			return nextCheckpoint.transform.position;
		} else {
			return Vector3.zero;
		}
	}

	public override string FormatScore(float score)
	{
		if (score < 4000) {
			return string.Empty;
		} else if (score < 5000) {
			return Language.Get("EVENT_RACE_TIMEOUT", "EventScore");
		} else {
			return (10000f - score).ToString("00");
		}
	}

	public override int GetPlayerReward()
	{
		// A finish under 70 s loses 1000 for each 5 s. For example, 42 s gives (14 - 8) × 1000 =
		// 6000, and 70 s or more gives 0.
		if (score > 5000) {  // Not timeout
			float sec = 10000f - score;
			int isec = (int)sec;
			if (isec < 70) {
				int MP = 14 - isec / 5;
				return MP * 1000;
			}
		}
		return 0;
	}
}
