using UnityEngine;

/// <summary>
/// Spawns effect prefabs by name from Resources "Effects/".
/// </summary>
public class EffectsManager : MonoBehaviour
{
	public static EffectsManager A;

	void Awake()
	{
		A = this;
	}

	public GameObject SpawnEffect(string name, Vector3 position)
	{
		GameObject prefab = (GameObject)Resources.Load("Effects/" + name, typeof(GameObject));
		if (prefab == null)
		{
			Debug.LogWarning("No effect " + name);
			return null;
		}
		return (GameObject)Instantiate(prefab, position, Quaternion.identity);
	}
}
