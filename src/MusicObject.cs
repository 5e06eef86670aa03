using UnityEngine;

public class MusicObject : MonoBehaviour {
	
	bool neverPlayed = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( PlayerManager.A.refreshPlayerStats )
		{
			// Music starts only once; after that, toggling the setting only mutes or unmutes it.
			if( PlayerManager.A.musicEnabled && neverPlayed )
			{
				// first play
				audio.Play();
				neverPlayed = false;
			}	

			audio.mute = !PlayerManager.A.musicEnabled;
		}
	}
}
