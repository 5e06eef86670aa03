/// <summary>
/// Grip and turn speed of a vehicle's wheels.
/// </summary>
[System.Serializable]
public class WheelAttributes
{
	public float gripForce;
	public float turnSpeed;
}
