/*
 * Fetches and posts leaderboard scores through LeaderboardServer. RetrieveHighscores rebuilds both
 * lists from scratch and only then sets highscoresReady.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MINEVELLeaderBoards : MonoBehaviour
{
    public static MINEVELLeaderBoards A;

    [NonSerialized]
    public List<LeaderboardsItem> highscores;

    [NonSerialized]
    public List<LeaderboardsItem> weeklyHighscores;

    /// <summary>
    /// Row limit passed to both Top queries, not only the weekly one.
    /// </summary>
    [NonSerialized]
    public int weeklyTopHighscore = 100;

    [NonSerialized]
    public bool highscoresReady;

    public static readonly string LEADERBOARD_WORLD = rd.Jw(), LEADERBOARD_FRIENDS = rd.JX(), LEADERBOARD_LOCAL = "LEADERBOARD_LOCAL";

    public bool isWindows;

    void Awake()
    {
        A = this;
    }
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void RetrieveHighscores()
    {
        highscores = new List<LeaderboardsItem>();
        weeklyHighscores = new List<LeaderboardsItem>();
        // The query with false fills highscores, and the query with true fills weeklyHighscores.
        // Scores are stored as strings.
        foreach (KeyValuePair<string, int> row in LeaderboardServer.Top(weeklyTopHighscore, false))
            highscores.Add(new LeaderboardsItem { name = row.Key, score = row.Value.ToString() });
        foreach (KeyValuePair<string, int> row in LeaderboardServer.Top(weeklyTopHighscore, true))
            weeklyHighscores.Add(new LeaderboardsItem { name = row.Key, score = row.Value.ToString() });
        highscoresReady = true;
    }

    public void PostHighScore(string name, int score)
    {
        // Only an empty name falls back to the player's saved name; a null name is passed on
        // unchanged.
        LeaderboardServer.PostScore(name == string.Empty ? PlayerManager.A.playerName : name, score);
    }
}
