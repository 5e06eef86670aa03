using UnityEngine;

/// <summary>
/// A crate EventManager spawns on every client. The local player picks it up by driving into it:
/// EventManager removes it everywhere, and a running collect event counts it.
/// </summary>
public class PickupCrate : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (GameManager.A == null || other.transform.root.gameObject != GameManager.A.GetPlayer())
			return;

		Event_Collect collect = EventManager.A.eventBehaviour as Event_Collect;
		if (collect != null && collect.enabled)
			collect.CrateCollected();

		EventManager.A.CollectPickup(gameObject);
	}
}
