using UnityEngine;

/// <summary>
/// Paints the vehicle with the profile's choices: the first colour and the camo texture on
/// paintRenderers, the second colour on secondRenderers.
/// </summary>
public class VehicleColor : MonoBehaviour
{
	public Renderer[] paintRenderers = new Renderer[0];
	public Renderer[] secondRenderers = new Renderer[0];

	void Awake()
	{
		UpdateColors();
	}

	public void UpdateColors()
	{
		PlayerManager pm = PlayerManager.A;
		foreach (Renderer rend in paintRenderers)
		{
			rend.material.color = pm.colors[pm.selectedTankColor];
			rend.material.mainTexture = pm.colorTextures[pm.lastSelectedSkin];
		}
		foreach (Renderer rend in secondRenderers)
		{
			rend.material.color = pm.colors[pm.selectedColor];
		}
	}
}
