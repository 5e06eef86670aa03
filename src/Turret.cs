using UnityEngine;

/// <summary>
/// A tank's turret drive: the torque turning it, per axis.
/// </summary>
[System.Serializable]
public class Turret
{
	public Vector3 maxTorque;
}
