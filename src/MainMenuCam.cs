/*
 * Sways the menu camera: each physics step adds a small random pitch and yaw impulse to a decaying
 * drift, applies it scaled by amp and eases back toward the start rotation; Start enables SSAO and
 * motion blur on standalone or Steam at quality 4 or above.
 */
using System;
using URnd=UnityEngine.Random;using URand=UnityEngine.Random;
using UnityEngine;

public class MainMenuCam : MonoBehaviour {
    public SSAOPro ssao;
    public MonoBehaviour motionblur;
	Vector3 rot = Vector3.zero;
	public float amp = 1.0f;
	Quaternion start;

    void Start() {
		start = transform.localRotation;
        if (GameUtils.IsStandalone() || GameUtils.IsSteam()) {
            if (QualitySettings.GetQualityLevel() >= 4) {
                ssao.enabled = true;
                motionblur.enabled = true;
            }
        }
	}

	void FixedUpdate () {
		Vector3 randRot = URnd.insideUnitSphere;
		randRot.z = 0;
		rot += randRot*0.01f;

		rot -= rot*Time.fixedDeltaTime*0.3f;

		Quaternion rotQuat = transform.localRotation;
		rotQuat *= Quaternion.Euler(rot*amp);

		rotQuat = Quaternion.Slerp(rotQuat, start, 1f*Time.fixedDeltaTime);

		transform.localRotation = rotQuat;
	}
}
