/*
 * Decides when interstitial ads may show and opens "more games" pages. Start marks ads as started
 * except on Steam; CheckShowInterstitialAd needs that mark on iPhone. The check then refuses
 * during the tutorial and for ad-remove buyers, and allows at most one interstitial per interval,
 * tracked by the "lastad" timestamp.
 */
using UnityEngine;
using System;

public class M2HSPIL : MonoBehaviour
{
	public static M2HSPIL A;

	private bool didStart;

	void Awake ()
	{
		A = this;
	}

    // Use this for initialization
    void Start()
    {
        if (GameUtils.IsSteam())
            return;
		AdDidStart ();
    }

    public static void ShowChartboost()
    {
        Chartboost.showInterstitial();
    }

    public static void ShowMoreGames()
    {
        Chartboost.showMoreApps();
    }
    /// <summary>
    /// Uses the Spil games API when an instance exists, and otherwise opens the branding URL.
    /// </summary>
    public static void WebMoreGames()
    {
        if(SpilGamesAPI.instance != null)
            SpilGamesAPI.instance.ShowSpilMoreGames();
        else
        {
            GameUtils.OpenURL(Branding.GetA10URL());
        }
    }



	public bool CheckShowInterstitialAd (int minMinutesSinceLastAd)
	{
        if (!didStart && Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Debug.Log ("Wait for AdDidStart");
			return false;
		}

		if (Tutorial.DoingTutorial ())
		{
			Debug.Log ("Doing tutorial");
			return false;
		}

		if (M2HIAP.hasBoughtAdRemove)
		{
			Debug.Log ("No ad for premium users");
			return false;
		}

		long curDate = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond;
		// A missing lastad defaults to now, so a first run waits a full interval. Only a stored 0
		// reaches the branch below.
		long lastSaved = long.Parse (PlayerPrefs.GetString ("lastad", DateTime.Now.Ticks / TimeSpan.TicksPerSecond + ""));

		if (lastSaved == 0)
		{
			//set this one first time.
			Debug.Log ("lastSaved is nil");
			PlayerPrefs.SetString ("lastad", "" + curDate);
			return false;
		}

		// The interval is converted to seconds, so 5 minutes requires lastad to be more than 300
		// seconds old.
		if (lastSaved < curDate - minMinutesSinceLastAd * 60)
		{
            if (GameUtils.IsSteam())
                return false;
            else if (GameUtils.IsMobile ()) {
                ShowChartboost ();
            } else if (GameUtils.IsWeb() && SpilGamesAPI.instance != null) {
                Debug.Log("Spilgames break");
                SpilGamesAPI.instance.GameBreak();
            } else {
				Debug.Log ("No real interstitial");
				return false;
			}
			
			// The timestamp only moves when an ad was actually requested, so the branches that
			// return false above retry on the next call.
			PlayerPrefs.SetString ("lastad", "" + curDate);
			Debug.Log ("Show interstitial");
			return true;
        }

		Debug.Log ("Too short since last ad");
		return false;
	}

	public void AdDidStart ()
	{
		Debug.Log ("Ad did start!!!");
		didStart = true;
        MINEVELAnalyticsLayer.TrackEvent("AdDidStart");
	}
}
