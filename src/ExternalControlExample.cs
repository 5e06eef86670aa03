using UnityEngine;

public class ExternalControlExample : MonoBehaviour {
	
	//keep these in public to be able to test runtime control
	[SerializeField] private CameraPathBezierAnimator path1;    //normally public vars
	[SerializeField] private CameraPathBezierAnimator path2;	//if using inspector control you would only have 1 path
	private CameraPathBezierAnimator activePath;
	
	/// <summary>
	/// With no path1, activePath stays null and OnGUI draws nothing.
	/// </summary>
	void Start () {
		//just so we have something to control
		if (path1 == null) return;
		activePath = path1;		
	}
	
	
	void OnGUI () {
		//skip if no path found
		if (activePath == null) return;
		
		
		//control #1: determine whether to play
		if (GUILayout.Button (rd.bv())) {
			activePath.Play();
		}
		
		//control #2: determine whether to pause
		if (GUILayout.Button (rd.bW())) {
			activePath.Pause();
		}
		
		//control #3: determine when to stop
		if (GUILayout.Button (rd.bw())) {
			activePath.Stop();
		}
		
		//control #4: swap path to play
		//this is useful for example alternating environments in a game
		if (GUILayout.Button (rd.bX())) {
			// Stop the current path before switching so it does not keep playing alongside the new
			// one.
			activePath.Stop();
			if (activePath == path1 && path2 != null) {activePath = path2;}
			else {activePath = path1;}
			activePath.Play();
		}
		
		//control #5: jump to a location on the path and play
		if (GUILayout.Button (rd.bx())) {
			// Stop first so the seek starts from a halted state before playing again.
			activePath.Stop();
			activePath.Seek(0.75f);
			activePath.Play();
		}
		
		//control #6: manually override if using end of action mode none
		//this is to resume playing again after reaching the end of the path previously
		//note: controls 1-5 above auto-override none end of action mode
		if (!activePath.isPlaying && GUILayout.Button (rd.bY())) {
			// Reverse mode restarts from 1, every other mode from 0.
			if (activePath.animationMode != CameraPathBezierAnimator.modes.reverse)
				activePath.Seek(0);
			else activePath.Seek(1);
			activePath.Play();
		}
		
		GUILayout.Space (10);
		//control #7: determine animation type
		GUILayout.Label(rd.by());
		
		//current animation mode: for informational purposes only
		GUILayout.Label(rd.bZ() + activePath.animationMode);

		if (GUILayout.Button (rd.bz())) {
			activePath.animationMode = CameraPathBezierAnimator.modes.once;
		}
		if (GUILayout.Button (rd.CA())) {
			activePath.animationMode = CameraPathBezierAnimator.modes.reverse;
		}
		if (GUILayout.Button (rd.Ca())) {
			activePath.animationMode = CameraPathBezierAnimator.modes.loop;
		}
		
		GUILayout.Space (10);
		//control #8: determine view mode
		GUILayout.Label(rd.CB());

		// The view-mode buttons below write straight into this bezier's viewMode.
		CameraPathBezier bezier = activePath.bezier;
		//current view mode: for informational purposes only
		GUILayout.Label(rd.bZ() + bezier.viewMode);

		if (GUILayout.Button (rd.Cb())) {
			bezier.viewMode = CameraPathBezier.viewmodes.usercontrolled;
		}
		if (GUILayout.Button (rd.CC())) {
			bezier.viewMode = CameraPathBezier.viewmodes.mouselook;
		}
		if (GUILayout.Button (rd.Cc())) {
			bezier.viewMode = CameraPathBezier.viewmodes.followpath;
		}
		if (GUILayout.Button (rd.CD())) {
			bezier.viewMode = CameraPathBezier.viewmodes.reverseFollowpath;
		}
	}
}
