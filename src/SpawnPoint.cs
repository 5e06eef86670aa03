/*
 * Adds a 5 by 5 by 7 trigger box at start. isOccupied is cleared each FixedUpdate and set again by
 * OnTriggerStay, so it shows whether any collider overlapped in the latest physics step.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {
	[System.NonSerialized]
	public bool isOccupied;

	public int spawnIndex;

	#region MONO_METHODS
	void Start() {
		BoxCollider bc = gameObject.AddComponent<BoxCollider>();
		bc.isTrigger = true;
		// This size must match the gizmo box drawn below, or the gizmo will show the wrong area.
		bc.size = new Vector3(5, 5, 7);
	}
	void OnDrawGizmos() {
		Gizmos.color = Color.green;
		if(isOccupied) Gizmos.color = Color.red;
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawWireCube(Vector3.zero, new Vector3(5, 5, 7));
		Gizmos.DrawLine(Vector3.zero, Vector3.forward * 7);
		Gizmos.DrawLine(Vector3.forward * 7, Vector3.forward * 6 + Vector3.right * 1);
		Gizmos.DrawLine(Vector3.forward * 7, Vector3.forward * 6 + Vector3.left * 1);
	}
	void FixedUpdate() {
		// Unity runs FixedUpdate before its trigger callbacks in each physics step, so a collider
		// still inside sets the flag again straight after this reset.
		isOccupied = false;
	}
	void OnTriggerStay(Collider collider) {
		isOccupied = true;
	}
	#endregion
}
