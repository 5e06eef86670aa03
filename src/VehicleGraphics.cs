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
	/// An explosion of the shooter's shot at the point: it knocks the vehicles within 10 units (not the
	/// shooter's) with the TankExplosion message, and in a tank battle each takes the shot's damage.
	/// </summary>
	public void TriggerExplosion(Vector3 position, float damage, float cardDamage, GameObject shooter)
	{
		EffectsManager.A.SpawnEffect("Explosion", position);
		Event_TankBattle battle = EventManager.A.eventBehaviour as Event_TankBattle;
		foreach (GameObject vehicle in GameManager.A.GetAllPlayers())
		{
			if (vehicle == shooter || Vector3.Distance(vehicle.transform.position, position) > 10f)
				continue;
			vehicle.rigidbody.AddForce((vehicle.transform.position - position).normalized * 5f + Vector3.up * 5f, ForceMode.VelocityChange);
			vehicle.SendMessage("TankExplosion", shooter, SendMessageOptions.DontRequireReceiver);
			if (battle)
				battle.TankHit(shooter, vehicle, damage);
		}
	}
}
