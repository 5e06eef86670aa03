/// <summary>
/// The driving input VehiclePhysics reads, filled by PlayerController (or an AI).
/// </summary>
[System.Serializable]
public class VehicleInput
{
	public float throttle;
	public float steering;
	// Nose up or down in the air.
	public float pitch;
	public bool brakePressed;
	public bool handbrakePressed;
	// Boost held.
	public bool isSprinting;
	public bool isFiring;
	// Camera orbit while firing.
	public float cameraInput;
}
