using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Other scripts reach it through A. Its NonSerialized fields are never saved by Unity, and the
/// lists stay null until assigned.
/// </summary>
public class MINEVELLeaderBoards : MonoBehaviour
{
    public static MINEVELLeaderBoards A;

    [NonSerialized]
    public List<LeaderboardsItem> highscores;

    [NonSerialized]
    public List<LeaderboardsItem> weeklyHighscores;

    [NonSerialized]
    public int weeklyTopHighscore = 100;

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
    {}

    public void PostHighScore(string name, int score)
    {
        
    }
}
