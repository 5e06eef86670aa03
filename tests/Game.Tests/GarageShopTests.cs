using System;
using UnityEngine;
using Xunit;
using static Play;

// The garage, shop, boosts, free credits, sharing and new-car jobs, run from the example's start.
public class GarageShopTests
{
	// A new run past the welcome screen (no tutorial), with a stored profile or flavour set up first.
	static void New(Action setUp = null)
	{
		// The flag is set after Returning() and before setUp, so the tutorial is skipped and setUp
		// can still override any stored value.
		Start(null, () => { Returning(); PlayerPrefs.SetInt("firstGameTime", 1); if (setUp != null) setUp(); });
	}

	static PlayerManager P { get { return PlayerManager.A; } }

	// Whether the screen shows the text within 20 seconds (announcements queue one after another).
	static bool Shows(string text)
	{
		// 40 tries half a second apart give the 20 seconds.
		for (int i = 0; i < 40 && !Run("show").Contains(text); i++)
			Run("wait 0.5");
		return Run("show").Contains(text);
	}

	static void Garage(params string[] more)
	{
		// The wait lets the garage scene load before the next presses.
		Run("press OnPress_Garage", "wait 1.5");
		Run(more);
	}

	[Fact]
	public void BrowsingShowsEachCarWithItsStatsAndLockReasonAndBlacksOutALockedOne()
	{
		// The stored index is 0-based; the screen numbers the car 4.
		New(() => PlayerPrefs.SetInt("selectedCar", 3));
		Garage();
		string screen = Run("show");
		Assert.Contains("\n4" + rd.LJ() + "Muscle\n", screen);
		Assert.Contains("\nunlocked_on_level_prefixmultspace2multspaceor_aftermultspace1multspacebattles_prefix\n", screen);
		Assert.Contains("\nlight_weight\n", screen);
		foreach (string caption in new[] { "Top_speed", "Acceleration", "Nitro", "Handling" })
			Assert.Contains("\n" + caption + "_colonmultspace", screen);
		// A locked car shows an empty slider and is painted black with the shader checked below.
		Assert.Equal(0f, GarageGUI.A.asa.sliderValue);
		Material paint = GameObject.Find("CarHolder").transform.GetChild(0).GetComponentInChildren<Renderer>().material;
		Assert.True(paint.color == Color.black);
		Assert.Equal(rd.LA(), paint.shader.name);

		// The arrow key goes to the next car like the button: 3 to 4, then two steps back to 2,
		// then a swipe left to 3.
		Run("key RightArrow");
		Assert.Equal(4, P.selectedCar);
		Run("press OnPress_PrevCar", "press OnPress_PrevCar");
		Assert.Equal(2, P.selectedCar);
		Assert.True(GarageGUI.A.asg.gameObject.activeSelf);
		// A swipe, as the touch gesture plug-in reports it.
		Host.SendToAll("OnSwipeLeft");
		Host.Step();
		Assert.Equal(3, P.selectedCar);
		// Browsing keeps one model in the holder; the one shown before is removed.
		Assert.Equal(1, GameObject.Find("CarHolder").transform.childCount);
	}

	[Fact]
	public void BuyingTakesThePriceAndSavesOrOpensTheShopAndMaxingAndPaintStay()
	{
		New(() => PlayerPrefs.SetInt("selectedCar", 1));
		Garage("press OnPress_Unlock");
		Assert.True(P.cars[1].unlocked);
		// From the 15000 a new profile starts with, car 1 costs 5000, and the cash and unlock are
		// saved at once.
		Assert.Equal(10000, PlayerPrefs.GetInt("_cash1"));
		Assert.Equal(1, PlayerPrefs.GetInt(rd.qu() + 1 + rd.qV()));

		// Maxing costs another 5000 and brings the car's level to 1.
		Run("press OnPress_MaxCar");
		Assert.Equal(5000, P.GetCash());
		Assert.Equal(1f, GameUtils.GetCarLevel());

		Run("press OnPress_Color1", "press OnPress_Camo", "press OnPress_NextCar");
		Assert.Equal(PlayerPrefs.GetInt(rd.RC()), P.selectedTankColor);
		Material paint = GameObject.Find("CarHolder").transform.GetChild(0).GetComponentInChildren<Renderer>().material;
		Assert.Equal(P.colorTextures[P.lastSelectedSkin], paint.mainTexture);

		Assert.False(ShopGUI.instance.isVisible);
		// With 5000 left car 3 can't be bought, so the unlock press opens the shop instead.
		Run("press OnPress_NextCar", "press OnPress_Unlock");
		Assert.False(P.cars[3].unlocked);
		Assert.True(ShopGUI.instance.isVisible);
	}

	[Fact]
	public void ASelectedCarIsSavedAndDrivenAndBackKeepsTheCarFromBeforeBrowsing()
	{
		New(() => PlayerPrefs.SetInt("selectedCar", 2));
		// OnPress_SelectCar asks and SelectCar confirms; the wait lets the menu scene 1 load.
		Garage("press OnPress_Unlock", "press OnPress_SelectCar", "press SelectCar", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(2, PlayerPrefs.GetInt("selectedCar"));

		// Backing out after browsing keeps car 2, not the car that was last shown.
		Garage("press OnPress_NextCar", "press OnPress_BackToMain", "press BackToMain", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(2, P.selectedCar);

		Garage("press OnPress_SelectCar", "press PlayLevel", "wait 1");
		Assert.Equal(8, Application.loadedLevel);
		Assert.Equal("Cars/" + Scenes.cars[2], P.GetCarOrTankResource(P.GetSelectedCarOrTank()));

		// A tank bought in the tank garage leaves the selected car as it was.
		New(() => { PlayerPrefs.SetInt("selectedCar", 5); PlayerPrefs.SetInt("_cash1", 30000); GameUtils.buildSettings.tankMode = true; });
		// The tank garage loads as scene 2 with 30000 cash, enough for the next tank.
		Application.LoadLevel(2);
		Run("wait 1", "press OnPress_NextCar", "press OnPress_Unlock", "press OnPress_BackToMain", "press BackToMain", "wait 1");
		Assert.True(P.tanksUnlocked[1]);
		Assert.Equal(5, P.selectedCar);
	}

	[Fact]
	public void TheShopOpensItsTabsAndOnlyAPaidPurchaseGrantsItsProductWithAPopup()
	{
		New();
		Run("press OnPress_Shop", "press OnPress_Boosters");
		Assert.True(ShopGUI.instance.boosterPanel.gameObject.activeSelf);
		Assert.False(ShopGUI.instance.cashPanel.gameObject.activeSelf);
		// Opening tabs and pressing tiers pays nothing, so cash stays 15000 and no boost starts.
		Run("press OnPress_CashBoostDay", "press OnPress_Bundles", "press OnPress_WeekBundle", "press OnPress_Cash");
		for (int i = 1; i <= 7; i++)
			Run("press OnPress_CashTier" + i);
		Assert.Equal(15000, P.GetCash());
		Assert.False(M2HIAP.IsCashBoostActive());

		// Only a paid purchase grants its product: product 1 adds 67000 cash, product 12 gives
		// exactly 7 days of XP boost and a cash boost.
		Assert.True(Billing.Pay(M2HIAP.productIdentifiers[1]));
		Assert.Equal(15000 + 67000, P.GetCash());
		Assert.Contains("\nthanks\n", Run("show"));
		Assert.True(Billing.Pay(M2HIAP.productIdentifiers[12]));
		Assert.InRange(M2HIAP.XPBoostHoursLeft(), 7 * 24, 7 * 24);
		Assert.True(M2HIAP.IsCashBoostActive());

		Run("press OnPress_CloseShop", "wait 1", "press OnPress_Garage", "wait 1.5", "press OnPress_Shop");
		Assert.True(ShopGUI.instance.isVisible);
		// After a purchase the shop no longer offers to remove ads.
		Assert.False(ShopGUI.instance.removeAdsOffer.activeSelf);

		New();
		Run("press OnPress_Play", "press OnPress_PlayLevel", "wait 2", "press OnPress_OpenMenu", "press OnPress_Shop");
		Assert.True(ShopGUI.instance.isVisible);

		// On the web player the shop doesn't open; the flag is reset right after the press.
		New(() => Host.isWebPlayer = true);
		Run("press OnPress_Shop");
		Host.isWebPlayer = false;
		Assert.False(ShopGUI.instance.isVisible);
	}

	[Fact]
	public void BoostsDoubleGainsUntilTheyExpireAndAClockTurnedBackWipesThem()
	{
		// Whole seconds from DateTime ticks, the unit the ExpireBoost values are stored in.
		long now = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
		// Boost 0 runs another hour, so 100 cash is doubled to 15200; boost 1 ended a second ago
		// and is reset to "0".
		New(() => { PlayerPrefs.SetString("ExpireBoost0", now + 3600 + ""); PlayerPrefs.SetString("ExpireBoost1", now - 1 + ""); });
		P.GiveCash(100);
		Assert.Equal(15200, P.GetCash());
		Assert.False(M2HIAP.IsXPBoostActive());
		Assert.Equal("0", PlayerPrefs.GetString("ExpireBoost1"));

		// A last check ten minutes ahead of now means the clock went back, so boost 0 is wiped and
		// 100 cash stays 100.
		New(() => { PlayerPrefs.SetString("ExpireBoost0", now + 3600 + ""); PlayerPrefs.SetString("lastChecked", now + 600 + ""); });
		P.GiveCash(100);
		Assert.Equal(15100, P.GetCash());
		Assert.Equal("0", PlayerPrefs.GetString("ExpireBoost0"));
	}

	[Fact]
	public void EachFreeCreditOfferOpensItsPageAndPaysOnceFiveSecondsLaterWithoutTheBoost()
	{
		long now = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
		// Boost 0 is active, yet the offer below pays 1000, not double.
		New(() => { PlayerPrefs.SetFloat(rd.Jg(), 3 * 3600); PlayerPrefs.SetString("ExpireBoost0", now + 3600 + ""); });
		Run("press OnPress_OpenFreeCredits");
		Assert.Equal(3, FreeCreditsGUI.Instance.itemContainer.childCount);
		// Nothing is paid while the page has been open 3 seconds; after one more second 1000 is
		// paid.
		Run("press OnPress_WatchLikeMINEVEL", "wait 3");
		Assert.Single(Host.openedURLs);
		Assert.Equal(15000, P.GetCash());
		Run("wait 1");
		Assert.Equal(16000, P.GetCash());
		// Pressing the same offer again reopens the page but pays nothing more.
		Run("press OnPress_WatchLikeMINEVEL", "wait 6");
		Assert.Equal(2, Host.openedURLs.Count);
		Assert.Equal(16000, P.GetCash());

		// A mobile build offers the video when the ad network has one; it pays when the video finishes.
		New(() => Host.platform = RuntimePlatform.Android);
		Run("press OnPress_Shop", "press OnPress_EarnFreeCredits", "press OnPress_WatchVideoAd");
		Assert.Equal(15000, P.GetCash());
		// The first video press came before any video was available and paid nothing; this makes
		// one worth 250 available.
		AdColony.MakeV4VCAvailable(string.Empty, "credits", 250);
		// The shop is closed and reopened through the garage so the offer is read again with the
		// video available.
		Run("press OnPress_CloseShop", "press CloseFreeCredits", "wait 1", "press OnPress_Garage", "wait 1.5", "press OnPress_Shop", "press OnPress_EarnFreeCredits", "press OnPress_WatchVideoAd");
		Assert.Equal(15250, P.GetCash());
	}

	[Fact]
	public void TheMenusNewsVanButtonOpensItInTheGarageWhereTheFourthShareMakesItBuyable()
	{
		// A level 2 player: one car owned and maxed out.
		New(() => { PlayerPrefs.SetInt(rd.qu() + 0 + rd.qV(), 1); foreach (string stat in new[] { rd.qw(), rd.qX(), rd.qx(), rd.qY() }) PlayerPrefs.SetFloat(rd.qu() + 0 + stat, GameUtils.GetXPForMaxLevel()); });
		// The van is car 29, and the button opens the garage on it with the share panel shown.
		Run("press OnPress_NewsVan", "wait 1.5");
		Assert.Equal(29, P.selectedCar);
		Assert.True(GarageGUI.A.ask.activeSelf);
		// Three shares leave it locked; the fourth makes it buyable and hides the share panel.
		Run("press OnPress_ShareFacebook", "press OnPress_ShareTwitter", "press OnPress_ShareFacebook");
		Assert.False(GarageGUI.A.arw.activeSelf);
		Run("press OnPress_ShareTwitter");
		Assert.True(P.cars[29].hasUsedCar);
		Assert.True(GarageGUI.A.arw.activeSelf);
		Assert.False(GarageGUI.A.ask.activeSelf);
	}

	[Fact]
	public void InGameNewlyAffordableAndUnlockedCarsAreAnnouncedWithTheGarageButton()
	{
		// Car 1 is owned and selected; the counter checked for each of the 30 cars is zeroed.
		New(() => { PlayerPrefs.SetInt("selectedCar", 1); PlayerPrefs.SetInt(rd.qu() + 1 + rd.qV(), 1); for (int i = 0; i < 30; i++) PlayerPrefs.SetInt(rd.qu() + i + rd.qW(), 0); });
		Run("press OnPress_Play", "press OnPress_PlayLevel", "wait 2");
		Assert.False(GameGUI.A.api.gameObject.activeSelf);
		// 100 more cash makes two cars affordable; the garage button appears with the count "2".
		P.GiveCash(100);
		Assert.True(GameGUI.A.api.gameObject.activeSelf);
		Assert.Equal("2", GameGUI.A.g.text);
		Assert.True(Shows("\nNEW CARS AVAILABLE:\nBuggy, \nPickup\n"));

		// A car maxed out raises the player to level 2, where the Muscle car comes within reach (the driven
		// car's stats modifier, which writes its own counters back each step, is stopped first).
		GameManager.A.GetPlayer().GetComponent<VehicleStatsModifier>().enabled = false;
		P.cars[1].topSpeed = P.cars[1].acceleration = P.cars[1].carExperience = P.cars[1].dragMultiplier = GameUtils.GetXPForMaxLevel();
		P.cars[3].justUnlocked = true;
		Assert.True(Shows("\nNEW CARS UNLOCKED:\nMuscle\n"));
	}
}
