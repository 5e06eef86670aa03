/*
 * Runs the multiplayer mini-event cycle and the pickup crates on a Photon room, and drives the
 * event and scoreboard text in EventGUI. Each client steps a state machine in Update: Waiting
 * counts down, then the master picks an event and sends SetNextEvent to every client. That puts
 * each client into Warmup, then InEvent (by adding the event behaviour component) or
 * WaitingForOthers, and RemoveEventInfo returns it to Waiting. The master also spawns crates in
 * FixedUpdate and sends the crate list to players who join. Crates are matched across clients by
 * their index in pickupCrates, so every client must add and remove them in the same order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public enum GameEventState { Waiting, Warmup, InEvent, WaitingForOthers }
public enum GameEventType {
	None = 0,
	Race = 1,
	Stunt = 2,
	Collect = 3,
	FindTheGap = 4,
	PassTheBomb = 5,
	Tag = 6,
	TankBattle = 7
}

/// <summary>
/// Singleton reached through A; it needs two PhotonView components, one for crate RPCs and one for
/// event RPCs.
/// </summary>
public class EventManager : Photon.MonoBehaviour {

	public static EventManager A;
	public GameEventState eventState;

	// Modes
	public GameEventType eventType;
	/// <summary>
	/// Last event type set by SetNextEvent; GetRandomEvent draws again if it would repeat this
	/// type.
	/// </summary>
	private GameEventType prevEventType;
	public BaseEvent eventBehaviour;
	/// <summary>
	/// Only checked for null in Start; the indicator that FixedUpdate steers is
	/// eventOffScreenIndicator.
	/// </summary>
	public GameObject eventCheckpoint;
	public GameObject eventOffScreenIndicator;
	/// <summary>
	/// One first checkpoint per race track, indexed by the absolute value of raceTrack minus one.
	/// </summary>
	public GameObject[] eventCheckpoints;
	public GameObject tagObjectsRoot;
	/// <summary>
	/// Set once a Race warmup passes its 10 second mark, and at once for every other type; until
	/// then the race can be skipped, and without it the event never starts.
	/// </summary>
	public bool onCountDownWarmUpFinished = false;

	// Reward
	bool hasGivenRewards = false;

	/// <summary>
	/// Photon server time at which the current event starts; 0 means no event is scheduled, which
	/// decides what a joining player is sent.
	/// </summary>
	private double networkStartTime;

	// Event
	float timeToNextEvent = 5.0f;
	float eventWarmupTime = 20.0f;
	float eventDuration = 10.0f;
	float timeBetweenEvents = 30.0f;
	/// <summary>
	/// Value of onCountDownWarmUpFinished on the previous frame, so the frame where it turns true
	/// can be detected.
	/// </summary>
	bool wasWarmingUp = false;

	// Race
	public int raceTrack = 0;
	/// <summary>
	/// Grid slot of the next racer to spawn; it is raised on every client on each GetSpawnPoint and
	/// reset by SetNextEvent.
	/// </summary>
	int spawnIndex = 0;

	// Scoreboard
	[HideInInspector]
	public PhotonPlayer[] playerRankings = new PhotonPlayer[0];
	/// <summary>
	/// Parallel to playerRankings: ranks[i] is the rank of playerRankings[i], with 0 for a player
	/// without a score.
	/// </summary>
	[HideInInspector]
	public int[] ranks = new int[0];
	/// <summary>
	/// The local player's rank from UpdateRanking, 0 when unranked; GiveRewards skips everything at
	/// 0.
	/// </summary>
	public int myRank;

	private AudioSource warmupLoopAudio;
	private PhotonView eventView;
	public PhotonPlayer eventPlayer;

	void Awake ()
	{
		A = this;
		// The object carries two PhotonViews. The inherited photonView carries crate RPCs and eventView,
		// the other view, carries event RPCs. With only one view, views[1] is out of range.
		PhotonView[] views = GetComponents<PhotonView>();
		// Picks the view that is not the inherited photonView, so the two kinds of RPC never share
		// a view.
		if (views [0] == photonView) {
			eventView = views [1];
		} else {
			eventView = views [0];
		}
	}
	// Use this for initialization
	void Start () {
		
		EventGUI.A.SetEventText (Language.Get("EVENT_NEXT_IN"));

		if (eventCheckpoint == null) {
			Debug.LogWarning("You forgot to insert the Event offscreen indicator!");
		}
		EventGUI.A.SetScoreTabText(Language.Get("SCOREBOARD"));

		// Tank mode starts the first event at once with a 5 second warmup and spawns crates more
		// often (15 s instead of 50 s).
		if (GameUtils.IsInTankMode ()) {
			if (PhotonNetwork.offlineMode || GameUtils.IsWeb())
				eventWarmupTime = 5f;
			else
				eventWarmupTime = 5f;
			timeToNextEvent = 0;
			timeBetweenEvents = 0;
			timeUntilSpawn = 15f;
		}
	}

	void OnPhotonPlayerConnected (PhotonPlayer newPlayer)
	{
		if (PhotonNetwork.isMasterClient) {
			//CrateID Share
			MCSharePickups (newPlayer);
			//End Crate ID Share
			if(raceTrack > 0)
				PhotonNetwork.RPC(eventView, "SetRaceTrack", newPlayer, raceTrack);
			// A Race start time is sent 1000 s early, so the joiner's time left comes out negative
			// and SetNextEvent puts them straight into WaitingForOthers instead of a race already
			// being lined up; other events let the joiner warm up normally.
			if(networkStartTime != 0)
			{
				double refTime = networkStartTime;
				if(eventType == GameEventType.Race)
				{
					refTime -= 1000;
				}
				PhotonNetwork.RPC(eventView, "SetNextEvent", newPlayer, refTime, eventType );
			}
			else
				eventView.RPC("SetTimeLeft", newPlayer, PhotonNetwork.time + timeToNextEvent);
			
		}
	}

	[RPC]
	void SetTimeLeft(double startTime)
	{
		// Converts the master's absolute Photon time into a local countdown; a start time already
		// past gives a negative value, which Waiting clamps to 0.
		double timeLeft = startTime - PhotonNetwork.time;
		Debug.Log ("setting time for new guy: " + startTime + " -> " + (float)timeLeft);
		timeToNextEvent = (float)timeLeft;
	}
	void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		Debug.Log ("Switched Master Client to: " + newMasterClient);
	}

	// Update is called once per frame
	void Update () {

		// Nothing runs until a local vehicle exists.
		if (GameManager.A.GetPlayer () == null)
			return;
		
		if (eventState == GameEventState.Waiting) {
			//Wait till the event stars
			timeToNextEvent -= Time.deltaTime;
			if (timeToNextEvent < 0.0f) {
				timeToNextEvent = 0.0f;
			}


			string upcomingText = Language.Get("EVENT_NEXT_IN");
			if (timeToNextEvent != 0.0f) {

				upcomingText = upcomingText + " " + Language.Get ("IN") + " ";
				EventGUI.A.SetEventText (upcomingText, Mathf.CeilToInt (timeToNextEvent));
			} else {
				EventGUI.A.SetEventText (upcomingText);
			}


			//This is only run by the master client
			if (timeToNextEvent <= 0.0f && PhotonNetwork.isMasterClient) {
				// Select Event type
				int eventType = GetRandomEvent ();

				//1 = Race is selected
				if (eventType == (int)GameEventType.Race) {
					SelectRaceTrack();
				}

				GameManager.A.GetNewLevelArea();

				if (GameUtils.IsInTankMode ()) {
					if (PhotonNetwork.offlineMode || GameUtils.IsWeb()) {
						timeToNextEvent = 0;
						eventWarmupTime = 5;
					}
					timeBetweenEvents = 0;
					timeUntilSpawn = 15f;
				}

				//master sets everyone elses time to the correct synced value
				PhotonNetwork.RPC (eventView, "SetNextEvent", PhotonTargets.All, PhotonNetwork.time + eventWarmupTime, eventType);

			}
		} else if (eventState == GameEventState.Warmup) {
			float prevTimeLeft = timeToNextEvent;
			timeToNextEvent -= Time.deltaTime;
			// Detects the frame the countdown crosses 10 s: with 10.02 left before and 9.99 after,
			// the flag turns true once; for non-race events it is already true.
			if(timeToNextEvent <= 10 && prevTimeLeft > 10)
				onCountDownWarmUpFinished = true;
			string eventMessage = Language.Get ("EVENT_" + eventType.ToString ().ToUpper ()) + " " + Language.Get ("IN") + " " + Mathf.CeilToInt (timeToNextEvent);
			if(eventType == GameEventType.TankBattle)
				eventMessage =  Language.Get ("EVENT_TANK_BATTLE_MODE") + " " + Language.Get ("IN") + " " + Mathf.CeilToInt (timeToNextEvent);

			if(eventType == GameEventType.Race && !onCountDownWarmUpFinished)
			{
				if(GameUtils.IsMobile())
					eventMessage = eventMessage + "\n" + Language.Get ("TAP_TO_SKIP");
				else
					eventMessage = eventMessage + "\n" + Language.Get ("CLICK_TO_SKIP");
			}
			EventGUI.A.SetEventAnnouncement(eventMessage);
			EventGUI.A.SetEventText(Language.Get ("READY_CHECK"));
			//Check if we should start the event yet
			if(onCountDownWarmUpFinished && PhotonNetwork.player.customProperties[PhotonPlayerPropKeys.EVENT_READY_TO_START] == null)
			{
				ExitGames.Client.Photon.Hashtable setPropT = new ExitGames.Client.Photon.Hashtable();
				setPropT [PhotonPlayerPropKeys.EVENT_READY_TO_START] = true;
				if(PhotonNetwork.connected)
					PhotonNetwork.SetPlayerCustomProperties (setPropT);
			}

			// Fires only on the frame the flag turns true, so each racer sends PreLoadCheckpoints
			// once.
			if(!wasWarmingUp && onCountDownWarmUpFinished && (eventType == GameEventType.Race))
			{
				eventView.RPC("PreLoadCheckpoints", PhotonTargets.All);
			}



			//Event Countdown
			if (timeToNextEvent <= 3.0f && prevTimeLeft > 3.0f) {
				AudioManager.A.PlaySound("EventCountDown");
			}

			if (timeToNextEvent < 0.0f) {

				EventGUI.A.SetEventAnnouncement(string.Empty);

				//Add and start the behaviour only when everyone is ready.
				if(onCountDownWarmUpFinished){
					// Adds the event logic as a component by class name; its disabled state later
					// tells this loop the event has ended.
					eventBehaviour = (BaseEvent)gameObject.AddComponent(GetEventClassNameFromType(eventType));
					eventState = GameEventState.InEvent;
					timeToNextEvent = eventDuration;
					
					//Time event
					PlayerManager.A.matches++;

					if(GameUtils.IsInTankMode())
						PlayerManager.A.tankBattleTimesEvent++;
					
				} else {
					RemoveNetworkProperties();
					eventState = GameEventState.WaitingForOthers;
				}
			}
			
			
		} else if (eventState == GameEventState.InEvent) {

			// The loop plays while the behaviour runs; the post-event countdown below ends it.
			if(warmupLoopAudio == null && PlayerManager.A.musicEnabled && eventBehaviour && eventBehaviour.enabled)
				warmupLoopAudio = AudioManager.A.PlaySound("EventRace"+Random.Range(1,4)+"Loop", Camera.main.transform, true);
			else if(warmupLoopAudio != null && !PlayerManager.A.musicEnabled)
				Destroy (warmupLoopAudio.gameObject);

			// An event behaviour that has disabled itself starts the post-event countdown, from
			// eventDuration (10 s) down.
			if (eventBehaviour && !eventBehaviour.enabled) {
				timeToNextEvent -= Time.deltaTime;

				if(warmupLoopAudio != null)
					Destroy (warmupLoopAudio.gameObject);

				//Give Rewards 1 sec before end
				if(timeToNextEvent < 1.0f && !hasGivenRewards)
				{
					GiveRewards();				
				}
				
				if (timeToNextEvent < 0.0f) {
					RemoveEventInfo();
				}

			}
			
		} else if (eventState == GameEventState.WaitingForOthers) {
			timeToNextEvent -= Time.deltaTime;
			string readyUpText = Language.Get ("EVENT_WAITING_FOR_OTHERS") + " " + Language.Get ("EVENT_" + eventType.ToString ().ToUpper ());
			if(eventType == GameEventType.TankBattle)
				readyUpText =   Language.Get ("EVENT_WAITING_FOR_OTHERS") + " " + Language.Get ("EVENT_TANK_BATTLE_MODE");
			EventGUI.A.SetEventText(readyUpText );
			int ready = 0;

			foreach(PhotonPlayer p in PhotonNetwork.playerList)
			{
				if(p.customProperties[PhotonPlayerPropKeys.EVENT_READY_TO_START] != null)
					ready++;
			}
			//No one is ready, so stop the event.
			if(ready == 0 && timeToNextEvent < -3)
			{
				RemoveEventInfo();
			}
		}

		wasWarmingUp = onCountDownWarmUpFinished;

		// Update this to always show the player position on the scoreboard!
		UpdateRanking();

		EventGUI.A.UpdateScoreboard (playerRankings, ranks);
		// Update the tank battle scoreboard if needed
		if(eventBehaviour && eventBehaviour.GetType () == typeof(Event_TankBattle)) {
			EventGUI.A.UpdateTankBattleScoreboard(playerRankings, ranks);
		}
	}
	void GiveRewards()
	{
		// Set before the early return, so rewards are worked out at most once per event even for
		// an unranked player.
		hasGivenRewards = true;

		if (myRank == 0 || !HasAScore())
			return;
		
		LevelManager.instance.AddStatEventsDone ();

		MINEVELAnalyticsLayer.TrackEvent ("Events", "EventRank", myRank + string.Empty);
		
		// A win adds one to the EVENT_WIN player property, read as a float, which the scoreboard
		// ranks on between events.
		if (myRank == 1) {
			PlayerManager.A.wins++;
			PlayerManager.A.lifetimeWins++;
			LevelManager.instance.AddEventWon();
			Achievements.instance.CheckEventsWon(PlayerManager.A.lifetimeWins);
			ExitGames.Client.Photon.Hashtable setPlayerProps = PhotonNetwork.player.customProperties;
			
			setPlayerProps [PhotonPlayerPropKeys.EVENT_WIN] = (float)((object) setPlayerProps [PhotonPlayerPropKeys.EVENT_WIN]) + 1;
			PhotonNetwork.SetPlayerCustomProperties (setPlayerProps);

			if(GameUtils.IsInTankMode())
				PlayerManager.A.tankBattleTimesEventWon++;

		}
		
		int beat = 0;

		// Counts players with a worse rank; unranked players hold 0 and are not counted. With
		// myRank 1 and ranks {1, 2, 2, 0}, beat is 2 and cashWon starts at 1000.
		foreach(int r in ranks)
		{
			if (r > myRank)
				beat++;
		}
		int cashPerBeat = 500;
		int cashWon = cashPerBeat * beat;

		// Tank mode replaces the per-player cash with the behaviour's reward; a lost single-player
		// event adds nothing, and other rewards are capped at 10000 and added.
		if (GameUtils.IsInTankMode ())
			cashWon = eventBehaviour.GetPlayerReward();
		else if (eventBehaviour) {
			if((eventBehaviour.IsSingleplayer() && !eventBehaviour.WonSingleplayer())) 
			{
				
			}
			else
			{
				//might actually not be cash
				int playerReward = eventBehaviour.GetPlayerReward();
				if(playerReward > 10000)
				{
					playerReward = 10000;
					Debug.LogError("Code to big reward msg " + eventType);
				}
				cashWon += playerReward;
			}

		}

		Achievements.instance.CheckAchievement(Achievement.WIN_RACE_AGAINST_3, myRank == 1 && beat >= 3 && eventType == GameEventType.Race);

		
		if (cashWon > 0) {
			EventGUI.A.ShowFeedback (Language.Get ("YOU_WON") + " " + cashWon.ToString ("N0") + "$", new Color (1, 0.9f, 0), 4f);
			PlayerManager.A.GiveCash(cashWon);
		} else if (eventBehaviour != null && eventBehaviour.IsSingleplayer () && !eventBehaviour.WonSingleplayer()) {
			EventGUI.A.ShowFeedback (eventBehaviour.completeFeedback, new Color (1, 0.9f, 0), 4f);
		}

		PlayerManager.A.SaveInfo ();

	}
	bool HasAScore()
	{
		// True only when the score property exists and is not zero.
		return (PhotonNetwork.player.customProperties[PhotonPlayerPropKeys.EVENT_SCORE] != null) && ((float) PhotonNetwork.player.customProperties[PhotonPlayerPropKeys.EVENT_SCORE] != 0);
	}

	public void ForceEventStop()
	{
		if (eventBehaviour != null) {
				// Lets the behaviour close its event before RemoveEventInfo destroys it.
				eventBehaviour.EventEnd(null);
		}
		RemoveEventInfo ();
	}

	public void RemoveEventInfo()
	{
		
		if (eventBehaviour != null) {
			Destroy(eventBehaviour);
		}
		
		eventType = GameEventType.None;
		
		EventGUI.A.SetEventAnnouncement(string.Empty);
		EventGUI.A.SetScoreTabText(Language.Get("SCOREBOARD"));
		
		
		eventState = GameEventState.Waiting;
		// Restarts the Waiting countdown; in tank mode timeBetweenEvents is 0, so the next draw
		// comes at once.
		timeToNextEvent = timeBetweenEvents;
		networkStartTime = 0;
		myRank = 0;
		hasGivenRewards = false;
		eventPlayer = null;
		raceTrack = 0;
		
		RemoveNetworkProperties ();

		// Only the owner of the event view clears its buffered RPCs, so players joining later are
		// not replayed the finished event.
		if (eventView.isMine) {
			PhotonNetwork.RemoveRPCs (eventView);
		}

		//End warmup loop audio
		if(warmupLoopAudio != null)
			Destroy (warmupLoopAudio.gameObject);

		// We should save our info when an event is over
		PlayerManager.A.SaveInfo ();

		// The argument passed to the ad check differs between web and other builds.
		if(GameUtils.IsWeb())
			M2HSPIL.A.CheckShowInterstitialAd(5);
		else
			M2HSPIL.A.CheckShowInterstitialAd(10);


		// With no live connection the event ends and a reconnect is started.
		if (!PhotonNetwork.connected || PhotonNetwork.offlineMode) {
			GameManager.A.RetryConnecting();		
		}
	}



	public void StopEventMusic()
	{
		if(warmupLoopAudio != null)
			Destroy (warmupLoopAudio.gameObject);
	}


	/// <summary>
	/// Setting a Photon custom property to null deletes it; tank mode keeps EVENT_SCORE across
	/// events.
	/// </summary>
	void RemoveNetworkProperties()
	{
		
		ExitGames.Client.Photon.Hashtable setPropT = new ExitGames.Client.Photon.Hashtable ();
		if (!GameUtils.IsInTankMode ()) {
			setPropT [PhotonPlayerPropKeys.EVENT_SCORE] = null;
		}
		setPropT [PhotonPlayerPropKeys.EVENT_READY_TO_START] = null;
		setPropT [PhotonPlayerPropKeys.SKIP_EVENT] = null;

		PhotonNetwork.SetPlayerCustomProperties (setPropT);

	}

	
	
	void FixedUpdate()
	{
		if (PhotonNetwork.room == null || GameManager.A.GetPlayer() == null)
			return;
		
		if (eventOffScreenIndicator != null) {
			//Ensure that we always have someone following
			if(eventOffScreenIndicator.GetComponent<ParentObjectTo>().targetObject == null)
			{
				eventOffScreenIndicator.GetComponent<ParentObjectTo>().targetObject = GameManager.A.GetPlayer().transform;
			}
			
			if (eventBehaviour != null) {
				Vector3 otherPos = eventBehaviour.GetIndicatorTarget();
				// Vector3.zero from the behaviour means there is nothing to point at, so the
				// indicator is hidden.
				if(otherPos != Vector3.zero)
				{
					eventOffScreenIndicator.SetActive(true);
					Vector3 dist = otherPos - eventOffScreenIndicator.transform.position;
					float distFactor = dist.magnitude;
					// Shrinks with distance and stays between 0.2 and 0.75: 50 units gives 0.75,
					// 100 gives 0.5, 200 or more gives 0.2.
					float scale = Mathf.Clamp(1 - distFactor * 0.005f, 0.2f, 0.75f);
					// Eases the scale and, below, the rotation toward their targets at a rate of 5
					// per second instead of snapping.
					eventOffScreenIndicator.transform.localScale -= (eventOffScreenIndicator.transform.localScale - (Vector3.one*scale)) * 5 * Time.fixedDeltaTime;
					
					// Flattens the target to the indicator's height so it only turns about the
					// vertical axis.
					otherPos.y = eventOffScreenIndicator.transform.position.y;
					
					Quaternion lookRot = Quaternion.LookRotation(otherPos - eventOffScreenIndicator.transform.position);
					eventOffScreenIndicator.transform.rotation = Quaternion.Slerp(eventOffScreenIndicator.transform.rotation, lookRot, 5 * Time.fixedDeltaTime);
				}
				else
					eventOffScreenIndicator.SetActive(false);
			}
			else
				eventOffScreenIndicator.SetActive(false);
		}
		
		
		// The chance per physics step of fixedDeltaTime divided by timeUntilSpawn gives about one
		// spawn attempt per timeUntilSpawn seconds, made only by the master.
		if (PhotonNetwork.isMasterClient && Random.value < Time.fixedDeltaTime/timeUntilSpawn)
		{
			int amt = FindObjectsOfType(typeof(PickupCrate)).Length;
			if(amt < maxNumOfPickupCrates)
			{
				//Owning Crates
				Vector3 offset = new Vector3(750, 300, 750);
				
				
				// Random point within 600 units horizontally and 25 vertically of the centre (750,
				// 300, 750).
				Vector3 pos = offset+new Vector3( Random.Range(-600, 600), Random.Range(-25, 25), Random.Range(-600, 600));
				photonView.RPC("SpawnPickup", PhotonTargets.All, pos);
			}
		}
	}

	/// <summary>
	/// Mean seconds between crate spawn attempts; 50 by default, 15 in tank mode.
	/// </summary>
	float timeUntilSpawn = 50;
	/// <summary>
	/// Max number of pickup crates on map per client
	/// </summary>
	int maxNumOfPickupCrates = 15;

	/// <summary>
	/// Sends the positions of all pickup crates to newPlayer.
	/// </summary>
	/// <param name="newPlayer">new player</param>
	void MCSharePickups(PhotonPlayer newPlayer)
	{
		List<Vector3> cratePositions = new List<Vector3>();
		foreach(GameObject go in pickupCrates)
		{
			// Positions are sent 10 units higher than where the crates now are.
			cratePositions.Add(go.transform.position + new Vector3(0, 10, 0));
		}
		
		// Sent on the crate view, so the joiner builds its list in the same order as the master
		// and the indices line up.
		photonView.RPC ("NewPlayerGetPickups", newPlayer, cratePositions.ToArray ());
	}
	
	/// <summary>
	/// Recieves the positions of the pickup crates and instantiates them.
	/// </summary>
	/// <param name="pos">Positions.</param>
	[RPC]
	void NewPlayerGetPickups(Vector3[] pos)
	{
		foreach(Vector3 p in pos)
		{
			SpawnPickup(p);
		}
	}
	
	[RPC]
	void SpawnPickup(Vector3 position)
	{	
		// Every client creates its own local copy; none is network-instantiated, and all tracking
		// goes through pickupCrates.
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/PickupCrate") as GameObject, position,Quaternion.identity);
		
		
		pickupCrates.Add (go);
	}

	//List of all pickups that are on the map
	List<GameObject> pickupCrates = new List<GameObject>();

	/// <summary>
	/// Let the master client know that you have collected one of the crates.
	/// go is the crate you have collected
	/// </summary>
	/// <param name="go">Go.</param>
	public void CollectPickup(GameObject go)
	{
		// Crates are identified by list index, since GameObject references differ between clients.
		// The removal goes through the server, so every client, the collector too, applies it in
		// the server's order.
		for(int i = 0; i < pickupCrates.Count; i++)
		{
			if(pickupCrates[i] == go)
			{
				if(PhotonNetwork.connected)
					photonView.RPC ("RemovePickup", PhotonTargets.AllViaServer, i);
				else
					RemovePickup(i);
				
				return;
			}
		}
	}
	
	/// <summary>
	/// Removes the pickup from the scene.
	/// id is the crateID it has, same as in the all pickupCrates lists
	/// </summary>
	/// <param name="id">Id.</param>
	[RPC]
	void RemovePickup(int id)
	{
		// An index past the end is ignored.
		if (id < pickupCrates.Count) {
			Destroy (pickupCrates [id]);
			pickupCrates.RemoveAt (id);
		}
	}
	void RemoveAllPickups()
	{
        // Goes from the last index down so RemoveAt never shifts an entry that has yet to be
        // visited.
        for(int i = pickupCrates.Count-1; i >= 0; i--)
            RemovePickup(i);
	}

	void OnJoinedRoom()
	{
		// Drops crates from an earlier room; the master sends the current ones when this player
		// joins.
		RemoveAllPickups();
	}




	[RPC]
	IEnumerator SetNextEvent(double startTime, int eventType)
	{
		Debug.Log ("Setting time for new event: "+startTime+" ("+PhotonNetwork.time+"), new event is of type: " + (GameEventType)eventType+ " ("+PhotonNetwork.time+")");
		// Yields a frame at a time while PhotonNetwork.time reads 0, so the countdown below is
		// taken against a real server clock.
		while(PhotonNetwork.time == 0)
		{
			yield return 0;
		}
		
		
		//To know what your event is, for stat purposes
		this.eventType = (GameEventType)eventType;

		// Tank Battle respawns the vehicle when the room's EVENT_RASTER_CHANGED value differs from
		// the current level type.
		if (this.eventType == GameEventType.TankBattle && PhotonNetwork.room != null &&
		    PhotonNetwork.room.customProperties.ContainsKey (PhotonRoomPropKeys.EVENT_RASTER_CHANGED) &&
		    GameManager.A.levelType != (int)PhotonNetwork.room.customProperties [PhotonRoomPropKeys.EVENT_RASTER_CHANGED]) 
		{
			GameManager.A.RespawnVehicle();
		}
		
		prevEventType = this.eventType;
		eventState = GameEventState.Warmup;
		
		networkStartTime = startTime;

		timeToNextEvent = (float)(startTime - PhotonNetwork.time);
		
		onCountDownWarmUpFinished = true;
		spawnIndex = 0;
		
		if(this.eventType == GameEventType.Race)
			onCountDownWarmUpFinished = false;
		
		// A start time already passed (such as the shifted time sent to a joining racer) skips the
		// warmup and goes to WaitingForOthers.
		if(timeToNextEvent < 0)
		{
			RemoveNetworkProperties ();
			eventState = GameEventState.WaitingForOthers;	

		}
	}
	
	public RaceCheckpoint	GetRaceFirstCheckpoint()
	{
		// raceTrack 3 or -3 both use eventCheckpoints[2]; 0 gives -1, which is logged and falls
		// back to index 0.
		int split = Mathf.Abs(raceTrack)-1;
		if (split >= eventCheckpoints.Length || split < 0) {
			Debug.LogError(Application.loadedLevel+"Trying to get checkpoint "+split+" but there's only "+eventCheckpoints.Length);
			split = 0;
		}
		GameObject checkpoint = eventCheckpoints[split];
		return checkpoint.GetComponent<RaceCheckpoint>();

	}

	[RPC]
	void GetSpawnPoint(PhotonMessageInfo info)
	{
		// Every client gets this request but only the master answers; the others still raise
		// spawnIndex below.
		if (PhotonNetwork.isMasterClient) {
			RaceCheckpoint startPoint = GetRaceFirstCheckpoint ();
			// Spawns 4 units below the checkpoint, facing the next checkpoint in the track's
			// direction.
			Vector3 spawnPoint = startPoint.transform.position + Vector3.down * 4;
			Quaternion spawnRotation = startPoint.transform.rotation;
		
			RaceCheckpoint nextPointAfter = null;
		
			// Positive tracks run toward reverseCheckpoint, negative ones toward nextCheckpoint.
			if (raceTrack > 0) {
				nextPointAfter = startPoint.reverseCheckpoint;
			} else {
				nextPointAfter = startPoint.nextCheckpoint;
			}

			Quaternion newRotation = Quaternion.LookRotation(nextPointAfter.transform.position - startPoint.transform.position);

			spawnRotation = newRotation;

			Vector3 offset = Vector3.zero;

			int width = 5;
			float xDist = 7f;
			// Rows of 5 spread out from the centre 7 units apart: slots 0 to 4 get x = 0, -7, 7,
			// -14, 14, and slot 5 starts a second row 15 units back.
			int x = spawnIndex%width;
			if(x%2==0)
				offset.x = (x/2)*xDist;
			else
				offset.x = -((x+1)/2)*xDist;
		
			int z = (spawnIndex/width);
			offset.z = z*(-15f);

			spawnPoint += startPoint.transform.TransformDirection(offset);
		
			eventView.RPC("RespawnVehicleRace", info.sender, spawnPoint, spawnRotation);
		}
		spawnIndex++;
	}
	/// <summary>
	/// Every racer sends this at the 10 s mark. Its own message shows the racer the track and asks
	/// the master for a place on the grid.
	/// </summary>
	[RPC]
	void PreLoadCheckpoints(PhotonMessageInfo info)
	{
		// Acts only on this client's own message, so the checkpoints are coloured and a grid slot
		// is asked for once per racer.
		if (info.sender != null && !info.sender.isLocal)
			return;
		GetRaceFirstCheckpoint().SetAllColors(0);
		eventView.RPC("GetSpawnPoint", PhotonTargets.All);
	}

	[RPC]
	public void RespawnVehicleRace(Vector3 position, Quaternion rotation)
	{

		GameObject player = GameManager.A.GetPlayer();
		player.GetComponent<VehiclePhysics>().Reset();
		player.transform.position	= position;
		player.transform.rotation = rotation;

		// The vehicle is left without control after being placed on the grid.
		player.GetComponent<PlayerController>().RemoveControl();


		Camera.main.GetComponent<FollowCamera>().ResetCamera();
	}

	/// <summary>
	/// Maps an event type to the component class added by name; PassTheBomb uses
	/// Event_KingOfTheCrown, and None or any other value logs an error and gives Event_Stunt.
	/// </summary>
	private string GetEventClassNameFromType(GameEventType type)
	{
		if(type == GameEventType.Race)
			return "Event_Race";
		else if(type == GameEventType.Stunt)
			return "Event_Stunt";
		else if(type == GameEventType.Collect)
			return "Event_Collect";
		else if(type == GameEventType.FindTheGap)
			return "Event_FindTheGap";
		else if(type == GameEventType.PassTheBomb)
			return "Event_KingOfTheCrown";
		else if(type == GameEventType.Tag)
			return "Event_Tag";
		else if(type == GameEventType.TankBattle)
			return "Event_TankBattle";
		
		Debug.LogError ("Unknown event type for class name!");
		return "Event_Stunt";
	}

	void UpdateRanking()
	{
		myRank = 0;
		
		//First decided who's finished
		string scoreKey = PhotonPlayerPropKeys.EVENT_SCORE;
		
		// With no event behaviour, ranking uses the win count instead of the event score.
		if(eventBehaviour==null)
			scoreKey = PhotonPlayerPropKeys.EVENT_WIN;
		
		List<PhotonPlayer> hasScoreL = new List<PhotonPlayer>();
		List<PhotonPlayer> hasNoScoreL = new List<PhotonPlayer>();
		
		foreach(PhotonPlayer p in PhotonNetwork.playerList)
		{
			
			if(p.customProperties[scoreKey] != null)
				hasScoreL.Add(p);
			else
				hasNoScoreL.Add(p);
		}
		
		// AI players are ranked through their own PhotonPlayer references, alongside the real
		// players.
		foreach(GameObject g in GameManager.A.GetAllPlayers ())
		{
			
			if(g.GetComponent<AIPlayer>())
			{
				PhotonPlayer p = g.GetComponent<AIPlayer>().AIPlayerRef;
				if(p.customProperties[scoreKey] != null)
					hasScoreL.Add(p);
				else
					hasNoScoreL.Add(p);
			}
			
		}
		
		
		hasScoreL.Sort(new PlayerScoreSort ( scoreKey ));
		
		// Players without a score go after all scored ones, unsorted.
		hasScoreL.AddRange(hasNoScoreL);
		
		playerRankings = hasScoreL.ToArray();
		
		ranks = new int[playerRankings.Length];
		
		//Calc ranking
		int currRank = 0;
		// A rank goes up only when a score is lower than the one before, so ties share a rank:
		// sorted scores 50, 50, 20 give ranks 1, 1, 2.
		float prevScore = float.MaxValue;
		for(int i = 0; i < playerRankings.Length; i++)
		{
			PhotonPlayer p = playerRankings[i];
			if(p.customProperties[scoreKey] != null)
			{
				if((float)p.customProperties[scoreKey] < prevScore)
				{
					currRank++;
					prevScore = (float)p.customProperties[scoreKey];
				}
				ranks[i] = currRank;
				
				if(p.isLocal)
					myRank = currRank;
			}
			else
			{
				ranks[i] = 0;
				
				if(p.isLocal)
					myRank = 0;
			}
		}
	}


	void SelectRaceTrack()
	{	
		// Picks a track from 1 to the number of checkpoints and, with even odds, makes it negative
		// to reverse its direction.
		int race = Random.Range(0,eventCheckpoints.Length)+1;
		if (Random.value > 0.5f)
			race = -race;

		PhotonNetwork.RPC(eventView, "SetRaceTrack", PhotonTargets.All, race);
	}
	
	[RPC]
	void SetRaceTrack(int raceTrack)
	{
		this.raceTrack = raceTrack;
	}
	
	void EventMessageClicked()
	{
		SkipEvent();
	}
	
	public void SkipEvent()
	{
		// Only a Race still in its first part of warmup can be skipped; the player then waits out
		// the race.
		if (eventState == GameEventState.Warmup && eventType == GameEventType.Race && !onCountDownWarmUpFinished) {
			EventGUI.A.SetEventAnnouncement (string.Empty);
			RemoveNetworkProperties ();
			eventState = GameEventState.WaitingForOthers;
        }
	}


	private int GetRandomEvent ()
	{
		if (GameUtils.IsInTankMode ())
			return (int)GameEventType.TankBattle;
		// Random.Range with ints excludes the upper bound, so this draws 1 to 6 and TankBattle
		// only comes from tank mode.
		int randInt = Random.Range (1, 7);
		bool tagWhileAlone = randInt == (int)GameEventType.Tag && PhotonNetwork.playerList.Length == 1;
		// Draws again on a repeat of the last event or on Tag with only one player in the room.
		if (randInt == (int)prevEventType || tagWhileAlone) {
			return GetRandomEvent();
		}	
		return randInt;

	}


}
