/*
 * Fills a panel with free-credit offers and pays a one-time reward for each offer. Each offer is a
 * prefab row whose button sends a named message back to this component. OpenFreeCredits shows the
 * panel and calls the private SetFreeCredits, which rebuilds rows only when isFilled is false and
 * always links the rows and close button into a wrapping joystick navigation loop. For most
 * offers, a press logs an analytics event and calls GetFreeCredits, which opens a link, records
 * the claim in PlayerPrefs, and after five seconds rebuilds the list and grants cash. Awake must
 * run first so that Instance and itemButtonKeys exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreeCreditsGUI : MonoBehaviour
{
	public static FreeCreditsGUI Instance;
	public GameObject panel;
	public GameObject itemPrefab;
	public Transform itemContainer;
	public UIButtonKeys closeButtonKeys;
	/// <summary>
	/// Navigation nodes of the rows in display order, with index 0 as the top row; cleared on each
	/// rebuild.
	/// </summary>
	List<UIButtonKeys> itemButtonKeys;
	/// <summary>
	/// True once rows are built; DelayedReward resets it so claimed offers are redrawn.
	/// </summary>
	bool isFilled;
	int likeReward = 1000;
	int followReward = 1000;
	int subscribeReward = 1000;
	int adReward = 100;
	void Awake()
	{
		Instance = this;
		itemButtonKeys = new List<UIButtonKeys>();
	}
	public void OpenFreeCredits()
	{
		panel.SetActive(true);
		SetFreeCredits();
		// With a joystick, focus starts on the close button, whose up and down links
		// SetFreeCredits has just set.
		if (GameUtils.HasJoystick())
		{
			UICamera.selectedObject = closeButtonKeys.gameObject;
		}
	}
	public void CloseFreeCredits()
	{
		panel.SetActive(false);
		// Popup state and focus are restored only when scene index 1 is loaded.
		if (Application.loadedLevel == 1)
		{
			MainMenu.A.currentPopup = PopUpState.None;
			if (GameUtils.HasJoystick())
			{
				UICamera.selectedObject = MainMenuGUI.instance.backBtn;
			}
		}
	}
	/// <summary>
	/// Adds one row at slot i. The stored claim flag decides whether the row shows the reward or
	/// the gift text, and the row's button sends function to target.
	/// </summary>
	public void SetFreeCredits(string ID, int reward, string text, string action, string icon, string function, int i, GameObject target)
	{
		bool flag;
		GameObject item;
		flag = (PlayerPrefs.GetInt("__Freecredits_" + ID, 0) == 1);
		item = (GameObject)UnityEngine.Object.Instantiate(itemPrefab);
		item.transform.parent = itemContainer;
		item.transform.localScale = new Vector3(1f, 1f, 1f);
		// Rows step down about 164 units each; for i = 2, y is -0.0797 + -328.369 = -328.45.
		item.transform.localPosition = new Vector3(-158.4962f, -0.07965088f + -164.1846f * (float)i, -342.708f);
		item.transform.Find("Title").GetComponent<UILabel>().text = action;
		// Unclaimed rows show the amount with group separators, so 1000 gives "+ 1,000" and 100
		// gives "+ 100".
		item.transform.Find("Reward").GetComponent<UILabel>().text = (!flag) ? ("+ " + reward.ToString("###,###,###")) : "  " + Language.Get("free_credit_reward_gift", "freecredits");
		item.transform.Find("Content").GetComponent<UILabel>().text = ((!flag) ? string.Empty : "- ") + text + "  ";
		item.transform.Find("Button").GetComponent<UIButtonMessage>().functionName = function;
		item.transform.Find("Button").GetComponent<UIButtonMessage>().target = target;
		item.transform.Find("Icon").GetComponent<UISprite>().spriteName = icon;
		var uIButtonKeys = item.transform.Find("Button").GetComponent<UIButtonKeys>();
		// The first row points up to the close button. Each later row points up to the previous
		// row and down to the close button, and it takes over the previous row's down link, so
		// only the last row keeps the close button below it.
		if (itemButtonKeys.Count == 0)
		{
			uIButtonKeys.selectOnUp = closeButtonKeys;
		}
		else
		{
			uIButtonKeys.selectOnUp = itemButtonKeys[itemButtonKeys.Count - 1];
			uIButtonKeys.selectOnDown = closeButtonKeys;
			itemButtonKeys[itemButtonKeys.Count - 1].selectOnDown = uIButtonKeys;
		}
		itemButtonKeys.Add(uIButtonKeys);
	}
	void SetFreeCredits()
	{
		if (!isFilled)
		{
			int index = 0;
			itemButtonKeys.Clear();
			// Old rows are gathered into a list first and then destroyed.
			if (itemContainer.childCount > 0)
			{
				var list = new List<GameObject>();
				foreach (Transform child in itemContainer)
				{
					list.Add(child.gameObject);
				}
				for (int n = list.Count - 1; n >= 0; n--)
				{
					UnityEngine.Object.Destroy(list[n]);
				}
			}
			// Ad rows come first and appear only on mobile, and the video row also needs a ready
			// video. index++ gives each added row the next slot, so skipped rows leave no gap.
			if (GameUtils.IsMobile())
			{
				if (MINEVELAdcolony.A.HaveVideo())
				{
					SetFreeCredits("AdColonyVideo", MINEVELAdcolony.A.GetRewardAmount(), Language.Get("free_credit_content_video", "freecredits"), Language.Get("free_credit_action", "freecredits"), "get-free-credits-05", "OnPress_WatchVideoAd", index++, base.gameObject);
				}
				SetFreeCredits("RewardAds", adReward, Language.Get("free_credit_content_ads", "freecredits"), Language.Get("free_credit_action", "freecredits"), "get-free-credits-05", "OnPress_WatchAd", index++, base.gameObject);
			}
			SetFreeCredits("subscribeMINEVEL", subscribeReward, Language.Get("free_credit_content_subscription", "freecredits"), Language.Get("free_credit_action_subscription", "freecredits"), "MINEVEL-Subscribe", "OnPress_WatchLikeMINEVEL", index++, base.gameObject);
			if (!GameUtils.IsStandalone())
			{
				SetFreeCredits("subscribeEVTENIX", subscribeReward, Language.Get("free_credit_content_subscription", "freecredits"), Language.Get("free_credit_action_subscription", "freecredits"), "MINEVEL-Subscribe", "OnPress_WatchLikeEVTENIX", index++, base.gameObject);
			}
			SetFreeCredits("followMINEVEL", followReward, Language.Get("free_credit_content_follow", "freecredits"), Language.Get("free_credit_action_follow", "freecredits"), "MINEVEL-Follow", "OnPress_WatchFollowMINEVEL", index++, base.gameObject);
			SetFreeCredits("likeMINEVEL", likeReward, Language.Get("free_credit_content_like", "freecredits"), Language.Get("free_credit_action_like", "freecredits"), "MINEVEL-Like", "OnPress_WatchSubscribeMINEVEL", index++, base.gameObject);
			if (!GameUtils.IsStandalone())
			{
				SetFreeCredits("likeEVTENIX", likeReward, Language.Get("free_credit_content_like", "freecredits"), Language.Get("free_credit_action_like", "freecredits"), "MINEVEL-Like", "OnPress_WatchSubscribeEVTENIX", index++, base.gameObject);
			}
			isFilled = true;
		}
		// The close button wraps: up goes to the last row and down to the first. Three rows are
		// always added, so the list is not empty here.
		closeButtonKeys.selectOnUp = itemButtonKeys[itemButtonKeys.Count - 1];
		closeButtonKeys.selectOnDown = itemButtonKeys[0];
	}
	void OnPress_WatchSubscribeEVTENIX()
	{
		MINEVELAnalyticsLayer.TrackEvent("Free_Credits", "Watch_Ad", "Like_EVTENIX");
		GetFreeCredits("likeEVTENIX", "https://apps.example/app/game", likeReward);
	}
	void OnPress_WatchSubscribeMINEVEL()
	{
		MINEVELAnalyticsLayer.TrackEvent("Free_Credits", "Watch_Ad", "Like_MINEVEL");
		GetFreeCredits("likeMINEVEL", "https://social.example/studio", likeReward);
	}
	void OnPress_WatchFollowMINEVEL()
	{
		MINEVELAnalyticsLayer.TrackEvent("Free_Credits", "Watch_Ad", "Follow_MINEVEL");
		GetFreeCredits("followMINEVEL", "https://microblog.example/studio", followReward);
	}
	void OnPress_WatchLikeEVTENIX()
	{
		MINEVELAnalyticsLayer.TrackEvent("Free_Credits", "Watch_Ad", "Subscribe_EVTENIX");
		GetFreeCredits("subscribeEVTENIX", "https://apps.example/app/game", subscribeReward);
	}
	void OnPress_WatchLikeMINEVEL()
	{
		MINEVELAnalyticsLayer.TrackEvent("Free_Credits", "Watch_Ad", "Subscribe_MINEVEL");
		GetFreeCredits("subscribeMINEVEL", "https://social.example/portal", subscribeReward);
	}
	void OnPress_WatchAd()
	{
		MINEVELAnalyticsLayer.TrackEvent("Free_Credits", "Watch_Ad", "ChartBoost_Ad");
		GetFreeCredits("RewardAds", "ChartBoost_Ad", adReward);
		M2HSPIL.ShowChartboost();
	}
	/// <summary>
	/// Only starts the video; no claim flag or cash is handled here.
	/// </summary>
	void OnPress_WatchVideoAd()
	{
		MINEVELAnalyticsLayer.TrackEvent("Free_Credits", "Watch_Ad", "AdColony_Ad");
		MINEVELAdcolony.A.StartVideo();
	}
	/// <summary>
	/// The "ChartBoost_Ad" value means there is no link to open. The link opens on every press, but
	/// the reward is paid only on the first press per ID, because nothing in this file clears the
	/// flag.
	/// </summary>
	void GetFreeCredits(string ID, string url, int reward)
	{
		if (!(url == "ChartBoost_Ad"))
		{
			GameUtils.OpenURL(url);
		}
		if (PlayerPrefs.GetInt("__Freecredits_" + ID, 0) == 0)
		{
			PlayerPrefs.SetInt("__Freecredits_" + ID, 1);
			StartCoroutine(DelayedReward(reward));
		}
	}
	/// <summary>
	/// Waits five seconds, forces a rebuild so the row shows as claimed, then grants the cash.
	/// </summary>
	IEnumerator DelayedReward(int reward)
	{
		yield return new WaitForSeconds(5f);
		isFilled = false;
		SetFreeCredits();
		PlayerManager.A.GiveCash(reward, true);
	}
}
