using UnityEngine;

/// <summary>
/// A vehicle's visual extras: the boost effects, the jump ramp the horn flips, and explosions.
/// </summary>
public class VehicleGraphics : MonoBehaviour
{
	public GameObject[] boostEffects = new GameObject[0];
	public GameObject jumpRamp;
	public bool showJumpRamp;

	void Update()
	{
		if (jumpRamp != null && jumpRamp.activeSelf != showJumpRamp)
			jumpRamp.SetActive(showJumpRamp);
	}

	public void SetBoost(bool boosting)
	{
		foreach (GameObject effect in boostEffects)
			effect.SetActive(boosting);
	}

	/// <summary>
	/// Back to the spawned look after a respawn.
	/// </summary>
	public void Reset()
	{
		SetBoost(false);
	}

	/// <summary>
	/// An explosion of this vehicle's shot at the point.
	/// </summary>
	public void TriggerExplosion(Vector3 position, float damage, float cardDamage, GameObject shooter)
	{
		EffectsManager.A.SpawnEffect("Explosion", position);
	}
}
