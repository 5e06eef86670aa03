/*
 * Provides a scene-wide UI helper. Awake stores the component in the static instance, which the
 * static AlphaTween overloads use to schedule disabling a faded-out widget, so a component must
 * have awoken before any fade to zero. Delayed deactivate and disable run as coroutines on this
 * component. One popup panel serves the single-button, yes/no and Steam variants: each show call
 * toggles which button groups are active, and the yes/no variant keeps a callback that its button
 * handlers call before hiding the panel.
 */
using UnityEngine;
using System.Collections;

public class GUIUtils : MonoBehaviour {
	public const float GUI_HEIGHT = 1536;

	public static GUIUtils instance;

	public GameObject popUpTab;
	public UILabel popUpTitle;
	public UILabel popUpMessage;
	public UILabel popUpButtonText;
	public UILabel popUpButtonTextYes;
	public UILabel popUpButtonTextNo;
	public GameObject popUpButtonOK;
	public GameObject steamGreenlightObject;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Deactivates a GameObject after a delay
	/// </summary>
	/// <param name="go">Object to deactivate</param>
	/// <param name="time">Delay in seconds</param>
	public void Deactivate(GameObject go, float time)
	{
		StartCoroutine(DeactivateRoutine(go, time));
	}

	IEnumerator DeactivateRoutine(GameObject go, float time)
	{
		yield return new WaitForSeconds(time);
		// In Unity a destroyed object compares equal to null, so an object destroyed during the
		// wait is skipped.
		if (go != null) go.SetActive(false);
	}

	/// <summary>
	/// Disables a component after a time
	/// </summary>
	public void Disable(MonoBehaviour go, float time)
	{
		StartCoroutine(DisableRoutine(go, time));
	}

	IEnumerator DisableRoutine(MonoBehaviour go, float time)
	{
		yield return new WaitForSeconds(time);
		if (go != null) go.enabled = false;
	}

	/// <summary>
	/// Creates an alpha tween on a UIWidget
	/// </summary>
	public static void AlphaTween(UIWidget tweenObject, float endAlpha, float duration, UITweener.Method tweenMethod )
	{
		TweenAlpha.Begin(((Component)tweenObject).gameObject, duration, endAlpha).method = tweenMethod;

		// A widget faded to zero alpha is also disabled once the tween's duration has passed; any
		// other target alpha leaves it enabled.
		if( endAlpha == 0 ) instance.Disable( tweenObject, duration );

	}

	/// <summary>
	/// Creates an alpha tween on a UIWidget
	/// </summary>
	public static void AlphaTween(UIWidget tweenObject, float startAlpha, float endAlpha, float duration, UITweener.Method tweenMethod )
	{
		// Setting alpha first makes the tween start from startAlpha rather than from the widget's
		// current value.
		tweenObject.alpha = startAlpha;
		TweenAlpha.Begin(((Component)tweenObject).gameObject, duration, endAlpha).method = tweenMethod;
		if( endAlpha == 0 ) instance.Disable( tweenObject, duration );
	}

	/// <summary>
	/// Returns full screen width
	/// </summary>
	public static float GetGUIWidth()
	{
		// Scales GUI_HEIGHT by the aspect ratio. A 1920x1080 screen gives about 1.778 * 1536 ≈
		// 2730.7.
		return (((float)(Screen.width)/(float)Screen.height) * GUI_HEIGHT);
	}

	/// <summary>
	/// Displays popup message
	/// </summary>
	public void ShowPopup( string title, string message , string buttonTitle)
	{
		popUpTab.SetActive(true);
		// Hidden here so the plain popup never shows the Steam object; ShowSteamGreenlight turns
		// it back on after calling this method.
		steamGreenlightObject.SetActive(false);
		popUpButtonText.text = buttonTitle;
        
		popUpTitle.text = title;
		popUpMessage.text = message;
		// Only the single-button group is active; the yes/no groups are hidden in case an earlier
		// ShowPopupYesNo left them on.
		popUpButtonText.transform.parent.gameObject.SetActive( true );
		popUpButtonTextYes.transform.parent.gameObject.SetActive( false );
		popUpButtonTextNo.transform.parent.gameObject.SetActive( false );

		if( GameUtils.HasJoystick() )
		{
            // With a joystick the OK button is given focus so it can be pressed without a pointer.
            UICamera.selectedObject = popUpButtonOK;
		}
	}

	public void ShowSteamGreenlight()
	{
		// Each guard returns silently: the popup is offered only in the web player, when no popup
		// is already open, the player exists, has the manual Steam page flag and is at level 2 or
		// higher.
		if (!Application.isWebPlayer) return;
		if (popUpTab.activeInHierarchy) return;

		if (PlayerManager.A == null) return;
		if (!PlayerManager.A.playerAllowedManualSteamPage) return;
		if (PlayerManager.A.GetPlayerLevel() < 2) return;

		string[] steamDevArray = MobBot.STEAM_DEV_ARRAY.Split(';');

		bool isSteamDev = false;

		// The page counts as matching when the lowercased page URL, API URL or source value
		// contains any of the semicolon-separated entries.
		foreach (string s in steamDevArray)
		{
			if (Application.absoluteURL.ToLower().Contains(s) || WebCommunication.ApiURL.ToLower().Contains(s) || Application.srcValue.ToLower().Contains(s))
			{
				isSteamDev = true;
			} 
		}

		if (!isSteamDev) return;
		

		int steamPlayed = PlayerPrefs.GetInt(MobBot.STEAM_USER_PLAYED, 0);
		bool steamTutorialPlayed = PlayerPrefs.GetInt(MobBot.STEAM_USER_PLAYED, 0) == 1;

		// The level stored below is compared here, so the popup is offered at most once per player
		// level; the default of 1 never blocks, since level 1 returned earlier.
		if( PlayerPrefs.GetInt(MobBot.STEAM_TUTORIAL_LEVEL_STILLPLAYED, 1) == PlayerManager.A.GetPlayerLevel() ) return;

		if (steamTutorialPlayed && steamPlayed >= 2 &&
			PlayerManager.A.GetPlayerLevel() % (steamPlayed + 1) == 0) return;

		PlayerPrefs.SetInt(MobBot.STEAM_TUTORIAL_LEVEL_STILLPLAYED, PlayerManager.A.GetPlayerLevel());

		ShowPopup("STEAM_TUTORIAL_TITLE", "STEAM_TUTORIAL_DESCRIPTION", "STEAM_TUTORIAL_BUTTON");
		steamGreenlightObject.SetActive(true);
	}

	public void SteamClicked()
	{
		PlayerPrefs.SetInt(MobBot.STEAM_USER_PLAYED, PlayerPrefs.GetInt(MobBot.STEAM_USER_PLAYED, 0) + 1);

		Application.OpenURL(MobBot.STEAM_ADD_LINK);
	}

	/// <summary>
	/// Displays yes/no popup message
	/// </summary>
	public void ShowPopupYesNo( string title, string message, string buttonTitleYes, string buttonNo, System.Action<bool> callback )
	{
		popUpTab.SetActive(true);
		steamGreenlightObject.SetActive(false);
		popUpButtonTextYes.text = buttonTitleYes;
		popUpButtonTextNo.text = buttonNo;
		popUpTitle.text = title;
		popUpMessage.text = message;
		popUpButtonText.transform.parent.gameObject.SetActive( false );
		popUpButtonTextYes.transform.parent.gameObject.SetActive( true );
		popUpButtonTextNo.transform.parent.gameObject.SetActive( true );
		// Only the latest callback is kept; a new yes/no popup replaces the previous one.
		this.callback = callback;
	}

	void PopupYesPressed()
	{
		// The callback runs before the panel hides and is skipped when null.
		if( callback != null ) callback( true );
		popUpTab.SetActive( false );
	}

	void PopupNoPressed()
	{
		if( callback != null ) callback( false );
		popUpTab.SetActive( false );
	}

	void PopupOKPressed()
	{
		popUpTab.SetActive(false);
	}

	System.Action<bool> callback;

	static bool enabledLoading = false;

	/// <summary>
	/// Enable loading wheel
	/// </summary>
	public static void EnableLoadingWheel()
	{
		if( enabledLoading ) return;

		enabledLoading = true;
	}

	/// <summary>
	/// Disable loading wheel
	/// </summary>
	public static void DisableLoadingWheel()
	{
		if( !enabledLoading ) return;

		enabledLoading = false;
	}
}
