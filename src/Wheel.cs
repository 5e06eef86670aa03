using UnityEngine;

/// <summary>
/// One wheel: its suspension tuning and state, which VehiclePhysics works out each step, and its
/// shown position and spin, set in UpdateWheel.
/// </summary>
public class Wheel : MonoBehaviour
{
	public float suspensionDistance = 0.5f;
	public float springStrength;
	public float springDamper;
	public float radius = 0.4f;

	[System.NonSerialized]
	public Vector3 localInitPosition;
	[System.NonSerialized]
	public bool isGrounded;
	// Suspension compression of the last step.
	[System.NonSerialized]
	public float localPrevDist;
	// Turns per minute, from the car's forward speed.
	[System.NonSerialized]
	public float rpm;
	// Set by VehicleSound while the wheel spins.
	[System.NonSerialized]
	public float pitchWheel;
	[System.NonSerialized]
	public float pitchWheelStart;

	void Awake()
	{
		localInitPosition = transform.localPosition;
	}

	public void UpdateWheel()
	{
		// The wheel hangs at full suspension length, less the compression.
		transform.localPosition = localInitPosition - Vector3.up * (suspensionDistance - localPrevDist);

		Rigidbody body = transform.root.rigidbody;
		if (body == null)
			return;
		float forwardSpeed = Vector3.Dot(body.velocity, transform.root.forward);
		rpm = forwardSpeed / (2f * Mathf.PI * radius) * 60f;
		transform.Rotate(Vector3.right, rpm * 6f * Time.fixedDeltaTime, Space.Self);
	}
}
