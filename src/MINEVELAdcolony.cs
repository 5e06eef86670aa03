/*
 * Plays AdColony rewarded videos and pays the reward as cash. Awake registers the finish and
 * result callbacks. StartVideo saves and mutes the global volume before playing, OnVideoFinished
 * restores it, and OnV4VCResult grants and saves the amount on success.
 */
using UnityEngine;

public class MINEVELAdcolony : MonoBehaviour
{

    public static MINEVELAdcolony A;

    private string zoneID = string.Empty;
    /// <summary>
    /// Volume from before the last StartVideo, restored when the video finishes.
    /// </summary>
    private float prevVolume = 1.0f;

    void Awake()
    {
        A = this;
        AdColony.OnVideoFinished = OnVideoFinished;
        AdColony.OnV4VCResult = OnV4VCResult;
    }

    public bool HaveVideo()
    {
        return AdColony.IsV4VCAvailable(zoneID);
    }

    public void StartVideo()
    {
        prevVolume = AudioListener.volume;
        AudioListener.volume = 0;
        // Plays directly with no pre-offer prompt and shows the post-video popup.
        PlayV4VCAd(zoneID, false, true);
    }

    public int GetRewardAmount()
    {
        Debug.Log(AdColony.GetV4VCAmount() + "," + AdColony.GetV4VCAmount(zoneID));
        return AdColony.GetV4VCAmount(zoneID);
    }
    private void PlayV4VCAd(string zoneID, bool prePopup, bool postPopup)
    {
        if (AdColony.IsV4VCAvailable(zoneID))
        {
            Debug.Log("AppOpenCount:");

            if (prePopup)
                AdColony.OfferV4VC(postPopup, zoneID);
            else
                AdColony.ShowV4VC(postPopup, zoneID);
        }
        else
        {
            Debug.Log("V4VC ad not available");
        }
    }
    void OnVideoFinished(bool adShown)
    {
        AudioListener.volume = prevVolume;
        Debug.Log("onVideoFinished");
    }

    void OnV4VCResult(bool success, string name, int amount)
    {
        if (success)
        {
            Debug.Log("Reward " + name + ", amount " + amount);
            PlayerManager.A.GiveCash(amount);
            PlayerManager.A.SaveInfo();
        }
        else
        {
            Debug.LogWarning("Error rewarding user.");
        }
    }
}
