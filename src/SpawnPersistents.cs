/*
 * The first SpawnPersistents to wake in the app creates the persistent objects, from the inspector
 * prefab or from Resources. It keeps them across scene loads and adds the Steamworks component on
 * Steam builds. The static flag makes every later copy just remove itself.
 */
using UnityEngine;

public class SpawnPersistents : MonoBehaviour
{
	static bool hasSpawned;

	public Transform persistentsPrefab;
	
	void Awake()
	{
		if (hasSpawned)
		{
			Destroy(this);
			return;
		}
		
		hasSpawned = true;
		
		GameObject persistents;
		
		if(this.persistentsPrefab != null)
		{
			persistents = persistentsPrefab.gameObject;
		}
		else
		{
			persistents = (GameObject) Resources.Load(rd.pk(), typeof(GameObject));
		}
		
		GameObject iPersistents = (GameObject) Instantiate(persistents);
		// The instance name ends with the scene it was first created in.
		iPersistents.name = rd.pk() + Application.loadedLevelName;
		DontDestroyOnLoad(iPersistents);
		
		if (GameUtils.IsSteam())
		{
			iPersistents.AddComponent<MINEVELSteamworks>();
		}
		
		// Only this component is removed, so its GameObject stays in place.
		Destroy(this);
	}
}
