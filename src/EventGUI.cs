/*
 * Drives an event HUD built from NGUI widgets: a queue of pop-up feedback texts, a sliding
 * scoreboard, a tank-battle result panel with an animated level bar, an announcement banner, a
 * timed two-line special message and an event text with a trailing number. Awake caches scales and
 * hides widgets, and Start clears the banner, so other code can call in through the static
 * instance from then on. Feedback messages flow through a list that a single coroutine drains in
 * order. Scoreboards are rebuilt as newline-separated columns from Photon player custom
 * properties, with NGUI colour tags marking the local player.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class EventGUI : MonoBehaviour
{

    /// <summary>
    /// Set to the latest instance in Awake, so the public methods are reached through this field.
    /// </summary>
    public static EventGUI A;

    public UILabel ajw;

    public GameObject ajx;
    public UILabel a;
    public UILabel B;
    public UILabel b;
    public UILabel C;
    public UILabel c;
    public UILabel D;
    public GameObject ajy;
    private UISprite announcementSprite;
    public UISprite aka;
    public UILabel d;
    public UILabel E;
    public UILabel e;
    public UILabel F;
    private bool scoreboardVisible;
    public Transform[] akc;
    private Vector3 eventTextScale;
    private List<FeedbackText> feedbackQueue = new List<FeedbackText>();
    public GameObject akf;
    public UILabel f;
    public UILabel G;
    public UILabel g;
    public UILabel H;
    public UILabel h;
    public UILabel I;
    public float battleLevel;
    public float newBattleLevel;
    public UISlider aki;
    public UILabel i;
    public UILabel J;
    public UILabel j;
    public UILabel K;
    public UILabel k;
    public UILabel L;
    public Transform akj;
    public Transform akk;
    public AudioClip akl;
    public bool eventOver;

    void Awake()
    {
        EventGUI.A = this;
        // The feedback label stays invisible at zero scale until FeedbackRoutine scales it up.
        this.ajw.transform.localScale = Vector3.zero;
        this.announcementSprite = this.ajy.transform.GetComponentInChildren<UISprite>();
        this.aka.gameObject.SetActive(false);
        this.d.gameObject.SetActive(false);
        this.E.gameObject.SetActive(false);
        // The event text's authored scale is kept so SetEventText can restore it whenever the
        // message changes.
        this.eventTextScale = this.e.transform.localScale;
        // Exactly one of akk and akj is active: akk on web builds, akj elsewhere.
        if (!GameUtils.IsWeb())
        {
            this.akk.gameObject.SetActive(false);
            this.akj.gameObject.SetActive(true);
        }
        else
        {
            this.akk.gameObject.SetActive(true);
            this.akj.gameObject.SetActive(false);
        }
        // Converts the screen aspect into GUI units and leaves 1000 units for other elements. For
        // example, if GUI_HEIGHT were 1000 on a 16:9 screen, the width would be about 1778 and the
        // line width about 778.
        float virtualWidth = GUIUtils.GUI_HEIGHT * (((float) Screen.width) / ((float) Screen.height));
        float lineWidth = virtualWidth - 1000f;
        this.e.lineWidth = (int) lineWidth;
    }

    void Start()
    {
        // An empty message with a negative delay fades the banner out and starts no removal timer.
        SetEventAnnouncement(string.Empty, -1f);
    }

    public void ShowFeedback(string text)
    {
        this.ShowFeedback(text, Color.black, 1f);
    }

    /// <summary>
    /// The routine is started only when the list goes from empty to one item. The first item is
    /// removed only after it has been shown, so the count stays above zero while the routine runs,
    /// and later calls just queue behind it.
    /// </summary>
    public void ShowFeedback(string text, Color color, float textShowTime)
    {
        FeedbackText item = new FeedbackText();
        item.text = text;
        item.color = color;
        item.showTime = textShowTime;
        this.feedbackQueue.Add(item);
        if (this.feedbackQueue.Count == 1)
        {
            base.StartCoroutine(this.FeedbackRoutine());
        }
    }

    /// <summary>
    /// Callers set battleLevel and newBattleLevel first. The routine counts one up to the other.
    /// </summary>
    public void AnimateProgressbar()
    {
        base.StartCoroutine(this.ProgressbarRoutine());
    }

    private IEnumerator ProgressbarRoutine()
    {
        yield return new WaitForSeconds(1f);
        if (PlayerManager.A.isSFX)
        {
            // The looping sound's pitch is raised a little each step. For example, 160 steps add
            // 0.16, and the pitch is reset to 1 at the end.
            this.audio.Play();
        }
        // The integer part of battleLevel is the level and the fractional part is progress within it. Each
        // step adds 0.005, so going from 2.3 to 3.1 takes about 160 steps. Because the test is <=,
        // battleLevel can end up to 0.005 above newBattleLevel.
        while (this.battleLevel <= this.newBattleLevel)
        {
            float previous = this.battleLevel;
            this.battleLevel += 0.005f;
            // A 0.001 s wait resumes no sooner than the next frame, so the bar advances about one
            // step per frame.
            yield return new WaitForSeconds(0.001f);
            // Only the fractional part drives the slider. At 2.75 the bar shows 75% of the way
            // from level 2 to level 3.
            this.aki.sliderValue = this.battleLevel % 1f;
            this.audio.pitch += 0.001f;
            float level = (float) Math.Floor(this.battleLevel);
            this.i.text = level.ToString();
            this.J.text = (level + 1f) + string.Empty;
            // When the fractional part drops, battleLevel has crossed a whole number, so a level-up sound
            // plays once per boundary.
            if (this.battleLevel % 1f < previous % 1f)
            {
                AudioManager.A.PlaySound(rd.ig());
            }
        }
        this.audio.Stop();
        if (PlayerManager.A.isSFX)
        {
            this.audio.PlayOneShot(this.akl);
        }
        this.audio.pitch = 1f;
    }

    private IEnumerator FeedbackRoutine()
    {
        while (this.feedbackQueue.Count != 0)
        {
            // The item stays at index 0 while it is shown, so messages play strictly in the order
            // they were queued.
            AudioManager.A.PlaySound(rd.qa());
            FeedbackText feedback = this.feedbackQueue[0];
            float showTime = feedback.showTime;
            this.ajw.color = feedback.color;
            this.ajw.text = feedback.text;
            this.ajw.transform.localScale = Vector3.one * 0.0001f;
            float tweenTime = 0.25f;
            TweenScale.Begin(this.ajw.gameObject, tweenTime, Vector3.one * 75f).method = UITweener.Method.EaseOut;
            // Each message takes tweenTime + showTime + tweenTime in total. With showTime 1 that
            // is 0.25 + 1 + 0.25 = 1.5 s.
            yield return new WaitForSeconds(tweenTime + showTime);
            TweenScale.Begin(this.ajw.gameObject, tweenTime, Vector3.one * 0.0001f).method = UITweener.Method.EaseIn;
            yield return new WaitForSeconds(tweenTime);
            // Removing the item only now keeps ShowFeedback from starting a second routine while
            // this one is still showing it.
            this.feedbackQueue.Remove(feedback);
        }
    }

    public void EnableScoreboard(bool show)
    {
        // Repeated calls with the same value do nothing, so the slide tween is not restarted. When
        // hidden the panel sits at x = -750, and when shown at the origin.
        if (show != this.scoreboardVisible)
        {
            this.scoreboardVisible = show;
            Vector3 to = !show ? new Vector3(-750f, 0f, 0f) : Vector3.zero;
            TweenPosition.Begin(this.ajx, 0.5f, to).method = UITweener.Method.EaseOut;
        }
    }

    public void EnableTankBattleScoreboard(bool show)
    {
        if (show)
        {
            // The slider is set to the current fraction before the animation starts, so the bar
            // begins from the stored level instead of its last value.
            this.aki.sliderValue = this.battleLevel % 1f;
            this.AnimateProgressbar();
        }
        this.eventOver = show;
        this.akf.SetActive(show);
        // The tank-battle panel and the regular scoreboard are shown as opposites, and the akc
        // objects follow the regular scoreboard.
        this.EnableScoreboard(!show);
        foreach (Transform transform in this.akc)
        {
            transform.gameObject.SetActive(!show);
        }
        if (GameUtils.IsMobile())
        {
            GameGUI.A.aop.gameObject.SetActive(!show);
            if (!show)
            {
                MobileGUI.instance.OnDisable();
            }
        }
        // While the result panel is shown, menuOpen is true, and hiding the panel sets it back to
        // false.
        GameGUI.menuOpen = show;
    }

    public void SetScoreTabText(string text)
    {
        this.B.text = text + "K/Deaths";
    }

    /// <summary>
    /// rankings is indexed alongside players and must be at least as long. A ranking of 0 gives a
    /// blank kill cell and a "-" rank.
    /// </summary>
    public void UpdateTankBattleScoreboard(PhotonPlayer[] players, int[] rankings)
    {
        string names = string.Empty;
        string kills = string.Empty;
        string ranks = string.Empty;
        string assists = string.Empty;
        string deaths = string.Empty;
        string damage = string.Empty;
        for (int i = 0; i < players.Length; i++)
        {
            PhotonPlayer player = players[i];
            string masterTag = string.Empty;
            if (Application.isEditor)
            {
                masterTag = (!player.isMasterClient) ? string.Empty : " (MASTER)";
            }
            // NGUI colour markup: the local player's row is tinted, and "[-]" closes the colour
            // after each cell.
            string color = (!player.isLocal) ? "[ffffff]" : "[d8d30b]";
            names = names + color + GameManager.A.GetName(player) + masterTag + "[-]\n";
            if (rankings[i] == 0)
            {
                kills = kills + "\n";
            }
            else
            {
                // The stored "kill" value is unboxed as float, so it must have been stored as a
                // float.
                kills = kills + color + Mathf.Floor((float) player.customProperties["kill"]) + "[-]\n";
            }
            string rank = (rankings[i] != 0) ? rankings[i].ToString() : "-";
            ranks = ranks + rank + "\n";
            // Assists, deaths and damage add a line only when their property is present. The kill
            // and rank columns always add one.
            if (player.customProperties["asistkill"] != null)
            {
                assists = assists + color + ((int) player.customProperties["asistkill"]) + "[-]\n";
            }
            if (player.customProperties["death"] != null)
            {
                deaths = deaths + color + ((int) player.customProperties["death"]) + "[-]\n";
            }
            if (player.customProperties["dmg"] != null)
            {
                damage = damage + color + ((float) player.customProperties["dmg"]) + "[-]\n";
            }
        }
        this.f.text = names;
        this.I.text = ranks;
        this.G.text = kills;
        this.g.text = assists;
        this.H.text = deaths;
        this.h.text = damage;
        float level = (float) Math.Floor(this.battleLevel);
        this.i.text = level.ToString();
        this.J.text = (level + 1f) + string.Empty;
        // The exact type is compared, so only Event_TankBattle itself fills the summary columns,
        // and a subclass would not.
        if (EventManager.A.eventBehaviour != null && EventManager.A.eventBehaviour.GetType() == typeof(Event_TankBattle))
        {
            Event_TankBattle tankBattle = (Event_TankBattle) EventManager.A.eventBehaviour;
            this.j.text = Language.Get("Team", "Score") + "\n" + Language.Get("Thor", "Code") + "\n" + Language.Get("Loki", "Code") + "\n" + Language.Get("Boss", "Code") + "\n" + Language.Get("Frostvite", "Code") + "\n" + Language.Get("Boss2", "Code");
            // The first value is the cash earned since the event started: current cash minus
            // cashAtStart.
            this.K.text = (PlayerManager.A.GetCash() - tankBattle.cashAtStart) + "\n" + tankBattle.thorLine + "\n" + tankBattle.lokiLine + "\n" + tankBattle.bossLine + "\n" + tankBattle.frostviteLine + "\n" + tankBattle.boss2Line;
            this.k.text = Language.Get("Asist Kill", "Code") + "\n" + Language.Get("Time", "Code") + "\n" + Language.Get("Damage", "Code") + "\n" + Language.Get("Stars", "Code") + "\n" + Language.Get("Boss Killed", "Code") + "\n" + Language.Get("Score", "Code");
            this.L.text = tankBattle.GetPlayerReward() + "\n" + PhotonNetwork.player.customProperties["asistkill"] + "\n" + PhotonNetwork.player.customProperties["death"] + "\n" + tankBattle.starsLine + "\n" + tankBattle.bossKilledLine + "\n" + tankBattle.scoreLine;
        }
    }

    public void UpdateScoreboard(PhotonPlayer[] players, int[] rankings)
    {
        // With no active event the score column shows raw damage. Otherwise the event formats the
        // "kill" property.
        bool noEvent = EventManager.A.eventBehaviour == null;
        string names = string.Empty;
        string scores = string.Empty;
        string levels = string.Empty;
        for (int i = 0; i < players.Length; i++)
        {
            PhotonPlayer player = players[i];
            string masterTag = string.Empty;
            if (Application.isEditor)
            {
                masterTag = (!player.isMasterClient) ? string.Empty : " (MASTER)";
            }
            string color = (!player.isLocal) ? "[ffffff]" : "[d8d30b]";
            if (EventManager.A.eventPlayer == player)
            {
                // This colour overrides both the local and the remote colour for the eventPlayer.
                color = "[BC59D6]";
            }
            // A player without the level property is listed as level 1. Tank mode reads a
            // different property key.
            int level = 1;
            if (!GameUtils.IsInTankMode())
            {
                if (player.customProperties.ContainsKey(S.DR("80 F9 2E 1D 5B EA 3B 8B 57 18 0E 13 1C 0A")))
                {
                    level = (int) player.customProperties[S.DR("80 F9 2E 1D 5B EA 3B 8B 57 18 0E 13 1C 0A")];
                }
            }
            else if (player.customProperties.ContainsKey(S.DR("35 CD 29 49 79 08 65 D0 8C F8 45 49 7B 2C EA FB 5E 9B 95 80")))
            {
                level = (int) player.customProperties[S.DR("35 CD 29 49 79 08 65 D0 8C F8 45 49 7B 2C EA FB 5E 9B 95 80")];
            }
            names = names + color + GameManager.A.GetName(player) + masterTag + "[-]\n";
            if (rankings[i] == 0)
            {
                scores = scores + "\n";
            }
            else if (noEvent)
            {
                scores = scores + color + ((float) player.customProperties["dmg"]) + "[-]\n";
            }
            else
            {
                scores = scores + color + EventManager.A.eventBehaviour.FormatScore((float) player.customProperties["kill"]) + "[-]\n";
            }
            levels = levels + level + "\n";
        }
        // The offline notice is appended after the rows, so it sits below the last name in the
        // names column.
        if (PlatformQualitySettings.mayConnect && (PhotonNetwork.offlineMode || !PhotonNetwork.connected))
        {
            names = names + "\n" + Language.Get("Connection Status: Offline", "UI") + "[-]\n";
        }
        this.c.text = levels;
        this.b.text = names;
        // The score column and its header are moved to the right of whichever is wider, the names
        // text or the header a, plus 25 units. For example, names at x = 100 with width 300 and a
        // header at 100 with width 200 give max(425, 325) = 425.
        float padding = 25f;
        Vector2 namesSize = this.b.font.CalculatePrintedSize(names, true, UIFont.SymbolStyle.Uncolored) * this.b.transform.localScale.x;
        Vector2 headerSize = this.a.font.CalculatePrintedSize(this.a.text, true, UIFont.SymbolStyle.Uncolored) * this.a.transform.localScale.x;
        float namesRight = this.b.transform.localPosition.x + namesSize.x + padding;
        float headerRight = this.a.transform.localPosition.x + headerSize.x + padding;
        this.C.transform.localPosition = new Vector3(Mathf.Max(namesRight, headerRight), this.C.transform.localPosition.y, this.C.transform.localPosition.z);
        this.B.transform.localPosition = new Vector3(Mathf.Max(namesRight, headerRight), this.B.transform.localPosition.y, this.B.transform.localPosition.z);
        this.C.text = scores;
    }

    /// <summary>
    /// An empty message fades the sprite out. A non-empty one fades it in only if it is not already
    /// enabled, so updating the text while it is visible does not restart the fade.
    /// </summary>
    public void SetEventAnnouncement(string infoMessage, float delayToRemove = -1)
    {
        this.D.text = infoMessage;
        if (infoMessage == string.Empty)
        {
            GUIUtils.AlphaTween(this.announcementSprite, 0f, 0.5f, UITweener.Method.EaseIn);
        }
        else if (!this.announcementSprite.enabled)
        {
            this.announcementSprite.enabled = true;
            GUIUtils.AlphaTween(this.announcementSprite, 1f, 0.5f, UITweener.Method.EaseOut);
        }
        // The named coroutine is stopped before the optional restart, so a new call replaces any
        // pending removal. A delay of 0 or less leaves the message up until it is replaced.
        base.StopCoroutine(S.DR("1F 23 09 4E 3D A3 BD B2"));
        if (delayToRemove > 0)
        {
            base.StartCoroutine(S.DR("1F 23 09 4E 3D A3 BD B2"), delayToRemove);
        }
    }

    /// <summary>
    /// Reached by its delay and then clears the banner through the same path as an empty
    /// announcement.
    /// </summary>
    public IEnumerator RemoveAnnouncement(float duration)
    {
        yield return new WaitForSeconds(duration);
        this.SetEventAnnouncement(string.Empty, -1f);
    }

    public void SetEventText(string infoMessage)
    {
        this.SetEventText(infoMessage, string.Empty);
    }

    public void SetEventText(string infoMessage, int quickChangingNumberAtTheEnd)
    {
        // The number is turned into text by GameUtils.MinSecFormat before it is displayed.
        this.SetEventText(infoMessage, GameUtils.MinSecFormat(quickChangingNumberAtTheEnd));
    }

    public void SetEventText(string infoMessage, string quickChangingNumberAtTheEnd)
    {
        // The scale is reset only when the text changes, so setting the same message again leaves
        // any current scale untouched.
        if (infoMessage != this.e.text)
        {
            this.e.transform.localScale = this.eventTextScale;
        }
        this.e.text = infoMessage;
        this.F.text = quickChangingNumberAtTheEnd;
        // The trailing number copies the message's scale so both texts render at the same size.
        this.F.transform.localScale = this.e.transform.localScale;
        float x = this.e.font.CalculatePrintedSize(infoMessage, true, UIFont.SymbolStyle.Uncolored).x * this.e.transform.localScale.x;
        // The number is placed half the message's scaled printed width to the right of the
        // message. A printed width of 200 at scale 0.5 gives 100 and an offset of 50.
        this.F.transform.localPosition = this.e.transform.localPosition + new Vector3(x * 0.5f, 0f, 0f);
    }

    public void ShowSpecialMessage(string topText, string botText, float textShowTime)
    {
        this.d.text = topText;
        this.E.text = botText;
        // Stopping by name before starting again means a new call restarts the timer instead of
        // running beside the earlier one.
        base.StopCoroutine(S.DR("EB 64 0C BA 5C 9F D6 58 F5 49 CB A0 53 8D D8 21 21 A3 F6 5E ED EC"));
        base.StartCoroutine(S.DR("EB 64 0C BA 5C 9F D6 58 F5 49 CB A0 53 8D D8 21 21 A3 F6 5E ED EC"), textShowTime);
    }

    private IEnumerator SpecialMessageRoutine(float textShowTime)
    {
        // The special message's two labels, hidden since Awake, show for textShowTime.
        this.d.gameObject.SetActive(true);
        this.E.gameObject.SetActive(true);
        yield return new WaitForSeconds(textShowTime);
        this.d.gameObject.SetActive(false);
        this.E.gameObject.SetActive(false);
    }
    /// <summary>
    /// Holds one queued feedback message. showTime is the hold between the 0.25 s grow tween and
    /// the 0.25 s shrink tween.
    /// </summary>
    public class FeedbackText
    {
        public string text;
        public Color color;
        public float showTime;
    }
}
