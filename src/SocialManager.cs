/*
 * Several private handlers for dialog, tweet, request and share results call UnlockNewsVan when
 * they report success. UnlockNewsVan marks the first car whose unlock type is socialmedia as used
 * and just unlocked, saves, and respawns the garage car if a garage exists. The public share
 * methods also count attempts in PlayerPrefs and unlock once enough have been made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SocialManager : MonoBehaviour
{
	public static SocialManager instance;
	
	void Awake()
	{
		instance = this;
	}

	#region Success dialog behavior Events

	private void UnlockNewsVan()
	{
		MINEVELAnalyticsLayer.TrackEvent(rd.Lo(), rd.nY(), rd.nY());
		
		CarInfo[] allTheCars = PlayerManager.A.cars;
		
		foreach(CarInfo thisCar in allTheCars)
		{
			if (thisCar.specialUnlockType == CarSpecialUnlockType.socialmedia)
			{
				thisCar.hasUsedCar = true;
				thisCar.justUnlocked = true;
				PlayerManager.A.SaveInfo();
				
				if (Garage.A != null)
				{
					Garage.A.SpawnCar();
				}
				
				// The loop stops after the first match, so only one social-media car is unlocked
				// and saved.
				break;
			}
		}
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}

	// Common dialog complete

	private void dialogCompletedWithUrlEvent(string url)
	{
		Debug.Log(rd.ny() + url);
		
		if ( url.Contains( rd.nZ() ) )
		{	
			UnlockNewsVan();
		}
	}

	// Twitter login success
	
	private void twitterLoginSucceeded(string username)
	{
		Debug.Log(rd.nz());
		Invoke(rd.OA(), 2f);
	}


	private void requestDidFinishEvent(object result)
	{
		Debug.Log(rd.Oa() + result);
		
		if(result != null)
		{
			UnlockNewsVan();
		}
	}

	// Tweet sheet complete

	private void tweetSheetCompletedEvent(bool didSucceed)
	{
		Debug.Log(rd.OB() + didSucceed);
		
		if (didSucceed)
		{
			UnlockNewsVan();
		}
	}

	public static string GetLinkToThisPlatformDownload()
	{
		// Google Play builds are checked first, then Amazon, and every other build falls through
		// to the app store link.
		if(GameUtils.buildSettings.IsGooglePlay())
		{
			// We will use google play
			return rd.ja();
		}
		else if(GameUtils.buildSettings.IsAmazon())
		{
			// We will use amazon
			return rd.jA();
		}
		else
		{
			// We will use app store
			return rd.Ob();
		}
	}

#endregion


        #region Share Events
        public void DoFacebookShare()
		{
			GetNewsVanAttempt();
			
			Debug.Log(rd.OC());
		}
		
		public void DoTwitterShare()
		{
			GetNewsVanAttempt();

			Debug.Log(rd.OA());
		}
		
		private void didShareItemsEvent()
		{
			Debug.Log(rd.Oc());
			
			UnlockNewsVan();
		}


		private void DidShareSocialOn(string activityType)
		{
			Debug.Log(rd.OD() + activityType);
			
			if (activityType.Contains(rd.Od()) || activityType.Contains(rd.OE()))
			{
				UnlockNewsVan();
			}
		}
		
		private void GetNewsVanAttempt()
		{
			int newsVanAttempts = PlayerPrefs.GetInt(rd.Oe(), 0); 
			
			
			// The check uses the stored count from before this call's increment. Calls one to
			// three store 1, 2 and 3 without unlocking, and from the fourth call on the van
			// unlocks.
			if (PlayerPrefs.GetInt(rd.Oe(), 0) >= 3)
			{
				UnlockNewsVan();
			}
			
			newsVanAttempts = newsVanAttempts + 1;
			
			PlayerPrefs.SetInt(rd.Oe(), newsVanAttempts);

		}
		#endregion
}
