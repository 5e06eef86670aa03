/*
 * Orders PhotonPlayers by a float custom property named in the constructor, highest first. Players
 * without the property count as -1000000 and so fall to the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerScoreSort : Comparer<PhotonPlayer>
{
    string scoreValue = "score";

    public PlayerScoreSort(string sortValueToUse)
    {
        scoreValue = sortValueToUse;
    }

    public override int Compare(PhotonPlayer x, PhotonPlayer y)
    {

        float xScore = -1000000.0f;
        float yScore = -1000000.0f;

        if (x.customProperties[scoreValue] != null)
            xScore = (float)x.customProperties[scoreValue];

        if (y.customProperties[scoreValue] != null)
            yScore = (float)y.customProperties[scoreValue];

        return -(xScore.CompareTo(yScore));
    }
}
