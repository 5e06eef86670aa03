/*
 * Runs one multiplayer driving scene on Photon: it gets the player connected (or falls back to an
 * offline room), spawns the local car and builds local copies of other players' cars. The flow
 * runs from Awake and the Start coroutine, through the Photon callbacks that choose between
 * joining a room, creating one and going local, to OnJoinedRoom, which allocates a view id for the
 * local car and announces it by RPC. The view ids are set around Instantiate calls so that
 * CheckMyViewID can read them. Idle timers, free-slot bookkeeping for the master client and a
 * cache of display names run alongside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class GameManager : Photon.MonoBehaviour
{
	/// <summary>
	/// Set to the most recently awakened instance in Awake; other code reaches the manager through
	/// it.
	/// </summary>
	public static GameManager		A						=null;
	/// <summary>
	/// Physics component of the car the local player drives; null until RespawnVehicle has run.
	/// </summary>
	public VehiclePhysics			playerVehicle			=null;
	
	private int						_playerCount			=0;
	/// <summary>
	/// Cached result of FindGameObjectsWithTag("Player"); GetCarFromPlayer searches it before
	/// refreshing it.
	/// </summary>
	private GameObject[]			_allPlayers				=null;
	
	[HideInInspector]
	public SpawnPoint[]				spawnPoints				=null;
	[HideInInspector]
	public bool						apv						=false;
	
	/// <summary>
	/// Filled in Awake, in tank mode only, from objects named tetp_1 to tetp_5; GameObject.Find
	/// returns null for a missing name, so entries can be null.
	/// </summary>
	private List<GameObject>		_tankTeleportPoints		=new List<GameObject>();
	/// <summary>
	/// Display name per player; once a name is cached, RebuildNameCache keeps it, so a generated
	/// fallback name stays the same.
	/// </summary>
	private Dictionary<PhotonPlayer, string>	_nameCache	=new Dictionary<PhotonPlayer, string> ();
	
	/// <summary>
	/// Realtime of the last key or mouse press; -1 until Start finishes, and AFKCheck never times
	/// out while it is -1.
	/// </summary>
	private float					_lastInputTime			=-1.0f;
	/// <summary>
	/// -1 means the room has more than one player; otherwise it is the realtime the idle-room timer
	/// counts from, and it may be set into the future to delay that timer.
	/// </summary>
	private float					_aloneSince				=-1.0f;
	/// <summary>
	/// -1 means ReportFPS has no sample started; the first call only records start values.
	/// </summary>
	private int						_fpsFrameStart			=-1;
		
	/// <summary>
	/// View id for the local car, allocated in OnJoinedRoom and announced to other players.
	/// </summary>
	private int						_internalMyCarViewID	=-1;
	/// <summary>
	/// Non-negative only while a car is being instantiated, so that CheckMyViewID knows which id to
	/// give it; -1 at all other times.
	/// </summary>
	private int						_instantiatingViewID	=-1;
	private int						_internalCurrentViewID	=-1;
	
	/// <summary>
	/// Local copies of other players' cars, keyed by owner; a key can map to a destroyed object, so
	/// lookups also test for null.
	/// </summary>
	private Dictionary<PhotonPlayer, GameObject>	_playerCars		=new Dictionary<PhotonPlayer, GameObject>();
	/// <summary>
	/// Players already asked through ResendCarPlz; MinuteCheck clears it.
	/// </summary>
	private List<PhotonPlayer>		_resendRequested		=new List<PhotonPlayer>();
	
	/// <summary>
	/// _peakTime and _peakPlayerCount track the highest player count seen by the master in the
	/// current window.
	/// </summary>
	private float					_peakTime				=-1.0f;
	private int						_peakPlayerCount		=-1;
	/// <summary>
	/// Static, so the level area chosen last survives a scene reload and can be reused in offline
	/// tank mode.
	/// </summary>
	private static int				_storedLevelArea		=0;
	/// <summary>
	/// Set when the idle timeout disconnects; it stops repeated disconnects and stops
	/// RetryConnecting until input is seen again.
	/// </summary>
	private bool					_internalAFKDisconnected=false;
	private float					_fpsTimeStart			=-1.0F;
	
	/// <summary>
	/// Static, so a racer counts toward the Racers Met stat only once per run, across rooms and
	/// scenes.
	/// </summary>
	private static List<string>		_racersMet				=new List<string>();
	
	/// <summary>
	/// Spawn index chosen by the last GetSpawnPoint call; 0 unless tank mode has a level area.
	/// </summary>
	public int						levelType				=0;
	/// <summary>
	/// The local car instance, kept so that OnJoinedRoom can give it the view id when the room is
	/// joined after the spawn.
	/// </summary>
	private GameObject				_myCar					=null;
	
	void Awake()
	{
		A = this;
		GUIUtils.DisableLoadingWheel ();
		
		if (PhotonNetwork.room == null)
		{
			// Turned off only when no room is joined yet.
			PhotonNetwork.autoCleanUpPlayerObjects = false;
		}
		
		// Lets Photon deliver incoming messages again.
		PhotonNetwork.isMessageQueueRunning = true;
		
		// Runs the idle and alone checks once a second; Update also calls AFKCheck every frame.
		InvokeRepeating ("AFKCheck", 1.0f, 1.0f);
		
		if (GameUtils.IsInTankMode ())
		{
			for (int i=1; i<=5; i++)
			{
				_tankTeleportPoints.Add (GameObject.Find ("tetp_"+i));
			}
		}
	}
	
	public GameObject GetPlayer()
	{
		if (playerVehicle == null)
		{
			return null;
		}
		return playerVehicle.gameObject;
	}
	
	IEnumerator Start()
	{
		// Start is a coroutine, so the joining steps below are spread over several frames.
		M2HSPIL.A.CheckShowInterstitialAd (5);
		
		// PlayerManager data is read below, so wait until refreshPlayerStats is set.
		while (!PlayerManager.A.refreshPlayerStats)
		{
			yield return null;
		}
		
		PhotonNetwork.playerName	=PlayerManager.A.playerName;
		
		StartCoroutine(GameGUI.A.FadeToGame ());
		
		if (PhotonNetwork.room != null)
		{
			// Already in a room when the scene starts, so the join handler runs here; _myCar is
			// still null, so RespawnVehicle then uses the id this call allocated.
			OnJoinedRoom();
		}
		
		// The car spawns before any room exists in the usual case; the view id is -1 then,
		// AssignNewCarViewID skips it, and OnJoinedRoom gives _myCar its id later.
		RespawnVehicle ();
		
		if (PhotonNetwork.room == null)
		{
			if (!PhotonNetwork.connected)
			{
				//not connected yet
				if (PlatformQualitySettings.mayConnect)
				{
					GameUtils.PUNConnect ();
				}
				else
				{
					StartCoroutine (GoLocal ());
				}
			}
			else
			{
				// Connected but not in a room, so the lobby and room search starts directly.
				JoinGame ();
			}
			
			while (!PhotonNetwork.connected)
			{
				yield return null;
			}
		}
		while (PhotonNetwork.room == null)
		{
			yield return null;
		}
		// All three wait loops must end before the player properties below are set, since they
		// need a joined room.
		yield return new WaitForEndOfFrame();
		
		//set network properties
		Hashtable playerProps = new Hashtable ();
		// Only on a rejoin of the same room is the last skin kept; any other room resets it to 0.
		// The skin is sent as a float.
		if (PlayerManager.A.lastRoomName == PhotonNetwork.room.name)
		{
			playerProps["skin"] = (float)PlayerManager.A.lastSelectedSkin;
		}
		else
		{
			playerProps["skin"] = 0.0f;
			PlayerManager.A.lastSelectedSkin = 0;
		}
		playerProps["playerLevel"] = PlayerManager.A.GetPlayerLevel ();
		playerProps["battleLevel"] = PlayerManager.A.GetPlayerBattleLevel ();
		PhotonNetwork.SetPlayerCustomProperties (playerProps);

		if (!PhotonNetwork.offlineMode)
		{
			// In offline mode the last room and level are left unchanged, so that a later
			// JoinGameCO can still try to rejoin the last online room.
			PlayerManager.A.lastRoomName		=PhotonNetwork.room.name;
			PlayerManager.A.lastLevelName	=Application.loadedLevelName;
		}

		print ("CheckingIn : "+PhotonNetwork.room.name);
		// The first call only records the start frame and time, so frame counting begins after the
		// room is joined.
		ReportFPS ();
		
		//since 1.1.1 we check every 30 seconds if there are connected players
		//otherwise it's hard to determine the playercount on the server
		Invoke("MinuteCheck", 30.0f);
		// Every 60 seconds; MCUpdateFreeSlots returns at once on clients that are not master.
		InvokeRepeating("MCUpdateFreeSlots", 60.0f, 60.0f);

		_lastInputTime		=Time.realtimeSinceStartup;
	}
	
	void AFKCheck()
	{
		// Seconds without input before an online session is dropped.
		float afkTimeout=180.0f;
		if ((Input.anyKey) || (Input.GetMouseButton (0)))
		{
			_lastInputTime				=Time.realtimeSinceStartup;
			_internalAFKDisconnected=false;
		}
		else if (!_internalAFKDisconnected && _lastInputTime != -1.0f && _lastInputTime < Time.realtimeSinceStartup - afkTimeout)
		{
			//disconnect				
			if (!PhotonNetwork.offlineMode)
			{
				PhotonNetwork.Disconnect();
				
				StartCoroutine (GoLocal ());
			}
			_internalAFKDisconnected=true;	
		}
		
		if (PhotonNetwork.room != null && !PhotonNetwork.offlineMode)
		{
			// A room holding only this player: the timer starts, and the disconnect comes once
			// _aloneSince is more than 180 seconds in the past.
			if (PhotonNetwork.room.playerCount <= 1)
			{
				if (_aloneSince == -1.0f)
				{
					_aloneSince=Time.realtimeSinceStartup;
				}
				else if (_aloneSince < Time.realtimeSinceStartup - 180.0f)
				{
					// Moving the mark 120 seconds ahead means that, still alone, the next
					// disconnect attempt comes 300 seconds later.
					_aloneSince=Time.realtimeSinceStartup + 120.0f;
					Debug.Log ("Alone in Room ... 3 MINUTEN !!");
					PhotonNetwork.Disconnect ();
					StartCoroutine (GoLocal());
				}
			}
			else
			{
				_aloneSince=-1.0f;
			}
		}
	}
	/// <summary>
	/// Averages frames per second since the previous call and sends it, with the ping when that is
	/// between 1 and 299 ms, to two analytics layers, then starts a new sample. Example: 1800
	/// frames in 60 seconds reports 30.
	/// </summary>
	void ReportFPS ()
	{
		//report the same FPS as the one in the game area
		if (_fpsFrameStart == -1)
		{
			_fpsFrameStart		=Time.frameCount;
			_fpsTimeStart=Time.realtimeSinceStartup;
		}
		else
		{
			//report FPS
			int FPS = ( (int)(((float)(Time.frameCount-_fpsFrameStart))/(Time.realtimeSinceStartup - _fpsTimeStart)));
			
			Dictionary<string, string> options = new Dictionary<string, string>();
			options.Add ("Level", Application.loadedLevelName);
			options.Add ("FPS", FPS+"");
			if (PhotonNetwork.GetPing() > 0 && PhotonNetwork.GetPing() < 300)
			{
				options.Add ("Ping", PhotonNetwork.GetPing()+"");
			}
			
			MINEVELAnalyticsLayer.TrackEvent ("FPS", options);
			
			//track fps into our own system now as well
			Google.atl.logEvent (Application.loadedLevelName, "FPS", "fps", Application.platform+"", FPS);
			
			if (PhotonNetwork.GetPing() > 0 && PhotonNetwork.GetPing() < 300)
			{
				Google.atl.logEvent (Application.loadedLevelName, "FPS", "ping", Application.platform+"", PhotonNetwork.GetPing());
			}
			
			// The start values are reset so that each report covers only the time since the
			// previous one.
			_fpsFrameStart		=Time.frameCount;
			_fpsTimeStart=Time.realtimeSinceStartup;
		}
	}
	void OnConnectedToPhoton ()
	{
		Debug.Log ("OnConnectedToPhoton");
	}
	
	public void OnConnectCustomBlock ()
	{
		Debug.Log ("OnConnectCustomBlock");
		
		StartCoroutine (GoLocal ());
	}
	void OnConnectionFail ()
	{
		Debug.Log ("OnConnectionFail");
		
		StartCoroutine (GoLocal ());
	}
	/// <summary>
	/// Handles a rejected login: a 401 reloads scene 0; any other reason switches to offline play,
	/// and a recognised ban tag first stores when its wait ends.
	/// </summary>
	void OnCustomAuthenticationFailed (string debugMessage)
	{
		if (debugMessage.Contains ("Custom authentication failed (401)"))
		{
			//the authtoken already expired(?) reload the page
			GUIUtils.EnableLoadingWheel();
			Application.LoadLevel (0);
		}
		else
		{
			//wait a minute and join local only
			int waitTime=-1;
			if (debugMessage.Contains ("Ban:900"))
			{
				//15 minute ban
				waitTime=900;
			}
			else if (debugMessage.Contains ("Ban:1800"))
			{
				//30 minute ban
				waitTime=1800;
			}
			else if (debugMessage.Contains ("Ban:3600"))
			{
				//1 hour ban
				waitTime=60 * 60 * 1;
			}
			else if (debugMessage.Contains ("Ban:86400"))
			{
				//1 day ban
				waitTime=60 * 60 * 24;
			}
			else if (debugMessage.Contains ("Ban:604800"))
			{
				//1 week ban
				waitTime=60 * 60 * 24 * 7;
			}
			else if (debugMessage.Contains ("Ban:18144000"))
			{
				//30 week ban
				waitTime=60 * 60 * 24 * 30 * 7;
			}
			
			if (waitTime > 0)
			{
				// Ticks count 100-nanosecond steps, so dividing by 10^7 gives whole seconds; the
				// value stored is the current time plus the wait, e.g. now + 900 for the 900 tag.
				long banTimeBegin	=(System.DateTime.Now.Ticks / 10000000) + waitTime;
				PlayerPrefs.SetString ("amprb", banTimeBegin.ToString ());
			}
			
			Debug.Log ("offline:" + debugMessage);
			
			StartCoroutine (GoLocal ());
		}
	}
	
	void OnFailedToConnectToPhoton ()
	{
		Debug.Log ("OnFailedToConnectToPhoton");
		
		StartCoroutine (GoLocal());
	}
	
	/// <summary>
	/// Waits 2 seconds, then switches PUN to offline mode and creates a local room; if offline mode
	/// is already set it does nothing, so repeated calls from several failure paths do not create
	/// more rooms.
	/// </summary>
	public IEnumerator GoLocal ()
	{
		Debug.Log ("Going into offline mode ...");
		yield return new WaitForSeconds (2.0f);
		
		
		if (!PhotonNetwork.offlineMode)
		{
			PhotonNetwork.offlineMode = true;
	
			CreateNetworkGame ();
		}		
	}
	
	void OnJoinedLobby()
	{
		Debug.Log ("OnJoinedLobby");
		JoinGame ();
		
		// Five seconds later RetryConnecting checks whether the session is still unconnected or
		// offline.
		Invoke ("RetryConnecting", 5.0f);
	}
	
	void OnPhotonJoinRoomFailed ()
	{
		Debug.Log ("OJRF");
		
		// Clearing the last room name means the next JoinGameCO skips the rejoin attempt and goes
		// straight to a random room.
		PlayerManager.A.lastRoomName		=string.Empty;
		JoinGame ();
	}
	void OnPhotonRandomJoinFailed()
	{
		Debug.Log ("OnPhotonRandomJoinFailed");
		
		// No room could be joined, so this client creates one.
		CreateNetworkGame ();
	}
	
	void OnPhotonCreateRoomFailed()
	{
		Debug.Log ("OnPhotonCreateRoomFailed");
		
		JoinGame ();
	}
	
	public void JoinGame ()
	{
		Debug.Log ("JoinGame ()");
		StartCoroutine (JoinGameCO ());
	}

	/// <summary>
	/// Picks a room: too high a ping goes offline; otherwise it waits for the lobby, tries the room
	/// played last, then any listed room for this level, and creates a room only when none fits.
	/// </summary>
	IEnumerator JoinGameCO ()
	{
		// Above 750 ms any device goes offline; on mobile carrier data the limit is 300 ms.
		if (PhotonNetwork.GetPing () > 750)
		{
			PhotonNetwork.Disconnect ();
			StartCoroutine (GoLocal());
			
			yield break;
		}
		else if (GameUtils.IsMobile () && Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && PhotonNetwork.GetPing () > 300)
		{
			PhotonNetwork.Disconnect ();
			StartCoroutine (GoLocal());
			yield break;
		}
		
		// Stays in this loop only while connected and outside the lobby; a disconnect ends the
		// wait.
		while (PhotonNetwork.connectionState == ConnectionState.Connected && !PhotonNetwork.insideLobby)
		{
			//waiting for lobby
			yield return 0;
		}
		
		// Both last names are set in Start when the player was online, and cleared by
		// OnPhotonJoinRoomFailed or CheckValidMC.
		if (PlayerManager.A.lastRoomName != string.Empty && PlayerManager.A.lastLevelName != string.Empty)
		{
			//room: we were playing already before we left (off) the room
			if (PlayerManager.A.lastLevelName == Application.loadedLevelName)
			{
				print ("reconnectrejoined ROOM: "+PlayerManager.A.lastRoomName);
				//this is a valid room we can go to
				int roomMinimumFreeSlots;
				
				if (MainMenu.joinedFriend)
				{
					// Joining a friend goes straight to the room by name, without checking the
					// room list.
					PhotonNetwork.JoinRoom (PlayerManager.A.lastRoomName);
					yield break;
				}
				else
				{
					RoomInfo[] rooms	= PhotonNetwork.GetRoomList ();
					for (int i=0; i<rooms.Length; i++)
					{
						RoomInfo rj = rooms[i];
						// A room matches when its name equals the last room and its "vv" property,
						// the loaded level index written as text, equals this scene's index.
						if ((rj.name == PlayerManager.A.lastRoomName) &&
							(((ExitGames.Client.Photon.Hashtable)rj.customProperties).ContainsKey("vv")) &&
							(((ExitGames.Client.Photon.Hashtable)rj.customProperties)["vv"]+""==Application.loadedLevel+"")
						    )
						{
							//our room
							if (rj.playerCount < 8)
							{
								if (((ExitGames.Client.Photon.Hashtable)rj.customProperties).ContainsKey("fs"))
								{
									// "fs" is written as an int by CreateNetworkGame and
									// MCUpdateFreeSlots, so the unboxing cast matches; a room
									// without "fs" counts as open.
									roomMinimumFreeSlots=(int)((ExitGames.Client.Photon.Hashtable)rj.customProperties)["fs"];
									if (roomMinimumFreeSlots > 0)
									{
										PhotonNetwork.JoinRoom (rj);
										yield break;
									}
								}
								else
								{
									PhotonNetwork.JoinRoom (rj);
									yield break;
								}
							}
						}
					}
				}
			}
		}
		
		
		if (PhotonNetwork.room == null)
		{
			//find a random room to join
			RoomInfo[] rooms	= PhotonNetwork.GetRoomList ();
			int roomMinimumFreeSlots;
			for (int i=0; i<rooms.Length; i++)
			{
				RoomInfo r = rooms[i];
				
				// Same filter as the rejoin above, with the 8-player limit applied here, and rooms
				// added to PlayerManager.roomsNotToJoin by CheckValidMC are skipped.
				if (((ExitGames.Client.Photon.Hashtable)r.customProperties).ContainsKey("vv") && 
				    (((ExitGames.Client.Photon.Hashtable)r.customProperties)["vv"]+""==Application.loadedLevel+"") &&
				    (r.playerCount < 8) && !PlayerManager.roomsNotToJoin.Contains (r.name))
				{
					if (((ExitGames.Client.Photon.Hashtable)r.customProperties).ContainsKey("fs"))
					{
						roomMinimumFreeSlots=(int)((ExitGames.Client.Photon.Hashtable)r.customProperties)["fs"];
						if (roomMinimumFreeSlots > 0)
						{
							PhotonNetwork.JoinRoom (r);
							yield break;
						}
					}
					else
					{
						PhotonNetwork.JoinRoom (r);
						yield break;
					}
				}
			}
			
			//no room available, create one
			CreateNetworkGame ();
		}
	}
	
	/// <summary>
	/// Creates a visible room for this scene with 10 slots and a starting "fs" of 7 (6 in tank
	/// mode); the lobby keys "vv", "fs" and "vw" are what JoinGameCO can read from the room list.
	/// </summary>
	void CreateNetworkGame ()
	{
		Debug.Log ("CreateNetworkGame");
		
		// Returning here keeps a second room from being created while one is joined.
		if (PhotonNetwork.room != null)
		{
			return;
		}
		
		int maxSlots=10;
		int freeSlots=7;
		
		if (GameUtils.IsInTankMode ())
		{
			maxSlots=10;
			freeSlots=6;
		}
		
		Hashtable customProps	= new Hashtable ();
		
		string myProp="";
	
		myProp = (Application.loadedLevel + "");
		customProps["vv"] = myProp;
		
		//free slots
		customProps["fs"]=freeSlots;
	
		myProp = GameUtils.buildSettings.A;
		customProps["vw"]=myProp;
		
		//create a room
		PhotonNetwork.CreateRoom
		(
			null,					// room name
			true,					// room open
			true,					// room visible
			maxSlots,				// max players
			customProps,			//customRoomproperties
			new string[]			// customRoomPropertiesForLobby
			{
				"vv",
				"fs",
				"vw",
			}
		);
	}
	
	void OnCreatedRoom ()
	{
		//if you run alone you will be disconnected after 3 minutes
		_aloneSince		=Time.realtimeSinceStartup + 60.0f;
		
		Debug.Log ("OnCreatedRoom");
	}
	
	/// <summary>
	/// Called 5 seconds after OnJoinedLobby; it reconnects only if the idle timeout did not cause
	/// the disconnect, connecting is allowed, and the session is unconnected or offline. Otherwise
	/// it only logs.
	/// </summary>
	public void RetryConnecting ()
	{
		Debug.Log ("No connection ! -> RetryConnecting () "+_internalAFKDisconnected+" - "+PlatformQualitySettings.mayConnect);
		
		if (!_internalAFKDisconnected && PlatformQualitySettings.mayConnect)
		{
			//not disconnected because of AFK
			//quality settings say we may connect
			if (!PhotonNetwork.connected || PhotonNetwork.offlineMode)
			{
				PhotonNetwork.Disconnect();
				// Offline mode is cleared before connecting so that PUNConnect starts an online
				// connection.
				PhotonNetwork.offlineMode = false;
				
				//reconnect to our new server here
				GameUtils.PUNConnect ();
				
				Debug.Log ("REtrying .. 5 PUNConnect ();");
				return;
			}
		}
		Debug.Log ("No connection retry ! InvokeRepeating (RetryConnecting, 5);"+_internalAFKDisconnected+" - "+PlatformQualitySettings.mayConnect+" - "+PhotonNetwork.connected+" - "+PhotonNetwork.offlineMode);
	}
	
	void Update()
	{
		AFKCheck ();
		
		// A changed player count refreshes the tagged player list.
		if (PhotonNetwork.playerList.Length != _playerCount)
		{
			RebuildAllPlayersArray ();
		}
		
		//open escape menu
		if ( (Input.GetKeyDown (KeyCode.Escape)) || (Input.GetButtonDown ("Back")))
		{
			// Escape or Back toggles the menu, based on GameGUI.menuOpen.
			if (!GameGUI.menuOpen)
			{
				GameGUI.A.OpenMenu ();
			}
			else
			{
				GameGUI.A.CloseMenu ();
			}
		}
		
		//turn normal camera on/off
		if (GameUtils.IsStandalone () || Application.isEditor)
		{
			if (Input.GetKeyDown (KeyCode.F11))
			{
				// F11 toggles the first camera found under the GameGUI object; only standalone
				// builds and the editor respond.
				Camera c=GameGUI.A.gameObject.transform.GetComponentInChildren<Camera>();
				c.enabled=!c.enabled;
			}
		}
		
		//count time
		if (PlayerManager.A.refreshPlayerStats)
		{
			PlayerManager.A.playTime		+=Time.deltaTime;
			if (GameUtils.IsInTankMode ())
			{
				PlayerManager.A.playTimeTank	+=Time.deltaTime;
			}
		}
	}
	
	public void RebuildAllPlayersArray ()
	{
		_allPlayers			=GameObject.FindGameObjectsWithTag ("Player");
	}
	
	void OnPress_Shop ()
	{
		// This and the other guarded handlers ignore presses while the options pop-up is open.
		if (!OptionsGUI.s_Instance.bOpen)
		{
			Shop.instance.OpenShop ();
		}
	}
	void OnPress_OpenMenu ()
	{
		GameGUI.A.OpenMenu ();
	}
	void OnPress_CloseMenu ()
	{
		if (!OptionsGUI.s_Instance.bOpen)
		{
			GameGUI.A.CloseMenu ();
		}
	}
	void OnPress_QuitGame ()
	{
		Debug.Log ("On Press Quit");
		
		if (!OptionsGUI.s_Instance.bOpen)
		{
			GameGUI.A.StartFadeOut ();
		}
	}
	void QuitTheGame ()
	{
		Debug.Log ("QuitTheGame");
		StartCoroutine (QuitGame());
	}
	void OnPress_OpenGarage ()
	{
		if (!OptionsGUI.s_Instance.bOpen)
		{
			if (PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect ();
			}
			// Disconnects before GameGUI.A.aoo is shown.
			GameGUI.A.aoo.gameObject.SetActive (true);
		}
	}
	
	IEnumerator OnPress_OpenNextLevel ()
	{
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect ();
		}
		// A short pause after Disconnect before the next scene index loads.
		yield return new WaitForSeconds (0.20f);
		Application.LoadLevel (Application.loadedLevel+1);
	}
	
	void GoGarage ()
	{
		GUIUtils.EnableLoadingWheel ();
		Application.LoadLevel (2);
	}
	
	void OnPress_OpenOptions ()
	{
		OptionsGUI.s_Instance.OpenOptionsPopUp ();
	}
	void OnPress_CloseOptions ()
	{
		GameGUI.A.CloseOptions ();
	}
		
	void GoToGarage ()
	{
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect ();
		}
		// Player data is saved before the scene changes.
		PlayerManager.A.SaveInfo ();
		GUIUtils.EnableLoadingWheel ();

		Application.LoadLevel (1);
	}
	
	void OnApplicationQuit ()
	{
		if (PlayerManager.A != null)
		{
			PlayerManager.A.SaveInfo ();
		}
	}
	
	/// <summary>
	/// Saves, then after 0.25 seconds clears this player's custom properties, disconnects if still
	/// connected and loads scene 1; both tank and normal mode load scene 1.
	/// </summary>
	IEnumerator QuitGame ()
	{
		if (PhotonNetwork.offlineMode)
		{
			PhotonNetwork.offlineMode = false;
		}
		PlayerManager.A.SaveInfo ();
		yield return new WaitForSeconds (0.25f);

		if (PhotonNetwork.connected)
		{
			PhotonNetwork.SetPlayerCustomProperties(new Hashtable());
		}
		
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect ();
		}
		
		GUIUtils.EnableLoadingWheel ();
		
		if (GameUtils.IsInTankMode ())
		{
			Application.LoadLevel (1);
		}
		else
		{
			Application.LoadLevel (1);
		}
	}
	
	/// <summary>
	/// Moves an existing car back to a spawn point without destroying it: the given car, or the
	/// player's own when none is given. Physics, graphics and any AI are reset, and only the
	/// player's own car resets the follow camera.
	/// </summary>
	public void Rerespawnvehicle (GameObject vehicleToRespawn=null)
	{
		if ((playerVehicle == null) && (vehicleToRespawn == null))
		{
			return;
		}
		
		GameObject r=vehicleToRespawn;
		if (vehicleToRespawn == null)
		{
			r=playerVehicle.gameObject;
		}
		
		// Used when the scene has no SpawnPoint objects.
		Vector3 teleportPosition 		=new Vector3 (500.0f, 10.0f, 500.0f);
		Quaternion teleportRotation 	=Quaternion.identity;
		if (spawnPoints.Length == 0)
		{
			// It is possible the area has changed since start
			spawnPoints = (SpawnPoint[])FindObjectsOfType (typeof(SpawnPoint));
		}
		if (spawnPoints.Length != 0)
		{
			//random spawnpoint
			SpawnPoint teleportAt			=GetSpawnPoint ();
			teleportPosition				=teleportAt.transform.position;
			teleportRotation				=teleportAt.transform.rotation;
		}
		
		VehiclePhysics pp			=r.GetComponent<VehiclePhysics> ();				
		pp.Reset ();
		r.GetComponent<VehicleGraphics> ().Reset ();			
		r.transform.position		=teleportPosition;
		r.transform.rotation		=teleportRotation;
		
		//reset any AI
		if ((r).GetComponent<AIPlayer>())
		{
			r.GetComponent<AIPlayer>().Reset ();
		}
		
		//move camera
		if (vehicleToRespawn == null)
		{
			Camera.main.GetComponent<FollowCamera>().ResetCamera();
		}
	}
	/// <summary>
	/// Replaces the local car: the old one loses control and is destroyed, and the selected car or
	/// tank prefab is created at a spawn point, given the current view id, followed by the camera
	/// and handed control. EventManager is enabled at the end.
	/// </summary>
	public void RespawnVehicle ()
	{
		//remove control from current one first
		if (playerVehicle)
		{
			playerVehicle.GetComponent<PlayerController> ().RemoveControl ();
			
			//destory the current car (i.e. one that exploded, is flipped or fell off)
			Debug.Log ("Destroying old car ...");
			Destroy (playerVehicle.gameObject);
		}
		
		//get random position to spawn on
		Vector3 teleportPosition 		=new Vector3 (500.0f, 10.0f, 500.0f);
		Quaternion teleportRotation 	=Quaternion.identity;
		
		if (spawnPoints == null || spawnPoints.Length == 0)
		{
			// It is possible the area has changed since start
			spawnPoints = (SpawnPoint[])FindObjectsOfType (typeof(SpawnPoint));
		}
		
		if (spawnPoints.Length != 0)
		{
			//random spawnpoint
			SpawnPoint teleportAt		=GetSpawnPoint ();
			teleportPosition			=teleportAt.transform.position;
			teleportRotation			=teleportAt.transform.rotation;
		}
		
		// Exposes the current view id only while Instantiate runs, so that a CheckMyViewID call
		// made during the prefab's creation can use it; it goes back to -1 right after.
		_instantiatingViewID			=_internalCurrentViewID;
		
		string carRes					=PlayerManager.A.GetCarOrTankResource (PlayerManager.A.GetSelectedCarOrTank ());
		GameObject l					=(GameObject)Resources.Load (carRes, typeof(GameObject));
		
		GameObject myCar				=(GameObject)Instantiate (l, teleportPosition, teleportRotation);		
		_instantiatingViewID			=-1;

		_myCar=myCar;
		
		//camera
		AssignNewCarViewID(myCar, _internalCurrentViewID);
		playerVehicle					=myCar.GetComponent<VehiclePhysics>();
		Camera.main.GetComponent<FollowCamera>().SetTarget(playerVehicle.transform);
		playerVehicle.GetComponent<PlayerController> ().AllowControl ();
		
		GetComponent<EventManager> ().enabled	=true;
	}
	
	/// <summary>
	/// Picks an area from 0 to 4 (the upper bound of the integer Random.Range is exclusive),
	/// publishes it as room property "h" and keeps it for offline use.
	/// </summary>
	public void GetNewLevelArea ()
	{
		int levelArea		=Random.Range (0, 5);
		Hashtable customProps = new Hashtable();
		customProps["h"]=levelArea;
		PhotonNetwork.room.SetCustomProperties (customProps);
		
		_storedLevelArea=levelArea;
	}
	
	/// <summary>
	/// Chooses a spawn point whose spawnIndex equals the level area: 0 outside tank mode, otherwise
	/// the stored area when offline or the room's "h" property online. At least one point must
	/// match, since Random.Range(0, 0) returns 0 and an empty list cannot be indexed.
	/// </summary>
	public SpawnPoint GetSpawnPoint ()
	{
		levelType = 0;
		
		if (GameUtils.IsInTankMode () && PhotonNetwork.connected && PhotonNetwork.room != null)
		{
			if (PhotonNetwork.offlineMode)
			{
				//in tank mode while offline continue with stored area
				levelType=_storedLevelArea;
			}
			else
			{
				// If no area is set, this client picks one and reads the property again. If it is
				// still unset, levelType stays 0.
				if (PhotonNetwork.room.customProperties["h"] == null)
				{
					GetNewLevelArea ();
				}
				
				if (PhotonNetwork.room.customProperties["h"] != null)
				{
					// "h" is written as an int by GetNewLevelArea, which the unboxing cast needs.
					levelType = (int)PhotonNetwork.room.customProperties["h"];
				}
			}
		}
		
		//build a list of spawnpoints in our area		
		List<SpawnPoint> areaSpawnPoints = new List<SpawnPoint>();
		
		foreach (SpawnPoint s in spawnPoints)
		{
			if (s.spawnIndex == levelType)
			{
				areaSpawnPoints.Add (s);
			}
		}
			
		return GetSpawnPointRecursiveChecked (0, areaSpawnPoints);
	}
	
	/// <summary>
	/// Draws random points, retrying while the drawn one is occupied, for up to 26 draws (tryNumber
	/// 0 to 25); the 26th draw is taken even if occupied. The point returned is marked occupied,
	/// and nothing in this class clears that mark.
	/// </summary>
	private SpawnPoint GetSpawnPointRecursiveChecked (int tryNumber, List<SpawnPoint> areaSpawnPoints)
	{
		int i = Random.Range (0, areaSpawnPoints.Count);
		
		if (areaSpawnPoints [i].isOccupied && tryNumber < 25) 
		{
			return GetSpawnPointRecursiveChecked (++tryNumber, areaSpawnPoints);
		}
		else
		{
			areaSpawnPoints [i].isOccupied = true;
			return areaSpawnPoints [i];
		}
	}
	
	/// <summary>
	/// Gives a car being instantiated the view id in _instantiatingViewID. Nothing is done offline,
	/// with no player id, or when apv is set; without an id set it logs an error unless
	/// ShadyDealerStart.spawningDummy is true.
	/// </summary>
	public void CheckMyViewID (GameObject gameObject)
	{
		if (PhotonNetwork.player.ID == -1 || PhotonNetwork.offlineMode || apv)
		{
			return;
		}
		
		if (_instantiatingViewID == -1)
		{
			if (!ShadyDealerStart.spawningDummy)
			{
				Debug.LogError ("GI 1x0x0");
			}
			return;
		}
		AssignNewCarViewID (gameObject, _instantiatingViewID);
	}
	/// <summary>
	/// Runs on each room join: allocates the local view id, removes this player's buffered RPCs,
	/// gives the existing car the id, tells the others about it, counts met racers and starts the
	/// check that the master client's car arrives.
	/// </summary>
	void OnJoinedRoom ()
	{
		//if you run alone you will be disconnected after 3 minutes
		_aloneSince	=Time.realtimeSinceStartup + 30.0f;
		
		_internalCurrentViewID=PhotonNetwork.AllocateViewID ();
		
		PhotonNetwork.RemoveRPCs (PhotonNetwork.player);
		
		
		// Does nothing when the car is not spawned yet; RespawnVehicle then uses the id allocated
		// above.
		AssignNewCarViewID (_myCar, _internalCurrentViewID);
		
		if (_internalCurrentViewID < 1)
		{
			Debug.LogError ("K3 "+_internalCurrentViewID+" OEE");
		}
		
		//tell the others which car we drive and its viewid
		photonView.RPC ("SetPlayerViewIDAndCar", PhotonTargets.Others, PlayerManager.A.GetSelectedCarOrTank (), _internalCurrentViewID);
		
		//increase all stats Racers Met
		CheckRacersMet ();
		
		StartCoroutine (CheckValidMC());
	}
	
	/// <summary>
	/// Waits 10 seconds, then checks once a second, five times, for a car received from the master
	/// client. If none has arrived by then (about 15 seconds), the room is left and added to the
	/// rooms not to join again; being master, or having no master, ends the check.
	/// </summary>
	IEnumerator CheckValidMC ()
	{
		//check that the master client sent us its car
		yield return new WaitForSeconds (10.0f);
		
		for (int i=0; i<5; i++)
		{
			if (PhotonNetwork.masterClient == null || PhotonNetwork.isMasterClient)
			{
				yield break;
			}
			if (_playerCars != null && _playerCars.ContainsKey (PhotonNetwork.masterClient))
			{
				yield break;
			}
			yield return new WaitForSeconds (1.0f);
		}
		
		//leave this room and don't join it again
		PlayerManager.A.lastRoomName		=string.Empty;
		PlayerManager.roomsNotToJoin.Add (PhotonNetwork.room.name);
		PhotonNetwork.LeaveRoom ();
	}
	
	void CheckRacersMet ()
	{
		// The master client is skipped, and each name counts once per run through the static list.
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			if ((!player.isMasterClient) && (!_racersMet.Contains (player.name)))
			{
				_racersMet.Add (player.name);
				LevelManager.instance.AddStatRacerMet ();
			}
		}
	}
	
	/// <summary>
	/// Sends this player's car and view id only to the newcomer, waiting frame by frame until
	/// OnJoinedRoom has allocated the id.
	/// </summary>
	IEnumerator OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		MCReduceFreeSlots();
	
		//wait until we have a viewid for ourselves before sending our car
		if (_internalCurrentViewID == -1)
		{
			Debug.LogError ("_internalCurrentViewID = -1 ..., retry sending spawn"+_internalCurrentViewID);
		}
		
		while (_internalCurrentViewID == -1)
		{
			yield return 0;
		}
		
		if (_internalCurrentViewID < 1)
		{
			Debug.LogError ("K3 "+_internalCurrentViewID+" HUH?");
		}
		
		photonView.RPC ("SetPlayerViewIDAndCar", newPlayer, PlayerManager.A.GetSelectedCarOrTank (), _internalCurrentViewID);
		
		//increase all stats Racers Met
		CheckRacersMet ();
	}
	
	void OnLeftRoom ()
	{
		//destroy all gameobjects
		RemoveAllOtherPlayers ();
	}
	
	/// <summary>
	/// Gives a car's PhotonView a new id: the view's old registration is cleaned first, then the id
	/// is set and registered if free. If another view already holds that id, the registry entry is
	/// left unchanged. A null car or an id of -1 does nothing.
	/// </summary>
	public void AssignNewCarViewID (GameObject carr, int viewID)
	{
		if (carr != null && viewID != -1)
		{
			PhotonView p	=carr.transform.GetComponent<PhotonView> ();
			PhotonNetwork.networkingPeer.LocalCleanPhotonView (p);
			p.viewID=viewID;
			
			if (!PhotonNetwork.networkingPeer.photonViewList.ContainsKey (viewID))
			{
				PhotonNetwork.networkingPeer.photonViewList.Add (viewID, p);
			}
		}
	}
	
	[RPC]
	void SetPlayerViewIDAndCar (int carID, int viewID, PhotonMessageInfo info)
	{
		if (_playerCars.ContainsKey (info.sender) && _playerCars [info.sender] != null)
		{
			return;
		}
		
		
		//a player may only announce view ids from its own allocated range
		if (viewID != -1 && (viewID < 1 || viewID / PhotonNetwork.MAX_VIEW_IDS != info.sender.ID))
		{
			Debug.LogWarning ("Ignoring car view id " + viewID + " from player " + info.sender.ID);
			return;
		}
		
		GameObject carPrefab;
		
		string carRes=PlayerManager.A.GetCarOrTankResource (carID);
		carPrefab=(GameObject)Resources.Load (carRes);
		if (carPrefab == null)
		{
			Debug.LogWarning ("Unknown car " + carID + " from player " + info.sender.ID);
			return;
		}
		
		//viewid for the next instantiate
		_instantiatingViewID=viewID;
		// Created at y = -1000, away from the track; _instantiatingViewID is set around this call
		// as in RespawnVehicle.
		GameObject carInstance = (GameObject)Instantiate (carPrefab, new Vector3 (0, -1000.0f, 0), Quaternion.identity);
		//assign new viewid
		AssignNewCarViewID (carInstance, viewID);
		_instantiatingViewID=-1;
		PlayerNameTextFollow nameText	=(PlayerNameTextFollow)Instantiate (GameGUI.A.playerNameText);
		nameText.transform.parent		=GameGUI.A.playerNameText.transform.parent;
		nameText.gameObject.SetActive (true);
		nameText.GetComponent<UILabel> ().text	=GetName (info.sender);
		nameText.SetTarget (carInstance.transform, info.sender);
		if (_playerCars.ContainsKey (info.sender))
		{
			_playerCars[info.sender]=carInstance;
		}
		else
		{
			_playerCars.Add (info.sender, carInstance);
		}
		
		_allPlayers			=GameObject.FindGameObjectsWithTag ("Player");
	}
	
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		if (PhotonNetwork.isMasterClient)
		{
			// Only the master removes the leaving player's buffered RPCs from the room.
			PhotonNetwork.RemoveRPCs (otherPlayer);
		}
		
		RemovePlayer (otherPlayer);
	}
	
	void RemovePlayer (PhotonPlayer otherPlayer)
	{
		if (_playerCars.ContainsKey (otherPlayer))
		{
			if (_playerCars[otherPlayer] != null)
			{
				Destroy (_playerCars[otherPlayer]);
			}
			_playerCars.Remove (otherPlayer);
		}
	}
	
	/// <summary>
	/// Destroys every stored car, then replaces the dictionary instead of removing entries during
	/// the loop.
	/// </summary>
	void RemoveAllOtherPlayers ()
	{
		foreach (KeyValuePair<PhotonPlayer,GameObject> pair in _playerCars)
		{
			if (_playerCars[pair.Key] != null)
			{
				Destroy (_playerCars[pair.Key]);
			}
		}
		
		_playerCars	=new Dictionary<PhotonPlayer, GameObject>();
	}
	
	/// <summary>
	/// Finds a player's car in three steps: the dictionary of received cars, the cached tagged list
	/// by PhotonView owner, then a fresh scene search. If all fail, it asks that player once for a
	/// resend and returns null; MinuteCheck clears the record of that request.
	/// </summary>
	public GameObject GetCarFromPlayer (PhotonPlayer player)
	{
		if (_playerCars.ContainsKey (player) && _playerCars[player] != null)
		{
			return _playerCars[player];
		}
		
		foreach (GameObject go in _allPlayers)
		{
			if (go == null)
			{
				continue;
			}
			if (go.GetPhotonView () == null)
			{
				continue;
			}
			
			if (go.GetPhotonView ().owner == player)
			{
				return go;
			}
		}
		
		_allPlayers			=GameObject.FindGameObjectsWithTag ("Player");
		foreach (GameObject go in _allPlayers)
		{
			if (go == null)
			{
				continue;
			}
			if (go.GetPhotonView ().owner == player)
			{
				return go;
			}
		}
		
		if (!_resendRequested.Contains (player))
		{
			_resendRequested.Add (player);
			//send new rpc call
			photonView.RPC ("ResendCarPlz", player);
		}
		
		return null;
	}
	
	public GameObject[] GetAllPlayers ()
	{
		return _allPlayers;
	}
	
	[RPC]
	void ResendCarPlz (PhotonMessageInfo inf)
	{
		// Answers only the asking player, with the same data that OnJoinedRoom sends to everyone.
		photonView.RPC ("SetPlayerViewIDAndCar", inf.sender, PlayerManager.A.GetSelectedCarOrTank (), _internalCurrentViewID);
	}
	
	/// <summary>
	/// Called 30 seconds after Start; it logs each non-master player whose car can't be found, and
	/// GetCarFromPlayer requests a resend for them.
	/// </summary>
	void MinuteCheck ()
	{
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			if ((!player.isMasterClient) && (GetCarFromPlayer (player) == null))
			{
				Debug.Log ("caR "+player);
			}
		}
		
		//reset the resend buffer otherwise we won't resend an update
		_resendRequested	=new List<PhotonPlayer>();
	}
	
	[RPC]
	void TellMCClientHasReallyQuit ()
	{
	}
	
	void MCReduceFreeSlots ()
	{
	}
	
	void MCUpdateFreeSlots ()
	{
		//only used by master.
		//The master version is correct as we do not update our local version until it is propagates to us
		if (PhotonNetwork.offlineMode  || !PhotonNetwork.connected || !PhotonNetwork.isMasterClient)
		{
			return;
		}
		
		if (PhotonNetwork.room == null)
		{
			return;
		}
		
		// Example: if 5 players were seen at 200 s, the peak stays 5 until MCUpdateFreeSlots runs
		// after 290 s and finds the window older than 90 seconds, then resets to the current
		// count.
		if (PhotonNetwork.playerList.Length > _peakPlayerCount)
		{
			//we do it over a minute, as this determines how many slots are available in total
			_peakPlayerCount	=PhotonNetwork.playerList.Length;
			_peakTime	=Time.realtimeSinceStartup;
		}
		
		if (_peakTime < Time.realtimeSinceStartup - 90.0f)
		{
			_peakPlayerCount	=PhotonNetwork.playerList.Length;
			_peakTime	=Time.realtimeSinceStartup;
		}
		
		//now recalculate the free slots
		int freeSlots		=8 - _peakPlayerCount;
		if (freeSlots < 0)
		{
			freeSlots=0;
		}
		if (PhotonNetwork.room.customProperties.ContainsKey ("fs"))
		{
			int old_freeSlots=(int)PhotonNetwork.room.customProperties["fs"];
			//same
			if (freeSlots == old_freeSlots)
			{
				return;
			}
		}
			
		Hashtable roomProp		= new Hashtable ();
		roomProp["fs"] = freeSlots;
		
		PhotonNetwork.room.SetCustomProperties(roomProp);
	}
	
	/// <summary>
	/// Returns the cached name and rebuilds the cache once on a miss; a player that isn't in the
	/// player list or the rankings gets no entry, and indexing the dictionary then throws.
	/// </summary>
	public string GetName (PhotonPlayer p)
	{
		if (!_nameCache.ContainsKey (p))
		{
			RebuildNameCache ();
		}
		return _nameCache[p];
	}
	
	/// <summary>
	/// A name needs at least 3 characters, at least 2 after trimming and no asterisk: "ab" fails on
	/// length, " ab" passes, "a*c" fails.
	/// </summary>
	public static bool ValidName (string name)
	{
		if (name.Contains ("*") || name.Length < 3 || name.Trim ().Length < 2)
		{
			return false;
		}
		return true;
	}
	
	void RebuildNameCache ()
	{
		// Covers players in the room and those in EventManager's rankings; Union skips duplicates.
		foreach (PhotonPlayer p in System.Linq.Enumerable.Union(PhotonNetwork.playerList, EventManager.A.playerRankings))
		{
			string nameToCache=p.name;
			
			// Standalone builds remove these text markers from names before display.
			if (GameUtils.IsStandalone ())
			{
				nameToCache=nameToCache.Replace ("ai),:", "");
				nameToCache=nameToCache.Replace ("AI),:", "");
				nameToCache=nameToCache.Replace ("2),:", "");
				nameToCache=nameToCache.Replace ("3),:", "");
			}
			
			
			if (_nameCache.ContainsKey (p))
			{
				// An existing entry replaces the new name, so names never change after they are
				// cached.
				nameToCache	=_nameCache [p];
			}
			
			if (!ValidName (nameToCache))
			{
				// The integer Random.Range excludes its upper bound, so the fallback runs from
				// Racer1 to Racer998.
				nameToCache	="Racer"+Random.Range (1, 999);
			}
			
			if (_nameCache.ContainsKey (p))
			{
				_nameCache [p]=nameToCache;
			}
			else
			{
				_nameCache.Add (p, nameToCache);
			}
		}
	}
}
