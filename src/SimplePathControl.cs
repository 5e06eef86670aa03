/*
 * A left mouse release toggles the CameraPathBezierAnimator on this object between play and pause,
 * and a right release rewinds it to the start and plays.
 */
using UnityEngine;


public class SimplePathControl : MonoBehaviour
{
	private CameraPathBezierAnimator pathAnimator;

	void Start()
	{
		pathAnimator = GetComponent<CameraPathBezierAnimator>();
	}

	void Update()
	{
		if( Input.GetMouseButtonUp( 0 ) )
		{
			if( pathAnimator.isPlaying )
			{
				pathAnimator.Pause();
			}
			else
			{
				pathAnimator.Play();
			}
		}

		if( Input.GetMouseButtonUp( 1 ) )
		{
			pathAnimator.Seek( 0 );
			
			if( !pathAnimator.isPlaying )
			{
				pathAnimator.Play();
			}
		}
	}
}
