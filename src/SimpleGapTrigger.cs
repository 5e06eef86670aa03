/*
 * Passes this gap's name and score to the player's VehicleStunting when the player enters, at most
 * once per 15 seconds.
 */
using UnityEngine;

public class SimpleGapTrigger : MonoBehaviour
{
	public string gapName = string.Empty;
	public int scoreIncrease; // Score increase
	private float lastTriggerTime = -1f; // Last trigger time
	private int cooldownSeconds = 15;
	
	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject == GameManager.A.GetPlayer())
		{
			// Re-entry is allowed once 15 seconds have passed, for example at 25 after a trigger
			// at 10. With the starting value of -1, entries before Time.time reaches 14 are
			// ignored.
			if (this.lastTriggerTime > Time.time - cooldownSeconds)
				return;
			
			if (this.gapName != string.Empty && this.scoreIncrease != 0)
			{
				this.lastTriggerTime = Time.time; // Set last trigger time
				collider.GetComponent<VehicleStunting>().TriggerGap(gapName, scoreIncrease);
			}
		}
	}
}
