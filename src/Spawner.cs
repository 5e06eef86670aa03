using UnityEngine;

public class Spawner : MonoBehaviour
{

	public Vector3 spawnPosition;
	public float minHeight;
	
	// Use this for initialization
	void Start ()
	{
		transform.position = spawnPosition;
	}
	
	// Update is called once per frame
	void Update ()
	{	
		// Checked every frame. Any fall below minHeight puts the object straight back at
		// spawnPosition.
		if(transform.position.y < minHeight){
			transform.position = spawnPosition;
		}
	}
}
