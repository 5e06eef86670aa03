using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A race checkpoint, linked to the next one in both directions of the track. Its colour shows its
/// part in the race: -1 hidden, 0 plain, 1 the next to pass, 2 the finish. Driving through it tells
/// the running event (CheckpointEnter).
/// </summary>
public class RaceCheckpoint : MonoBehaviour
{
	public RaceCheckpoint nextCheckpoint;
	public RaceCheckpoint reverseCheckpoint;
	public bool isLast;
	public Color plainColor = Color.white;
	public Color nextColor = Color.yellow;
	public Color lastColor = Color.green;

	public void SetColor(int state)
	{
		foreach (Renderer rend in GetComponentsInChildren<Renderer>())
		{
			rend.enabled = state >= 0;
			if (state == 0)
				rend.material.color = plainColor;
			else if (state == 1)
				rend.material.color = nextColor;
			else if (state == 2)
				rend.material.color = lastColor;
		}
	}

	/// <summary>
	/// Colours every checkpoint linked to this one, in both directions.
	/// </summary>
	public void SetAllColors(int state)
	{
		List<RaceCheckpoint> done = new List<RaceCheckpoint>();
		List<RaceCheckpoint> todo = new List<RaceCheckpoint>();
		todo.Add(this);
		while (todo.Count > 0)
		{
			RaceCheckpoint checkpoint = todo[todo.Count - 1];
			todo.RemoveAt(todo.Count - 1);
			if (checkpoint == null || done.Contains(checkpoint))
				continue;
			done.Add(checkpoint);
			checkpoint.SetColor(state);
			todo.Add(checkpoint.nextCheckpoint);
			todo.Add(checkpoint.reverseCheckpoint);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (GameManager.A == null || other.transform.root.gameObject != GameManager.A.GetPlayer())
			return;
		BaseEvent running = EventManager.A.eventBehaviour;
		if (running != null && running.enabled)
			running.SendMessage("CheckpointEnter", this, SendMessageOptions.DontRequireReceiver);
	}
}
