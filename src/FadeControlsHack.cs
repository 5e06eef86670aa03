using UnityEngine;

public class FadeControlsHack : MonoBehaviour {
	
	public UIPanel sourcePanel;
	public UIPanel controlPanel;
	
	
	// Update is called once per frame
	void Update () {
	
		// Copied every frame so the control panel fades exactly with the source; both panels must
		// be assigned.
		controlPanel.alpha = sourcePanel.alpha;
	}
}
