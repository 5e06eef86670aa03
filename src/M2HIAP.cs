/*
 * Keeps the in-app purchase catalogue and applies what each purchase grants. Awake builds the
 * product-to-credits table and copies its keys into productIdentifiers, so every integer pack
 * number used here is a position in that array. BuyPack hands an identifier to Billing.Purchase
 * with BoughtProduct as the callback. BoughtProduct then pays out cash, timed boosts or a dealer
 * outcome based on that position. Boost expiry times are held in seconds, cached in expireBoost
 * and stored in PlayerPrefs, and are loaded on first use. CheckSpecialOffer limits an offer to
 * once per day using a saved timestamp.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class M2HIAP : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. BoughtProduct reads products through it, so an instance must have run Awake
    /// before any purchase callback arrives.
    /// </summary>
    public static M2HIAP A;

    public Dictionary<string, int> products;
    /// <summary>
    /// Holds 14 null entries until Awake replaces it with the dictionary's keys.
    /// </summary>
    public static string[] productIdentifiers = new string[14];
    /// <summary>
    /// True on the iPhone player, the macOS player and the macOS editor in every case, and on
    /// Amazon builds unconditionally. On Google Play or Ouya builds it is true only once
    /// isAndroidBillingSetup has been set.
    /// </summary>
    public static bool canBuyCredits { get { return (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor || GameUtils.buildSettings.IsGooglePlay() && isAndroidBillingSetup || GameUtils.buildSettings.IsAmazon() || GameUtils.buildSettings.IsOuya() && isAndroidBillingSetup || GameUtils.buildSettings.IsOuya() && isAndroidBillingSetup); } }
    public static bool isAndroidBillingSetup = false;
    public static bool isPurchaseInProgress = false;

    /// <summary>
    /// Reads the "B" flag that BoughtProduct writes. A value of 1 suppresses interstitials in
    /// M2HSPIL and skips CheckSpecialOffer.
    /// </summary>
    public static bool hasBoughtAdRemove { get { return PlayerPrefs.GetInt("B", 0) == 1; } }

    public string currency = "USD";
    /// <summary>
    /// Awake resizes this to one slot per product identifier, indexed the same way as
    /// productIdentifiers.
    /// </summary>
    public float[] priceOfProduct = new float[14];

    /// <summary>
    /// On the macOS player every key gets a ".mp" suffix, and keys containing "Iap_New_Potions" get
    /// a further "4", so "Iap_New_Potions_4" becomes "Iap_New_Potions_4.mp4". On other platforms
    /// the key is returned unchanged.
    /// </summary>
    string SetCase(string key)
    {
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            key += ".mp";
            if (key.Contains("Iap_New_Potions"))
                key = key + "4";
        }
        return key;
    }

    void Awake()
    {
        A = this;

        // Each value is the cash granted on purchase. Entries with zero grant no cash and are
        // handled by index in BoughtProduct.
        products = new Dictionary<string, int>();
        products.Add(SetCase("Iap_Credits"), 30000);
        products.Add(SetCase("Iap_Credits_Increase1"), 67000);
        products.Add(SetCase("Iap_Credits_Increase2"), 200000);
        products.Add(SetCase("Iap_Credits_Increase3"), 500000);
        products.Add(SetCase("Iap_Credits_Increase4"), 1100000);
        products.Add(SetCase("Iap_Credits_Increase5"), 3000000);
        products.Add(SetCase("Iap_Credits_Increase6"), 5000000);
        products.Add(SetCase("Iap_Fans_Increase1"), 0);
        products.Add(SetCase("Iap_Fans_Increase2"), 0);
        products.Add(SetCase("Iap_Cash_Boost"), 0);
        products.Add(SetCase("Iap_XP_Boost"), 0);
        products.Add(SetCase("Iap_New_Potions_4"), 200000);
        products.Add(SetCase("Iap_Big_Boat_4"), 1000000);
        products.Add(SetCase("Iap_Ad_Remove"), 0);

        // The identifier array takes the dictionary's enumeration order, and the index checks in
        // BoughtProduct (7 to 13) assume that order matches the Add calls above.
        List<string> keys = new List<string>(products.Keys);
        productIdentifiers = keys.ToArray();
        
        priceOfProduct = new float[productIdentifiers.Length];
    }

    /// <summary>
    /// Linear scan over productIdentifiers. An unknown name is logged and falls back to index 0.
    /// </summary>
    public static int GetIAPNumberByName(string pname)
    {
        int n = 0;
        foreach (string s in productIdentifiers)
        {
            if (s == pname) return n;
            n++;
        }
        Debug.LogError("IAp not found: " + pname);
        return 0;
    }

    /// <summary>
    /// buyPack is an index into productIdentifiers. An out-of-range value throws at the lookup
    /// below, after the first analytics calls have already run but before Billing.Purchase is
    /// reached.
    /// </summary>
    public static void BuyPack(int buyPack)
    {
        MINEVELAnalyticsLayer.TrackEvent("IAP", "UNRESTORED", "BUY_PACK_" + buyPack);
        Google.atl.logPageView("unityIAP/pack/" + buyPack);
        Google.atl.logEvent("IAP", "unityIAP", "IAP_MANUAL_BUY_ATTEMPT", productIdentifiers[buyPack]);
        Billing.Purchase(productIdentifiers[buyPack], BoughtProduct);
    }

    void OnEnable()
    {
    }


    void OnDisable()
    {
    }

    /// <summary>
    /// nr selects an identifier, and that name looks up the credit value set in Awake.
    /// </summary>
    public int GetCreditsForProduct(int nr)
    {
        return products[productIdentifiers[nr]];
    }

    #region purchse callbacks

    /// <summary>
    /// Billing calls this with the store identifier of a completed purchase. Any positive credit
    /// value is paid out and saved. Index 13 skips the thank-you popup and arms the dealer win,
    /// while indexes 7 to 12 add boost time.
    /// </summary>
    public static void BoughtProduct(string productIdentifier)
    {
        int pnr = GetIAPNumberByName(productIdentifier);

        if (productIdentifier != "Iap_Ad_Remove" && pnr != 13)
        {
            PlayerPrefs.SetInt("B", 1);
        }

        // The page view uses a one-based pack number, so pnr 0 is logged as "/1/".
        Google.atl.logPageView("unityIAP/BoughtProduct/" + (pnr + 1) + "/" + productIdentifier);
        Google.atl.logEvent("IAP", "unityIAP", "IAP_MANUAL_BUY_SUCCESS", productIdentifiers[pnr]);

        MINEVELAnalyticsLayer.TrackEvent("IAP", "UNRESTORED", "BUY_PACK_" + pnr);

        if (!A.products.ContainsKey(productIdentifier))
            Debug.LogError("Product dont Exist: " + productIdentifier);
        int creditsForProduct = A.products[productIdentifier];

        if (creditsForProduct > 0)
        {
            PlayerManager.A.GiveCash(creditsForProduct, true);
            PlayerManager.A.SaveInfo();
        }

        if (pnr != 13)
        {
            GUIUtils.instance.ShowPopup(Language.Get("bought", "Shop"), Language.Get("thanks", "Shop"), Language.Get("ok", "Main"));
        }

        // Indexes 7 and 8 add one or seven days of cash boost, and 9 and 10 do the same for XP.
        // Indexes 11 and 12 add both. Each call extends any time already left.
        if (pnr == 7)
        {
            AddCashBoostTime(1);
        }
        else if (pnr == 8)
        {
            AddCashBoostTime(7);
        }
        else if (pnr == 9)
        {
            AddXPBoostTime(1);
        }
        else if (pnr == 10)
        {
            AddXPBoostTime(7);
        }
        else if (pnr == 11)
        {
            AddCashBoostTime(1);
            AddXPBoostTime(1);
        }
        else if (pnr == 12)
        {
            AddCashBoostTime(7);
            AddXPBoostTime(7);
        }
        else if (pnr == 13)
        {
            // The static flag covers a dealer scene that is not loaded yet, and an existing
            // ShadyDealer instance is updated directly as well.
            ShadyDealerStart.shouldWinShadyDealer = true;
            if (ShadyDealer.A != null)
                ShadyDealer.A.playerWillWin = true;
        }
    }

    #endregion

    #region ProductStuff

    static void AddCashBoostTime(int days)
    {
        AddBoostTime(0, days);
    }
    public static bool IsCashBoostActive()
    {
        return IsBoostActive(0);
    }
    public static int CashBoostHoursLeft()
    {
        return BoostHoursLeft(0);
    }
    static void AddXPBoostTime(int days)
    {
        AddBoostTime(1, days);
    }

    public static bool IsXPBoostActive()
    {
        return IsBoostActive(1);
    }
    public static int XPBoostHoursLeft()
    {
        return BoostHoursLeft(1);
    }
    /// <summary>
    /// Boost 0 is cash and boost 1 is XP. New time is added to whichever is later, now or the
    /// current expiry; with 2 hours left, one day gives now + 7200 + 86400 seconds. The -2 sentinel
    /// triggers a load from PlayerPrefs first.
    /// </summary>
    static void AddBoostTime(int boost, int days)
    {
        long curDate = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;

        if (expireBoost[boost] == -2)
        {
            expireBoost[boost] = long.Parse(PlayerPrefs.GetString("ExpireBoost" + boost, "0"));
        }

        long bd = (expireBoost[boost] <= curDate ? curDate : expireBoost[boost]);

        bd += days * 3600 * 24;//days*24hours*3600seconds

        expireBoost[boost] = bd;
        PlayerPrefs.SetString("ExpireBoost" + boost, bd + "");
    }
    /// <summary>
    /// Per-boost expiry in seconds derived from DateTime ticks. A value of -2 means not yet read
    /// from PlayerPrefs, and -1, set after a clock rollback, counts as expired without reloading.
    /// </summary>
    static long[] expireBoost = new long[2] { -2, -2 };
    static bool IsBoostActive(int boost)
    {
        long curDate = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;

        // These checks run only on the first call for each boost, while its cached value is still
        // unloaded.
        if (expireBoost[boost] == -2)
        {
            expireBoost[boost] = long.Parse(PlayerPrefs.GetString("ExpireBoost" + boost, "0"));
            //check that current date is not less than lastDate else time cheat
            long lastChecked = long.Parse(PlayerPrefs.GetString("lastChecked", DateTime.Now.Ticks / TimeSpan.TicksPerSecond + ""));
            // If the clock now reads earlier than the last saved check, both boosts are cancelled
            // in memory and in PlayerPrefs. A missing lastChecked defaults to the current time, so
            // a first run passes.
            if (lastChecked != 0 && lastChecked > curDate)
            {
                Debug.LogError("Time cheat detected!");
                expireBoost[0] = -1;
                expireBoost[1] = -1;

                PlayerPrefs.SetString("ExpireBoost" + "0", "0");
                PlayerPrefs.SetString("ExpireBoost" + "1", "0");
            }
            // lastChecked only moves forward, so a later rollback to before it is still caught.
            if (curDate > lastChecked)
            {
                PlayerPrefs.SetString("lastChecked", curDate + "");
            }
            // Clears a stored expiry that has passed. The cached value stays and still compares as
            // expired.
            if (expireBoost[boost] < curDate)
            {
                PlayerPrefs.SetString("ExpireBoost" + boost, "0");
            }
        }

        return curDate < expireBoost[boost];
    }
    static int BoostHoursLeft(int boost)
    {
        if (!IsBoostActive(boost))
            return 0;
        long curDate = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
        // Rounded up to whole hours: 5400 seconds left gives 1.5, reported as 2. The IsBoostActive
        // call above ensures the cache is loaded and the result is at least 1.
        int hours = (int)Mathf.Ceil((float)(expireBoost[boost] - curDate) / 3600);

        return hours;
    }
    #endregion
    #region SpecialOffer
    /// <summary>
    /// Returns true at most once per 24-hour window (1440 minutes, or 86400 seconds) measured from
    /// LastSaved. Ad-remove buyers never get the offer, and a purchase in progress restarts the
    /// window. A missing LastSaved defaults to now, so nothing fires until a stored value is over a
    /// day old.
    /// </summary>
    public static bool CheckSpecialOffer()
    {
        if (hasBoughtAdRemove) return false;
        int normalOfferTime = 24 * 60;
        int normalOfferTimePast = 24 * 60;

        long curDate = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
        long lastSaved = long.Parse(PlayerPrefs.GetString("LastSaved", DateTime.Now.Ticks / TimeSpan.TicksPerSecond + ""));

        if (isPurchaseInProgress)
        {
            PlayerPrefs.SetString("LastSaved", "" + curDate);
            return false;
        }
        if (lastSaved < curDate - normalOfferTime * 60)
        {
            if (lastSaved == 0)
            {
                //set this one first time.
                PlayerPrefs.SetString("LastSaved", "" + curDate);
                return false;
            }
            else
            {
                if (MainMenu.A != null)
                {
                    // With both constants at 1440 this subtracts zero, restarting the window at
                    // now. When MainMenu.A is null the timestamp is left as is and true is still
                    // returned.
                    PlayerPrefs.SetString("LastSaved", "" + (curDate - (normalOfferTime - normalOfferTimePast) * 60));
                    A.MakeSpecialOffer();
                }
                return true;
            }
        }

        return false;
    }
    #endregion
    /// <summary>
    /// Always returns false, and CheckSpecialOffer ignores the result.
    /// </summary>
    public bool MakeSpecialOffer()
    {
        return false;
    }
    void OnApplicationQuit()
    {
    }
}
