// Stands in for Steamworks.NET's SteamUser, SteamFriends, SteamUserStats, SteamMatchmaking and SteamRemoteStorage:
// the calls the game makes, answered by the Steam client stand-in of this process. What is written (stats,
// achievements, leaderboard scores, lobbies and their data, cloud files) is kept in memory and read back;
// the overlay opened, achievements stored and scores uploaded are also logged, as the client would show them.
// Like Steamworks.NET, every call throws when the client is not initialized.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUser
	{
		public static ulong steamID = 76561197960265729UL; // host setting: the signed-in account
		static uint lastTicket;

		public static CSteamID GetSteamID() { SteamClient.Check(); return new CSteamID(steamID); }

		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			SteamClient.Check();
			HAuthTicket ticket = new HAuthTicket(++lastTicket);
			// The ticket carries the account id, the app id and the ticket number.
			byte[] data = new byte[20];
			BitConverter.GetBytes(steamID).CopyTo(data, 0);
			BitConverter.GetBytes(SteamAPI.appID).CopyTo(data, 8);
			BitConverter.GetBytes(ticket.m_HAuthTicket).CopyTo(data, 12);
			BitConverter.GetBytes(Environment.TickCount).CopyTo(data, 16);
			pcbTicket = (uint)Math.Min(data.Length, cbMaxTicket);
			Array.Copy(data, pTicket, pcbTicket);
			GetAuthSessionTicketResponse_t response = new GetAuthSessionTicketResponse_t();
			response.m_hAuthTicket = ticket;
			response.m_eResult = EResult.k_EResultOK;
			SteamAPI.PostCallback(response);
			return ticket;
		}
	}

	public static class SteamFriends
	{
		public static string personaName = Environment.UserName; // host setting: the account's persona name
		public static readonly List<string> overlaysOpened = new List<string>();

		public static string GetPersonaName() { SteamClient.Check(); return personaName; }
		public static void ActivateGameOverlay(string pchDialog) { SteamClient.Check(); overlaysOpened.Add(pchDialog); UnityEngine.Debug.Log("Steam overlay: " + pchDialog); }

		// Only the signed-in account is known to the stand-in: it plays this app, in the lobby it is in.
		public static bool GetFriendGamePlayed(CSteamID steamIDFriend, out FriendGameInfo_t pFriendGameInfo)
		{
			SteamClient.Check();
			pFriendGameInfo = new FriendGameInfo_t();
			if (steamIDFriend.m_SteamID != SteamUser.steamID) return false;
			pFriendGameInfo.m_gameID = SteamAPI.appID;
			pFriendGameInfo.m_steamIDLobby = SteamMatchmaking.currentLobby;
			return true;
		}
	}

	public static class SteamUserStats
	{
		static readonly List<string> boardNames = new List<string>();
		static readonly Dictionary<string, int> scores = new Dictionary<string, int>(); // board:user -> score
		static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
		public static readonly Dictionary<string, bool> storedAchievements = new Dictionary<string, bool>();

		public static bool RequestCurrentStats()
		{
			SteamClient.Check();
			UserStatsReceived_t received = new UserStatsReceived_t();
			received.m_nGameID = SteamAPI.appID;
			received.m_eResult = EResult.k_EResultOK;
			received.m_steamIDUser = new CSteamID(SteamUser.steamID);
			SteamAPI.PostCallback(received);
			return true;
		}
		public static bool SetAchievement(string pchName) { SteamClient.Check(); achievements[pchName] = true; return true; }
		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			SteamClient.Check();
			achievements.TryGetValue(pchName, out pbAchieved);
			return true;
		}
		public static bool StoreStats()
		{
			SteamClient.Check();
			foreach (KeyValuePair<string, bool> a in achievements)
				if (!storedAchievements.ContainsKey(a.Key)) { storedAchievements[a.Key] = a.Value; UnityEngine.Debug.Log("Steam achievement stored: " + a.Key); }
			return true;
		}

		// The stand-in's backend has every leaderboard the game names; its handle is its number, from 1.
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			SteamClient.Check();
			if (!boardNames.Contains(pchLeaderboardName)) boardNames.Add(pchLeaderboardName);
			LeaderboardFindResult_t result = new LeaderboardFindResult_t();
			result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)(boardNames.IndexOf(pchLeaderboardName) + 1));
			result.m_bLeaderboardFound = 1;
			return SteamAPI.PostCallResult(result);
		}
		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			SteamClient.Check();
			string key = hSteamLeaderboard.m_SteamLeaderboard + ":" + SteamUser.steamID;
			int old;
			if (eLeaderboardUploadScoreMethod != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest || !scores.TryGetValue(key, out old) || nScore > old)
				scores[key] = nScore;
			UnityEngine.Debug.Log("Steam leaderboard " + boardNames[(int)hSteamLeaderboard.m_SteamLeaderboard - 1] + ": " + nScore);
			return SteamAPI.PostCallResult(nScore);
		}
		// The signed-in account's entry on a leaderboard (host/test side), or null.
		public static int? GetScore(string leaderboardName)
		{
			int s;
			return scores.TryGetValue((boardNames.IndexOf(leaderboardName) + 1) + ":" + SteamUser.steamID, out s) ? s : (int?)null;
		}
	}

	public static class SteamMatchmaking
	{
		internal static CSteamID currentLobby;
		static ulong lastLobby = 109775240917000000UL;
		static readonly Dictionary<ulong, Dictionary<string, string>> lobbies = new Dictionary<ulong, Dictionary<string, string>>();

		public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
		{
			SteamClient.Check();
			CSteamID id = new CSteamID(++lastLobby);
			lobbies[id.m_SteamID] = new Dictionary<string, string>();
			LobbyCreated_t created = new LobbyCreated_t();
			created.m_eResult = EResult.k_EResultOK;
			created.m_ulSteamIDLobby = id.m_SteamID;
			SteamAPICall_t call = SteamAPI.PostCallResult(created);
			Enter(id);
			return call;
		}
		public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
		{
			SteamClient.Check();
			LobbyEnter_t entered = new LobbyEnter_t();
			entered.m_ulSteamIDLobby = steamIDLobby.m_SteamID;
			entered.m_EChatRoomEnterResponse = lobbies.ContainsKey(steamIDLobby.m_SteamID) ? 1u : 2u; // 2: does not exist
			SteamAPICall_t call = SteamAPI.PostCallResult(entered);
			if (entered.m_EChatRoomEnterResponse == 1) Enter(steamIDLobby);
			return call;
		}
		static void Enter(CSteamID id)
		{
			currentLobby = id;
			LobbyEnter_t entered = new LobbyEnter_t();
			entered.m_ulSteamIDLobby = id.m_SteamID;
			entered.m_EChatRoomEnterResponse = 1;
			SteamAPI.PostCallback(entered);
		}
		public static void LeaveLobby(CSteamID steamIDLobby)
		{
			SteamClient.Check();
			if (currentLobby == steamIDLobby) currentLobby = new CSteamID(0);
		}
		public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
		{
			SteamClient.Check();
			if (steamIDLobby != currentLobby || !lobbies.ContainsKey(steamIDLobby.m_SteamID)) return false;
			lobbies[steamIDLobby.m_SteamID][pchKey] = pchValue;
			return true;
		}
		public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
		{
			SteamClient.Check();
			Dictionary<string, string> data;
			string value;
			return lobbies.TryGetValue(steamIDLobby.m_SteamID, out data) && data.TryGetValue(pchKey, out value) ? value : string.Empty;
		}
	}

	public static class SteamRemoteStorage
	{
		static readonly List<string> names = new List<string>();
		static readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

		public static bool IsCloudEnabledForAccount() { SteamClient.Check(); return true; }
		public static bool IsCloudEnabledForApp() { SteamClient.Check(); return true; }
		public static int GetFileCount() { SteamClient.Check(); return names.Count; }
		public static string GetFileNameAndSize(int iFile, out int pnFileSizeInBytes)
		{
			SteamClient.Check();
			pnFileSizeInBytes = iFile >= 0 && iFile < names.Count ? files[names[iFile]].Length : 0;
			return iFile >= 0 && iFile < names.Count ? names[iFile] : string.Empty;
		}
		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			SteamClient.Check();
			byte[] copy = new byte[cubData];
			Array.Copy(pvData, copy, cubData);
			if (!files.ContainsKey(pchFile)) names.Add(pchFile);
			files[pchFile] = copy;
			return true;
		}
		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			SteamClient.Check();
			byte[] data;
			if (!files.TryGetValue(pchFile, out data)) return 0;
			int n = Math.Min(cubDataToRead, data.Length);
			Array.Copy(data, pvData, n);
			return n;
		}
		public static bool FileExists(string pchFile) { SteamClient.Check(); return files.ContainsKey(pchFile); }
		public static int GetFileSize(string pchFile) { SteamClient.Check(); byte[] d; return files.TryGetValue(pchFile, out d) ? d.Length : 0; }
		// Forget keeps the local copy and stops syncing it; the stand-in has only one copy, so it stays.
		public static bool FileForget(string pchFile) { SteamClient.Check(); return files.ContainsKey(pchFile); }
		public static bool FileDelete(string pchFile) { SteamClient.Check(); names.Remove(pchFile); return files.Remove(pchFile); }
	}

	static class SteamClient
	{
		internal static void Check()
		{
			if (!SteamAPI.running) throw new InvalidOperationException("Steamworks is not initialized.");
		}
	}
}
