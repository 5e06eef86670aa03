/*
 * Shows the store badges only in the web build and, on a press, opens the matching store page. On
 * web it tries SpilGamesAPI.instance first and otherwise opens a fixed store URL.
 */
using UnityEngine;

public class MobileBadges : MonoBehaviour {

	void Start()
	{
		if( !GameUtils.IsWeb()  )
		{
			gameObject.SetActive(false);
		}
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			Destroy(transform.FindChild("BadgeGoogle").gameObject);
			Destroy(transform.FindChild("BadgeAmazon").gameObject);
		}
	}

	private void OnPress_Amazon()
	{
		if( SpilGamesAPI.instance != null && GameUtils.IsWeb()  )
		{ 
			// If OpenAmazonLink returns false, execution falls through to the fixed URL.
			if( SpilGamesAPI.instance.OpenAmazonLink() ) 		
				return;
		}
		GameUtils.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.dorvavio.gravityracer");
	}

	private void OnPress_Google()
	{
		if( SpilGamesAPI.instance != null && GameUtils.IsWeb() )
			SpilGamesAPI.instance.OpenGooglePlayLink();
		else
			GameUtils.OpenURL("market://details?id=com.dorvavio.gravityracer");
	}

	private void OnPress_iPhone()
	{
		if( SpilGamesAPI.instance != null && GameUtils.IsWeb()  )
			SpilGamesAPI.instance.OpenAppStoreLink();
		else	
			GameUtils.OpenURL("https://itunes.apple.com/app/id509043219");
	}
}
