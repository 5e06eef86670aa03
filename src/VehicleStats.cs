/// <summary>
/// A vehicle's engine tuning (speed, acceleration, boost power, turning, drift) and whether it is
/// accelerating or drifting now. VehicleStatsModifier raises the tuning with the car's levels.
/// </summary>
[System.Serializable]
public class VehicleStats
{
	public float topSpeed;
	public float acceleration;
	public float accelerationRev;
	public float boostPower;
	public float turnSpeed;
	public float driftGrip;
	public float driftTurnSpeed;

	[System.NonSerialized]
	public bool isAccelerating;
	[System.NonSerialized]
	public bool isDrifting;
}
