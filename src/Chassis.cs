using UnityEngine;

/// <summary>
/// Body tuning of a vehicle (gravity, drag, friction, drift and skid thresholds, angular drag) and
/// the body state VehiclePhysics keeps between steps.
/// </summary>
[System.Serializable]
public class Chassis
{
	public float centerOfMassDrop;
	public float centerOfMassOffset;
	public float gravity;
	public float velocityDrag;
	public float frictionX;
	public float frictionXSkidding;
	public float frictionZ;
	public float frictionHandbrake;
	// Share of the speed lost to sideways friction that is kept as a loss.
	public float focusVelocityDamper;
	// Below this speed the car stops skidding and stops turning.
	public float threshold;
	public float startFlippingThresholdX;
	public float stopFlippingThresholdX;
	public float stopFlippingThresholdXDiff;
	public bool useEuler;
	public float angularDragAir;
	public float angularDragGround;
	public float driftForwardForce;
	public float driftBackwardForce;

	[System.NonSerialized]
	public Vector3 angularMomentumVelocity;
	// Some wheel touches the ground.
	[System.NonSerialized]
	public bool isGrounded;
	[System.NonSerialized]
	public bool wasGrounded;
	[System.NonSerialized]
	public float suspensionModifier;
	[System.NonSerialized]
	public bool isSkidding;
	[System.NonSerialized]
	public bool previousIsSkidding;
	[System.NonSerialized]
	public float forwardSpeed;
	[System.NonSerialized]
	public float previousLocalVelX;
	[System.NonSerialized]
	public float localVelXDiff;
	[System.NonSerialized]
	public Vector3 surfaceNormal;
}
