/*
 * Fills an NGUI garage screen with car or tank stats, cash, colors and unlock state for the
 * vehicle the player is viewing. Start waits until PlayerManager.A.refreshPlayerStats is true,
 * then reads cash and colors and records the player's cars that are flagged both justUnlocked and
 * isNew. SetUnlockInfo uses that list to place a marker and refresh the badge counts, clears the
 * viewed car's justUnlocked flag, and chooses between the owned panel, the unlock price, the
 * shop-level button and an explanatory message. It also rewires the UIButtonKeys links so joystick
 * navigation only reaches visible buttons. Many branches depend on GameUtils.IsInTankMode and on
 * whether the tutorial is running.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GarageGUI : MonoBehaviour
{
    /// <summary>
    /// Assigned to the most recently awakened instance in Awake.
    /// </summary>
    public static GarageGUI A;

    public UILabel arv;
    public UILabel a;
    public GameObject arw;
    public UILabel B;
    public GameObject arx;
    public UILabel b;
    public UILabel C;
    public UIPanel ary;
    public UIPanel arz;
    public UISlider asa;
    public UILabel c;
    public UILabel D;
    public UILabel d;
    public UILabel E;
    public UILabel e;
    public UISlider asb;
    public UISlider asc;
    public UISlider asd;
    public UISlider ase;
    public GameObject asf;
    public UILabel F;
    public Transform asg;
    public UILabel f;
    public Transform ash;
    public GameObject asi;
    public GameObject asj;
    public GameObject ask;
    public GameObject asl;
    public UILabel G;
    public UILabel g;
    public UILabel H;
    /// <summary>
    /// All of these are deactivated in Awake while the tutorial is running.
    /// </summary>
    public GameObject[] asm;
    public GameObject asn;
    public GameObject aso;

    public UISlider asq;
    public UISlider asr;
    public UISlider ass;
    public UILabel h;
    public UILabel I;
    public UILabel i;
    public UISprite ast;
    public UISprite asu;
    public UISprite asv;
    public UILabel J;
    public UILabel j;
    public UIPanel asw;
    public GameObject asx;
    public UIButtonKeys asy;
    public UIButtonKeys asz;


    /// <summary>
    /// Filled once in Start and never shrunk, so SetNewCars relies on each car's justUnlocked flag,
    /// not on membership, to stop counting a car.
    /// </summary>
    List<CarInfo> newCars = new List<CarInfo>();

    /// <summary>
    /// During the tutorial, starts the scale tweens on asn and aso and hides every object in asm;
    /// with a joystick, asn also receives initial focus and the links that would lead away from it
    /// are cut.
    /// </summary>
    void Awake()
    {
        A = this;
        if (Tutorial.DoingTutorial())
        {
            asn.GetComponent<TweenScale>().enabled = true;
            aso.GetComponent<TweenScale>().enabled = true;
            foreach (var obj in asm)
            {
                obj.SetActive(false);
            }
            if (GameUtils.HasJoystick())
            {
                // A was assigned just above, so A.asn is this instance's asn.
                UICamera.selectedObject = A.asn;
                asy.selectOnUp = null;
                aso.GetComponent<UIButtonKeys>().selectOnLeft = null;
            }
        }
    }

    /// <summary>
    /// Runs as a coroutine and yields one frame at a time, so cash, colors and the car list are
    /// read only after the player stats are refreshed.
    /// </summary>
    IEnumerator Start()
    {
        while (!PlayerManager.A.refreshPlayerStats)
            yield return 0;
        UpdateCash();
        UpdateColors();
        if (GameUtils.IsInTankMode())
        {
            UpdateTankGlobalStats();
        }

        // With no shop, or during the tutorial, asi is destroyed and ash is moved to a fixed x
        // while keeping its y and z.
        if (!GameUtils.HasShop() || Tutorial.DoingTutorial())
        {
            Destroy(asi);
            ash.localPosition = new Vector3(-258.5024f, ash.localPosition.y, ash.localPosition.z);
        }
        foreach (var car in PlayerManager.A.cars)
        {
            // Only cars flagged both justUnlocked and isNew are tracked as new for this visit.
            if (car.justUnlocked && car.isNew)
                newCars.Add(car);
        }

        SetNewCars();
    }

    /// <summary>
    /// Counts tracked cars still flagged justUnlocked. Cars whose index is below PlayerManager.A.selectedCar count as old,
    /// above as new, and equal counts as neither. A badge is hidden when its count is zero.
    /// </summary>
    void SetNewCars()
    {
        // In tank mode the badges are left in whatever state they already have.
        if (GameUtils.IsInTankMode())
            return;

        int oldInstantly = 0;
        int newInstantly = 0;
        foreach (var car in newCars)
        {
            if (car.justUnlocked)
            {
                if (car.index < PlayerManager.A.selectedCar)
                {
                    oldInstantly++;
                }
                else if (car.index > PlayerManager.A.selectedCar)
                {
                    newInstantly++;
                }
            }
        }

        g.transform.parent.gameObject.SetActive(newInstantly > 0);
        if (newInstantly > 0)
        {
            g.text = newInstantly + "";
        }

        H.transform.parent.gameObject.SetActive(oldInstantly > 0);
        if (oldInstantly > 0)
        {
            H.text = oldInstantly + "";
        }
    }

    /// <summary>
    /// carLevel is mapped so that 0.1 gives slider 0 and 1.0 gives 1; carLevel 0.55 shows level 5
    /// and slider 0.5. Each stat maps 1..10 onto 0..1, so 4 gives (4-1)/9, about 0.33. The code
    /// does not clamp values outside these ranges.
    /// </summary>
    public void SetCarStats(float carLevel, int topspeed, int accel, int nitro, int handling)
    {
        // asa is the only widget checked; if it is null, nothing is set and an error is logged.
        if (asa != null)
        {
            c.text = Language.Get(Symbols.Top_speed_colon, Symbols.Level) + Symbols.multspace + (int)(carLevel * 10);
            asa.sliderValue = (carLevel - 0.1f) / 0.9f;

            D.text = Language.Get(Symbols.Top_speed_colon, Symbols.Level) + Symbols.multspace + topspeed;
            d.text = Language.Get(Symbols.Acceleration_colon, Symbols.Level) + Symbols.multspace + accel;
            E.text = Language.Get(Symbols.Nitro_colon, Symbols.Level) + Symbols.multspace + nitro;
            e.text = Language.Get(Symbols.Handling_colon, Symbols.Level) + Symbols.multspace + handling;

            // The numerator is an int, but dividing by the float 9.0 keeps the result fractional.
            asc.sliderValue = (handling - 1) / (10 - 1.0f);
            asb.sliderValue = (nitro - 1) / (10 - 1.0f);
            asd.sliderValue = (accel - 1) / (10 - 1.0f);
            ase.sliderValue = (topspeed - 1) / (10 - 1.0f);
        }
        else
        {
            Debug.LogError(Symbols.Garage_GUI_is_not_available_right_now);
        }
    }

    /// <summary>
    /// The level label shows the whole battle level, and the slider shows progress toward the next
    /// one: a battle level of 7.4 gives slider 0.4. Tank stats are divided by 10 directly, so 0 is
    /// empty and 10 is full, whereas car stats start at 1.
    /// </summary>
    public void SetTankStats(int weight, int fireRate, int firePower, int topspeed, int accel, int nitro, int handling, int kills, int deaths)
    {
        c.text = Language.Get(Symbols.Top_speed_colon, Symbols.Level) + Symbols.multspace + PlayerManager.A.GetPlayerBattleLevel();
        asa.sliderValue = PlayerManager.A.GetPlayerBattleLevelFloat() - PlayerManager.A.GetPlayerBattleLevel();

        D.text = topspeed + Symbols.multspace;
        d.text = accel + Symbols.multspace;
        E.text = nitro + Symbols.multspace;
        e.text = handling + Symbols.multspace;

        i.text = firePower + Symbols.multspace;
        I.text = fireRate + Symbols.multspace;
        h.text = weight + Symbols.multspace;

        asc.sliderValue = handling / 10.0f;
        asb.sliderValue = nitro / 10.0f;
        asd.sliderValue = accel / 10.0f;
        ase.sliderValue = topspeed / 10.0f;
        asr.sliderValue = fireRate / 10.0f;
        ass.sliderValue = firePower / 10.0f;
        asq.sliderValue = weight / 10.0f;

        float kd = 0;
        // With zero deaths kd stays 0, which avoids dividing by zero; 9 kills and 4 deaths give
        // 2.25.
        if (deaths != 0)
            kd = (float)kills / (float)deaths;
        string statsLabel = "" + Language.Get(Symbols.Kills, Symbols.M) + Symbols.space + kills + Symbols.multspace +
                            Language.Get(Symbols.Deaths, Symbols.M) + Symbols.space + deaths + Symbols.multspace +
                            Language.Get(Symbols.KD, Symbols.M) + Symbols.space + kd.ToString(Symbols.zero_point_zero_zero);

        J.text = statsLabel;
    }

    /// <summary>
    /// Mass 2 or less is light, 3 to 5 is medium, and 6 or more is heavy.
    /// </summary>
    public void SetBaseStats(int mass)
    {
        if (mass < 3)
            a.text = Language.Get(Symbols.light_weight, Symbols.GET_PREFIX);
        else if (mass < 6)
            a.text = Language.Get(Symbols.medium_weight, Symbols.GET_PREFIX);
        else
            a.text = Language.Get(Symbols.heavy_weight, Symbols.GET_PREFIX);
    }

    public void UpdateTankGlobalStats()
    {
        float accuracy = 0;
        // Accuracy is a percentage: 30 hits from 120 shots give 25. With zero shots it stays 0.
        if (PlayerManager.A.tankShots != 0)
            accuracy = PlayerManager.A.tankModeHits * 100f / PlayerManager.A.tankShots;

        float kd = 0;
        if (PlayerManager.A.tankDeaths != 0)
            kd = (float)PlayerManager.A.tankKills / (float)PlayerManager.A.tankDeaths;

        var coloredNumber = Symbols.ColoredNumberStart;
        var coloredNumberEnd = Symbols.tag_color_end;
        // The format string receives 23 arguments: an empty string, then eleven pairs of a
        // localized name and a colored value. Placeholder order must match this argument order.
        var formatted = string.Format(Symbols.Sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_sub_header_,
            string.Empty,
            Language.Get(Symbols.Kills, Symbols.M),
            coloredNumber + PlayerManager.A.tankKills + coloredNumberEnd,
            Language.Get(Symbols.Deaths, Symbols.M),
            coloredNumber + PlayerManager.A.tankDeaths + coloredNumberEnd,
            Language.Get(Symbols.KD, Symbols.M),
            coloredNumber + kd.ToString(Symbols.zero_point_zero_zero) + coloredNumberEnd,
            Language.Get(Symbols.Assists, Symbols.M),
            coloredNumber + PlayerManager.A.tankAssists + coloredNumberEnd,
            Language.Get(Symbols.Shots_fired, Symbols.M),
            coloredNumber + PlayerManager.A.tankShots + coloredNumberEnd,
            Language.Get(Symbols.Hits, Symbols.M),
            coloredNumber + PlayerManager.A.tankModeHits + coloredNumberEnd,
            Language.Get(Symbols.Accuracy, Symbols.M),
            coloredNumber + accuracy.ToString(Symbols.zero_point_zero_zero) + Symbols.percent + coloredNumberEnd,
            Language.Get(Symbols.Collected, Symbols.M),
            coloredNumber + PlayerManager.A.tankCollected + coloredNumberEnd,
            Language.Get(Symbols.Games_played, Symbols.Level),
            coloredNumber + PlayerManager.A.tankBattleTimesEvent + coloredNumberEnd,
            Language.Get(Symbols.Play_time_lower_case, Symbols.Level),
            coloredNumber + PlayerManager.A.GetTankPlayTime() + coloredNumberEnd,
            Language.Get(Symbols.Captures, Symbols.M),
            coloredNumber + PlayerManager.A.tankCaptures + coloredNumberEnd);

        j.text = formatted;
    }

    public void SetVehicleName(string name)
    {
        F.text = name;
    }

    /// <summary>
    /// Reads PlayerManager state and the list from Start, so it should be called after Start has
    /// finished. The message checks further down are ordered: starter, web, special unlock, then
    /// level. The first match sets f.
    /// </summary>
    public void SetUnlockInfo(CarInfo info)
    {
        if (Tutorial.DoingTutorial() && !GameUtils.HasJoystick())
        {
            // In the tutorial without a joystick, asf is shown only when the selected car is not
            // index 0.
            asf.SetActive(PlayerManager.A.selectedCar != 0);
        }
        ask.SetActive(false);

        // Badge counts are refreshed before justUnlocked is cleared, so they still include this car until
        // the next refresh.
        if (newCars.Contains(info))
        {
            SetNewCars();
            info.justUnlocked = false;
            asg.gameObject.SetActive(true);
            // Places the marker to the right of the name label, offset by the printed width times
            // 50 and 20 units lower. It measures the current F.text, so SetVehicleName must run
            // first for the marker to line up.
            asg.localPosition = new Vector3(F.transform.localPosition.x + F.font.CalculatePrintedSize(F.text, true, UIFont.SymbolStyle.None).x * 50, F.transform.localPosition.y - 20, F.transform.localPosition.z);
        }
        else
        {
            asg.gameObject.SetActive(false);
        }

        var special = info.specialUnlockType != CarSpecialUnlockType.none;
        var web = Application.isWebPlayer && info.standardCarUnlocked;
        // Index 5 is blocked only in the web player and only when Branding.IsA10Site is false.
        var starter = info.index == 5 && (Application.isWebPlayer && !Branding.IsA10Site());
        var level = PlayerManager.A.GetPlayerLevel();
        // hasUsedCar alone makes the car available; otherwise it needs no special unlock, a high enough
        // level, and no web or starter restriction.
        var canLock = info.hasUsedCar || (!special && level >= info.levelNeeded && !web && !starter);
        // Availability plus unlocked shows the owned-car panel; availability without unlocked shows the
        // unlock button.
        var capAndLock = canLock && info.unlocked;

        if (GameUtils.IsInTankMode())
        {
            // Tank mode only toggles arx; outside tank mode it slides to x 0 when owned and to x
            // 750 otherwise.
            arx.SetActive(capAndLock);
        }
        else if (capAndLock)
        {
            TweenPosition.Begin(arx, 0.25f, new Vector3(0, arx.transform.localPosition.y, 0)).method = UITweener.Method.EaseOut;
            asz.selectOnUp = aso.GetComponent<UIButtonKeys>();
            if (Tutorial.DoingTutorial())
            {
                asy.selectOnUp = aso.GetComponent<UIButtonKeys>();
            }
            asx.GetComponent<UIButtonKeys>().selectOnRight = aso.GetComponent<UIButtonKeys>();
        }
        else
        {
            TweenPosition.Begin(arx, 0.25f, new Vector3(750, arx.transform.localPosition.y, 0)).method = UITweener.Method.EaseOut;
            if (Tutorial.DoingTutorial())
            {
                asz.selectOnUp = null;
            }
            else
            {
                asz.selectOnUp = asx.GetComponent<UIButtonKeys>();
            }
            asx.GetComponent<UIButtonKeys>().selectOnRight = null;
        }

        // The car is available but not yet owned.
        var unlock = canLock && !info.unlocked;

        if (unlock)
        {
            // The unlock button becomes the selectOnDown target of both navigation keys.
            asy.selectOnDown = arw.GetComponent<UIButtonKeys>();
            asz.selectOnDown = arw.GetComponent<UIButtonKeys>();
            if (GameUtils.IsInTankMode())
            {
                // In tank mode, asz loses its right link while the unlock button is shown and gets
                // aso back otherwise.
                asz.selectOnRight = null;
            }
            arw.gameObject.SetActive(true);
            B.text = GameUtils.GetColoredMoneyString(info.price);
            f.text = string.Empty;
        }
        else
        {
            asy.selectOnDown = null;
            asz.selectOnDown = null;
            if (GameUtils.IsInTankMode())
            {
                asz.selectOnRight = aso.GetComponent<UIButtonKeys>();
            }
            arw.gameObject.SetActive(false);
        }

        if (GameUtils.IsInTankMode())
        {
            asl.SetActive(false);
        }
        else
        {
            // Runs after the unlock branch, so when shown it takes over the selectOnDown navigation targets.
            var shopLevel = capAndLock && GameUtils.GetCarLevel() < 1 && !Tutorial.DoingTutorial();
            // shopLevel requires capAndLock, so the unlock branch above had already cleared the
            // selectOnDown links before they are set here.
            asl.SetActive(shopLevel);
            if (shopLevel)
            {
                asy.selectOnDown = asl.GetComponent<UIButtonKeys>();
                asz.selectOnDown = asl.GetComponent<UIButtonKeys>();
            }
            // G is refreshed whenever car level is below 1, even if asl is hidden. It is green
            // when cash covers the cost and red otherwise; cost 5000 against cash 4999 shows red.
            if (GameUtils.GetCarLevel() < 1)
            {
                G.text = (info.buyMaxLevelCost <= PlayerManager.A.GetCash() ? Symbols.GREEN_COLOR_TAG : Symbols.RED_COLOR_TAG) +
                         Symbols.dollar + info.buyMaxLevelCost.ToString(Symbols.number_no_points);
            }
        }

        asj.SetActive(false);

        if (starter)
        {
            f.text = Language.Get(Symbols.cant_be_bought_in_starter_mode, Symbols.GET_PREFIX);
        }
        else if (web)
        {
            // The web message is shown even when hasUsedCar made the car available; only the check
            // below can clear it.
            asj.SetActive(true);
            f.text = Language.Get(Symbols.cant_be_bought_in_web_player, Symbols.GET_PREFIX);
        }
        else if (special && !info.hasUsedCar)
        {
            // Social-media unlocks show the ask object with no text; other special types get the
            // non-buyable message.
            if (info.specialUnlockType == CarSpecialUnlockType.socialmedia)
            {
                f.text = string.Empty;
                ask.SetActive(true);
            }
            else {
                f.text = Language.Get(Symbols.non_buyable_special_unlock, Symbols.GET_PREFIX);
            }
        }
        else if (!canLock)
        {
            // Reached only when level is below levelNeeded, so this is at least 1; level 3 against levelNeeded 7
            // gives 4.
            var remainingLevels = info.levelNeeded - PlayerManager.A.GetPlayerLevel();
            f.text = Language.Get(Symbols.unlocked_on_level_prefix, Symbols.GET_PREFIX) + Symbols.multspace + info.levelNeeded + Symbols.multspace +
                     Language.Get(Symbols.or_after, Symbols.GET_PREFIX) + Symbols.multspace + remainingLevels + Symbols.multspace +
                     Language.Get(Symbols.battles_prefix, Symbols.GET_PREFIX);
        }

        // Runs last, so an owned and available car ends with an empty message whatever an earlier
        // branch wrote.
        if (info.unlocked)
        {
            if (canLock)
                f.text = string.Empty;
        }
    }

    void Update()
    {
        // Only in standalone builds or the editor, F11 toggles the first Camera found among this
        // object's children.
        if (GameUtils.IsStandalone() || Application.isEditor)
        {
            if (Input.GetKeyDown(KeyCode.F11))
            {
                var cam = this.transform.GetComponentInChildren<Camera>();
                cam.enabled = !cam.enabled;
            }
        }
    }

    public void UpdateCash()
    {
        // Reformats the current cash each call; it must be called again after cash changes.
        b.text = PlayerManager.A.GetCash().ToString(Symbols.number_no_points);
    }

    /// <summary>
    /// Only in tank mode. The selected tank color, car color and skin indexes must be valid for
    /// colors and colorTextures.
    /// </summary>
    public void UpdateColors()
    {
        if (!GameUtils.IsInTankMode())
            return;

        ast.color = PlayerManager.A.colors[PlayerManager.A.selectedTankColor];
        asu.color = PlayerManager.A.colors[PlayerManager.A.selectedColor];
        asv.spriteName = PlayerManager.A.colorTextures[PlayerManager.A.lastSelectedSkin].name;
    }
}
