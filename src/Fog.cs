using UnityEngine;

public class Fog : MonoBehaviour {
	
	public Color fogColor;
	
	// Use this for initialization
	void Start () {
	
		// Applied once at start; later changes to fogColor are not picked up.
		RenderSettings.fogColor = fogColor;
	
	}
}
