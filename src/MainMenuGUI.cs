/*
 * Drives the main menu screen. Awake decides which panels and buttons exist for the current
 * platform, build flags and tutorial state. Start fills player-dependent badges and connects to
 * Photon. While refreshPlayerStats is set, Update keeps cash, car level, progress and a scrolling
 * stats ticker current. The public methods are called by buttons and other scripts: they slide
 * between the main and level-select panels, open and close popups, build achievement and
 * leaderboard rows and show level-loading progress. When a joystick is present, most popup open
 * and close calls move UICamera.selectedObject so controller focus lands on a visible control.
 */
using System;
using System.Collections;
using URnd=UnityEngine.Random;using URand=UnityEngine.Random;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuGUI : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened menu.
	/// </summary>
	public static MainMenuGUI instance;
	public UIPanel mainMenuHolder;
	public UIPanel settingsHolder;
    public UIPanel areYouSureHolder;
	public UIPanel leaderBoardsHolder;
	public UIPanel achievementsHolder;
	public UIPanel creditsHolder;
	public UIPanel levelPlayerHolder;
	public UIPanel levelGarageHolder;
	public UILabel levelPlayerText;
	public UILabel levelGarageText;
	public UILabel totalPlayerLeveles;
    public UIPanel welcome;
    public UIPanel exitPopupHolder;
    // Title, text, yes and no labels of the minor popup (exitPopupHolder) that MainMenu.OpenMinorPopup fills.
    public UILabel bbu;
    public UILabel bbv;
    public UILabel bbw;
    public UILabel bbx;
	public UIPanel playerLevelsHolder;
    public UIPanel free_credits_popup;
    public UIPanel join_friend;
    public UIInput playerNameInput;
    public UIPanel nextlevelholder;
    public TweenAlpha palkkiiintween;
    public TweenAlpha aani;
    public GameObject backBtn;
	public UILabel newCarText;
	public UIPanel mainMenu;
	public UILabel freeSpaceLbl;
	public UILabel freeSpaceVal;
    public UILabel death_stats;
    public UILabel ctrl_stats;
	public UILabel IAPLabel;
	public UISlider newCarSlider;
	public UILabel newCarTitle;
	public UILabel nextCarLevel;
	public UILabel playerLevel;
	public UISlider playerLevelSlider;
	public UILabel nextPlayerLevel;
	public UISlider gameProgressSlider;
	public UILabel gameProgressLabel;
	public UILabel statsGUI2;
	public UILabel statsGUI1;
	public GameObject IAPBtn;
	public Transform backBtnHolder;
    public GameObject coopBtn;
	public UIImageButton freeSpaceBtnImg;
	public UISprite freeSpaceBtnSprt;
    public UIImageButton IAP_2_Btn;
    public UISprite IAP_2_BtnSprt;
    public GameObject IAP_2_BtnHolder;
	public Transform freeSpaceBtnHolder;
	public Transform infoStatusGrid;
	public Transform[] levelControlObjs;
	public UILabel newCarStatus;
	public UISlider playerLevelsSlider;
	public UILabel gameProgressTitle;
	public Transform achievementsGrid;
	public GameObject achievementItem;
	public UILabel achievementDescription;
    public GameObject achievementScrollview;
    public UIDraggablePanel achievementsScrollView;
	public UIFont arialUIFont;
	public Transform leaderBoardsGrid;
	public Transform weeklyleaderBoardsGrid;
	public Transform monthlyleaderBoardsGrid;
	public UILabel leaderFunctionButton;
	public UIPanel leaderboardsPanel;
	public GameObject leaderboardItem;
    public UIDraggablePanel leaderboardScrollView;
    public UIInput welcomeNameInput;
    public UIInput friendNameInput;
    public UILabel join_friend_location;
    public GameObject join_friend_button;
    public GameObject exitGameHolder;
    public GameObject[] objectsToHideOnTutorial;
    public GameObject tutorialPulseBtn;
    public GameObject levelSelectPulseBtn;
    public GameObject levelSelectHint;
	public GameObject ExitResult;
    public Transform levelUpHolder;
    public GameObject free_credits_open;
    public GameObject free_credits_close;
    public UIDraggablePanel free_credits_scrollview;
    public GameObject join_friend_back;
    public GameObject join_friend_open;
    public GameObject welcomeSelectBtn;
    public UISprite facebookButton;
    public UISprite noSocialButton;
    public UISprite steamButton;
    public GameObject quickguideButton;
    public GameObject quickguideWin;
    public UILabel XPBoostInfo;
    public GameObject[] comingSoonText;
    public GameObject[] hideOnStandalone;
    /// <summary>
    /// Ticker speed in local units per second; at 100 the label moves 100 units left each second.
    /// </summary>
    float scrollSpeed = 100f;
	/// <summary>
	/// Cleared on the first ticker frame, which applies a one-time random offset to the ticker.
	/// </summary>
	bool firstrun = true;
	/// <summary>
	/// Whole-second Time.time of the last stats rebuild; -1 forces a rebuild on the first refreshed
	/// frame.
	/// </summary>
	int timer = -1;
	void Awake() {

		instance = this;

		mainMenuHolder.gameObject.SetActive (true);
		// The settings holder is the panel that TransitionToLevelSelect slides in, so both holders
		// must be active for the tweens to show.
		settingsHolder.gameObject.SetActive (true);

		// Every level panel starts hidden; SelectLevel activates and slides them in one at a time.
		foreach (Transform menuPiece in levelControlObjs) {
			menuPiece.gameObject.SetActive (false);
		}

        // In demo builds every coming-soon marker is hidden; in other builds they keep their scene
        // state.
        foreach(GameObject o in comingSoonText)
        {
            if (GameUtils.buildSettings.IsDemo == true)
                o.SetActive(false);
        }

        {
            // Playtime read from PlayerPrefs with default 0; above 7200 seconds (two hours) the
            // free-credits opener is shown, but only on standalone builds.
            float playtime = PlayerPrefs.GetFloat(rd.Jg(), 0);
            if (playtime > 3600 * 2) //2 hours
            {
                if (GameUtils.IsStandalone())
                    free_credits_open.active = true;
            }

            if (GameUtils.IsStandalone())
            {
                foreach (GameObject o in hideOnStandalone)
                {
                    o.SetActive(false);
                }
            }

            // Three-way start. A player who has not finished the tutorial and is not at its
            // level-select step gets the welcome panel instead of the main menu. One at the
            // level-select step goes straight to level select with that button pulsing. Everyone
            // else sees the main menu.
            if (Tutorial.HasFinishedTutorial() == false && Tutorial.tutorial_state != TutorialState.LevelSelect)
            {
                welcome.gameObject.SetActive(true);
                mainMenuHolder.gameObject.SetActive(false);
                // Gives controller focus to the welcome button, since the main menu is hidden.
                if (GameUtils.HasJoystick())
                    UICamera.selectedObject = welcomeSelectBtn;
                tutorialPulseBtn.GetComponent<TweenScale>().enabled = true;
                foreach (var obj in objectsToHideOnTutorial)
                    obj.SetActive(false);
            }
            else if (Tutorial.tutorial_state == TutorialState.LevelSelect)
            {
                TransitionToLevelSelect();
                levelSelectPulseBtn.GetComponent<TweenScale>().enabled = true;
                foreach (var obj in objectsToHideOnTutorial)
                    obj.SetActive(false);
                // Hides the hint and quick guide alongside the tutorial-hidden objects during this
                // step.
                levelSelectHint.SetActive(false);
                quickguideWin.SetActive(false);
            }
            else
            {
                mainMenuHolder.gameObject.SetActive(true);
            }

            // The quick guide window is also hidden whenever connecting is not allowed, whichever
            // tutorial branch ran.
            if (PlatformQualitySettings.mayConnect == false)
            {
                quickguideWin.SetActive(false);
            }

            // Builds flagged IsMass show the no-social button and quick guide. Tank mode and all
            // other builds show the Facebook button instead; tank mode also shows the Steam button
            // and null-checks each reference.
            if (GameUtils.buildSettings.IsMass == true)
            {
                facebookButton.gameObject.SetActive(false);
                noSocialButton.gameObject.SetActive(true);
                quickguideButton.SetActive(true);
            }
            else if (GameUtils.IsInTankMode())
            {
                if (facebookButton != null)
                    facebookButton.gameObject.SetActive(true);
                if (steamButton != null)
                    steamButton.gameObject.SetActive(true);
                if (noSocialButton != null)
                    noSocialButton.gameObject.SetActive(false);
                if(quickguideButton != null)
                    quickguideButton.SetActive(false);

            }
            else
            {
                facebookButton.gameObject.SetActive(true);
                noSocialButton.gameObject.SetActive(false);
                quickguideButton.SetActive(false);
            }

            // Steam and web builds remove the IAP buttons with Destroy, so those fields compare
            // equal to null afterwards, and move the free-space and back buttons to fixed
            // positions. Other platforms only reposition the level-up holder.
            if (GameUtils.IsSteam() == true)
            {
                Destroy(IAPBtn);
                Destroy(IAP_2_BtnHolder);
                freeSpaceBtnHolder.localPosition = new Vector3(-232.0693f, freeSpaceBtnHolder.localPosition.y, freeSpaceBtnHolder.localPosition.z);
                backBtnHolder.localPosition = new Vector3(-170.73f, -452.9697f, -187.1067f);
                

            }
            else if (GameUtils.IsWeb() == true)
            {
                ExitResult.SetActive(true);
                // Web builds grey out the free-space button (disabled, colours set to 0.3 grey)
                // rather than removing it.
                freeSpaceBtnImg.isEnabled = false;
                freeSpaceBtnImg.background.color = new Color(0.3f, 0.3f, 0.3f);
                freeSpaceBtnSprt.color = new Color(0.3f, 0.3f, 0.3f);
                if (GameUtils.buildSettings.IsDemo == true)
                {
                    // In web demo builds the second IAP button is greyed out the same way.
                    IAP_2_Btn.isEnabled = false;
                    IAP_2_Btn.background.color = new Color(0.3f, 0.3f, 0.3f);
                    IAP_2_BtnSprt.color = new Color(0.3f, 0.3f, 0.3f);
                    
                }
                // Web builds also lose the exit-game button and move the co-op button.
                Destroy(exitGameHolder);
                Destroy(IAPBtn);
                Destroy(IAP_2_BtnHolder);
                freeSpaceBtnHolder.localPosition = new Vector3(-232.0693f, freeSpaceBtnHolder.localPosition.y, freeSpaceBtnHolder.localPosition.z);
                backBtnHolder.localPosition = new Vector3(-170.73f, -452.9697f, -187.1067f);
                coopBtn.transform.localPosition = new Vector3(-130.8377f, -270.1916f, -187.1179f);
            }
            else
            {
                levelUpHolder.localPosition = new Vector3(-496f, -846f, 0);
            }

            // This is the only call, so the boost text is set once per Awake and not refreshed
            // while the menu stays open.
            SetBoostStatus();

        }
        

    }

    /// <summary>
    /// Builds the boost text from the remaining hours of the XP and cash boosts, each shown as days
    /// and hours with localized words. A boost with 0 or fewer hours adds nothing, so with neither
    /// boost active the label is empty. Example: 50 hours left gives 50/24 = 2 days and 50%24 = 2
    /// hours.
    /// </summary>
    void SetBoostStatus()
    {
        string boostLabel = string.Empty;
        if (M2HIAP.XPBoostHoursLeft() > 0)
        {
            int totalHR = M2HIAP.XPBoostHoursLeft();
            int days = totalHR / 24;
            int hours = totalHR % (24);
            boostLabel += Language.Get(rd.JH(), rd.hD()) + rd.cM() + days + rd.cM() + Language.Get(rd.Jh(), rd.hD()) + rd.cM() + hours + rd.cM() + Language.Get(rd.JI(), rd.hD()) + rd.Dl();
        }
        if (M2HIAP.CashBoostHoursLeft() > 0)
        {
            int totalHR = M2HIAP.CashBoostHoursLeft();
            int days = totalHR / 24;
            int hours = totalHR % (24);
            boostLabel += Language.Get(rd.Ji(), rd.hD()) + rd.cM() + days + rd.cM() + Language.Get(rd.Jh(), rd.hD()) + rd.cM() + hours + rd.cM() + Language.Get(rd.JI(), rd.hD()) + rd.Dl();
        }

        XPBoostInfo.text = boostLabel;
    }

	void OnEnable() {
	
	}

	void OnDisable() {
	
	}

	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so the one-second wait delays only the
	/// Photon connect and the name fill, not the rest of the menu.
	/// </summary>
	IEnumerator Start() {

		if (PlayerManager.A.refreshPlayerStats) {
            if (GameUtils.IsSteam())
            {
                // On Steam the level-up holder stays hidden until playTime reaches 2700, then is
                // shown at the same position other platforms get in Awake.
                if (PlayerManager.A.playTime < 2700)
                {
                    levelUpHolder.gameObject.SetActive(false);
                }
                else
                {
                    levelUpHolder.gameObject.SetActive(true);
                    levelUpHolder.transform.localPosition = new Vector3(-496f, -846f, 0);
                }
            }

			totalPlayerLeveles.text = rd.qB() + GameUtils.buildSettings.totalLevels; 

            // The co-op button appears only when that car has not been used, the player is level 2
            // or higher, and the build is neither web nor Steam.
            if (!PlayerManager.A.cars[29].hasUsedCar && PlayerManager.A.GetPlayerLevel() >= 2 && GameUtils.IsWeb() == false && GameUtils.IsSteam() == false)
            {
                coopBtn.SetActive(true);
            }
            else
            {
                coopBtn.SetActive(false);
            }

			int newCarCount = 0;
				
				CarInfo[] allCars = PlayerManager.A.cars;
				foreach ( CarInfo car in allCars ){
					// Counts only cars flagged both just unlocked and new; a car with just one of
					// the flags is not counted.
					if ( car.justUnlocked  && car.isNew  ){
						newCarCount++;
					} 
				}
                if(GameUtils.buildSettings.IsDemo==true)
                {
                    newCarCount = 0;
                }

				// The badge is shown only for a positive count, so demo builds, forced to 0 above,
				// never show it.
				newCarText.transform.parent.gameObject.SetActive(newCarCount > 0);
				if ( newCarCount > 0 ){ 
					newCarText.text = newCarCount + ""; 
				}

			yield return new WaitForSeconds(1f);
		} else {
			// Yielding a plain value waits one frame, so both branches pause before connecting.
			yield return "";
		}

        // Connects only when not already connected and the platform allows connecting.
        if (PhotonNetwork.connected == false)
        {
            if (PlatformQualitySettings.mayConnect)
                GameUtils.PUNConnect();
        }

        // The name input is filled after the wait, replacing anything typed before then.
        playerNameInput.text = PlayerManager.A.playerName;

        yield break;
    }

    /// <summary>
    /// The stats and car readouts refresh every frame only while refreshPlayerStats is set; the
    /// popup scrolling and credits key check below run regardless of that flag.
    /// </summary>
    void Update() {

        if (PlayerManager.A.refreshPlayerStats) {
             
			IAPLabel.text = PlayerManager.A.GetCash().ToString( rd.hE() );
			newCarStatus.text = PlayerManager.A.GetCash().ToString( rd.hE() );

            // The car level readout updates only while that reference is non-null.
            if ( MainMenu.A.bak != null ){
				// The fractional part of the car level times ten fills the slider. Example: level
				// 0.25 gives 2.5 % 1 = 0.5, title level 2 and next level 3. Level exactly 1 would
				// give 0, so it is forced to 1: the slider shows full and, since FloorToInt(1*10)
				// is 10, the next-level label shows localized text instead of a number.
				float carLevenModulo = GameUtils.GetCarLevel() * 10 % 1;
				if(GameUtils.GetCarLevel()==1){
					carLevenModulo = 1f;
				}
				
				newCarSlider.sliderValue = carLevenModulo;
				
				string carName = GameUtils.GetVehicleName( PlayerManager.A.selectedCar );
				newCarTitle.text = carName + rd.JJ() + Language.Get(rd.Jj(), rd.hD()) + rd.cM() + (int)(GameUtils.GetCarLevel() * 10);
				if( (int)(Mathf.FloorToInt(carLevenModulo * 10)) != 10  ){
					nextCarLevel.text = ((int)(GameUtils.GetCarLevel() * 10) + 1) + "";
				}else{
					nextCarLevel.text = Language.Get(rd.JK(), rd.hD());
				}
			}
		 
			// The slider takes the progress value directly; the label shows it multiplied by 100.
			gameProgressSlider.sliderValue = PlayerManager.A.GetGameProgress();
			gameProgressLabel.text = (PlayerManager.A.GetGameProgress() * 100).ToString( rd.hE() ) + rd.aT();


			// The stats text is rebuilt at most every five seconds. Example: a rebuild at 12.7 s
			// stores 12, so the next rebuild comes once Time.time passes 17.
			if ( timer == -1 || timer < Time.time - 5 ) {
				timer = (int) Time.time;   

				int totalAchievements = Achievements.instance.GetTotalAvailableAchievements();
				
				// One formatted string feeds both ticker labels; the format and argument order
				// must stay in step, since string.Format throws on an index beyond the arguments.
				string totalAchievementUnlocked =
					string.Format( rd.Jk(),
					              rd.JL(), Language.Get(rd.Jl(), rd.hD()), PlayerManager.A.GetNumUnlockedCars(), PlayerManager.A.GetNumAvailableCars(),
					              Language.Get(rd.JM(), rd.hD()), Achievements.instance.GetUnlockedAchievments(), totalAchievements,
					              Language.Get(rd.Jm(), rd.hD()), PlayerManager.A.GetPlayerLevel(),
					              Language.Get(rd.JN(), rd.hD()), PlayerManager.A.GetNumMaxedCars(), PlayerManager.A.GetNumAvailableCars().ToString( rd.hE() ),
					              Language.Get(rd.Jn(), rd.hD()), LevelManager.instance.GetNumGapsHit(), LevelManager.instance.GetTotalNumGaps().ToString( rd.hE() ),
					              Language.Get(rd.IJ(), rd.hD()), PlayerManager.A.GetTotalCashEarned().ToString( rd.hE() ),
					              Language.Get(rd.JO(), rd.hD()), PlayerManager.A.GetLifetimeWins().ToString( rd.hE() ),
					              Language.Get(rd.iz(), rd.hD()), PlayerManager.A.GetPlayTime(),
					              Language.Get(rd.Jo(), rd.hD()), PlayerManager.A.GetTotalScore().ToString( rd.hE() ),
					              Language.Get(rd.JP(), rd.hD()), PlayerManager.A.GetTotalDistance().ToString( rd.hE() ),
					              Language.Get(rd.Jp(), rd.hD()), PlayerManager.A.GetTotalHorns().ToString( rd.hE() ),
					              Language.Get(rd.JQ(), rd.hD()), PlayerManager.A.GetTotalCrashes().ToString( rd.hE() ),
					              Language.Get(rd.iZ(), rd.hD()), PlayerManager.A.GetTotalMatches().ToString( rd.hE() ),
					              Language.Get(rd.Jq(), rd.hD()), PlayerManager.A.GetTotalDriftDistance().ToString( rd.hE() )
					              );

				// Only labels currently visible receive the new text.
				if ( statsGUI2.isVisible )
					statsGUI2.text = totalAchievementUnlocked;

				if ( statsGUI1.isVisible )
					statsGUI1.text = totalAchievementUnlocked;

			}
			// Printed width of the stats text, scaled by the label's x scale; it is the loop
			// distance of the ticker.
			Vector2 labelSize = statsGUI2.font.CalculatePrintedSize( statsGUI2.text, true, UIFont.SymbolStyle.Uncolored) * statsGUI2.transform.localScale.x;
			// Moves statsGUI2 left by scrollSpeed units per second, independent of frame rate.
			statsGUI2.transform.localPosition -= new Vector3( Time.deltaTime * scrollSpeed, 0, 0 );


			if ( firstrun ) {
				firstrun = false;
				// First frame only: a random offset in [0, width) so the ticker starts part-way
				// through the text.
				statsGUI2.transform.localPosition -= new Vector3( URnd.Range( 0, labelSize.x ), 0, 0 );
			}

			// statsGUI1 trails exactly one label width to the right of statsGUI2, so the two
			// copies form one continuous strip.
			statsGUI1.transform.localPosition =  statsGUI2.transform.localPosition + new Vector3( labelSize.x, 0, 0 );
			// Once the trailing copy's x falls below 10, both jump right by one width; the visible
			// text is unchanged, which gives an endless loop. Example: with width 800 and
			// statsGUI2 at -795, statsGUI1 sits at 5, so both shift to 5 and 805.
			if ( statsGUI1.transform.localPosition.x < 10 ) {
				statsGUI2.transform.localPosition += new Vector3( labelSize.x, 0, 0 );
				statsGUI1.transform.localPosition += new Vector3( labelSize.x, 0, 0 );
			}
		}

		if ( MainMenu.A.currentPopup == PopUpState.Achievements ) {

			// The raw axis value scrolls the achievements list while that popup is open, scaled by
			// frame time.
			float scrollInput = Input.GetAxisRaw( rd.JR() );
			if ( scrollInput != 0 ) {
				achievementsScrollView.Scroll(scrollInput * Time.deltaTime);
			}

		}

		if ( MainMenu.A.currentPopup == PopUpState.Credits ) {
			
			float scrollInput = Input.GetAxisRaw( rd.JR() );
			if ( scrollInput != 0 ) {
                free_credits_scrollview.Scroll(scrollInput * Time.deltaTime);
			}
			
		}

		// Holding Q and pressing R while the credits popup is open deletes every PlayerPrefs key
		// and logs a message.
		if ( MainMenu.A.currentPopup == PopUpState.Credits && Input.GetKey(KeyCode.Q) && Input.GetKeyDown(KeyCode.R) ) {

			PlayerPrefs.DeleteAll();
			Debug.Log( rd.Jr() );

		}

	}
	


	/// <summary>
	/// Slides the main menu out to the left and the level-select panel in over 0.5 s. The settings
	/// holder is first placed 1.1 GUI widths to the right, so it always enters from that side. The
	/// stats labels play their alpha tweens forward.
	/// </summary>
	public void TransitionToLevelSelect() {
		settingsHolder.transform.localPosition = new Vector3(GUIUtils.GetGUIWidth()*1.1f,0,0);
		TweenPosition.Begin(mainMenuHolder.gameObject, 0.5f, new Vector3(-GUIUtils.GetGUIWidth()*1.1f,0,0)).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(settingsHolder.gameObject, 0.5f, new Vector3(0,0,0)).method = UITweener.Method.EaseInOut;
		
		statsGUI2.GetComponent<TweenAlpha>().Play(true);
		statsGUI1.GetComponent<TweenAlpha>().Play(true);
	}
	
	/// <summary>
	/// Reverse of TransitionToLevelSelect: both panels tween back and the alpha tweens play
	/// backwards. The settings holder is not repositioned first, so it leaves from wherever it
	/// currently is.
	/// </summary>
	public void TransitionBackToMain() {
		TweenPosition.Begin(mainMenuHolder.gameObject, 0.5f, new Vector3(0,0,0)).method = UITweener.Method.EaseInOut;
		TweenPosition.Begin(settingsHolder.gameObject, 0.5f, new Vector3(GUIUtils.GetGUIWidth()*1.1f,0,0)).method = UITweener.Method.EaseInOut;
		
		statsGUI2.GetComponent<TweenAlpha>().Play(false);
		statsGUI1.GetComponent<TweenAlpha>().Play(false);
	}
	
	public void OpenLeaderboardsPopUp () {
		leaderBoardsHolder.gameObject.SetActive(true);
	}

	public void OpenAchievementsPopUp () {
		achievementsHolder.gameObject.SetActive(true);
        // With a joystick, focus moves to the achievement scroll view so controller input reaches
        // the list.
        if (GameUtils.HasJoystick())
            UICamera.selectedObject = achievementScrollview;
	}

	public void OpenCreditsPopUp () {
		creditsHolder.gameObject.SetActive(true);
        if (GameUtils.HasJoystick())
            UICamera.selectedObject = free_credits_close;
	}

	/// <summary>
	/// The close methods return joystick focus to backBtn, the button ShowPlayButton animates.
	/// </summary>
	public void CloseLeaderboardsPopUp () {
		leaderBoardsHolder.gameObject.SetActive(false);
        
        if (GameUtils.HasJoystick())
            UICamera.selectedObject = backBtn;
	}

	public void CloseAchievementsPopUp () {
		achievementsHolder.gameObject.SetActive(false);
        if (GameUtils.HasJoystick())
            UICamera.selectedObject = backBtn;
	}

	public void CloseCreditsPopUp () {
		creditsHolder.gameObject.SetActive(false);
        if (GameUtils.HasJoystick())
            UICamera.selectedObject = backBtn;
	}

    public void OpenFreeCredits()
    {
        free_credits_popup.gameObject.SetActive(true);
    }

    public void CloseFreeCredits()
    {
        free_credits_popup.gameObject.SetActive(false);
        Debug.Log(GameUtils.HasJoystick());
        if (GameUtils.HasJoystick())
            UICamera.selectedObject = backBtn;
    }

	public void PlayFade() {
        // Opens the loading overlay only if the level manager allows the current level. The scene
        // index is loadedLevel + 1 + level; for example, loadedLevel 1 and level 2 give scene 4.
        if (LevelManager.instance.CanPlayLevel(PlayerManager.A.level))
        {
            levelPlayerHolder.gameObject.SetActive(true);
            StartCoroutine(SetLevelProgress(levelPlayerText, Application.loadedLevel + 1 + PlayerManager.A.level));
        }
	}
	
	public void GarageFade() {
        // Always shows the garage overlay; tank mode targets scene 7, otherwise the scene after
        // the loaded one.
        levelGarageHolder.gameObject.SetActive(true);
        if (GameUtils.IsInTankMode())
            StartCoroutine(SetLevelProgress(levelGarageText, 7)); //tank
        else
		    StartCoroutine(SetLevelProgress(levelGarageText, Application.loadedLevel + 1));
	}

	/// <summary>
	/// Web builds only, other builds return at once. Every frame it appends the stream-load
	/// percentage of sceneNR to the label text captured at the start; for example, progress 0.437
	/// appends 43. The loop has no exit, so it runs until the coroutine is stopped or its object is
	/// disabled or destroyed.
	/// </summary>
	IEnumerator SetLevelProgress(UILabel lab, int sceneNR) {

		if ( GameUtils.IsWeb() == false ) {
			yield break;
		}

		string lastState = lab.text;
		while ( true ) {
			lab.text = lastState + rd.cM() + (int)(Application.GetStreamProgressForLevel( sceneNR )*100) + rd.aT();
			yield return 0;
		}
	}

	/// <summary>
	/// Shows the next-level holder and restarts both alpha tweens: Reset rewinds them and enabling
	/// them plays them again.
	/// </summary>
	public void NextLevel(){
        nextlevelholder.gameObject.SetActive(true);

        aani.Reset();
        palkkiiintween.Reset();
        palkkiiintween.enabled = true;
        aani.enabled = true;
	}
	
	public void NextLevelFadeOut(){
        Debug.Log(rd.JS());
	}

    /// <summary>
    /// A name shorter than two characters is ignored and the stored name kept; the tutorial starts
    /// before the welcome panel closes.
    /// </summary>
    public void CloseWelcome()
    {
        if (playerNameInput.text.Length >= 2)
            PlayerManager.A.playerName = playerNameInput.text;
        Tutorial.StartTut();
        mainMenuHolder.gameObject.SetActive(true);
        welcome.gameObject.SetActive(false);
    }

	public void OpenFriendJoin() {
		// Hides the join button until SetFriendNotFound shows it again.
		join_friend_button.SetActive(false);
		join_friend.gameObject.SetActive(true);
        if (GameUtils.HasJoystick())
            UICamera.selectedObject = join_friend_back;
	}

	public void CloseFriendJoin() {
		join_friend.gameObject.SetActive(false);
        if (GameUtils.HasJoystick())
            UICamera.selectedObject = join_friend_open;
	}

	/// <summary>
	/// Reports a failed join: the join button returns and the location label shows the name plus
	/// one localized reason, with wrongLevel checked before roomFull.
	/// </summary>
	public void SetFriendNotFound(string name, bool roomFull, bool wrongLevel) {
		join_friend_button.SetActive(true);
        if (wrongLevel)
		    join_friend_location.text = name + rd.cM() + Language.Get(rd.Js(), rd.hD());
        else if (roomFull)
            join_friend_location.text = name + rd.cM() + Language.Get(rd.JT(), rd.hD());
        else
		    join_friend_location.text = name + rd.cM() + Language.Get(rd.Jt(), rd.hD());
	
	}

    public void ShowPlayButton()
    {
        TweenPosition.Begin(backBtn, 0.5f, new Vector3(0, 0, 0)).method = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Slides the current level panel out and levelToSelect in. dir is 1 for goLeft and -1
    /// otherwise. Outgoing panels tween to -dir times 0.75 GUI widths and turn themselves off when
    /// done, while the new one starts at dir times one width and eases to x 0. levelToSelect must
    /// be a valid index into levelControlObjs.
    /// </summary>
    public void SelectLevel(int levelToSelect, bool goLeft)
    {

        float dir = goLeft ? 1 : -1;

        foreach (var obj in levelControlObjs)
        {
            if (obj.gameObject.activeSelf)
            {
                var tw = TweenPosition.Begin(obj.gameObject, 0.5f, new Vector3(dir * -GUIUtils.GetGUIWidth() * 0.75f, obj.transform.localPosition.y, obj.transform.localPosition.z));
                tw.method = UITweener.Method.EaseIn;
                // Turning panels off when they finish leaves only the shown level active for the
                // next call's loop.
                tw.onFinished = (tweenInfo) => tweenInfo.gameObject.SetActive(false);
            }
        }

        {
            // This runs after the loop, so even a level that was already active ends up with the
            // incoming tween.
            var levelObj = levelControlObjs[levelToSelect].gameObject;

            levelObj.SetActive(true);

            levelObj.transform.localPosition = new Vector3(dir * GUIUtils.GetGUIWidth(), levelObj.transform.localPosition.y, levelObj.transform.localPosition.z);

            var tw = TweenPosition.Begin(levelObj, 0.5f, new Vector3(0, levelObj.transform.localPosition.y, levelObj.transform.localPosition.z));
            tw.method = UITweener.Method.EaseOut;
            // TweenPosition.Begin reuses an existing tweener on the object, so a slide-out
            // callback left from an earlier call is cleared here; otherwise it would hide the
            // level just shown.
            tw.onFinished = null;

            // Also tells the level-select view which level to display.
            LevelSelectGUI.instance.ShowLevel(levelToSelect);
        }
    }

	/// <summary>
	/// The integer part is the level shown and the fractional part fills the slider. Example: 12.4
	/// shows 12, slider 0.4 and next level 13. Exactly 30 shows localized text in place of the next
	/// level.
	/// </summary>
	public void SetPlayerLevel(float level) {

		playerLevel.text = Language.Get(rd.JU(), rd.hD()) + rd.iJ() + (int)level;
		playerLevelSlider.sliderValue = level%1;
		if(level!=30){
			nextPlayerLevel.text = ((int)(level) + 1)+"";
		}else{
			nextPlayerLevel.text = Language.Get(rd.JK(), rd.hD());
		}

	}
        
	/// <summary>
	/// Instantiates one achievement row under the grid, stepping 162.38 down per number; for
	/// example, number 2 sits at y -217.3021. Unlocked rows (status true) show the earned text in
	/// white and swap two child objects. Locked rows show the preearned text with the prefab's
	/// colours. Each call adds a row without removing old ones.
	/// </summary>
	public void SetAchievement (string title, string earned, string preearned, bool status, int number){

		GameObject newItem = (GameObject) GameObject.Instantiate(achievementItem);
		newItem.transform.parent = achievementsGrid;
		newItem.transform.localScale = new Vector3(1,1,1);
		newItem.transform.localPosition = new Vector3(362.9366f,107.4579f + -162.38f * number,49.46864f);

		UILabel titleLabel = newItem.transform.Find(rd.he()).GetComponent<UILabel>();
		titleLabel.text = title;
		
		UILabel description = newItem.transform.Find(rd.Ju()).GetComponent<UILabel>();
		if ( status ) {
			description.text = earned;
			description.color = new Color( 1f, 1f, 1f, 1f );
			titleLabel.color = new Color( 1f, 1f, 1f, 1f );
			newItem.transform.Find(rd.JV()).gameObject.SetActive(false);
			newItem.transform.Find(rd.Jv()).gameObject.SetActive(true);
		}
		else {
			description.text = preearned;
		}

	}
	
	public void SetAchievementTitle ( int locked, int unlocked ) {
        // Shows the localized heading followed by locked and unlocked, in that order.
        achievementDescription.text = Language.Get(rd.JW(), rd.hD()) + rd.cM() + locked + rd.cA() + unlocked;
	}

	/// <summary>
	/// Instantiates one leaderboard row into the main, weekly or monthly grid by matching
	/// leaderboardType against two fixed strings; anything else goes to the monthly grid. Rows step
	/// 0.9625687 down per number; for example, number 3 sits at y -2.8877061.
	/// </summary>
	public void SetLeaderboards(string playerName, int number, string score, string leaderboardType) {

		GameObject newItem = (GameObject) GameObject.Instantiate(leaderboardItem);
		if ( leaderboardType == rd.Jw() ) {
			newItem.transform.parent = leaderBoardsGrid;
		} else if ( leaderboardType == rd.JX() ) {
			newItem.transform.parent = weeklyleaderBoardsGrid;
		} else {
			newItem.transform.parent = monthlyleaderBoardsGrid;
		}
		newItem.transform.localScale = new Vector3(1,1,1);
		newItem.transform.localPosition = new Vector3(0, 0 - 0.9625687f * number, 0);

		UILabel nameLabel = newItem.GetComponent<LeaderboardsGUIItem>().nameLabel;
		nameLabel.text = playerName;

		UILabel scoreLabel = newItem.GetComponent<LeaderboardsGUIItem>().scoreLabel;
		scoreLabel.text = score;
	}

	/// <summary>
	/// Shows exactly one of the three grids and relabels the function button. It uses the same type
	/// matching as SetLeaderboards, so an unknown type selects monthly.
	/// </summary>
	public void SwitchLeaderboards(string type) {
		if ( type == rd.Jw() ) {
			leaderFunctionButton.text = Language.Get(rd.Jx(), rd.hD());
			leaderBoardsGrid.gameObject.SetActive(true);
			weeklyleaderBoardsGrid.gameObject.SetActive(false);
			monthlyleaderBoardsGrid.gameObject.SetActive(false);
		} else if ( type == rd.JX() ) {
			leaderFunctionButton.text = Language.Get(rd.JY(), rd.hD());
			leaderBoardsGrid.gameObject.SetActive(false);
			weeklyleaderBoardsGrid.gameObject.SetActive(true);
			monthlyleaderBoardsGrid.gameObject.SetActive(false);
		} else {
			leaderFunctionButton.text = Language.Get(rd.Jy(), rd.hD());
			leaderBoardsGrid.gameObject.SetActive(false);
			weeklyleaderBoardsGrid.gameObject.SetActive(false);
			monthlyleaderBoardsGrid.gameObject.SetActive(true);
		}
	}
}



/// <summary>
/// Both Unity messages are empty, so this component adds no behaviour.
/// </summary>
public class MainMenuTankColor : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
