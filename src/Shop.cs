/*
 * Shop copies product prices and credit counts from M2HIAP.A into its inspector arrays and fields,
 * then writes them as text into the matching labels. Its button handlers send a fixed product
 * index to M2HIAP.BuyPack, and SetCash reads from the same index scheme: 0 to 6 are credit tiers,
 * 7 and 8 are cash boosts, 9 and 10 are XP boosts, and 11 and 12 are bundles. ShopGUI shows and
 * hides the window and keeps one sub-panel active at a time. Shop.Awake calls SetCash at once, so
 * M2HIAP.A must already exist with at least 13 prices.
 */
using UnityEngine;

public class Shop : MonoBehaviour
{
	public static Shop instance;

	public int[] creditAmounts;
	public UILabel[] creditLabels;
	public float[] cashPrices;
	public UILabel[] cashPriceLabels;

	public int[] bonusAmounts;
	public UILabel[] bonusLabels;

	public float xpBoostDayPrice;
	public float xpBoostWeekPrice;

	public float cashBoostDayPrice;
	public float cashBoostWeekPrice;
	public float dayBundlePrice;
	public float weekBundlePrice;

	public UILabel xpBoostDayPriceLabel;
	public UILabel xpBoostWeekPriceLabel;
	public UILabel cashBoostDayPriceLabel;
	public UILabel cashBoostWeekPriceLabel;
	public UILabel dayBundlePriceLabel;
	public UILabel weekBundlePriceLabel;

	void Awake()
	{
		instance = this;
		SetCash();
	}

	public void SetCash()
	{
		// This loop writes indices 0 through 6, so cashPrices and creditAmounts each need at least
		// seven elements or the write throws.
		for (int i = 0; i <= 6; i++)
		{
			cashPrices[i] = M2HIAP.A.priceOfProduct[i];
			creditAmounts[i] = M2HIAP.A.GetCreditsForProduct(i);
		}

		cashBoostDayPrice = M2HIAP.A.priceOfProduct[7];
		cashBoostWeekPrice = M2HIAP.A.priceOfProduct[8];
		xpBoostDayPrice = M2HIAP.A.priceOfProduct[9];
		xpBoostWeekPrice = M2HIAP.A.priceOfProduct[10];

		dayBundlePrice = M2HIAP.A.priceOfProduct[11];
		weekBundlePrice = M2HIAP.A.priceOfProduct[12];

		// The label loops go by the value arrays' lengths, so each label array must be at least as
		// long as the array it displays.
		for (int i = 0; i < cashPrices.Length; i++)
		{
			cashPriceLabels[i].text = cashPrices[i].ToString(rd.Kr()) + rd.cM() + M2HIAP.A.currency;
		}

		for (int i = 0; i < creditAmounts.Length; i++)
		{
			creditLabels[i].text = rd.Ja() + creditAmounts[i].ToString(rd.hE());
		}

		for (int i = 0; i < bonusAmounts.Length; i++)
		{
			// A zero bonus leaves that label's text as it was, so the label keeps whatever text it
			// already had.
			if (bonusAmounts[i] != 0)
				bonusLabels[i].text = rd.aT() + bonusAmounts[i] + rd.lH();
		}

		cashBoostDayPriceLabel.text = cashBoostDayPrice.ToString(rd.Kr()) + rd.cM() + M2HIAP.A.currency;
		cashBoostWeekPriceLabel.text = cashBoostWeekPrice.ToString(rd.Kr()) + rd.cM() + M2HIAP.A.currency;
		xpBoostDayPriceLabel.text = xpBoostDayPrice.ToString(rd.Kr()) + rd.cM() + M2HIAP.A.currency;
		xpBoostWeekPriceLabel.text = xpBoostWeekPrice.ToString(rd.Kr()) + rd.cM() + M2HIAP.A.currency;

		dayBundlePriceLabel.text = dayBundlePrice.ToString(rd.Kr()) + rd.cM() + M2HIAP.A.currency;
		weekBundlePriceLabel.text = weekBundlePrice.ToString(rd.Kr()) + rd.cM() + M2HIAP.A.currency;
	}

	public void OpenShop() //shop gui toggle
	{
		// If GameUtils.HasShop() is false the press does nothing and the window stays closed.
		if (!GameUtils.HasShop())
			return;

		ShopGUI.instance.OpenShopWindow ();
	}

	public void CloseShop()
	{
		ShopGUI.instance.CloseShopWindow ();
	}

	private void OnPress_CloseShop ()
	{
		CloseShop();
	}

	private void OnPress_Boosters()
	{
		// The analytics event is sent before the panel switch, so it is recorded even if switching
		// fails.
		MINEVELAnalyticsLayer.TrackEvent(rd.lh(), rd.lI(), rd.li());
		ShopGUI.instance.SwitchPanel (ShopGUI.PanelState.booster);
	}

	private void OnPress_Cash()
	{
		MINEVELAnalyticsLayer.TrackEvent(rd.lh(), rd.lI(), rd.lJ());
		ShopGUI.instance.SwitchPanel (ShopGUI.PanelState.cash);
	}

	private void OnPress_Bundles()
	{
		MINEVELAnalyticsLayer.TrackEvent(rd.lh(), rd.lI(), rd.lj());
		ShopGUI.instance.SwitchPanel (ShopGUI.PanelState.bundles);
	}

	private void OnPress_CashTier1()
	{
		M2HIAP.BuyPack (0);
	}

	private void OnPress_CashTier2()
	{
		M2HIAP.BuyPack (1);
	}

	private void OnPress_CashTier3()
	{
		M2HIAP.BuyPack (2);
	}

	private void OnPress_CashTier4()
	{
		M2HIAP.BuyPack (3);
	}

	private void OnPress_CashTier5()
	{
		M2HIAP.BuyPack (4);
	}

	private void OnPress_CashTier6()
	{
		M2HIAP.BuyPack (5);
	}

	private void OnPress_CashTier7()
	{
		M2HIAP.BuyPack (6);
	}

	private void OnPress_EarnFreeCredits()
	{
		FreeCreditsGUI.Instance.OpenFreeCredits();
	}

	private void OnPress_CashBoostDay()
	{
		M2HIAP.BuyPack (7);
	}

	private void OnPress_CashBoostWeek()
	{
		M2HIAP.BuyPack (8);
	}

	private void OnPress_XPBoostDay()
	{
		M2HIAP.BuyPack (9);
	}

	private void OnPress_XPBoostWeek()
	{
		M2HIAP.BuyPack (10);
	}

	private void OnPress_DayBundle()
	{
		M2HIAP.BuyPack (11);
	}

	private void OnPress_WeekBundle()
	{
		M2HIAP.BuyPack (12);
	}
}

public class ShopGUI : MonoBehaviour
{
	public enum PanelState
	{
		cash,
		booster,
		bundles
	}

	public static ShopGUI instance;

	public GameObject removeAdsOffer;

	public UIPanel shopWindow;
	public UILabel cashLabel;
	public UIPanel boosterPanel;
	public UIPanel cashPanel;
	public UIPanel bundlesPanel;

	public GameObject purchaseButton;
	public GameObject secondaryPurchaseButton;

	public PanelState currentPanel;

	/// <summary>
	/// This reads activeInHierarchy, so it is also false while a parent of the window is inactive.
	/// </summary>
	public bool isVisible
	{
		get { return this.shopWindow.gameObject.activeInHierarchy; }
	}

	void Awake()
	{
		instance = this;
		// The window starts hidden, and it appears only through OpenShopWindow.
		this.shopWindow.gameObject.SetActive (false);
	}

	public void OpenShopWindow() //shop gui toggle
	{
		MINEVELAnalyticsLayer.TrackEvent(rd.jX());
		shopWindow.gameObject.SetActive (true);
		// Each opening starts on the cash panel, whichever panel was open last time.
		SwitchPanel(PanelState.cash);
		UpdateCash ();

		removeAdsOffer.SetActive(!M2HIAP.hasBoughtAdRemove);

		// On the macOS player both purchase buttons are deactivated, and nothing in this class
		// turns them back on.
		bool needHidePurchaseButton = Application.platform == RuntimePlatform.OSXPlayer;

		if (needHidePurchaseButton)
		{
			purchaseButton.SetActive(false);
			secondaryPurchaseButton.SetActive(false);
		}
	}

	public void CloseShopWindow()
	{
		MINEVELAnalyticsLayer.TrackEvent(rd.jx());
		GUIUtils.instance.Deactivate (shopWindow.gameObject, 0f);
	}

	public void UpdateCash()
	{
		cashLabel.text = PlayerManager.A.GetCash().ToString(rd.hE());
	}

	public void SwitchPanel(PanelState panel)
	{
		// Each comparison is true for exactly one panel, so only the requested panel stays active.
		cashPanel.gameObject.SetActive(panel == PanelState.cash);
		boosterPanel.gameObject.SetActive(panel == PanelState.booster);
		bundlesPanel.gameObject.SetActive(panel == PanelState.bundles);
		
		currentPanel = panel;
	}
}
