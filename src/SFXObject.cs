/*
 * Keeps an AudioSource in step with the player's sound-effects setting, checked every half second
 * once PlayerManager reports refreshed stats. With MuteDistant set, in-game sources farther than
 * 125 units on mobile, or 200 elsewhere, from the main camera are muted.
 */
using UnityEngine;

/// <summary>
/// so all the scripts don't have to check the sound-effects setting each time
/// </summary>
public class SFXObject : MonoBehaviour
{
	public bool MuteDistant;
	private Transform _camera;
	private bool _firstTime = true;
	
	private void Awake()
	{
		// Stopped here so the clip starts only from AudioUpdate, on the first audible check with
		// effects on.
		audio.Stop();
		
		_camera = Camera.main.transform;
		
		if(GameUtils.IsLowEndDevice())
		{
			this.audio.mute = true;
			enabled = false;
			return;
		}
		
		InvokeRepeating("AudioUpdate",0,0.5f);
	}
	
	private void AudioUpdate()
	{
		if(PlayerManager.A.refreshPlayerStats)
		{	
			bool audible = true;
			if(MuteDistant && GameUtils.AreWeInGame())
			{
				float dist = Vector3.Distance(_camera.position,transform.position);
				audible = dist < (GameUtils.IsMobile()?125:200);
				if(audible == false)
					audio.mute = true;
			}
			
			if(audible)
			{
				if(PlayerManager.A.isSFX == true && _firstTime)
				{
					audio.Play();
					_firstTime = false;
				}
				audio.mute = !PlayerManager.A.isSFX;
			}
		}
	}
}
