using UnityEngine;

/// <summary>
/// Steering tuning of a vehicle and the turn state VehiclePhysics keeps between steps.
/// </summary>
[System.Serializable]
public class Steering
{
	// Turn angle at full input, in degrees.
	public float angle;
	public float angleMultiplierAtMaxSpeed;
	public float minVelocity;
	public float maxVelocity;
	public float maxSpeed;
	public float maxRotateDegreesPerSecond;

	[System.NonSerialized]
	public Vector3 currentTurnAngles;
	[System.NonSerialized]
	public float visualWheelRotation;
	[System.NonSerialized]
	public float wheelBase;
}
