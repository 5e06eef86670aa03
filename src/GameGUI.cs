/*
 * Drives the in-game HUD and pause menu. Update polls PlayerManager each frame to refresh cash,
 * level labels and sliders, and announces level-ups with feedback, a sound and, inside a Photon
 * room, a custom player property. Other scripts push short-lived state in through the public
 * setters for boost, fire cooldown, score multiplier and stunt text, and switch panels through the
 * menu, options, garage and dealer-popup methods. Start and Update both wait for PlayerManager's
 * refreshPlayerStats flag. The static menuOpen flag follows cursor visibility whenever a menu or
 * popup is opened or closed.
 */
using UnityEngine;
using System.Collections;

public class GameGUI : MonoBehaviour
{
	/// <summary>
	/// Set to this in Awake, so the last GameGUI to wake is the one other scripts reach.
	/// </summary>
	public static GameGUI A;

	public UISprite[] anu;
	public UISprite anv;
	public UISprite a;
	public UIFilledSprite anw;
	public UISprite B;
	/// <summary>
	/// The three level trackers start at -1, so the first Update only records the current level
	/// instead of announcing a level-up.
	/// </summary>
	private int lastPlayerLevel = -1;
	private int lastCarLevel = -1;
	private int lastBattleLevel = -1;
	/// <summary>
	/// Compared in SetBoostBar to tell whether boost is draining or refilling.
	/// </summary>
	private float lastBoostAmount = 0f;
	public UIFilledSprite any;
	public UISprite b;
	public UILabel anz;
	public UILabel aoa;
	public UILabel aob;
	public UILabel aoc;
	public UILabel C;
	public UILabel c;
	public UISlider aod;
	public UISlider aoe;
	public UILabel D;
	public GameObject aof;
	public UIPanel aog;
	public UISprite aoh;
	public UILabel d;
	public GameObject aoi;
	public UIPanel aoj;
	public UIPanel aok;
	public UIPanel aol;
	public UIPanel aom;
	public UIPanel aon;
	public UIPanel aoo;
	public UILabel E;
	public UIPanel aop;
	public Transform aoq;
	public Transform aor;
	public UICheckbox aos;
	public UICheckbox aot;
	public UIInput aou;
	public Transform aov;
	public Transform aow;
	public Transform aox;
	public GameObject aoy;
	/// <summary>
	/// Reset in Awake, set true by OpenMenu, and copied from cursor visibility by CloseMenu and
	/// SetShadyDealerPopup.
	/// </summary>
	public static bool menuOpen = false;
	public UIPanel apc;
	public UISprite apd;
	public UILabel e;
	public UILabel F;
	public UILabel f;
	public UILabel G;
	public GameObject ape;
	public UIButtonKeys apf;
	public UIButtonKeys apg;
	public UIImageButton aph;
	public UIImageButton api;
	public UIImageButton apj;
	public UILabel g;
	public PlayerNameTextFollow playerNameText;
	[System.NonSerialized]
	public int newCarsCount;
	void Awake ()
	{
		A = this;
		menuOpen = false;

		// Without touch input, the mobile panel is hidden and aoq and aor are moved to their
		// desktop positions.
		if (!GameUtils.IsMobile()) {
			DisableMobileButtons();
		}

		aoh.alpha = 1f;
		// Garage and next-level buttons start hidden and are shown later by ShowGarageButton and
		// ShowNextLevelButton.
		api.gameObject.SetActive(false);
		aph.gameObject.SetActive(false);

		if(Screen.fullScreen) {
			Screen.showCursor = false;
		}

		// With no shop, aoy is destroyed and aox is moved, and its named child sprite is swapped
		// and rescaled.
		if (!GameUtils.HasShop()) {
			Destroy(aoy);
			aox.localPosition = new Vector3(-78.45438f, aox.localPosition.y, aox.localPosition.z);
			aox.Find(rd.ic()).GetComponent<UISprite>().spriteName = rd.iD();
			aox.Find(rd.ic()).transform.localScale = new Vector3(507, 130, 1);
		}
		
		// Scenes 4, 5 and 6 (build index) each get their own apd sprite, and every other scene
		// gets a shared default.
		if(Application.loadedLevel == 4) {
			apd.spriteName = rd.id();
		} else if(Application.loadedLevel == 5){
			apd.spriteName = rd.iE(); 
		} else if(Application.loadedLevel == 6){
			apd.spriteName = rd.ie();
		} else {
			apd.spriteName = rd.iF();
		}
	}

	/// <summary>
	/// Fills the menu's progress section with three value/target counters: gaps found, events won
	/// and score. If the level is complete or no level is set (-1), the section ape is hidden
	/// instead.
	/// </summary>
	void SetLevelProgress()
	{
		int level = LevelManager.instance.currentLevel;
		float levelProgress = LevelManager.instance.GetLevelProgress(level);
		if(levelProgress < 1f && level != -1) {
			int target = 0;
			int value = 0;
			
			target = LevelManager.instance.totalGaps[level];
			value = LevelManager.instance.gapsFound[level];
			F.text = value + rd.cA() + target;
			// The colour is only set above half: red = (1 - p) * 510 while green stays 255. For
			// example, 3 of 4 gives p = 0.75, red 127, a yellow-green. At or below half the label
			// keeps its previous colour.
			float F100Percentage = (float)value / target;
			int fR = F100Percentage <= 0.5f ? 255 : ((int)((1 - F100Percentage) * 255 * 2));
			int fG = F100Percentage <= 0.5f ? ((int)(F100Percentage * 2 * 255)) : 255;
			if(F100Percentage > 0.5f) { F.color = new Color(fR / 255f, fG / 255f, 0, 1); }
			
			// Events won use the same value/target and colour scheme as the gaps above.
			target = LevelManager.instance.GetLevelTargetEventsWon(level);
			value = LevelManager.instance.eventsWon[level];
			f.text = value + rd.cA() + target;
			float PASSPercentage = (float)value / target;
			int pR = PASSPercentage <= 0.5f ? 255 : ((int)((1 - PASSPercentage) * 255 * 2));
			int pG = PASSPercentage <= 0.5f ? ((int)(PASSPercentage * 2 * 255)) : 255;
			if(PASSPercentage > 0.5f) { f.color = new Color(pR / 255f, pG / 255f, 0, 1); }

			// Score works the same way, with both numbers run through the same format string.
			target = LevelManager.instance.GetLevelTargetScore(level);
			value = LevelManager.instance.scores[level];
			e.text = value.ToString(rd.hE()) + rd.cA() + target.ToString(rd.hE());
			float scorePercentage = (float)value / target;
			int r = scorePercentage <= 0.5f ? 255 : ((int)((1 - scorePercentage) * 255 * 2));
			int g = scorePercentage <= 0.5f ? ((int)(scorePercentage * 2 * 255)) : 255;
			if(scorePercentage > 0.5f) { e.color = new Color(r / 255f, g / 255f, 0, 1); }
			
			// Only levels 0 to 2 get the localized text, and from level 3 on the label is cleared.
			if(level + 1 < 4) {
				G.text = Language.Get(rd.@if(), rd.hD());
			} else {
				G.text = string.Empty;
			}
		} else {
			ape.SetActive(false);
		}
	}

	IEnumerator Start ()
	{
		// Yields one frame at a time until player stats are ready, since the car list is read
		// right after.
		while(!PlayerManager.A.refreshPlayerStats) {
			yield return 0;
		}
		
		int numNewCars = 0;
		CarInfo[] cars = PlayerManager.A.cars;
		for(int i = 0; i < cars.Length; ++i) {
			CarInfo car = cars[i];
			// A car counts only if it is both justUnlocked and isNew. The button is shown only if
			// at least one car counts, and never in tank mode.
			if(car.justUnlocked && car.isNew) {
				numNewCars++;
			}
		}
		
		if(numNewCars > 0) {
			ShowGarageButton(numNewCars);
		}
	}
	
	void Update ()
	{
		if(PlayerManager.A.refreshPlayerStats) {
			D.text = PlayerManager.A.GetCash().ToString(rd.hE());
			
			if(!GameUtils.IsInTankMode()) {
				int level = PlayerManager.A.GetPlayerLevel();
				// Announces only a rise over a recorded value. Pitch grows 0.005 per level, so
				// level 20 plays at 1.1.
				if(level > lastPlayerLevel && lastPlayerLevel != -1) {
					EventGUI.A.ShowFeedback(Language.Get(rd.iG(), rd.IS()) + rd.cM() + level, new Color(1f, 0.9f, 0), 5f);
					AudioManager.A.PlaySound(rd.ig(), Camera.main.transform, false, 1f, true, 1f + level * 0.005f);
#region photon
					// Publishes the new level as a custom player property, sent only while
					// connected to a room.
					if(PhotonNetwork.room != null) {
						ExitGames.Client.Photon.Hashtable myCustomProperties = new ExitGames.Client.Photon.Hashtable();
						myCustomProperties[rd.IQ()] = PlayerManager.A.GetPlayerLevel();
						if(PhotonNetwork.connected) {
							PhotonNetwork.SetPlayerCustomProperties(myCustomProperties);
						}
					}	
#endregion		
					PlayerManager.A.CheckIfWeUnlockedNewCars();
					PlayerManager.A.CheckIfWeCanBuyNewCars();
				}
				lastPlayerLevel = level;
				
				// The car level is scaled by 10 and truncated: 0.37 becomes 3, and 1.0 becomes 10.
				int tanklevel = (int)(GameUtils.GetCarLevel() * 10);
				if(tanklevel > lastCarLevel && lastCarLevel != -1) {
					EventGUI.A.ShowFeedback(Language.Get(rd.iH(), rd.IS()) + rd.cM() + tanklevel, new Color(1f, 0.9f, 0), 5f);
					
					// Reaching exactly 1 gets an extra message and a different sound in place of
					// the pitched level-up sound.
					if(GameUtils.GetCarLevel() == 1) {
						EventGUI.A.ShowFeedback(Language.Get(rd.ih(), rd.IS()), Color.white, 5f);
						AudioManager.A.PlaySound(rd.iI());
					} else {
						AudioManager.A.PlaySound(rd.ig(), Camera.main.transform, false, 1f, true, 1f + tanklevel * 0.005f);
					}
				}
				lastCarLevel = tanklevel;
				
				c.text = Language.Get(rd.ii(), rd.IS()) + rd.iJ() + PlayerManager.A.GetPlayerLevel();
				C.text = Language.Get(rd.ij(), rd.IS()) + rd.iJ() + tanklevel;
				
				if(GameManager.A.GetPlayer()) {
					// The slider shows progress within the current tenth: 0.37 gives 0.7. At 10
					// the remainder is 0, so it is forced to 1 to show a full bar.
					float currentLevelFrac = (GameUtils.GetCarLevel() * 10) % 1;
					if(tanklevel == 10) {
						currentLevelFrac = 1;
					}
					aod.sliderValue = currentLevelFrac;
				}
				// Fractional part of the float player level, for example 7.25 - 7 = 0.25.
				aoe.sliderValue = PlayerManager.A.GetPlayerLevelFloat() - PlayerManager.A.GetPlayerLevel();
			} else {
				int tanklevel = PlayerManager.A.GetPlayerBattleLevel();
				// The battle level follows the same announce-on-rise pattern and Photon update as
				// the player level.
				if(tanklevel > lastBattleLevel && lastBattleLevel != -1) {
					EventGUI.A.ShowFeedback(Language.Get(rd.iK(), rd.IK()) + rd.cM() + tanklevel, new Color(1f, 0.9f, 0), 5f);
					AudioManager.A.PlaySound(rd.ig(), Camera.main.transform, false, 1f, true, 1f + tanklevel * 0.005f);
#region photon
					if(PhotonNetwork.room != null) {
						ExitGames.Client.Photon.Hashtable myCustomProperties = new ExitGames.Client.Photon.Hashtable();
						myCustomProperties[rd.Iq()] = tanklevel;
						if(PhotonNetwork.connected) {
							PhotonNetwork.SetPlayerCustomProperties(myCustomProperties);
						}
					}	
#endregion		
				}
				lastBattleLevel = tanklevel;
				
				// Labels switch to fixed text and the sliders are zeroed, then overwritten below
				// while a tank battle event is enabled.
				c.text = Language.Get(rd.ik(), rd.IK());
				aoe.sliderValue = 0;
				C.text = Language.Get(rd.iL(), rd.IK());
				aod.sliderValue = 0;
				
				if(EventManager.A.eventBehaviour) {
					// Exact type comparison, so a subclass of Event_TankBattle does not match.
					if(EventManager.A.eventBehaviour.GetType() == typeof(Event_TankBattle) && EventManager.A.eventBehaviour.enabled) {
						Event_TankBattle evT = (Event_TankBattle)EventManager.A.eventBehaviour;
						float tankCount = evT.tanksPerSide;
						int yourtanks = evT.playerTanksLeft;
						float oppotanks = 0;
						// The opponent tank count comes from the first ranked player's properties
						// and stays 0 if absent. The cast needs a boxed float.
						if(EventManager.A.playerRankings[0].customProperties[rd.IG()] != null) {
							oppotanks = (float)EventManager.A.playerRankings[0].customProperties[rd.IG()];
						}
						// tankCount is a float, so 3 of 5 tanks gives 0.6 rather than integer 0.
						aoe.sliderValue = oppotanks / tankCount;
						aod.sliderValue = yourtanks / tankCount;
					}
				}
			}
		}
	}

	/// <summary>
	/// Called from Awake and CloseMenu on non-mobile platforms.
	/// </summary>
	public void DisableMobileButtons()
	{
		if(MobileGUI.instance != null)
			MobileGUI.instance.OnDisable();
		aop.gameObject.SetActive(false);
		
		// Only the y of aoq is changed, while aor gets fixed x and y.
		aoq.transform.localPosition = new Vector3(aoq.transform.localPosition.x, 175.3572f, aoq.transform.localPosition.z);
		aor.transform.localPosition = new Vector3(-85f, 54f, aor.transform.localPosition.z);
	}

	public void SetIntroText (string text_key)
	{
		d.text = Language.Get(text_key, rd.IS());
	}

	/// <summary>
	/// Must be run as a coroutine. aog is deactivated at 2.1 s, before its 3 s fade ends.
	/// Afterwards tank mode starts the tank tutorial if it is not done, and otherwise a running
	/// tutorial is ended.
	/// </summary>
	public IEnumerator FadeToGame ()
	{
		yield return new WaitForSeconds(2f);
		TweenAlpha.Begin(aog.gameObject, 3f, 0f).method = UITweener.Method.EaseInOut;
		GUIUtils.instance.Deactivate(aog.gameObject, 2.1f);

		if(GameUtils.IsInTankMode()) {
			if(!Tutorial.DoneTankTutorial()) {
				TutorialGUI.A.InvokeTankTutorial();
			}
		} else if(Tutorial.DoingTutorial()) {
			TutorialGUI.A.InvokeEnd();
		}
	}

	public void StartFadeOut ()
	{
		aon.gameObject.SetActive(true);
	}

	public void SetBoostBar(float amount)
	{
		// While draining, b's alpha eases 30% toward 1 per call, and otherwise 30% toward 0. For
		// example, 0.5 while draining becomes 0.5 - (0.5 - 1) * 0.3 = 0.65.
		if(amount < lastBoostAmount)
			b.alpha -= (b.alpha - 1f) * 0.3f;
		else
			b.alpha -= (b.alpha - 0) * 0.3f;
		
		// Adds 0.01, so even an empty boost shows a sliver.
		any.fillAmount = amount + 0.01f;
		
		Vector3 currentPos = any.transform.localPosition;
		Vector3 currentScale = any.transform.localScale;
		// Places the marker b at the bar's y plus (fill - 0.5) times its height plus 100. For
		// example, fill 0.51 at height 200 gives y + 2 + 100.
		float targetY = currentPos.y + (any.fillAmount - 0.5f) * currentScale.y + 100;
		Vector3 barpos = b.transform.localPosition;
		barpos.y = targetY;
		
		b.transform.localPosition = barpos;
		lastBoostAmount = amount;
	}

	public void SetFirecooldown(float value, bool rapidFire)
	{
		anw.enabled = true;

		// A negative value shows a full bar with B enabled, and otherwise the bar fills as 1 -
		// value.
		float amount = 1f - value;
		
		if(value < 0f) {
			anw.fillAmount = 1f;
			B.enabled = true;
		} else {
			anw.fillAmount = amount;
			B.enabled = false;
		}
		
		// a and anv are also switched on and off by SetMultiplier, so the last caller wins.
		a.enabled = rapidFire;
		anv.enabled = rapidFire;
	}
	
	public void SetMultiplier(float multiplier)
	{
		if(GameUtils.IsInTankMode())
			return;

		// Fades out only when a's alpha is exactly 1, so the fade starts once and not every call.
		if(multiplier < 2) {
			if(a.alpha == 1) {
				anw.fillAmount = 0;
				GUIUtils.AlphaTween(anw, 0f, 0.5f, UITweener.Method.EaseOut);
				GUIUtils.AlphaTween(anv, 0f, 0.5f, UITweener.Method.EaseOut);
				GUIUtils.AlphaTween(a, 0f, 0.5f, UITweener.Method.EaseOut);
				for (int i = 0; i < anu.Length; ++i) {
					GUIUtils.AlphaTween(anu[i], 0f, 0.5f, UITweener.Method.EaseOut);
				}
			}
		} else {
			// Fades in only if a is disabled, before the enables below turn it on.
			if(!a.enabled) {
				GUIUtils.AlphaTween(anw, 1f, 0.5f, UITweener.Method.EaseOut);
				GUIUtils.AlphaTween(anv, 1f, 0.5f, UITweener.Method.EaseOut);
				GUIUtils.AlphaTween(a, 1f, 0.5f, UITweener.Method.EaseOut);
				for (int i = 0; i < anu.Length; ++i) {
					GUIUtils.AlphaTween(anu[i], 1f, 0.5f, UITweener.Method.EaseOut);
				}
			}
			
			anv.enabled = true;
			a.enabled = true;
			anw.enabled = true;
			
			int mutliplierLowerBounds = (int)multiplier;
			int k = 0;
			// Only the anu entry whose index + 1 equals the integer part stays enabled. For
			// example, 3.4 enables anu[2], and values past the array enable none.
			for (k = 0; k < anu.Length; ++k) {
				anu[k].enabled = false;
				if(k + 1 == mutliplierLowerBounds) {
					anu[k].enabled = true;
				}
			}
			
			float multiplierFraction = multiplier - mutliplierLowerBounds;
			
			// The fill eases 25% per call toward the fraction (0.4 for 3.4), except at 5, where it
			// eases toward a full bar.
			if(mutliplierLowerBounds != 5) {
				anw.fillAmount -= (anw.fillAmount - multiplierFraction) * 0.25f;
			} else {
				anw.fillAmount -= (anw.fillAmount - 1) * 0.25f;
			}
		}
	}

	public void UpdateStuntText (int comboScore, int sequenceScore, string firstLine, string otherLines)
	{
		// A zero score shows an empty label, not "0".
		aob.text = comboScore == 0 ? string.Empty : comboScore.ToString(rd.hE());
		aoc.text = sequenceScore == 0 ? string.Empty : sequenceScore.ToString(rd.hE());
		anz.text = firstLine;
		aoa.text = otherLines;
	}

	public void PopStuntText()
	{
		// Reset before Play makes each call replay the scale tween from the start.
		anz.GetComponent<TweenScale>().Reset();
		anz.GetComponent<TweenScale>().Play(true);
	}
	
	public void OpenMenu()
	{
		menuOpen = true;
		aoj.gameObject.SetActive(false);
		MobileGUI.instance.OnDisable();
		aop.gameObject.SetActive(false);
		aol.gameObject.SetActive(true);
		aok.gameObject.SetActive(true);
		SetLevelProgress();

		Screen.showCursor = true;

		// In tank mode apj is hidden and apf and apg are linked to each other, so key navigation
		// skips the hidden button.
		if(GameUtils.IsInTankMode()) {
			apj.gameObject.SetActive(false);
			apf.selectOnDown = apg;
			apg.selectOnUp = apf;
		}

		// Shows ping when online. Otherwise it shows text chosen by the connection flags, left
		// empty when buildSettings.B is set.
		if(PhotonNetwork.connected && !PhotonNetwork.offlineMode) {
			E.text = Language.Get(rd.il(), rd.IS()) + rd.cM() + PhotonNetwork.GetPing();
		} else if (PlatformQualitySettings.connectBlocked) {
			E.text = Language.Get(rd.iM(), rd.IS());
		} else if (!PlatformQualitySettings.mayConnect) {
			if(GameUtils.buildSettings.B) {
				E.text = string.Empty;
			} else {
				E.text = Language.Get(rd.im(), rd.IS());
			}
		} else {
			E.text = Language.Get(rd.Ir(), rd.IS());
		}
		
		// Gives controller navigation a starting button.
		if(GameUtils.HasJoystick()) {
			UICamera.selectedObject = aoi;	
		}
	}

	public void CloseMenu()
	{
		aol.gameObject.SetActive(false);
		aok.gameObject.SetActive(false);
		aoj.gameObject.SetActive(true);
		if(GameUtils.IsMobile()) {
			aop.gameObject.SetActive(true);
		}

		if(!GameUtils.IsMobile()) {
			DisableMobileButtons();
		}

		// The cursor stays visible and menuOpen stays true while apc, toggled by
		// SetShadyDealerPopup, is still active.
		Screen.showCursor = apc.gameObject.activeInHierarchy;
		menuOpen = Screen.showCursor;
	}

	public void CloseOptions()
	{
		aok.gameObject.SetActive(true);
		aom.gameObject.SetActive(false);
		
		// Saves first, then pushes the name to Photon only if it changed.
		PlayerManager.A.SaveInfo();
		if(PhotonNetwork.playerName != PlayerManager.A.playerName) {
			PhotonNetwork.playerName = PlayerManager.A.playerName;
		}
		
		if(GameUtils.HasJoystick()) {
			UICamera.selectedObject = aoi;	
		}
	}
	
	public void AddCashFeedback(int amount)
	{
		// Clones aow under aov with its local transform reset and scaled by 50, and its label
		// shows the formatted amount.
		Transform fb = (Transform)Instantiate(aow);
		fb.parent = aov;
		fb.transform.localPosition = Vector3.zero;
		fb.transform.localRotation = Quaternion.identity;
		fb.transform.localScale = Vector3.one * 50;
		fb.GetComponent<UILabel>().text = rd.iN() + amount.ToString(rd.hE());
	}

	public void ShowNextLevelButton()
	{
		Screen.showCursor = true;
		aph.gameObject.SetActive(true);
	}

	public void ShowGarageButton (int numNewCars)
	{
		if(GameUtils.IsInTankMode())
			return;

		Screen.showCursor = true;
		api.gameObject.SetActive(true);
		newCarsCount = numNewCars > newCarsCount ? numNewCars : newCarsCount;
		g.text = newCarsCount.ToString();
	}

	public void SetShadyDealerPopup (bool active)
	{
		Debug.Log(rd.@in());
		// apc and the HUD panel aoj are shown inversely. On mobile, aop is hidden along with aoj.
		apc.gameObject.SetActive(active);
		aoj.gameObject.SetActive(!active);
		
		if(GameUtils.IsMobile()) {
			aop.gameObject.SetActive(!active);
		}

		if(!active)
			MobileGUI.instance.OnDisable();

		// The cursor and menuOpen follow the popup's state.
		Screen.showCursor = active;
		menuOpen = Screen.showCursor;
	}

	void ShadyNoPressed()
	{
		SetShadyDealerPopup(false);
	}

	void ShadyYesPressed ()
	{
		SetShadyDealerPopup(false);
		
		// When shouldWinShadyDealer is set the race starts at once. Otherwise a localized yes/no
		// popup passes its answer to ShadyButtonClicked.
		if(ShadyDealerStart.shouldWinShadyDealer) {
			ShadyDealerStart.A.StartRace();
		} else {
			GUIUtils.instance.ShowPopupYesNo(Language.Get(rd.iO(), rd.IS()), Language.Get(rd.io(), rd.IS()), Language.Get(rd.iP(), rd.IS()), Language.Get(rd.ip(), rd.IS()), new System.Action<bool>(ShadyDealerStart.A.ShadyButtonClicked));
		}
	}
}
