using UnityEngine;

public class MusicObject : MonoBehaviour {
	
	bool neverPlayed = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( PlayerManager.instance.isPlayerLoaded )
		{
			// Music starts only once; after that, toggling the setting only mutes or unmutes it.
			if( PlayerManager.instance.musicEnabled && neverPlayed )
			{
				// first play
				audio.Play();
				neverPlayed = false;
			}	

			audio.mute = !PlayerManager.instance.musicEnabled;
		}
	}
}
