/*
 * Holds the player's profile (vehicles, currency, selections and lifetime stats), reached through
 * the static A that Awake sets. Awake sizes the car and tank arrays from the resource name lists.
 * Start picks a car on the first run and loads everything from PlayerPrefs, and SaveInfo writes
 * the same keys back and flushes them. Currency is held in two forms: cash holds twice the amount
 * and cash3 three times it. CheckC pulls both to the smaller amount whenever they disagree. Unlock
 * prompts and player levels are derived from the loaded CarInfo array and experience.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    [HideInInspector]
    public int cashLimitMax = 25000;

    /// <summary>
    /// Set in Awake to the instance that woke last. Other code reads the profile through it.
    /// </summary>
    public static PlayerManager A;

    public string[] carResources;
    public int numCars;
    public int numAvailableCars;
    /// <summary>
    /// Created in Awake with one null slot per carResources entry. LoadPrefs fills the slots, so
    /// they stay null until Start has run.
    /// </summary>
    public CarInfo[] cars;
    public int selectedTank;
    public string[] tankResources;
    public bool[] tanksUnlocked;
    public int numTanks;
    public int experience;

    public Color[] colors;
    public Texture[] colorTextures;

    public int selectedTankColor;
    public int lastSelectedSkin;
    public int expLevel;
    public int[] tanksTimeTotal;
    public int[] tanksTimeLeft;
    public string playerName;
    /// <summary>
    /// Three times the plain amount. GiveCash keeps it in step with cash, and CheckC compares the
    /// two.
    /// </summary>
    public int cash3;
    /// <summary>
    /// Twice the plain amount, so read it through GetCash. A balance of 15000 is held here as
    /// 30000.
    /// </summary>
    public int cash;
    /// <summary>
    /// Set to the plain amount by CheckC and GiveCash.
    /// </summary>
    public int cashLimit;
    public int selectedCar;
    public int selectedColor;
    public bool refreshPlayerStats;
    public int lastCCFreebieLevel;
    public int totalCash;
    public int lifetimeWins;
    public float playTime;
    public int score;
    public float distanceDriven;
    public int horns;
    public int crashes;
    public int matches;
    public float driftDistance;
    public int driftAngles;
    public int daysPlayed;
    public int wins;
    public int losses;
    public int miscStat1;
    public int miscStat2;
    public int miscStat3;
    public int miscStat4;
    public float playTimeTank;
    public bool collectingFreebies;
    public bool sawIntroHelpMessage = false;
    public bool isSFX = true;
    public bool musicEnabled = true;
    public bool playerAllowedManualSteamPage = true;
    // Selected menu level; not saved.
    public int level;
    // Tank lifetime stats; tankModeHits counts hits and tankBattleTimesEvent games played.
    public int tankKills;
    public int tankDeaths;
    public int tankAssists;
    public int tankShots;
    public int tankModeHits;
    public int tankCollected;
    public int tankCaptures;
    public int tankBattleTimesEvent;
    public int tankBattleTimesEventWon;
    // Room and level kept to rejoin after a disconnect; roomsNotToJoin lists the rooms not to join again.
    public string lastRoomName = string.Empty;
    public string lastLevelName = string.Empty;
    public static List<string> roomsNotToJoin = new List<string>();
    public static string LeaderboardName = "XP";
    // Car stat counters: the first level takes BASE_LEVEL_POINTS, each next one LEVEL_POINTS_SCALING more.
    public static float BASE_LEVEL_POINTS = 1000f;
    public static float LEVEL_POINTS_SCALING = 250f;
    [System.NonSerialized]
    public static float defaultMaxSpeed = 500f;
    [System.NonSerialized]
    public static float gasMultiplier = 1.14f;

    public static List<string> permanentAchievements = new List<string>();

    public string facebookId = string.Empty;
    public string twitterId = string.Empty;

    /// <summary>
    /// Computes the default name again on each read rather than comparing with a stored value.
    /// </summary>
    public bool isUsingDefaultName
    {
        get
        {
            return playerName == GetDefaultName();
        }
    }

    /// <summary>
    /// Halves the doubled store: cash 30000 returns 15000.
    /// </summary>
    public int GetCash()
    {
        return cash / 2;
    }

    // Use this for initialization
    void Awake()
    {
        // The arrays are sized here, before Start loads prefs into them, so carResources and
        // tankResources have to be assigned before Awake runs.
        A = this;

        numCars = carResources.Length;
        // Provisional value; LoadPrefs recounts it for the current platform.
        numAvailableCars = numCars;
        cars = new CarInfo[numCars];

        numTanks = tankResources.Length;
        tanksUnlocked = new bool[numTanks];
        tanksTimeTotal = new int[numTanks];
        tanksTimeLeft = new int[numTanks];
    }

    void Start()
    {
        // On the first run only, this picks car 0, 1 or 2 (an int Random.Range excludes 3) and
        // stores it, so LoadPrefs reads that choice back.
        if (PlayerPrefs.GetInt("firstGameTime", 0) == 0)
        {
            PlayerPrefs.SetInt("firstGameTime", 1);
            int randomCommonCarNum = UnityEngine.Random.Range(0, 3);
            PlayerPrefs.SetInt("selectedCar", randomCommonCarNum);
            selectedCar = randomCommonCarNum;
        }

        ReloadInfo();
    }

    public string GetCarResource(int carNum)
    {
        // Prefixes the folder name to the entry. An index outside carResources throws.
        return "Cars/" + carResources[carNum];
    }

    public string GetTankResource(int tankNum)
    {
        return "Tanks/" + tankResources[tankNum];
    }

    public string GetCarOrTankResource(int CarOrTankNum)
    {
        // The mode decides which list the index refers to, so the same number means a tank or a
        // car.
        if (GameUtils.IsInTankMode())
            return GetTankResource(CarOrTankNum);
        else
            return GetCarResource(CarOrTankNum);
    }

    public int GetSelectedCarOrTank()
    {
        if (GameUtils.IsInTankMode())
            return selectedTank;
        else
            return selectedCar;
    }

    public CarInfo GetCarInfo()
    {
        // Returns the entry for selectedCar, which is null until LoadPrefs has filled the array.
        return cars[selectedCar];
    }

    public void ReloadInfo()
    {
        // LoadPrefs does all its work before its only yield, so StartCoroutine runs it to
        // completion inside this call and the values are ready when it returns.
        StartCoroutine(LoadPrefs());
    }

    public void SaveInfo()
    {
        // Likewise, all writes and PlayerPrefs.Save happen inside this call.
        StartCoroutine(SavePrefs());
    }

    IEnumerator LoadPrefs()
    {
        playerName = PlayerPrefs.GetString("playerName", GetDefaultName());
        // Starting balance for a profile with no saved cash: 15000, or 215000 on Steam.
        int cashStart = 15000;
        if (GameUtils.IsSteam())
            cashStart = 215000;
        // The key holds the plain amount, and doubling it rebuilds the in-memory form.
        cash = PlayerPrefs.GetInt("_cash1", cashStart) * 2;
        int cash3Start = cashStart * 6;
        cash3 = PlayerPrefs.GetInt("_cash3v2", cash3Start);

        if (GameUtils.IsSteam())
        {
            // On Steam, a stored cash3 that is neither the default nor six times the plain amount
            // takes precedence, and cash is rebuilt from it. Example: _cash1 20000 with _cash3v2
            // 90000 gives cash 30000, which is a balance of 15000.
            if (cash3 != cash3Start && (cash / 2) * 6 != cash3)
            {
                Debug.LogError("WTF mate");
                cash = (cash3 / 6) * 2;
            }
        }
        // cash3 is rebuilt from cash at three times the plain amount, so the CheckC that follows
        // only sets cashLimit.
        cash3 = (cash / 2) * 3;
        CheckC();

        selectedCar = PlayerPrefs.GetInt("selectedCar", 0);
        int selectedColorStart = 0;

        selectedColor = PlayerPrefs.GetInt("selectedColor", selectedColorStart);

        // Demo builds force color 4, and the web player with useFacebookAsDemo forces 3; both
        // override the saved value.
        if (GameUtils.buildSettings.IsDemo)
            selectedColor = selectedColorStart = 4;

        if (Application.isWebPlayer)
        {
            if (GameUtils.buildSettings.useFacebookAsDemo)
            {
                selectedColor = 3;
            }
        }

        collectingFreebies = PlayerPrefs.GetInt("collectingFreebies", 1) == 1;
        sawIntroHelpMessage = PlayerPrefs.GetInt("sawIntroHelpMessage", 0) == 1;

        // Recounted in the loop below.
        numAvailableCars = 0;

        for (int i = 0; i < numCars; i++)
        {
            cars[i] = new CarInfo();
            cars[i].index = i;
            // Per-car keys are built as rd.qu() + index + a suffix. SavePrefs uses the same
            // pattern, so the key pieces must match on both sides.
            cars[i].unlocked = PlayerPrefs.GetInt(rd.qu() + i + rd.qV(), 0) == 1;
            cars[i].hasUsedCar = PlayerPrefs.GetInt(rd.qu() + i + rd.qv(), 0) == 1;
            // Defaults to true for a car with no saved flag, but it is always false for an
            // unlocked car.
            cars[i].justUnlocked = PlayerPrefs.GetInt(rd.qu() + i + rd.qW(), 1) == 1 && !cars[i].unlocked;
            cars[i].carExperience = PlayerPrefs.GetFloat(rd.qu() + i + rd.qw(), 0);
            cars[i].topSpeed = PlayerPrefs.GetFloat(rd.qu() + i + rd.qX(), 0);
            cars[i].acceleration = PlayerPrefs.GetFloat(rd.qu() + i + rd.qx(), 0);
            cars[i].dragMultiplier = PlayerPrefs.GetFloat(rd.qu() + i + rd.qY(), 0);
            // The price rises by 2500 per index from 15000 at index 1, so index 3 costs 20000 and
            // index 10 costs 37500. Indices 0 to 2 are set to 5000 just below.
            cars[i].price = (i - 1) * 2500 + 15000;
            // Truncates index / 1.15: index 10 gives 8.69, so the car needs level 8.
            cars[i].levelNeeded = (int)(i / 1.15f);

            if (Application.isWebPlayer)
            {
                // The web player lowers higher requirements: index 10 goes from 8 to 7, and index
                // 20 goes from 17 to 16 and then, still above 13, to 15.
                if (cars[i].levelNeeded > 7)
                    cars[i].levelNeeded -= 1;
                if (cars[i].levelNeeded > 13)
                    cars[i].levelNeeded -= 1;
            }

            if (i == 0 || i == 1 || i == 2)
                cars[i].price = 5000;

            // Matched by exact resource name. On Steam this car needs level 25; elsewhere it needs
            // level 0 and uses the social media unlock.
            if (carResources[i] == "Car12VikingSteamSpecialUnlock")
            {
                cars[i].levelNeeded = 0;
                if (!GameUtils.IsSteam())
                {
                    cars[i].specialUnlockType = CarSpecialUnlockType.socialmedia;
                }
                else
                {
                    cars[i].levelNeeded = 25;
                }

            }
            else if (carResources[i] == "Car17FlamethrowerSpecialUnlock" || carResources[i] == "Car13BigRigBobSpecialUnlock" || carResources[i] == "Car8ElectroSpecialUnlock" || carResources[i] == "Car18VladimirSpecialUnlock")
            {
                cars[i].specialUnlockType = CarSpecialUnlockType.shadydealer;
                cars[i].levelNeeded = 0;
            }

            // Cars with a special unlock type, and the listed indices, are flagged. On the web
            // player a flagged car is left out of numAvailableCars and out of both prompt checks.
            cars[i].standardCarUnlocked = cars[i].specialUnlockType != CarSpecialUnlockType.none || i == 7 || i == 15 || i == 23 || i == 24 || i == 17 || i == 13 || i == 21 || i == 22;

            if (Application.isWebPlayer == false || cars[i].standardCarUnlocked == false)
                numAvailableCars++;
        }

        for (int i = 0; i < numTanks; i++)
        {
            int tankUnlockStart = 0;
            // Only tank 0 starts unlocked when nothing is saved.
            if (i == 0)
                tankUnlockStart = 1;

            tanksUnlocked[i] = PlayerPrefs.GetInt(rd.iF() + i + rd.qV(), tankUnlockStart) == 1;
            tanksTimeTotal[i] = PlayerPrefs.GetInt(rd.iF() + i + rd.Ih(), 0);
            tanksTimeLeft[i] = PlayerPrefs.GetInt(rd.iF() + i + rd.II(), 0);
        }

        //Player Stats
        experience = PlayerPrefs.GetInt("expLevel", 0);
        selectedTank = PlayerPrefs.GetInt(rd.Rb(), 0);
        // With no saved value, a random index below colors.Length is used. It is drawn anew on
        // every load until a save stores it.
        selectedTankColor = PlayerPrefs.GetInt(rd.RC(), UnityEngine.Random.Range(0, colors.Length));
        lastSelectedSkin = PlayerPrefs.GetInt(rd.Rc(), UnityEngine.Random.Range(0, colors.Length));
        // The default is the current balance, so this read has to come after cash is loaded above.
        totalCash = PlayerPrefs.GetInt("cash", GetCash());
        lifetimeWins = PlayerPrefs.GetInt(rd.Rd(), 0);
        playTime = PlayerPrefs.GetFloat("playTime", 0);
        score = PlayerPrefs.GetInt("Score", 0);
        distanceDriven = PlayerPrefs.GetFloat("distanceDriven", 0);
        horns = PlayerPrefs.GetInt("honks", 0);
        crashes = PlayerPrefs.GetInt("crashes", 0);
        matches = PlayerPrefs.GetInt("matches", 0);
        driftDistance = PlayerPrefs.GetFloat("driftDistance", 0);
        driftAngles = PlayerPrefs.GetInt("driftAngles", 0);
        daysPlayed = PlayerPrefs.GetInt("daysPlayed", 0);
        wins = PlayerPrefs.GetInt("wins", 0);
        losses = PlayerPrefs.GetInt("losses", 0);
        miscStat1 = PlayerPrefs.GetInt(rd.RJ(), 0);
        miscStat2 = PlayerPrefs.GetInt(rd.Rj(), 0);
        miscStat3 = PlayerPrefs.GetInt(rd.RK(), 0);
        miscStat4 = PlayerPrefs.GetInt(rd.Rk(), 0);
        playTimeTank = PlayerPrefs.GetFloat("playTimeTank", 0);
        isSFX = PlayerPrefs.GetInt("isSFX", 1) == 1;
        musicEnabled = PlayerPrefs.GetInt("musicEnabled", 1) == 1;
        tankKills = PlayerPrefs.GetInt("tankKills", 0);
        tankDeaths = PlayerPrefs.GetInt("tankDeaths", 0);
        tankAssists = PlayerPrefs.GetInt("tankAssists", 0);
        tankShots = PlayerPrefs.GetInt("tankShots", 0);
        tankModeHits = PlayerPrefs.GetInt("tankModeHits", 0);
        tankCollected = PlayerPrefs.GetInt("tankCollected", 0);
        tankCaptures = PlayerPrefs.GetInt("tankCaptures", 0);
        tankBattleTimesEvent = PlayerPrefs.GetInt("tankBattleTimesEvent", 0);
        tankBattleTimesEventWon = PlayerPrefs.GetInt("tankBattleTimesEventWon", 0);

        // Set after every load; nothing in this class clears it.
        refreshPlayerStats = true;

        yield return true;
    }

    IEnumerator SavePrefs()
    {
        // Reconciles the two cash forms before they are written.
        CheckC();
        PlayerPrefs.SetString("playerName", this.playerName);
        // Saved as the plain amount and as six times it. LoadPrefs doubles the first and, on
        // Steam, checks it against the second.
        PlayerPrefs.SetInt("_cash1", GetCash());
        PlayerPrefs.SetInt("_cash3v2", GetCash() * 6);
        PlayerPrefs.SetInt("selectedCar", selectedCar);
        PlayerPrefs.SetInt("selectedColor", selectedColor);
        PlayerPrefs.SetInt("collectingFreebies", collectingFreebies ? 1 : 0);
        PlayerPrefs.SetInt("sawIntroHelpMessage", sawIntroHelpMessage ? 1 : 0);

        for (int i = 0; i < numCars; i++)
        {
            PlayerPrefs.SetInt(rd.qu() + i + rd.qV(), cars[i].unlocked ? 1 : 0);
            PlayerPrefs.SetInt(rd.qu() + i + rd.qv(), cars[i].hasUsedCar ? 1 : 0);
            PlayerPrefs.SetInt(rd.qu() + i + rd.qW(), cars[i].justUnlocked ? 1 : 0);

            PlayerPrefs.SetFloat(rd.qu() + i + rd.qw(), cars[i].carExperience);
            PlayerPrefs.SetFloat(rd.qu() + i + rd.qX(), cars[i].topSpeed);
            PlayerPrefs.SetFloat(rd.qu() + i + rd.qx(), cars[i].acceleration);
            PlayerPrefs.SetFloat(rd.qu() + i + rd.qY(), cars[i].dragMultiplier);
        }

        for (int i = 0; i < numTanks; i++)
        {
            PlayerPrefs.SetInt(rd.iF() + i + rd.qV(), tanksUnlocked[i] ? 1 : 0);
            PlayerPrefs.SetInt(rd.iF() + i + rd.Ih(), tanksTimeTotal[i]);
            PlayerPrefs.SetInt(rd.iF() + i + rd.II(), tanksTimeLeft[i]);
        }

        //Player Stats
        PlayerPrefs.SetInt("expLevel", experience);
        PlayerPrefs.SetInt(rd.Rb(), selectedTank);
        PlayerPrefs.SetInt(rd.RC(), selectedTankColor);
        PlayerPrefs.SetInt(rd.Rc(), lastSelectedSkin);
        PlayerPrefs.SetInt(rd.LC(), expLevel);
        PlayerPrefs.SetInt("cash", totalCash);
        PlayerPrefs.SetInt(rd.Rd(), lifetimeWins);
        PlayerPrefs.SetFloat("playTime", playTime);
        PlayerPrefs.SetInt("Score", score);
        PlayerPrefs.SetFloat("distanceDriven", distanceDriven);
        PlayerPrefs.SetInt("honks", horns);
        PlayerPrefs.SetInt("crashes", crashes);
        PlayerPrefs.SetInt("matches", matches);
        PlayerPrefs.SetFloat("driftDistance", driftDistance);
        PlayerPrefs.SetInt("driftAngles", driftAngles);
        PlayerPrefs.SetInt("daysPlayed", daysPlayed);
        PlayerPrefs.SetInt("wins", wins);
        PlayerPrefs.SetInt("losses", losses);
        PlayerPrefs.SetInt(rd.RJ(), miscStat1);
        PlayerPrefs.SetInt(rd.Rj(), miscStat2);
        PlayerPrefs.SetInt(rd.RK(), miscStat3);
        PlayerPrefs.SetInt(rd.Rk(), miscStat4);
        PlayerPrefs.SetFloat("playTimeTank", playTimeTank);
        PlayerPrefs.SetInt("isSFX", isSFX ? 1 : 0);
        PlayerPrefs.SetInt("musicEnabled", musicEnabled ? 1 : 0);
        PlayerPrefs.SetInt("tankKills", tankKills);
        PlayerPrefs.SetInt("tankDeaths", tankDeaths);
        PlayerPrefs.SetInt("tankAssists", tankAssists);
        PlayerPrefs.SetInt("tankShots", tankShots);
        PlayerPrefs.SetInt("tankModeHits", tankModeHits);
        PlayerPrefs.SetInt("tankCollected", tankCollected);
        PlayerPrefs.SetInt("tankCaptures", tankCaptures);
        PlayerPrefs.SetInt("tankBattleTimesEvent", tankBattleTimesEvent);
        PlayerPrefs.SetInt("tankBattleTimesEventWon", tankBattleTimesEventWon);

        // LevelManager's save and the Steam leaderboard upload run before PlayerPrefs.Save, so any
        // keys they set are flushed by the same call.
        LevelManager.instance.SaveStuff();

        if (GameUtils.IsSteam())
        {
            MINEVELSteamworks.A.UploadPersonalXPToLeaderboard();
        }

        PlayerPrefs.Save();

        yield return true;
    }

    public string GetDefaultName()
    {
        // Device names longer than 12 characters are cut to 12.
        string name = SystemInfo.deviceName;
        if (name.Length > 12)
            name = name.Substring(0, 12);

        // This exact device name is replaced by a numbered name. The int Random.Range(0, 99)
        // yields 0 to 98.
        if (name == "MacBook Pro")
            name = "Maniac" + UnityEngine.Random.Range(0, 99);

        return name;
    }

    public void GiveCash(int newCash)
    {
        // Applies any active cash boost.
        GiveCash(newCash, false);
    }

    void CheckC()
    {
        // Compares the plain amount with cash3 / 3. Example: cash 200 (a balance of 100) and cash3
        // 330 (110) disagree, so both reset to 100, giving cash 200 and cash3 300.
        if (GetCash() != cash3 / 3)
        {
            int smallestCash = Mathf.Min(GetCash(), cash3 / 3);
            cash = smallestCash * 2;
            cash3 = smallestCash * 3;
            Debug.LogError("WHY THE FUCK DID THIS HAPPEN");
        }

        cashLimit = cash / 2;
    }

    public void GiveCash(int newCash, bool ignoreCashBoost)
    {
        // The boost doubles only positive amounts, and only when ignoreCashBoost is false.
        // Negative amounts, which spend cash, are never doubled.
        if (ignoreCashBoost == false && M2HIAP.IsCashBoostActive() && newCash > 0)
            newCash *= 2;

        // Both forms move together: GiveCash(100) with a boost adds 200, so cash grows by 400 and
        // cash3 by 600.
        cash += newCash * 2;
        cash3 += newCash * 3;

        cashLimit = cash / 2;
        CheckC();

        // Negative amounts stop here. totalCash, the prompts, the UI and the sound react only to
        // earnings.
        if (newCash > 0)
        {
            totalCash += newCash;

            CheckIfWeCanBuyNewCars();

            if (GarageGUI.A != null)
                GarageGUI.A.UpdateCash();

            if (ShopGUI.instance != null)
                ShopGUI.instance.UpdateCash();

            if (GameUtils.AreWeInGame())
            {
                GameGUI.A.AddCashFeedback(newCash);

                // The sound plays only for gains of 500 or more, counted after any boost.
                if (newCash >= 500)
                {
                    AudioManager.A.PlaySound("shopping", Camera.main.transform, false, 1.0f, true, 1.0f);
                }

                LevelManager.instance.AddStatCashEarned(newCash);
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F5))
        {
            // F5 saves a screenshot at twice the screen resolution, named with the current minute
            // and second.
            Application.CaptureScreenshot("screenshot_m2hobbz_" + DateTime.Now.Minute + "_" + DateTime.Now.Second + ".png", 2);
            Debug.Log("YOU HAVE BEEN SCREENSHOTTED! GO CHECK THE FUCKING SCREENSHOTS FOLDER DUMBASS!!!");

        }
    }
    public void CheckIfWeCanBuyNewCars()
    {
        // Runs only inside a game and in car mode.
        if (GameUtils.AreWeInGame() && GameUtils.IsInTankMode() == false)
        {
            List<int> newCarsToBuy = new List<int>();
            for (int i = 0; i < cars.Length; i++)
            {
                CarInfo carInfo = cars[i];
                // A car qualifies when it is locked, not yet announced (hasUsedCar false),
                // affordable and within the player's level.
                if (carInfo.unlocked == false && carInfo.hasUsedCar == false && GetCash() >= carInfo.price && GetPlayerLevel() >= carInfo.levelNeeded)
                {
                    if (carInfo.specialUnlockType == CarSpecialUnlockType.none || carInfo.hasUsedCar == true)
                    {
                        if (Application.isWebPlayer == false || carInfo.standardCarUnlocked == false)
                        {
                            // Setting hasUsedCar marks the car as announced, so later calls skip
                            // it. SavePrefs persists the flag.
                            carInfo.hasUsedCar = true;
                            newCarsToBuy.Add(i);
                        }
                    }
                }
            }

            if (newCarsToBuy.Count > 0)
            {
                string finalString = Language.Get("NEW CARS AVAILABLE", "Popups") + ":";

                foreach (int car in newCarsToBuy)
                {
                    // Each name is followed by a comma and a space. The Remove below cuts the
                    // final two characters, so the list does not end with them.
                    finalString += "\n" + GameUtils.GetVehicleName(car) + ", ";
                }

                finalString = finalString.Remove((finalString.Length - 2));
                EventGUI.A.ShowFeedback(finalString, Color.white, 5.0f);
                GameGUI.A.ShowGarageButton(newCarsToBuy.Count);
            }
        }

    }

    public void CheckIfWeUnlockedNewCars()
    {
        if (GameUtils.AreWeInGame() && GameUtils.IsInTankMode() == false)
        {
            List<int> newCarsToBuy = new List<int>();
            for (int i = 0; i < cars.Length; i++)
            {
                CarInfo carInfo = cars[i];
                // Unlike the purchase check, this uses justUnlocked, ignores price and leaves the
                // flag as it is, so a car can be listed again on a later call.
                if (carInfo.unlocked == false && carInfo.justUnlocked && GetPlayerLevel() >= carInfo.levelNeeded)
                {
                    if (carInfo.specialUnlockType == CarSpecialUnlockType.none || carInfo.hasUsedCar == true)
                    {
                        if (Application.isWebPlayer == false || carInfo.standardCarUnlocked == false)
                        {
                            newCarsToBuy.Add(i);
                        }
                    }
                }
            }

            if (newCarsToBuy.Count > 0)
            {
                string finalString = Language.Get("NEW CARS UNLOCKED", "Popups") + ":";

                foreach (int car in newCarsToBuy)
                {
                    finalString += "\n" + GameUtils.GetVehicleName(car) + ", ";
                }

                finalString = finalString.Remove((finalString.Length - 2));
                EventGUI.A.ShowFeedback(finalString, Color.white, 5.0f);
                GameGUI.A.ShowGarageButton(newCarsToBuy.Count);
            }
        }
    }

    public int GetPlayerLevel()
    {
        return Mathf.FloorToInt(GetPlayerLevelFloat());
    }


    public float GetPlayerLevelFloat()
    {
        // Starts at 1 and adds each unlocked car's level, mapped from 0.1..1 to 0..1 and clamped.
        // Two unlocked cars at 0.55 and 1.0 give 1 + 0.5 + 1 = 2.5.
        float level = 1f;
        foreach (CarInfo car in cars)
        {
            if (car.unlocked)
            {
                level += Mathf.InverseLerp(0.1f, 1.0f, GameUtils.GetCarLevel(car));
            }
        }
        return level;
    }

    public int GetPlayerBattleLevel()
    {
        return Mathf.FloorToInt(GetPlayerBattleLevelFloat());
    }

    public float GetPlayerBattleLevelFloat()
    {
        float level = 1f;
        // Experience is spent level by level: 1000 for the first step, then 250 more for each
        // following step. Example: 2500 leaves 1500 after reaching level 2 and 250 after reaching
        // level 3, when the next step needs 1500. 250/1500 adds 0.167, giving 3.167.
        float cashLeft = experience;
        float neededCash = 1000f;
        while (cashLeft > neededCash)
        {
            cashLeft -= neededCash;
            level += 1f;
            neededCash += 250f;
        }
        level += Mathf.InverseLerp(0f, neededCash, cashLeft);
        // Capped at 99.
        if (level >= 99.0f)
            level = 99.0f;

        return level;
    }

    public float GetGameProgress()
    {
        float carProgress = 0f;
        foreach (var car in cars)
        {
            // Each car adds its level above 0.1, so dividing by 0.9 per available car maps fully
            // levelled cars to 1.
            carProgress += GameUtils.GetCarLevel(car) - 0.1f;
        }
        carProgress /= (GetNumAvailableCars() * 0.9f);

        float achievementProgress = (float)Achievements.instance.GetUnlockedAchievments() / (float)Achievements.instance.GetTotalAvailableAchievements();

        float platformProgress = 0f;
        int availableLevelCount = 0;
        // Only platform indices 0 to 3 that are not locked count toward the average.
        for (int i = 0; i < 4; i++)
        {
            if (!LevelManager.instance.IsLevelLockedForPlatform(i))
            {
                platformProgress += LevelManager.instance.GetLevelProgress(i);
                availableLevelCount++;
            }
        }

        platformProgress /= availableLevelCount;

        // Equal-weight mean of the car, achievement and platform fractions.
        return (carProgress + achievementProgress + platformProgress) / 3.0f;
    }

    public int GetNumAvailableCars()
    {
        return numAvailableCars;
    }

    public int GetNumUnlockedCars()
    {
        int numberOfUnlockedCars = 0;
        for (int i = 0; i < numCars; i++)
        {
            if (cars[i].unlocked)
                numberOfUnlockedCars++;
        }

        return numberOfUnlockedCars;
    }

    public int GetNumMaxedCars()
    {
        int numberOfUnlockedCars = 0;
        for (int i = 0; i < numCars; i++)
        {
            // Counts only cars whose GetCarLevel is exactly 1.
            if (GameUtils.GetCarLevel(cars[i]) == 1)
                numberOfUnlockedCars++;
        }

        return numberOfUnlockedCars;
    }

    public int GetTotalCashEarned()
    {
        return totalCash;
    }

    public int GetLifetimeWins()
    {
        return lifetimeWins;
    }

    public string GetPlayTime()
    {
        // Splits seconds into whole hours and remaining whole minutes: 3725 s gives "1h 02".
        int hour = Mathf.FloorToInt(playTime / 3600);
        int min = Mathf.FloorToInt((playTime - hour * 3600) / 60);
        return hour + "h " + min.ToString("00");


    }

    public string GetTankPlayTime()
    {
        // Same format for the tank-mode play time.
        int hour = Mathf.FloorToInt(playTimeTank / 3600);
        int min = Mathf.FloorToInt((playTimeTank - hour * 3600) / 60);
        return hour + "h " + min.ToString("00");

    }

    public int GetTotalScore()
    {
        return score;
    }

    public int GetTotalDistance()
    {
        // Divided by 1000 and floored: 2500 gives 2.
        return Mathf.FloorToInt(distanceDriven / 1000);
    }

    public int GetTotalHorns()
    {
        return horns;
    }

    public int GetTotalCrashes()
    {
        return crashes;
    }

    public int GetTotalMatches()
    {
        return matches;
    }

    public int GetTotalDriftDistance()
    {
        // Floored, with no scaling.
        return Mathf.FloorToInt(driftDistance);
    }
}
