// Stands in for Standard Assets' Water4: WaterBase (holds the water material) and Displace (switches the water
// shaders' vertex displacement keyword on while enabled).
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public Material sharedMaterial;
}

public class Displace : MonoBehaviour
{
	public void Awake()
	{
		if (enabled) OnEnable();
		else OnDisable();
	}

	public void OnEnable()
	{
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
	}

	public void OnDisable()
	{
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
	}
}
