using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;

/// <summary>
/// Base of the event behaviours EventManager adds for an event. It starts the event, counts timeLeft
/// down and, when it runs out, ends the event and disables itself. The player's score is published
/// as the EVENT_SCORE player property. Alone in a room the event is single-player: it has a goal that
/// moves by a step after each win, kept in PlayerPrefs per event.
/// </summary>
public class BaseEvent : Photon.MonoBehaviour
{
	// Events that set no time end by their own rule.
	public float timeLeft = Mathf.Infinity;
	public float score;
	// False until the current score has been published.
	public bool scoreSent;
	public float singleplayerGoal;
	// Shown when a single-player event was lost.
	public string completeFeedback = string.Empty;

	float singleplayerStep;
	bool wonSingleplayer;
	float sentScore;
	float nextSendTime;
	List<PhotonPlayer> answeredStartRequests = new List<PhotonPlayer>();

	void Start()
	{
		EventStart();
	}

	void Update()
	{
		timeLeft -= Time.deltaTime;
		EventUpdate();
		SendScore(false);

		if (enabled && timeLeft <= 0f)
		{
			EventEnd(null);
			enabled = false;
		}
	}

	void FixedUpdate()
	{
		EventFixedUpdate();
	}

	void OnDisable()
	{
		SendScore(true);
	}

	// The score is published when it changed, at most twice a second, and always at the end.
	void SendScore(bool now)
	{
		if (scoreSent && score == sentScore)
			return;
		if (!now && Time.time < nextSendTime)
			return;
		Hashtable props = new Hashtable();
		props[PhotonPlayerPropKeys.EVENT_SCORE] = score;
		// The win count EventManager adds to starts at 0 with the player's first event.
		if (PhotonNetwork.player.customProperties[PhotonPlayerPropKeys.EVENT_WIN] == null)
			props[PhotonPlayerPropKeys.EVENT_WIN] = 0f;
		PhotonNetwork.SetPlayerCustomProperties(props);
		sentScore = score;
		scoreSent = true;
		nextSendTime = Time.time + 0.5f;
	}

	public virtual void EventStart()
	{
	}

	public virtual void EventUpdate()
	{
	}

	public virtual void EventFixedUpdate()
	{
	}

	public virtual void EventEnd(PhotonPlayer winner)
	{
	}

	/// <summary>
	/// Where the off-screen arrow points; zero hides it.
	/// </summary>
	public virtual Vector3 GetIndicatorTarget()
	{
		return Vector3.zero;
	}

	public virtual string FormatScore(float score)
	{
		return score.ToString("0");
	}

	public virtual int GetPlayerReward()
	{
		return 0;
	}

	public bool IsSingleplayer()
	{
		return PhotonNetwork.room == null || PhotonNetwork.playerList.Length <= 1;
	}

	/// <summary>
	/// The goal starts at baseGoal and moves by step after each win: a positive step asks for a
	/// higher score, a negative one for a lower (a faster time, which must beat the goal).
	/// </summary>
	public void SetupSingleplayer(float baseGoal, float step, string goalText)
	{
		singleplayerStep = step;
		singleplayerGoal = baseGoal + step * PlayerPrefs.GetInt("SPWins" + GetType().Name, 0);
		completeFeedback = goalText + " " + singleplayerGoal;
		wonSingleplayer = false;
	}

	public void CheckSPWin(int result)
	{
		if (!IsSingleplayer())
			return;
		wonSingleplayer = singleplayerStep < 0 ? result < singleplayerGoal : result >= singleplayerGoal;
		if (wonSingleplayer)
			PlayerPrefs.SetInt("SPWins" + GetType().Name, PlayerPrefs.GetInt("SPWins" + GetType().Name, 0) + 1);
	}

	public bool WonSingleplayer()
	{
		return wonSingleplayer;
	}

	// A late joiner flags that it needs the running event's state; the master answers once per flag.
	public void TriggerStartRequestFlag()
	{
		Hashtable props = new Hashtable();
		props[PhotonPlayerPropKeys.START_REQUEST] = true;
		PhotonNetwork.SetPlayerCustomProperties(props);
	}

	public void RemoveStartRequestFlag()
	{
		if (PhotonNetwork.player.customProperties[PhotonPlayerPropKeys.START_REQUEST] == null)
			return;
		Hashtable props = new Hashtable();
		props[PhotonPlayerPropKeys.START_REQUEST] = null;
		PhotonNetwork.SetPlayerCustomProperties(props);
	}

	public bool CheckSendStartRequest(PhotonPlayer player)
	{
		if (player.customProperties[PhotonPlayerPropKeys.START_REQUEST] == null)
		{
			answeredStartRequests.Remove(player);
			return false;
		}
		if (answeredStartRequests.Contains(player))
			return false;
		answeredStartRequests.Add(player);
		return true;
	}
}
