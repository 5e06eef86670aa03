/*
 * Drives the main menu scene: it sets up networking and the selected level's scenery on load, then
 * turns button, key and swipe events into changes of two state fields, menu screen and open popup.
 * Most button handlers act only when currentPopup is None, so any open popup blocks the rest of
 * the menu until its close handler resets it. Start waits for player data before it grants the
 * daily reward, shows the level and vehicle, measures frame rate and posts the score. Level,
 * garage and friend-join flows each wait for their scene to finish streaming before loading it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml.Serialization;
using Steamworks;

public class MainMenu : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the latest instance, so other scripts reach the menu through it.
	/// </summary>
	public static MainMenu A;
		
	//These are the state system for the UI
	public MainMenuState menuState = MainMenuState.Main;
	/// <summary>
	/// None means no popup is open; the open handlers set another value and the close handlers set
	/// None again.
	/// </summary>
	public PopUpState currentPopup = PopUpState.None;
	
	public static bool joinedFriend = false;//If we joined a friend we need to set this true, so our leveldontdestroy doesn't load the level on destroy
	
	/// <summary>
	/// Parent transform for the vehicle spawned by RespawnVehicle.
	/// </summary>
	public Transform bag;
	
	public GameObject displayVehicle;
	
	/// <summary>
	/// One scenery object per level; SwitchLevel turns on only the entry for the selected level.
	/// </summary>
	public GameObject[] bai;
	
	/// <summary>
	/// Both flags make the popup contents fill only once per menu instance; later openings reuse
	/// the rows already set.
	/// </summary>
	private bool achievementsSet = false;
	private bool leaderboardsSet = false;
	
	/// <summary>
	/// Destroyed in Awake on web and iPhone builds.
	/// </summary>
	public GameObject bak;
	
	/*
	Initialized and Loading levels
	*/
	private void Awake()
	{
		joinedFriend = false;
		
		A = this;
		
		// Clears any loading wheel left on from the scene that loaded this menu.
		GUIUtils.DisableLoadingWheel();
		
		if(GameUtils.IsWeb() || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Destroy(bak);
		}
		
		if(PhotonNetwork.room == null)
		{//Needed for leveldontdestroy to load to level7 on friendnetwork destroy
			PhotonNetwork.autoCleanUpPlayerObjects = false;
		}
		
		// OnPress_FriendJoin switches this off again just before joining a friend's room.
		PhotonNetwork.automaticallySyncScene = true;
		
		if(GameUtils.buildSettings.B)
		{
			Application.runInBackground = false;
		}
	}
	
	/*
	Initializes main menu, creates tank and sets the god object of the levels
	*/
	private IEnumerator Start()
	{
		// When B is set, the selected level is forced to 4 before the menu shows it.
		if(GameUtils.buildSettings.B)
		{
			PlayerManager.A.level = 4;
		}
		M2HSPIL.A.CheckShowInterstitialAd(5);
		
		GameUtils.AskForReview();
		
		// Everything below reads player data, so it waits until refreshPlayerStats is set.
		while(!PlayerManager.A.refreshPlayerStats)
		{
			yield return 0;
		}

		CheckWelcomeBackReward();

		MainMenuGUI.instance.SetPlayerLevel(PlayerManager.A.GetPlayerLevelFloat());
		MainMenuGUI.instance.SelectLevel(PlayerManager.A.level, true);
	
		SwitchLevel();
		
		Achievements.instance.CheckMaxedOutCars();
		Achievements.instance.CheckUnlockedCars();
		
		// Skipped once the quality level is stored as 0. The first call only records a baseline;
		// the calls at 2 and 5 seconds each measure frame rate since the previous call.
		if( PlayerPrefs.GetInt( "QualityLevel", -1 ) != 0 )
		{
			Invoke("CheckFPS", 1);
			Invoke("CheckFPS", 2);
			Invoke("CheckFPS", 5);
		}
		
		MINEVELLeaderBoards.A.RetrieveHighscores();
		// The score is the fractional player level scaled by 1000, so 3.5 posts 3500.
		MINEVELLeaderBoards.A.PostHighScore(string.Empty, (int)(PlayerManager.A.GetPlayerLevelFloat() * 1000f));
	}
	
	float lastCheckTime;
	int lastFrameCount = -1;
	int joinedLevel = -1;
	/// <summary>
	/// Frame rate is the number of frames counted divided by the real time since the last call. For
	/// example, 90 frames over 3 seconds gives 30, which stores quality level 0.
	/// </summary>
	void CheckFPS()
	{
		if(lastFrameCount == -1)
		{
			lastFrameCount = Time.frameCount;
			lastCheckTime = Time.realtimeSinceStartup;
			return;
		}
		
		int fps = (int)((Time.frameCount - lastFrameCount) / (Time.realtimeSinceStartup - lastCheckTime));
		
		Debug.Log(fps + ",SystemRAM," + SystemInfo.systemMemorySize + ",VideoMem," + SystemInfo.graphicsMemorySize + ",VidFillRate," + SystemInfo.graphicsPixelFillrate + ",Device," + SystemInfo.deviceModel);
		
		if(fps <= 25)
		{
			// Once 0 has been stored, a slow reading leaves it at 0 instead of lowering it to 1.
			if( PlayerPrefs.GetInt( "QualityLevel", -1 ) != 0 )
			{
				PlayerPrefs.SetInt("QualityLevel", 1);
				GameUtils.qualityLevel = 1;
			}
		}
		else
		{
			PlayerPrefs.SetInt("QualityLevel", 0);
			GameUtils.qualityLevel = 0;
		}
		
		lastFrameCount = Time.frameCount;
		lastCheckTime = Time.realtimeSinceStartup;
	}
	
	
	/// <summary>
	/// Cash granted and shown in the welcome popup when a later day is reached.
	/// </summary>
	int welcomeBackCash = 500;
	public void CheckWelcomeBackReward()
	{
		// Counts whole days since a fixed UTC start, so the value goes up by one each day and does
		// not change during a day.
		TimeSpan sinceStart = DateTime.UtcNow - new DateTime(2013, 1, 1);
		int seconds = (int)sinceStart.TotalSeconds;
		int days = seconds / 86400;
		int playerDay = int.Parse( "" + days );
		
		int lastPlayerDay = PlayerPrefs.GetInt( "PlayerDay" , 0);
		PlayerPrefs.SetInt("PlayerDay", playerDay);
		
		// A stored day of 0 means no earlier visit, so the first run only records the day.
		if(lastPlayerDay <= 0)
		{
			return;
		}
		
		// A stored day later than today means the clock has gone back. Cash is then set to zero
		// unless the ad-remove purchase is owned or the build is Steam.
		if(lastPlayerDay > playerDay)
		{
			if(!M2HIAP.hasBoughtAdRemove && !GameUtils.IsSteam())
			{
				PlayerManager.A.GiveCash(-PlayerManager.A.GetCash());
			}
			return;
		}
		else if(lastPlayerDay == playerDay)
		{
			return;
		}
		else
		{
			PlayerManager.A.GiveCash(welcomeBackCash);
			
			// The popup comes one second later, after the cash has already been added.
			Invoke("DoWelcomePopup", 1);
		}
	}
	
	void DoWelcomePopup()
	{
		GUIUtils.instance.ShowPopup(Language.Get("Welcome Back!"), Language.Get("You've had free credits waiting for you. You've gotten") + " $" + welcomeBackCash, Language.Get("Yes!"));
	}
	
	
	void Update()
	{
		if(menuState == MainMenuState.LevelSelect)
		{
			if(Input.GetKeyDown(KeyCode.RightArrow))
			{
				OnPress_NextLevel();
			}
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				OnPress_PrevLevel();
			}
		}
	}
	
	/// <summary>
	/// A right swipe goes back a level and a left swipe goes forward, the reverse of the arrow-key
	/// mapping.
	/// </summary>
	void OnSwipeRight()
	{
		if(menuState == MainMenuState.LevelSelect)
		{
			OnPress_PrevLevel();
		}
	}
	
	void OnSwipeLeft()
	{
		if(menuState == MainMenuState.LevelSelect)
		{
			OnPress_NextLevel();
		}
	}
	
	void OnPress_NewsVan()
	{
		MINEVELAnalyticsLayer.TrackEvent("Button", "Van", "Van");			

		// Garage.openOnNewsVan is set before the garage fade starts.
		Garage.openOnNewsVan = true;
		OnPress_Garage();
	}
	
	void SetAchievements()
	{
		if(!achievementsSet)
		{
		// Rows are filled in enum order. n counts only the rows shown, so on web the hidden
		// achievements leave no gaps.
		int achievements = Achievements.instance.GetTotalAchievements();
		
		int n = 0;
		for(int i = 0; i < achievements; i++)
		{
			Achievement achiev = (Achievement)i;
			
			if(GameUtils.IsWeb() &&
				(achiev == Achievement.COMPLETED_LEVEL_3 ||
				 achiev == Achievement.COMPLETED_LEVEL_4 ||
				 achiev == Achievement.COLLECT_30_CARS ||
				 achiev == Achievement.FULLY_LEVEL_30_CARS ||
				 achiev == Achievement.FULLY_LEVEL_20_CARS ||
				 achiev == Achievement.COLLECT_20_CARS ||
				 achiev == Achievement.GET_SPECIAL_CARS ||
				 achiev == Achievement.SHOT_PLAYER))
			{
				continue;
			}
			
			MainMenuGUI.instance.SetAchievement(Achievements.instance.GetAchievTitle(achiev, "Title"), Achievements.instance.GetAchievTitle(achiev, "Desc"), Achievements.instance.GetAchievTitle(achiev, ""), Achievements.GotAchievement(achiev), n);
			n++;
		}
		
		if(GameUtils.IsWeb())
		{
			// Eight achievements are skipped on web in the loop above, so the total shown drops by
			// that count.
			achievements -= 8; //For Title is the number of ACTUAL achievements, not ones hidden
		}
		
		MainMenuGUI.instance.SetAchievementTitle(Achievements.instance.GetUnlockedAchievments(), achievements);
		
		achievementsSet = true;
		}
	}
	
	IEnumerator SetLeaderboards()
	{			
		// Shows the world tab at once, even while rows are still waiting for highscoresReady.
		MainMenuGUI.instance.SwitchLeaderboards(MINEVELLeaderBoards.LEADERBOARD_WORLD);
		
		if(!leaderboardsSet)
		{
			// Waits for highscoresReady before filling rows. The rows are filled only once per menu instance.
			while(!MINEVELLeaderBoards.A.highscoresReady)
			{
				yield return 0;
			}
			
			// Both lists are checked separately, because either may hold fewer than weeklyTopHighscore entries.
			for(int i = 1; i <= MINEVELLeaderBoards.A.weeklyTopHighscore; i++)
			{
				if(i <= MINEVELLeaderBoards.A.highscores.Count)
					MainMenuGUI.instance.SetLeaderboards(i + ". " + MINEVELLeaderBoards.A.highscores[i-1].name, i - 1, MINEVELLeaderBoards.A.highscores[i-1].score, MINEVELLeaderBoards.LEADERBOARD_WORLD);
					
				if(i <= MINEVELLeaderBoards.A.weeklyHighscores.Count)
					MainMenuGUI.instance.SetLeaderboards(i + ". " + MINEVELLeaderBoards.A.weeklyHighscores[i-1].name, i - 1, MINEVELLeaderBoards.A.weeklyHighscores[i-1].score, MINEVELLeaderBoards.LEADERBOARD_FRIENDS);
			}
			
			leaderboardsSet = true;
			
			MainMenuGUI.instance.SwitchLeaderboards(MINEVELLeaderBoards.LEADERBOARD_WORLD);
		}
		
		yield return 0;
	}
	
	void OnPress_Play()
	{
		Debug.Log("OnPress_Play");
		
		if(menuState == MainMenuState.Main)
		{
		if(currentPopup == PopUpState.None)
		{
		menuState = MainMenuState.LevelSelect;
		LevelSelectGUI.instance.enabled = true;
		MainMenuGUI.instance.TransitionToLevelSelect();
		}
		}
		
		// On web builds with B set, this also begins loading scene 7 directly, whether or not the
		// level-select switch above happened.
		if(GameUtils.IsWeb() && GameUtils.buildSettings.B)
		{
			StartCoroutine(Play7());
		}
	}
	
	IEnumerator Play7()
	{	
		while(!Application.CanStreamedLevelBeLoaded(7))
		{
			yield return 0;
		}
		
		Application.LoadLevel(7);
	}
	
	void OnPress_PlayLevel()
	{
		// The fade runs only when the selected level can be played and no popup is open.
		if(LevelManager.instance.CanPlayLevel(PlayerManager.A.level) && currentPopup == PopUpState.None)
		{
		Tutorial.NextTut();
			
		MainMenuGUI.instance.PlayFade();
		}
	}
	
	
	void PlayLevel()
	{
		// The scene index is the loaded scene plus the selected level plus 2. For example, from
		// scene 1 with level 4 this gives 7, which becomes 8 when already in a Photon room.
		int l = Application.loadedLevel + PlayerManager.A.level + 2;
		
		if(PhotonNetwork.room != null && l == 7)
		{
			l = 8;
		}
		
		Debug.Log(PhotonNetwork.room + " " + l);
		
		StartCoroutine(DoPlayLevel(l));
	}
	
	IEnumerator DoPlayLevel(int l)
	{
		Debug.Log("level is (should be 5-9) " + l);
		
		//Analytics
		MINEVELAnalyticsLayer.TrackEvent("PlayLevel", "Level", l + "");
		
		// Polls each frame until the streamed scene is available, then shows the loading wheel and
		// loads it.
		while(!Application.CanStreamedLevelBeLoaded(l))
		{
			yield return 0;
		}
		
		GUIUtils.EnableLoadingWheel();
		Application.LoadLevel(l);
	}
	
	void OnPress_Garage()
	{
		if(currentPopup == PopUpState.None)
		{
		Tutorial.NextTut();
		
		MainMenuGUI.instance.GarageFade();
		}
	}
	
	void OnPress_MINEVELSite()
	{
		if(GameUtils.IsInTankMode())
		{
			return;
		}
		
		GameUtils.OpenURL("http://www.games.example/links?game=wm&r=m");
	}
	
	void OnPress_AddToSite()
	{
		// Removes the page's source value from the absolute URL before it is placed in the share
		// link.
		string url = Application.absoluteURL;
		
		if(Application.srcValue != string.Empty)
		{
			 url = url.Replace(Application.srcValue, string.Empty);
		}
		
		string site = "http://games.example/links/?game=wm&r=a&arl=" + url + "&mf=0";
		GameUtils.OpenURL("http://www.facebook.com/sharer/sharer.php?u=" + site);
	}
	
	IEnumerator GoGarage()
	{
	    // The garage is scene 2, or scene 7 in tank mode.
	    int level = 2;
	    
		if(GameUtils.IsInTankMode())
		{
			level = 7;
		}
		
		while(!Application.CanStreamedLevelBeLoaded(level))
		{
			yield return 0;
		}
		
		GUIUtils.EnableLoadingWheel();
		Application.LoadLevel(level);
	}
	
	void OnPress_Shop()
	{
		if(currentPopup == PopUpState.None)
		{
		Shop.instance.OpenShop();
		}
	}
	
	void OnPress_OpenOptions()
	{
		if(currentPopup == PopUpState.None)
		{
		OptionsGUI.s_Instance.OpenOptionsPopUp();
		currentPopup = PopUpState.Options;
		}
	}
	
	public void OpenMinorPopup(string title, string text, string yes, string no)
	{
		// Uses the Options state, so every handler that checks for no popup stays blocked until
		// the popup is closed.
		currentPopup = PopUpState.Options;
		
		MainMenuGUI.instance.exitPopupHolder.gameObject.SetActive(true);
		MainMenuGUI.instance.bbu.text = title;
		MainMenuGUI.instance.bbv.text = text;
		// Each button is shown only when its label is not empty.
		MainMenuGUI.instance.bbw.transform.gameObject.SetActive(yes != string.Empty);
		MainMenuGUI.instance.bbw.text = yes;
		MainMenuGUI.instance.bbx.transform.gameObject.SetActive(no != string.Empty);
		MainMenuGUI.instance.bbx.text = no;
	}
	
	/// <summary>
	/// Chooses what the popup's yes and no buttons do.
	/// </summary>
	MinorPopups minorPopup = MinorPopups.none;
	enum MinorPopups
	{
		none,
		review,
		error,
		message
	}
	
	void ShowNoticePopup(string title, string message)
	{
		minorPopup = MinorPopups.message;
		OpenMinorPopup(title, message, "OKAY", string.Empty);
	}
	
	void AskSteamReview()
	{
		minorPopup = MinorPopups.review;
		OpenMinorPopup(Language.Get("Before you go..."), Language.Get("Would you be kind enough to write a review for us?\nIt takes just a minute."), Language.Get("Love You !"), Language.Get("We Hate You !"));
	}
	
	public void SteamStartupError()
	{
		minorPopup = MinorPopups.error;
		// Both labels are empty, so neither button is shown.
		OpenMinorPopup("Steam Is Closed!", "You have to have Steam running in order to play this game.", string.Empty, string.Empty);
	}
	
	void OnPress_PopupNo()
	{
		// Only the message popup closes on no; for the review, error or none state, no quits the
		// game.
		if(minorPopup == MinorPopups.message)
		{
			MainMenuGUI.instance.exitPopupHolder.gameObject.SetActive(false);
			currentPopup = PopUpState.None;
			return;
		}
		
		RealQuit();
	}
	
	void OnPress_PopupYes()
	{
		// Yes on the review popup opens the review page and quits, yes on a message closes it, and
		// yes on the error popup does nothing.
		if(minorPopup == MinorPopups.review)
		{
			WriteReviewQuit();
			return;
		}
		else if(minorPopup == MinorPopups.message)
		{
			MainMenuGUI.instance.exitPopupHolder.gameObject.SetActive(false);
			currentPopup = PopUpState.None;
		}
	}
	
	void WriteReviewQuit()
	{
		Application.OpenURL("http://steamcommunity.com/app/STEAM_APP_ID/reviews/#sort=hour_diff");
		RealQuit();
	}
	
	public static void RealQuit()
	{
		// Ends the process at once, without going through Application.Quit, so the preferences
		// are written first.
		PlayerPrefs.Save();
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
	
	void OnPress_OpenLeaderboards()
	{
		if(currentPopup == PopUpState.None)
		{
			// On Steam the overlay's leaderboards open instead, and the popup state does not
			// change.
			if(GameUtils.IsSteam())
			{
				SteamFriends.ActivateGameOverlay("leaderboards");
				return;
			}
			
		MainMenuGUI.instance.OpenLeaderboardsPopUp();
		
		StartCoroutine(SetLeaderboards());
		
		currentPopup = PopUpState.Leaderboards;
		}
	}

	void OnPress_OpenMoreGames()
	{
		if(currentPopup == PopUpState.None)
		{
		if(GameUtils.IsWeb())
		{
			M2HSPIL.WebMoreGames();
		}
		else if(GameUtils.IsMobile())
		{
			M2HSPIL.ShowMoreGames();
		}
		else
		{
			GameUtils.OpenURL("http://www.games.example/links?game=wm&r=y&src=" + Application.platform);
		}
		}
	}

	void OnPress_OpenAchievements()
	{
		if(currentPopup == PopUpState.None)
		{
		MainMenuGUI.instance.OpenAchievementsPopUp();
		
		SetAchievements();
		
		currentPopup = PopUpState.Achievements;
		}
	}
	
	void OnPress_OpenCredits()
	{
		if(currentPopup == PopUpState.None)
		{
		MainMenuGUI.instance.OpenCreditsPopUp();
		
		currentPopup = PopUpState.Credits;
		}
	}
	
	void OnPress_CloseLeaderboards()
	{
		currentPopup = PopUpState.None;
		MainMenuGUI.instance.CloseLeaderboardsPopUp();
	}

	void OnPress_CloseAchievements()
	{
		currentPopup = PopUpState.None;
		MainMenuGUI.instance.CloseAchievementsPopUp();
	}
	
	void OnPress_CloseCredits()
	{
		currentPopup = PopUpState.None;
		MainMenuGUI.instance.CloseCreditsPopUp();
	}
	
	void OnPress_QuitGame()
	{
		if(currentPopup == PopUpState.None)
		{			
			if(ShouldAskSteamReview())
			{
				AskSteamReview();
				return;
			}

			RealQuit();
		}
	}
	
	bool ShouldAskSteamReview()
	{
		int askReviewCount = PlayerPrefs.GetInt("AskReviewCount", 0);
		
		if(askReviewCount >= 2)
		{
			return false;
		}
		
		// The first ask comes once playTime exceeds 7200 and the second once it exceeds 14400. The
		// counter stops asking after two.
		if(PlayerManager.A.playTime > 2 * 3600 * (askReviewCount + 1))
		{
			PlayerPrefs.SetInt("AskReviewCount", askReviewCount + 1);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Photon callback; a notice is shown only when a Steam friend join was just tried.
	/// </summary>
	void OnPhotonJoinRoomFailed()
	{
		if(GameUtils.IsSteam() && MINEVELSteamworks.A.JustTriedFriendJoin())
		{
			ShowNoticePopup("Failed to Join Friend", "Sorry, but it looks like your friend is not hosting online.\n You can try joining again.");
		}
	}
	
	void OnPress_BackToMain()
	{
		if(menuState == MainMenuState.LevelSelect)
		{
		if(currentPopup == PopUpState.None)
		{
		LevelSelectGUI.instance.enabled = false;
		menuState = MainMenuState.Main;
		MainMenuGUI.instance.TransitionBackToMain();
		}
		}
	}
	
	void OnPress_PrevLevel()
	{
		if(currentPopup == PopUpState.None)
		{
			MainMenuGUI.instance.NextLevel();
			
			PlayerManager.A.level--;
			
			// Wraps to the last level, so with GameInfo.numLevels = 5, going back from 0 selects 4.
			if(PlayerManager.A.level < 0)
			{
				PlayerManager.A.level = GameInfo.numLevels - 1;
			}
			
			MainMenuGUI.instance.SelectLevel(PlayerManager.A.level, false);
		}
	}
	
	void OnPress_NextLevel()
	{
		if(currentPopup == PopUpState.None)
		{
			MainMenuGUI.instance.NextLevel();
			
			PlayerManager.A.level++;
			// Wraps to the first level, so with GameInfo.numLevels = 5, going forward from 4 selects 0.
			PlayerManager.A.level %= GameInfo.numLevels;
				
			MainMenuGUI.instance.SelectLevel(PlayerManager.A.level, true);
		}
	}
	
	void OnPress_WelcomeContinue()
	{
		PlayerPrefs.SetInt("FirstTime", 1);
		
		MainMenuGUI.instance.CloseWelcome();
	}
	
	void OnPress_OpenFreeCredits()
	{
		if(currentPopup == PopUpState.None)
		{
			FreeCreditsGUI.Instance.OpenFreeCredits();
			
			currentPopup = PopUpState.FreeCredits;
		}
	}
	
	void OnPress_CloseFreeCredits()
	{
		FreeCreditsGUI.Instance.CloseFreeCredits();
		currentPopup = PopUpState.None;
	}
	
	void OnPress_OpenFriendJoin()
	{
		if(currentPopup == PopUpState.None)
		{
			MainMenuGUI.instance.OpenFriendJoin();
			
			currentPopup = PopUpState.FriendJoin;
		}
	}
	
	void OnPress_CloseFriendJoin()
	{
		MainMenuGUI.instance.CloseFriendJoin();
		currentPopup = PopUpState.None;
	}
	
	/// <summary>
	/// Sets the waiting flag before FindFriends so that OnUpdatedFriendList clearing it ends the
	/// wait loop below.
	/// </summary>
	IEnumerator OnPress_FriendJoin()
	{
		waitingForFriendList = true;
		
		string friend = MainMenuGUI.instance.friendNameInput.text;
		
		PhotonNetwork.FindFriends(new string[] {friend});
		
		while(waitingForFriendList)
		{
			yield return 0;
		}
		
		// When no join happens, these flags describe the last room that matched the friend's room
		// name. The friend-not-found message uses them.
		bool notEnoughPlayers = false;
		bool differentServer = false;
		
		// The level is computed as g + 3, with 7 replaced by 8, and must equal the room's "vv"
		// property for the join to go ahead.
		int currentLevel = (PlayerManager.A.level + 3);
		if(currentLevel == 7)
		{
			currentLevel = 8;
		}
		
		if(PhotonNetwork.Friends != null)
		{
			foreach(FriendInfo fi in PhotonNetwork.Friends)
			{
				if(fi.Name == friend && fi.IsInRoom)
				{
					Debug.Log("We found this player:" + friend + ", he's playing in: " + fi.Room + ".");
					
					RoomInfo[] rooms = PhotonNetwork.GetRoomList();
					
					for(int i = 0; i < rooms.Length; i++)
					{
						RoomInfo ri = rooms[i];
						
						if(ri.name == fi.Room)
						{
							// A room is full when its player count has reached its maximum.
							notEnoughPlayers = ri.playerCount >= ri.maxPlayers;
							
							// Both sides are turned into strings so the comparison works whether
							// "vv" holds a number or text.
							differentServer = !ri.customProperties.ContainsKey("vv") || ("" + ri.customProperties["vv"]) != ("" + currentLevel);
							
							if(ri.customProperties.ContainsKey("vv") && ("" + ri.customProperties["vv"]) == ("" + currentLevel) && ri.playerCount < ri.maxPlayers)
							{
								Debug.Log("He's in room and I can join, joining.");
								
								// Scene sync is switched off before joining, so the level is
								// loaded by OnJoinedRoom from the room's "vv" value.
								PhotonNetwork.automaticallySyncScene = false;
								
								joinedLevel = int.Parse("" + ri.customProperties["vv"]);
								
								// Tells other scripts that this scene change came from joining a
								// friend.
								joinedFriend = true;
								
								PhotonNetwork.JoinRoom(ri);
								// Stops at the first suitable room, so the not-found message is
								// not shown.
								yield break;
							}
						}
					}
				}
			}
		}
		
		Debug.Log("We could not find a suitable game for you to join.");
		
		MainMenuGUI.instance.SetFriendNotFound(friend, notEnoughPlayers, differentServer);
	}
	
	private bool waitingForFriendList = true;
	
	/// <summary>
	/// Photon callback after FindFriends returns; it releases the wait in OnPress_FriendJoin.
	/// </summary>
	void OnUpdatedFriendList()
	{
		waitingForFriendList = false;
	}
	
	IEnumerator OnJoinedRoom()
	{
		// Pauses Photon message handling while the level loads.
		PhotonNetwork.isMessageQueueRunning = false;
		
		// The friend-join popup is closed first because OnPress_PlayLevel only starts the fade
		// when no popup is open.
		OnPress_CloseFriendJoin();
		
		OnPress_PlayLevel();
		
		yield return new WaitForSeconds(0.25f);
		
		GUIUtils.EnableLoadingWheel();
		
		// The level comes from the room's "vv" property, the same value OnPress_FriendJoin
		// compared before joining.
		int currentLevel = int.Parse("" + PhotonNetwork.room.customProperties["vv"]);
		
		while(!Application.CanStreamedLevelBeLoaded(currentLevel))
		{
			yield return 0;
		}
		
		Debug.Log("Loading level: " + currentLevel);
		
		PhotonNetwork.LoadLevel(currentLevel);
	}
	
	void OnPress_SetWorldLeaderboard()
	{
		MainMenuGUI.instance.SwitchLeaderboards(MINEVELLeaderBoards.LEADERBOARD_WORLD);
	}
	
	void OnPress_SetFriendsLeaderboard()
	{
		MainMenuGUI.instance.SwitchLeaderboards(MINEVELLeaderBoards.LEADERBOARD_FRIENDS);
	}
	
	void OnPress_SetLocalLeaderboard()
	{
		MainMenuGUI.instance.SwitchLeaderboards(MINEVELLeaderBoards.LEADERBOARD_LOCAL);
	}
	
	/// <summary>
	/// Must run after PlayerManager.A.level is set, since it uses that level to choose the scenery
	/// and the displayed vehicle.
	/// </summary>
	void SwitchLevel()
	{
		DisableAllLevels();
		
		// bai is indexed by the selected level, so it must hold at least GameInfo.numLevels entries.
		bai[PlayerManager.A.level].SetActive(true);
		
		RespawnVehicle();
	}
	
	void RespawnVehicle()
	{
		// Removes the earlier display vehicle so that only one is ever shown.
		if(displayVehicle)
			Destroy(displayVehicle);
		
		int currentVechiel = PlayerManager.A.selectedCar;
		
		// Tank mode shows the selected tank instead of the selected car.
		if(GameUtils.IsInTankMode())
		{
			currentVechiel = PlayerManager.A.selectedTank;
		}
		
		displayVehicle = GameUtils.SpawnVehicle(currentVechiel, bag);
	}
	
	void DisableAllLevels()
	{
		foreach(GameObject go in bai)
		{
			go.SetActive(false);
		}
	}
}
