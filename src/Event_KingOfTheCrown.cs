/*
 * Runs a networked mode in which one player holds a crown and earns score for each second held, up
 * to 60 s. The master client picks the first holder and decides every hand-off. Clients send
 * NewTarget to the master, which passes it on to the others unless the crown changed hands less
 * than 2 s earlier. The crown changes hands when a player rams the holder's car, when the holder
 * respawns or when the holder disconnects. Each frame the crown effect follows the holder's car.
 * The event ends once any player's EVENT_SCORE property reaches the limit and 5 s have passed
 * since start.
 */
using UnityEngine;

public class Event_KingOfTheCrown : BaseEvent
{
	public PhotonPlayer target;
	float startTime;
	float crownSpin;
	GameObject crownEffect;
	/// <summary>
	/// -1 marks that no hand-off has happened yet; only the master reads this value, for the 2 s
	/// window.
	/// </summary>
	double lastTargetTime = -1;
	/// <summary>
	/// Seconds of holding needed to win; it also caps score and is the base for the time-left
	/// display.
	/// </summary>
	float timeToWin = 60f;

	public override void EventStart()
	{
		startTime = Time.realtimeSinceStartup;
		EventGUI.A.SetScoreTabText(Language.Get("EVENT_KINGOFTHECROWN_SCORE_TAB", "EventScore"));
		score = 0;
		scoreSent = false;

		if (PhotonNetwork.isMasterClient) {
			PhotonPlayer p = PhotonNetwork.playerList[Random.Range(0, PhotonNetwork.playerList.Length)];
			// The master sends the RPC to itself, so the first holder goes through the same
			// NewTarget path, including the pass-on to the others.
			photonView.RPC("NewTarget", PhotonNetwork.player, p);
		} else {
			// A non-master raises a start-request flag; NewTarget clears it once the current
			// holder arrives from the EventUpdate loop.
			TriggerStartRequestFlag();
		}
		crownEffect = (GameObject)Instantiate(Resources.Load("Events/KotC_Effect"), Vector3.zero, Quaternion.identity);
	}

	void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{

	}

	void OnDisconnectedFromPhoton()
	{
		EventManager.A.ForceEventStop();
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer disconnected)
	{
		// Only the master reassigns the crown. Clearing target first lets the next NewTarget pass
		// the 2 s check through its null case, and the player who left is avoided.
		if (disconnected == target && PhotonNetwork.isMasterClient) {
			target = null;
			AssignRandomNewTarget(disconnected);
		}
	}

	[RPC]
	void NewTarget(PhotonPlayer newTarget, PhotonMessageInfo info)
	{
		// The flag is cleared even when the master drops the message below.
		RemoveStartRequestFlag();
		if (!enabled) {
			return;
		}
		// Only the master uses this gap. For example, a ram 1.5 s after a change is dropped, while
		// one at 2.5 s is accepted.
		double timeElapsed = PhotonNetwork.time - lastTargetTime;
		if (PhotonNetwork.isMasterClient) {
			// Within 2 s of a change the crown can't be taken, but a holder that gives it up
			// (respawned) or has left passes it on.
			if (timeElapsed > 2.0 || target == null || info.sender == target) {
				// Other clients apply what they get without checking, so the master is the only
				// arbiter of the holder.
				photonView.RPC("NewTarget", PhotonTargets.Others, newTarget);
			} else {
				return;
			}
		}

		EventManager.A.eventPlayer = newTarget;

		if (newTarget == null) {
			Debug.LogError("Player on other team joined?");
		} else if (newTarget == PhotonNetwork.player) {
			EventGUI.A.ShowFeedback(Language.Get("EVENT_KINGOFTHECROWN_NEWTARGET_MYSELF", "EventFeedback"), Color.green, 0.75f);
		} else {
			// target still holds the previous holder here, so this checks whether this client just
			// lost the crown.
			if (target == PhotonNetwork.player) {
				EventGUI.A.ShowFeedback(Language.Get("EVENT_KINGOFTHECROWN_NEWTARGET_LOST", "EventFeedback"), Color.red, 1f);
			} else {
				EventGUI.A.ShowFeedback("<b>" + GameManager.A.GetName(newTarget) + "</b> " + Language.Get("EVENT_KINGOFTHECROWN_NEWTARGET", "EventFeedback"), Color.white, 1f);
			}
		}

		target = newTarget;
		lastTargetTime = PhotonNetwork.time;
	}

	public override void EventFixedUpdate()
	{
		if (target == null) return;
		GameObject obj = GameManager.A.GetCarFromPlayer(target);
		if (obj != null) {
			// The crown floats 4 units along the car's up axis and copies its rotation.
			crownEffect.transform.position = obj.transform.position + obj.transform.up * 4f;
			crownEffect.transform.rotation = obj.transform.rotation;
			// The spin angle keeps growing at 140 degrees per second and is reapplied after the
			// rotation is reset from the car, so the crown spins while it follows the car's tilt.
			crownSpin += Time.deltaTime * 140f;
			crownEffect.transform.RotateAround(crownEffect.transform.position, crownEffect.transform.up, crownSpin);
		} else {
			// The crown is hidden far below the map while the holder has no car.
			crownEffect.transform.position = Vector3.down * 1000f;
		}
	}

	public override void EventUpdate()
	{
		foreach (PhotonPlayer player in PhotonNetwork.otherPlayers) {
			if (CheckSendStartRequest(player)) {
				photonView.RPC("NewTarget", player, target);
			}
		}
		if (target == PhotonNetwork.player) {
			GameObject playerObject = GameManager.A.GetPlayer();
			playerObject.GetComponent<PlayerController>().hasCrown = true;
			float previousScore = score;
			// Score counts the seconds this client has held the crown, capped at timeToWin.
			score += Time.deltaTime;
			if (score > timeToWin) {
				score = timeToWin;
			}
			EventGUI.A.SetEventText(Language.Get("EVENT_KINGOFTHECROWN_TEXT_CROWNED", "EventGoal") + ": " + Language.Get("EVENT_TIMELEFT", "EventGoal") + "<br>", (timeToWin - score).ToString("00"));
			// Each warning fires only on the frame that crosses its mark. For example, a previous
			// score of 56.98 and a new one of 57.01 cross the 3 s mark once.
			if (timeToWin - previousScore > 3f && timeToWin - score <= 3f) {
				EventGUI.A.ShowFeedback("LESS3_TO_WIN", Color.red, 0.25f);
			}
			if (timeToWin - previousScore > 2f && timeToWin - score <= 2f) {
				EventGUI.A.ShowFeedback("LESS2_TO_WIN", Color.red, 0.25f);
			}
			if (timeToWin - previousScore > 1f && timeToWin - score <= 1f) {
				EventGUI.A.ShowFeedback("LESS1_TO_WIN", Color.red, 0.25f);
			}
		} else {
			GameObject playerObject = GameManager.A.GetPlayer();
			playerObject.GetComponent<PlayerController>().hasCrown = false;
			EventGUI.A.SetEventText(Language.Get("EVENT_KINGOFTHECROWN_TEXT", "EventGoal"));
		}
		// Every player's EVENT_SCORE property is checked, so a win by any player ends the event
		// here.
		foreach (PhotonPlayer player in PhotonNetwork.playerList) {
			if (player.customProperties[PhotonPlayerPropKeys.EVENT_SCORE] == null) continue;
			if ((float)player.customProperties[PhotonPlayerPropKeys.EVENT_SCORE] >= timeToWin) {
				if (player.customProperties[PhotonPlayerPropKeys.TEAM] == null) {
					Debug.LogError("Event ended with DC but not respawned?");
					continue;
				}
				// No end is taken until 5 s after this client's start.
				if (startTime <= Time.realtimeSinceStartup - 5f) {
					EventEnd(player);
					continue;
				}
			}
		}
	}

	public override void EventEnd(PhotonPlayer winner)
	{
		GameObject playerObject = GameManager.A.GetPlayer();
		if (playerObject != null) {
			playerObject.GetComponent<PlayerController>().hasCrown = false;
		}
		enabled = false;
		if (crownEffect != null) {
			EffectsManager.A.SpawnEffect("TheBombExplosion", crownEffect.transform.position);
			AudioManager.A.PlaySound("explosion", null, false, 1f, true, 1f).transform.position = crownEffect.transform.position;
			Destroy(crownEffect);
		}
		// This client's own score reaching the limit means it won, whatever winner is passed in.
		if (score >= timeToWin) {
			Achievements.instance.CheckAchievement(Achievement.EXPLODED_BOMB, true);
			EventGUI.A.SetEventAnnouncement(Language.Get("EVENT_KINGOFTHECROWN_VICTORY", "EventAnnouncer"), -1f);
			AudioManager.A.PlaySound("mpSingleplayerWon");
		} else {
			if (winner != null) {
				EventGUI.A.SetEventAnnouncement(GameManager.A.GetName(winner) + string.Empty + Language.Get("EVENT_KINGOFTHECROWN_VICTORY_OTHER", "EventAnnouncer"), -1f);
			} else {
				EventGUI.A.SetEventAnnouncement(Language.Get("EVENT_KINGOFTHECROWN_VICTORY_NONE", "EventAnnouncer"), -1f);
			}
			AudioManager.A.PlaySound("Singleplayer_Failed");
		}
	}

	void VehicleCollision(GameObject other)
	{
		if (enabled && other != null && other.GetPhotonView() != null) {
			// Ramming the holder's car asks the master to make this player the holder; the 2 s
			// rule is applied there.
			if (other.GetPhotonView().owner == target) {
				photonView.RPC("NewTarget", PhotonNetwork.masterClient, PhotonNetwork.player);
			}
		}
	}

	public void WeGotRespawned()
	{
		if (target == PhotonNetwork.player) {
			// A respawning holder passes the crown to a random other player. The master accepts
			// this at once because the sender is the holder.
			AssignRandomNewTarget(PhotonNetwork.player);
		}
	}

	PhotonPlayer GetRandomPlayer(PhotonPlayer avoid)
	{
		// With one player who is also the one to avoid, that player is returned to stop endless
		// retries.
		if (PhotonNetwork.playerList.Length == 1 && PhotonNetwork.playerList[0] == avoid) {
			return PhotonNetwork.playerList[0];  // Special case
		}
		PhotonPlayer p = PhotonNetwork.playerList[Random.Range(0, PhotonNetwork.playerList.Length)];
		if (p == avoid) {
			// Random draws are repeated until the pick is not the avoided player.
			return GetRandomPlayer(avoid);
		}
		return p;
	}

	void AssignRandomNewTarget(PhotonPlayer avoid)
	{
		PhotonPlayer p = GetRandomPlayer(avoid);
		photonView.RPC("NewTarget", PhotonNetwork.masterClient, p);
	}

	public override Vector3 GetIndicatorTarget()
	{
		// No indicator is shown when there is no holder or this client is the holder; a missing
		// car gives the zero vector.
		if (target != null && target != PhotonNetwork.player) {
			if (GameManager.A.GetCarFromPlayer(target) == null) {
				return Vector3.zero;
			}
			return GameManager.A.GetCarFromPlayer(target).transform.position;
		} else {
			return Vector3.zero;
		}
	}

	public override string FormatScore(float score)
	{
		// Shows the seconds remaining, rounded. For example, a score of 45.3 leaves 14.7, which
		// shows as "15".
		return (timeToWin - score).ToString("00");
	}

	public override int GetPlayerReward()
	{
		// Pays 1000 for each full 15 s held. For example, 47 s gives 3 × 1000 = 3000, and the 60 s
		// cap gives 4000.
		int sec = ((int)score) / 15;
		return sec * 1000;
	}
}
