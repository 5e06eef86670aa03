using UnityEngine;
using Steamworks;

/// <summary>
/// The Steam callbacks MINEVELSteamworks registers in OnEnable: entering a lobby and finding the XP
/// leaderboard.
/// </summary>
public partial class MINEVELSteamworks
{
	void OnLobbyEnter(LobbyEnter_t pCallback)
	{
		OnLobbyEnter(pCallback, false);
	}

	// The lobby entered (one created for the room, or one joined from the overlay) is kept, so
	// JoinSteamLobby creates no second one and LeaveSteamLobby leaves it.
	void OnLobbyEnter(LobbyEnter_t pCallback, bool bIOFailure)
	{
		if (bIOFailure || pCallback.m_EChatRoomEnterResponse != 1)
		{
			Debug.LogError("Could not enter steam lobby:" + pCallback.m_ulSteamIDLobby);
			return;
		}
		openSteamLobbyToJoinID = new CSteamID(pCallback.m_ulSteamIDLobby);
	}

	// UploadPersonalXPToLeaderboard uploads only once the leaderboard is found here.
	void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
	{
		if (bIOFailure || pCallback.m_bLeaderboardFound == 0)
		{
			Debug.LogError("XP leaderboard not found");
			return;
		}
		XPLeaderboard = pCallback.m_hSteamLeaderboard;
	}
}
