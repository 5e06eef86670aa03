using UnityEngine;

/// <summary>
/// On tank prefabs: the tank's weight, fire rate and fire power on a 0 to 10 scale, shown in the garage.
/// </summary>
public class TankStatsModifier : MonoBehaviour
{
	public int weight;
	public int fireRate;
	public int firePower;
}
