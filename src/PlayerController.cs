using UnityEngine;

/// <summary>
/// The local player's control of a vehicle: while control is allowed, the keys of Unity's default
/// Input Manager fill VehiclePhysics.input (Vertical throttle and brake, Horizontal steering, Jump
/// handbrake, Fire3 boost, Fire1 fire, Mouse X camera). RemoveControl stops and clears the input.
/// </summary>
public class PlayerController : MonoBehaviour
{
	// Seconds the boost takes to charge again.
	public float boostWaitDuration = 3f;
	// Holds the crown (the bomb) in the pass-the-bomb event.
	[System.NonSerialized]
	public bool hasCrown;

	bool hasControl;
	VehiclePhysics physics;

	void Awake()
	{
		physics = GetComponent<VehiclePhysics>();
	}

	public void AllowControl()
	{
		hasControl = true;
	}

	public void RemoveControl()
	{
		hasControl = false;
		physics.input = new VehicleInput();
	}

	void Update()
	{
		if (!hasControl)
			return;
		VehicleInput input = physics.input;
		float vertical = Input.GetAxis("Vertical");
		input.throttle = Mathf.Max(0f, vertical);
		input.brakePressed = vertical < 0f;
		input.pitch = vertical;
		input.steering = Input.GetAxis("Horizontal");
		input.handbrakePressed = Input.GetButton("Jump");
		input.isSprinting = Input.GetButton("Fire3");
		input.isFiring = Input.GetButton("Fire1");
		input.cameraInput = Input.GetAxis("Mouse X");
	}
}
