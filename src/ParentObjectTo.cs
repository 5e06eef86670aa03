using UnityEngine;

/// <summary>
/// Keeps this object at its target's position, as if parented to it, without taking its rotation.
/// The event's off-screen indicator follows the player this way.
/// </summary>
public class ParentObjectTo : MonoBehaviour
{
	public Transform targetObject;

	void LateUpdate()
	{
		if (targetObject != null)
			transform.position = targetObject.position;
	}
}
