using UnityEngine;

/// <summary>
/// Air control tuning of a vehicle (rotation speed, smoothing, landing prediction) and the air state
/// VehiclePhysics keeps between steps.
/// </summary>
[System.Serializable]
public class Stunting
{
	public float airRotationSpeed;
	public float smoothing;
	// Steps simulated ahead to find the landing point.
	public int predictionDepth;
	public float velocityDrag;
	public float velocityCurveStrength;

	[System.NonSerialized]
	public float airRotationModifier;
	[System.NonSerialized]
	public Vector3 prevHitNormal;
	[System.NonSerialized]
	public Vector3 prevPosLandingPred;
	[System.NonSerialized]
	public Vector3 prevVelLandingPred;
	[System.NonSerialized]
	public bool previousIsAirBorneCalculation;
	[System.NonSerialized]
	public bool previousAirBornePitch;
	[System.NonSerialized]
	public bool previousAirBorneYaw;
}
