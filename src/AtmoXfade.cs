using UnityEngine;

using System.Collections;

/// <summary>
/// Fades sky, sun and fog toward the night values while a collider with physics material
/// phys_ladder is inside the trigger, and back toward the day values on exit.
/// </summary>
public class AtmoXfade : MonoBehaviour {
    public enum FadeState {
        FadeDark,
        FadeBright
    }

    public Material horizon;

    public Color daySkyColor = Color.grey;
    public Color nightSkyColor = Color.black;
    public Color dayBottomColor = Color.grey;
    public Color nightBottomColor = Color.black;
    public float dayIntensity = 0.2f;
    public float nightIntensity = 0.85f;
    public bool fogEnabled = true;
    public Color dayFogColor = Color.grey;
    public Color nightFogColor = Color.black;
    public float dayFogDensity = 0.004f;
    public float nightFogDensity = 0.02f;
    public FadeState State = FadeState.FadeBright;
    public float SecondsForFade = 80.0f;
    public Light sun; // assign directional light in scene to toggle

    float sunIntensity;

    void Start() {
        if (horizon) {
            horizon.SetColor("_SkyColor", daySkyColor);
        }

        if (sun) {
            sun.color = dayBottomColor;
        }

        if (fogEnabled) {
            RenderSettings.fog = true;
            RenderSettings.fogColor = dayFogColor;
        } else {
            RenderSettings.fog = false;
        }

        // Tracks the sun intensity during fades. Starting at nightIntensity lets FadeDark's loop
        // run, since that loop continues while the value is above dayIntensity.
        sunIntensity = nightIntensity;
    }

    void OnTriggerEnter(Collider c) {
        if (c.sharedMaterial != null && c.sharedMaterial.name == "phys_ladder") {
            // Setting State first stops a running FadeBright at its next check, because each loop
            // runs only while State matches.
            State = FadeState.FadeDark;
            StartCoroutine(FadeDark());
        }
    }

    void OnTriggerExit(Collider c) {
        if (c.sharedMaterial != null && c.sharedMaterial.name == "phys_ladder") {
            State = FadeState.FadeBright;
            StartCoroutine(FadeBright());
        }
    }

    IEnumerator FadeDark() {
        // Each step lerps from the current value, so the change compounds. t reaches 1 after
        // SecondsForFade seconds (80 by default), and SmoothStep then lands on the target, ending
        // the loop one frame later. Unlike Start, this assumes horizon and sun are assigned.
        float t = 0.00001f;
        while (State == FadeState.FadeDark && sunIntensity > dayIntensity) {
            horizon.SetColor("_SkyColor", Color.Lerp(horizon.GetColor("_SkyColor"), nightSkyColor, t));

            sun.color = Color.Lerp(sun.color, nightBottomColor, t);
            sunIntensity = sun.intensity;
            sun.intensity = Mathf.SmoothStep(sunIntensity, dayIntensity, t);

            if (fogEnabled) {
                RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, nightFogColor, t);
                RenderSettings.fogDensity = Mathf.SmoothStep(RenderSettings.fogDensity, nightFogDensity, t);
            }

            yield return null;
            t += Time.deltaTime / SecondsForFade;
        }
    }

    IEnumerator FadeBright() {
        float t = 0.00001f;
        while (State == FadeState.FadeBright && sunIntensity < nightIntensity) {
            horizon.SetColor("_SkyColor", Color.Lerp(horizon.GetColor("_SkyColor"), daySkyColor, t));

            sun.color = Color.Lerp(sun.color, dayBottomColor, t);
            sunIntensity = sun.intensity;
            sun.intensity = Mathf.SmoothStep(sunIntensity, nightIntensity, t);

            if (fogEnabled) {
                RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, dayFogColor, t);
                RenderSettings.fogDensity = Mathf.SmoothStep(RenderSettings.fogDensity, dayFogDensity, t);
            }

            yield return null;
            t += Time.deltaTime / SecondsForFade;
        }
    }
}
