using UnityEngine;

/// <summary>
/// The local player's control of a vehicle: while control is allowed, the keys of Unity's default
/// Input Manager (or the on-screen buttons of MobileInput on mobile builds) fill VehiclePhysics.input
/// (Vertical throttle and brake, Horizontal steering, Jump handbrake, Fire3 boost, Fire1 fire, Mouse X
/// camera). RemoveControl stops and clears the input. The boost key boosts while the charge lasts; the
/// charge drains and fills again over boostWaitDuration. A car that fell or lies flipped is respawned.
/// </summary>
public class PlayerController : MonoBehaviour
{
	// Seconds a full boost lasts, and seconds it takes to charge again.
	public float boostWaitDuration = 3f;
	// Below this height the car has fallen off the level.
	public float fallHeight = -20f;
	// Seconds upside down before the car is put back.
	public float flippedDuration = 3f;
	// Holds the crown (the bomb) in the pass-the-bomb event.
	[System.NonSerialized]
	public bool hasCrown;
	// Boost left, 0 to 1.
	[System.NonSerialized]
	public float boostCharge = 1f;

	bool hasControl;
	// The charge ran out while the boost key was held: no boost until it is let go.
	bool boostEmptied;
	float flippedTime;
	VehiclePhysics physics;
	VehicleGraphics graphics;

	void Awake()
	{
		physics = GetComponent<VehiclePhysics>();
		graphics = GetComponent<VehicleGraphics>();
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
		input.steering = Input.GetAxis("Horizontal");
		input.handbrakePressed = Input.GetButton("Jump");
		input.isSprinting = Input.GetButton("Fire3");
		input.isFiring = Input.GetButton("Fire1");
		input.cameraInput = Input.GetAxis("Mouse X");
		if (GameUtils.IsMobile() && MobileInput.instance != null)
		{
			MobileInput buttons = MobileInput.instance;
			vertical = buttons.yAxis;
			input.steering = buttons.xAxis;
			input.handbrakePressed = buttons.drifting;
			input.isSprinting = buttons.boostPressed;
			input.isFiring = buttons.shootPressed;
		}
		input.throttle = Mathf.Max(0f, vertical);
		input.brakePressed = vertical < 0f;
		input.pitch = vertical;
	}

	void FixedUpdate()
	{
		physics.stats.isAccelerating = physics.input.throttle > 0f && physics.chassis.isGrounded;
		physics.stats.isDrifting = physics.chassis.isSkidding;
		if (!hasControl)
			return;

		boostEmptied = physics.input.isSprinting && (boostEmptied || boostCharge <= 0f);
		bool boosting = physics.input.isSprinting && !boostEmptied;
		boostCharge = Mathf.Clamp01(boostCharge + (boosting ? -1f : 1f) * Time.fixedDeltaTime / boostWaitDuration);
		physics.boost.isBoosting = boosting;
		physics.boost.power = boosting ? physics.stats.boostPower : 0f;
		if (boosting)
			rigidbody.AddForce(transform.forward * physics.boost.power, ForceMode.Acceleration);
		graphics.SetBoost(boosting);
		if (GameGUI.A != null)
			GameGUI.A.SetBoostBar(boostCharge);

		flippedTime = transform.up.y < 0f ? flippedTime + Time.fixedDeltaTime : 0f;
		if (transform.position.y < fallHeight || flippedTime > flippedDuration)
		{
			flippedTime = 0f;
			GameManager.A.Rerespawnvehicle();
			if (EventManager.A != null)
				EventManager.A.SendMessage("WeGotRespawned", SendMessageOptions.DontRequireReceiver);
		}
	}
}
