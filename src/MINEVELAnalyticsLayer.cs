/*
 * Forwards app pause, resume, quit and scene-load events to the TrackEvent helpers, which return
 * at once while M2HSPIL.A is null. Each loaded scene name is also logged as a screen with
 * GoogleAnalyticsV3 when its instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class MINEVELAnalyticsLayer : MonoBehaviour
{
    public GoogleAnalyticsV3 googleAnalytics;

    public static void TrackEvent(string eventName)
    {
        if (M2HSPIL.A == null)
            return;
    }

    public static void TrackTimedEvent(string eventName)
    {
        if (M2HSPIL.A == null)
            return;
    }

    public static void EndTimedEvent(string eventName)
    {
        if (M2HSPIL.A == null)
            return;
    }

    public static void TrackEvent(string eventName, Dictionary<string, string> param)
    {
        if (M2HSPIL.A == null)
            return;
    }
    public static void TrackEvent(string eventName, string action, string value)
    {
        if (M2HSPIL.A == null)
            return;

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add(action, value);
    }
    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
        // Reports the scene already loaded at startup through the same path that later scene loads
        // use.
        OnLevelWasLoaded(Application.loadedLevel);
    }
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            TrackEvent("App_Paused");
        }
        else
        {
            TrackEvent("App_Unpaused");
        }
    }

    void OnApplicationQuit()
    {
        TrackEvent("App_Closed");
    }

    void OnLevelWasLoaded(int level)
    {
        TrackEvent("LevelWasLoaded", "LevelLoaded", Application.loadedLevelName);
        if (GoogleAnalyticsV3.getInstance() != null)
        {
            GoogleAnalyticsV3.getInstance().LogScreen(Application.loadedLevelName);
        }
    }
}
