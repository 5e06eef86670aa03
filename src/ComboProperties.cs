using UnityEngine;

/// <summary>
/// FollowCamera's tuning (distances, angles, smoothing) and the camera state it keeps between steps.
/// </summary>
[System.Serializable]
public class ComboProperties
{
	public float distance = 8f;
	public float distanceHeight = 3f;
	// Nearest distance; speed pulls the camera back from it.
	public float minPosDist = 8f;
	public float baseAngle = 10f;
	public float smoothFactor = 1f;
	public float reboundHeight = 5f;
	public float idealPositionMax = 5f;
	public float idealPositionMin = 1f;
	public float idealPositionMax2 = 5f;
	public float continuousMovement = 5f;
	public float posLerpMax = 3f;
	public float posLerpMaxFiring = 3f;

	// 1 behind the car; -1 to 1 while the player orbits the camera.
	[System.NonSerialized]
	public float manualCameraFactor = 1f;
	[System.NonSerialized]
	public float manualCameraYAngle;
	[System.NonSerialized]
	public float manualCameraLerp;
	[System.NonSerialized]
	public float zAmount;
	// Seconds left of the slow follow after a reset.
	[System.NonSerialized]
	public float reverseSlowdown;
	// Set on a reset: the next step jumps straight to the ideal position.
	[System.NonSerialized]
	public bool fakeIt;
	[System.NonSerialized]
	public Vector3 lastV = Vector3.forward;
}
