/*
 * Connects the game to Steamworks on Steam builds. OnEnable registers the Steam callbacks. Start
 * checks that Steam is up, starts the XP leaderboard lookup, reads a +connect_lobby launch
 * argument and requests an auth session ticket; the ticket's hex ends up in authTicket once Steam
 * responds. Joining a Photon room creates a public Steam lobby tagged with the room name. Friends
 * who join through Steam go through FindGUIDFromSteamLobbyID, which reads that tag and joins the
 * same Photon room, first reloading scene 1 if needed by parking the lobby id in LobbyGUID. The
 * static instance A backs a key-value store over Steam Remote Storage plus achievement helpers.
 */
using System;
using UnityEngine;
using Steamworks;
using System.IO;
using System.Text;
using System.Collections;
using ExitGames.Client.Photon;

public partial class MINEVELSteamworks : Photon.MonoBehaviour
{
	/// <summary>
	/// Set in Start only when Steam is initialized; the static setters and cloud reads go through
	/// it.
	/// </summary>
	public static MINEVELSteamworks A;
	string cachedInfo;
	string personaName;
	/// <summary>
	/// Steam lobby id as a decimal string, waiting to be joined once Photon is connected in scene
	/// 1. It comes from the +connect_lobby argument or from FindGUIDFromSteamLobbyID before it
	/// reloads scene 1.
	/// </summary>
	string LobbyGUID = string.Empty;
	/// <summary>
	/// Lowercase hex of the auth session ticket, empty until OnGetAuthSessionTicketResponse runs.
	/// </summary>
	public string authTicket = string.Empty;
	private string mySteamID = string.Empty;

	CallResult<LeaderboardFindResult_t> m_FindLeaderboardResult;
	protected Callback<LobbyEnter_t> m_LobbyEnterResult;
	protected Callback<GetAuthSessionTicketResponse_t> m_GetAuthSessionTicketResponse;
	/// <summary>
	/// While the handle is 0, UploadPersonalXPToLeaderboard skips the upload.
	/// </summary>
	private SteamLeaderboard_t XPLeaderboard = new SteamLeaderboard_t (0);
	private bool alreadyStarted;
	/// <summary>
	/// 1024-byte buffer filled by GetAuthSessionTicket in Start; only its first ticketSize bytes
	/// are the ticket.
	/// </summary>
	private byte[] authTicketData;
	private uint ticketSize;
	private HAuthTicket steamTicket;

	/// <summary>
	/// Only Steam builds register callbacks; OnLobbyEnter serves both the broadcast callback and
	/// the call result from JoinLobby.
	/// </summary>
	void OnEnable () { 
		if (GameUtils.IsSteam ()) {
			m_LobbyEnterResult = Callback<LobbyEnter_t>.Create (OnLobbyEnter);
			_callResultEnterLobby = CallResult<LobbyEnter_t>.Create (OnLobbyEnter);
			_callResultCreateLobby = CallResult<LobbyCreated_t>.Create (OnLobbyCreated);
			m_FindLeaderboardResult = CallResult<LeaderboardFindResult_t>.Create (OnLeaderboardFindResult);
			m_GameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create (OnGameLobbyJoinRequested);
			m_GetAuthSessionTicketResponse = Callback<GetAuthSessionTicketResponse_t>.Create (OnGetAuthSessionTicketResponse);
		}
	}
	/// <summary>
	/// These call results fire only for the API call handle passed to Set, unlike the Callback
	/// fields, which receive every matching event.
	/// </summary>
	CallResult<LobbyEnter_t> _callResultEnterLobby;CallResult<LobbyCreated_t> _callResultCreateLobby;

	void OnUserStatsReceived (UserStatsReceived_t pCallback) { 
	}

	void QuitDelay ()
	{
		MainMenu.RealQuit ();
	}

	/// <summary>
	/// Scene 1 acts as the main menu. There, a missing Steam schedules a quit after 5 seconds, and
	/// a pending LobbyGUID is handed to FindGUIDFromSteamLobbyID if Photon is already connected;
	/// otherwise OnConnectedToPhoton picks it up.
	/// </summary>
	void OnLevelWasLoaded (int level)
	{
		if (!GameUtils.IsSteam ()) return;
		if (Application.loadedLevel == 1) {
			if (!SteamManager.Initialized) {
				Debug.Log ("Steam is not initialized. quitting game");
				Invoke ("QuitDelay", 5);
				MainMenu.A.SteamStartupError ();
				return;
			}
			if (LobbyGUID != string.Empty && PhotonNetwork.connected) {
				StartCoroutine (FindGUIDFromSteamLobbyID(new CSteamID (System.UInt64.Parse (LobbyGUID))));
				// Cleared right away so the join is started only once.
				LobbyGUID = string.Empty;
			}
		}
	}

	/// <summary>
	/// alreadyStarted stops repeat runs because Start is public; non-Steam builds remove this
	/// component instead.
	/// </summary>
	public void Start ()
	{
		if (alreadyStarted) return;
		if (!GameUtils.IsSteam ()) {
			Destroy (this);
			return;
		}
		alreadyStarted = true;
		Debug.Log("Trying to intialize steam");
		if (SteamManager.Initialized) {
			DontDestroyOnLoad (this);
			A = this;
			Debug.Log ("CloudEnabled:" + SteamRemoteStorage.IsCloudEnabledForAccount ()
				+ " App:" + SteamRemoteStorage.IsCloudEnabledForApp ()
				+ " num files:" + SteamRemoteStorage.GetFileCount ());
		}else{
			Debug.LogError("steamworks not initialized!");
			Destroy(GetComponent<SteamManager>());
			if(MainMenu.A != null){
				Debug.Log ("Steam is not initialized. quitting game");
				Invoke ("QuitDelay", 5);
				MainMenu.A.SteamStartupError ();
			}
			return;
		}
		// The lookup is asynchronous; its result is delivered to OnLeaderboardFindResult through
		// m_FindLeaderboardResult.
		SteamAPICall_t handle = SteamUserStats.FindLeaderboard (PlayerManager.LeaderboardName);
		m_FindLeaderboardResult.Set (handle);
		SteamUserStats.RequestCurrentStats ();

		if(PlayerManager.A.isUsingDefaultName){//use their steam name as defauult account name
			PlayerManager.A.playerName = SteamFriends.GetPersonaName();
		}

		// For arguments such as "+connect_lobby 1234", the token after the flag, 1234, is kept in
		// LobbyGUID for a later join.
		var arguments = Environment.GetCommandLineArgs();
		int I = 0;
		foreach(string s in arguments){
			if(s.Contains("+connect_lobby")){
				LobbyGUID = arguments[I+1];
			}
			I++;
		}
		Debug.Log ("Arguments:" + String.Join (" ",  arguments));



		// Despite its name this is the local user's own id, used to ask Steam which lobby the user
		// is already in.
		CSteamID steamIDLobby = SteamUser.GetSteamID();
		FriendGameInfo_t gameInfo;
		bool ingame = SteamFriends.GetFriendGamePlayed(steamIDLobby,out gameInfo);
		if(ingame && gameInfo.m_steamIDLobby.m_SteamID!=0){
			Debug.LogWarning ("forcing leave lobby:" + gameInfo.m_steamIDLobby.m_SteamID + " because for some reason that is the lobby they are in when they join, which can cause chat to not work in the lobby they join");
			SteamMatchmaking.LeaveLobby (gameInfo.m_steamIDLobby);
		}



		authTicketData = new byte[1024];
		// The ticket's length is known now, but authTicket is only filled when the
		// GetAuthSessionTicketResponse callback arrives.
		steamTicket = SteamUser.GetAuthSessionTicket(authTicketData, 1024, out ticketSize);
	}




	/// <summary>
	/// Two lowercase hex digits per byte, so {0x0A, 0xFF} becomes "0aff".
	/// </summary>
	public static string ByteArrayToString(byte[] ba)
	{
		StringBuilder hex = new StringBuilder(ba.Length * 2);
		foreach (byte b in ba)
			hex.AppendFormat("{0:x2}", b);
		return hex.ToString();
	}
	/// <summary>
	/// If the Steam call throws, the last cached id is returned, which is empty if no earlier call
	/// succeeded.
	/// </summary>
	public string GetMySteamID(){
		try {
			mySteamID = SteamUser.GetSteamID ().ToString();
		} catch (Exception x) {
			Debug.Log("error getting steam GUID:"+x);
		}
		return mySteamID;
	}

	/// <summary>
	/// A string that does not parse as UInt64 gives id 0; "76561" gives CSteamID(76561).
	/// </summary>
	public static CSteamID GetSteamID (string guid)
	{
		UInt64 guid64 = 0;
		if (UInt64.TryParse (guid, out guid64)) {
		}
		return new CSteamID (guid64);
	}

	public void UploadPersonalXPToLeaderboard ()
	{
		if (XPLeaderboard.m_SteamLeaderboard == 0) {
			Debug.LogError ("starting game without running steam?");
			return;
		}
		// The level is scaled by 100 and truncated, so level 12.345 gives 1234. A score above
		// 50000 (level over 500) is not uploaded and sets the xphack pref instead.
		int score = (int)(PlayerManager.A.GetPlayerLevelFloat () * 100);
		if (score > 50000) {
			PlayerPrefs.SetInt ("xphack", 1);
			Debug.Log ("hack detected!");
			return;
		}
		// ForceUpdate replaces the stored score even when the new one is lower; the single detail
		// int repeats the score.
		SteamUserStats.UploadLeaderboardScore (XPLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, score, new int[]{score}, 1);//k_ELeaderboardUploadScoreMethodForceUpdate
	}
	
	void OnJoinedRoom(){//create a lobby for chat
		JoinSteamLobby ();
	}
	void OnLeftRoom(){
		LeaveSteamLobby ();
	}

	/// <summary>
	/// A launch-argument lobby is joined one second after connecting, and LobbyGUID is cleared so a
	/// later scene load does not start it again.
	/// </summary>
	IEnumerator OnConnectedToPhoton(){
		if (LobbyGUID != string.Empty) {//joined game from a lobby id
			yield return new WaitForSeconds(1);
			Debug.Log("Player Joined game from lobby id:" + LobbyGUID);
			StartCoroutine (FindGUIDFromSteamLobbyID(new CSteamID (System.UInt64.Parse (LobbyGUID))));
			LobbyGUID = string.Empty;
		}
	}




	/// <summary>
	/// A lobby (public, up to 10 members) is created only inside a Photon room with no Steam lobby
	/// held; its id arrives in OnLobbyCreated.
	/// </summary>
	public void JoinSteamLobby(){//called from steam attempt-invite code
		if (PhotonNetwork.room == null) {
			return;
		}
		Debug.Log("Attempting to join open steam lobby:" + openSteamLobbyToJoinID);
		if (openSteamLobbyToJoinID.m_SteamID == 0) {
			_callResultCreateLobby.Set (SteamMatchmaking.CreateLobby (ELobbyType.k_ELobbyTypePublic,10));
		} else {
			Debug.LogError("We should already be in a lobby from joining out of the steam overlay");
		}
	}
	/// <summary>
	/// Id 0 means no Steam lobby is held; LeaveSteamLobby resets it to 0 after leaving.
	/// </summary>
	public CSteamID openSteamLobbyToJoinID = new CSteamID (0);
	void LeaveSteamLobby(){
		Debug.Log("Attempting to leave steam lobby:"+openSteamLobbyToJoinID);
		if (openSteamLobbyToJoinID.m_SteamID != 0) {
			SteamMatchmaking.LeaveLobby (openSteamLobbyToJoinID);
			openSteamLobbyToJoinID = new CSteamID (0);
		}
	}
	/// <summary>
	/// On IO failure nothing is stored, so the id stays 0. Otherwise the room name goes under lobby
	/// key "room", which FindGUIDFromSteamLobbyID reads to find the Photon room.
	/// </summary>
	void OnLobbyCreated (LobbyCreated_t pCallback, bool bIOFailure)
	{
		if (bIOFailure) return;
		openSteamLobbyToJoinID = new CSteamID (pCallback.m_ulSteamIDLobby);
		// A room left while the lobby was being made leaves the lobby too.
		if (PhotonNetwork.room == null) { LeaveSteamLobby (); return; }
		SteamMatchmaking.SetLobbyData (openSteamLobbyToJoinID, "room", PhotonNetwork.room.name);
	}
	protected Callback<GameLobbyJoinRequested_t> m_GameLobbyJoinRequested;//game lobby != multiplayer lobby... multiplayer lobby for server list is LobbyMatchList_t
	void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t res){//join multiplayer lobby from hitting "join game" on friends list etc.. someone else must have made the server
		CSteamID steamLobbyID = res.m_steamIDLobby;
		Debug.Log("user trying to join lobby for game with id: "+ steamLobbyID);
		//found our server, join it

		StartCoroutine (FindGUIDFromSteamLobbyID(steamLobbyID));
	}
















	/// <summary>
	/// Returns true within 5 seconds of real time after the last JoinRoom from
	/// FindGUIDFromSteamLobbyID. An attempt at 100 s gives true at 104 s and false at 106 s.
	/// Because the timestamp starts at 0, it is also true during the first 5 seconds after startup.
	/// </summary>
	public bool JustTriedFriendJoin()
	{
		if (realtimeStartedJoinAttempt > Time.realtimeSinceStartup - 5) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Polls every second until Photon connects, then waits one more second. Outside scene 1 it
	/// leaves any room, stores the lobby id in LobbyGUID and loads scene 1, where OnLevelWasLoaded
	/// starts this coroutine again. In scene 1 it reads the lobby's "room" data; if that is empty,
	/// it joins the lobby, waits 2 seconds for the data and leaves.
	/// </summary>
	IEnumerator FindGUIDFromSteamLobbyID(CSteamID steamL){
		Debug.Log("Waiting For Load to join game from steam lobby id:" + steamL);

		while (PhotonNetwork.connected == false) {
			yield return new WaitForSeconds(1);
		}
		yield return new WaitForSeconds(1);
		Debug.Log("Joining Server From Steam!");

		//if we are in a game, leave the game, save and add us to the games we need to join
		if (Application.loadedLevel != 1) {
			if(PhotonNetwork.room!=null){
				PhotonNetwork.LeaveRoom ();
				yield return new WaitForSeconds(1);//wait for photon to leave the game
			}
			
			Debug.Log("Going to main menu, which will try to Join from Steam");
			LobbyGUID = steamL.ToString ();
			Application.LoadLevel (1);
		} else {//we aren't in game, so we must be in the main menu
			string guid = SteamMatchmaking.GetLobbyData(steamL, "room");
			Debug.Log("Joining Server " + guid + " From Steam, leaved lobby:"+steamL);

			if (guid == string.Empty) {
				_callResultEnterLobby.Set (SteamMatchmaking.JoinLobby (steamL));
				yield return new WaitForSeconds(2);
				guid = SteamMatchmaking.GetLobbyData(steamL, "room");
				SteamMatchmaking.LeaveLobby(steamL);
				Debug.Log("Joining Server " + guid + " From Steam, leaved lobby:"+steamL);
			}

			//join the game we got passed through steam
			if (guid != string.Empty) {
				
				// Scene sync is turned off for joins made from scene 0 or 1.
				if (Application.loadedLevel <= 1)
					PhotonNetwork.automaticallySyncScene = false;
				// JustTriedFriendJoin compares against this timestamp.
				realtimeStartedJoinAttempt = Time.realtimeSinceStartup;
				
				PhotonNetwork.JoinRoom (guid);
			} else {
				Debug.LogError("Could not find a Steam lobby User was asked to join for Game");
			}
		}
	}
	private float realtimeStartedJoinAttempt = 0;





	//steam cloud data
	public void WipeSteamCloud(){
		//delete all files to clean up cloud
		for (int I = SteamRemoteStorage.GetFileCount () - 1; I >= 0; I--) {
			// Walking indices from last to first keeps deletions from shifting the indices still
			// to visit. FileForget removes the file from cloud sync, and FileDelete removes it.
			int Size = 0;
			string filename = SteamRemoteStorage.GetFileNameAndSize (I, out Size);
			SteamRemoteStorage.FileForget (filename);
			SteamRemoteStorage.FileDelete (filename);
			Debug.Log("Deleted file:"+filename);
		}
		Debug.Log("Wiped Steam Cloud");
	}
	public void SaveToCloud(string key, byte[] info) {//key can be anything
		// Each key is stored in the file "<key>_0", so key "gold" is written to "gold_0"; each
		// write replaces the whole file.
		string fileName = key + "_" + 0;
		SteamRemoteStorage.FileWrite(fileName, info, info.Length);
	}
	public byte[] GetFromCloud(string key){//key can be anything
		if (!HasKey (key))
			return null;
		string fileName = key + "_" + 0;
		// The whole file is read; a missing key returns null before any read.
		int Size = SteamRemoteStorage.GetFileSize (fileName);
		byte[] data = new byte[Size];
		SteamRemoteStorage.FileRead (fileName, data, Size);
		return data;
	}
	/// <summary>
	/// Works without A. A key counts as present only if its file exists and is larger than 0 bytes,
	/// so an empty file reads as missing.
	/// </summary>
	public static bool HasKey(string key){//key can be anything
		if (!SteamManager.Initialized) {
			Debug.LogError("steamworks not initialized, are you calling on server? "+Application.loadedLevelName+" level time:"+Time.timeSinceLevelLoad);
			return false;
		}
		return SteamRemoteStorage.FileExists (key + "_" + 0) && SteamRemoteStorage.GetFileSize (key + "_" + 0) > 0;
	}

	/// <summary>
	/// The setters dereference A, so Start must have run with Steam initialized; scalars are stored
	/// as BitConverter bytes.
	/// </summary>
	public static void SetBool(string key, bool value){
		A.SaveToCloud (key, BitConverter.GetBytes (value));
	}
	public static void SetInt(string key, int value){
		// A value above 80000000 is only logged and is still saved.
		if (value > 80000000) {
			Debug.LogError("Setting yourt int too high");
		}
		A.SaveToCloud (key, BitConverter.GetBytes (value));
	}
	public static void SetFloat(string key, float value){
		A.SaveToCloud (key, BitConverter.GetBytes (value));
	}
	public static void SetString(string key, string value){
		A.SaveToCloud (key, System.Text.Encoding.UTF8.GetBytes (value));
	}
	
	
	/// <summary>
	/// Each getter returns defaultValue for a missing key; a bool is read from the first stored
	/// byte.
	/// </summary>
	public static bool GetBool(string key, bool defaultValue){
		if (!HasKey (key))
			return defaultValue;
		
		byte[] data = A.GetFromCloud (key);
		return BitConverter.ToBoolean (data, 0);
	}
	public static int GetInt(string key, int defaultValue){
		if (!HasKey (key))
			return defaultValue;
		byte[] data = A.GetFromCloud (key);
		int stored = BitConverter.ToInt32 (data, 0);
		if (stored > 80000000) {
			Debug.LogError("Getting yourt int too high");
		}
		return stored;
	}
	public static float GetFloat(string key, float defaultValue){
		if (!HasKey (key))
			return defaultValue;
		
		byte[] data = A.GetFromCloud (key);
		float s = BitConverter.ToSingle (data, 0);
		return s;
	}
	public static string GetString(string key, string defaultValue){
		if (!HasKey (key))
			return defaultValue;
		
		byte[] data = A.GetFromCloud (key);
		string s = System.Text.Encoding.UTF8.GetString (data);
		return s;
	}

	
	/// <summary>
	/// Arrays go through Photon's Protocol.Serialize, and each matching getter deserializes them
	/// and casts to its array type; a missing key gives an empty array.
	/// </summary>
	public static void SetStringArray(string key, string[] stringArray){
		object o = stringArray;
		byte[] data = ExitGames.Client.Photon.Protocol.Serialize (o);
		
		A.SaveToCloud (key, data);
	}
	public static string[] GetStringArray(string key){
		if (!HasKey (key)) {
			Debug.Log("could not find string key:");
			return new string[0];
		}
		byte[] data = A.GetFromCloud (key);
		object o = ExitGames.Client.Photon.Protocol.Deserialize (data);

		return (string[])o;
	}
	public static void SetIntArray(string key, int[] intArray){
		object o = intArray;
		byte[] data = ExitGames.Client.Photon.Protocol.Serialize (o);
		
		A.SaveToCloud (key, data);
	}
	public static int[] GetIntArray(string key){
		if (!HasKey (key)) {
			return new int[0];
		}
		byte[] data = A.GetFromCloud (key);
		object o = ExitGames.Client.Photon.Protocol.Deserialize (data);

		return (int[])o;
	}
	public static void SetFloatArray(string key, float[] floatArray){
		object o = floatArray;
		byte[] data = ExitGames.Client.Photon.Protocol.Serialize (o);
		
		A.SaveToCloud (key, data);
	}
	public static float[] GetFloatArray(string key){
		if (!HasKey (key)) {
			return new float[0];
		}
		byte[] data = A.GetFromCloud (key);
		object o = ExitGames.Client.Photon.Protocol.Deserialize (data);

		return (float[])o;
	}



	//steam achievment/statistics
	public static void UnlockAchievement(string id){
		// Returns quietly when A was never set. SetAchievement changes the local state, and
		// StoreStats then sends it to Steam.
		if (A == null) {
			return;
		}
		if (!SteamUserStats.SetAchievement (id))
			Debug.Log ("Could not unlock achievement:"+id);

		
		if (!SteamUserStats.StoreStats ())
			Debug.Log ("could not store achievement/stats in cloud");
	}
	public static bool GetAchievement(string id){
		// Returns false when A is unset or the Steam query fails.
		if (A == null) {
			return false;
		}
		bool a = false;
		if (!SteamUserStats.GetAchievement (id, out a))
			Debug.Log ("Could not get achievement:" + id);
		return a;
	}
	

	
	/// <summary>
	/// Steam raises this once the ticket requested in Start is ready; ticketSize and authTicketData
	/// were filled by that request.
	/// </summary>
	void OnGetAuthSessionTicketResponse(GetAuthSessionTicketResponse_t pCallback){
		// Only the first ticketSize bytes of the 1024-byte buffer filled in Start belong to the
		// ticket, so authTicket holds just those, as hex.
		byte[] AuthData = new byte[ticketSize];
		for (int I = 0; I <  ticketSize; I++) {
			AuthData[I] = authTicketData[I];
		}
		authTicket = ByteArrayToString (AuthData);
	}
}
