/*
 * Turns on the sharpen effect only for Steam builds at quality level 3 or above, and not on macOS.
 */
using UnityEngine;

public class Sharpen : MonoBehaviour
{
    public CC_Sharpen effect;

    private void Start()
    {
        if (GameUtils.IsSteam() && QualitySettings.GetQualityLevel() >= 3 && Application.platform != RuntimePlatform.OSXPlayer)
            effect.enabled = true;
    }
}
