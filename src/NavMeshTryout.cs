/*
 * Sends the agent toward the player's position when Right Shift is pressed, and draws its current
 * path as yellow gizmos.
 */
using UnityEngine;

public class NavMeshTryout : MonoBehaviour {

	NavMeshAgent agent;
	
	// Use this for initialization
	void Awake () {

		agent = GetComponent<NavMeshAgent>();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.RightShift))
		{
			agent.SetDestination(GameManager.A.GetPlayer().transform.position);
		}
	}
	
	void OnDrawGizmos()
	{
		if (agent && agent.hasPath)
		for (int i=0; i<agent.path.corners.Length-1; i++)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(agent.path.corners[i],agent.path.corners[i+1]);
		}
	}
}
