using UnityEngine;

public class FadeOutTintColor : MonoBehaviour {
	
	public float fadeSpeed = 0.5f;
	
	public bool fadeOneUse;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Reading renderer.material gives this renderer its own material copy.
		Color _tint = renderer.material.GetColor(rd.gY());
		
		// Scaled by frame time: with fadeSpeed 0.5, alpha goes from 1 to 0 in 2 seconds.
		_tint.a -= (fadeSpeed*Time.deltaTime);
		
		renderer.material.SetColor(rd.gY(), _tint);
		
		if (_tint.a <= 0) 
		{
			// Removes the whole object, not just the renderer.
			Destroy(gameObject);
		}
	}
}
