/// <summary>
/// A vehicle's boost: whether it is boosting now and with how much power.
/// </summary>
[System.Serializable]
public class VehicleBoost
{
	[System.NonSerialized]
	public bool isBoosting;
	[System.NonSerialized]
	public float power;
}
