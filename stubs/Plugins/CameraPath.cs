// Stands in for the Camera Path plug-in: CameraPathBezier (a Bezier curve through its points, with a view mode)
// and CameraPathBezierAnimator (moves its target along the curve over pathTime seconds: play, pause, stop, seek,
// once / loop / reverse).
using UnityEngine;

public class CameraPathBezier : MonoBehaviour
{
	public enum viewmodes { usercontrolled, target, mouselook, followpath, reverseFollowpath }
	public viewmodes viewMode = viewmodes.usercontrolled;
	public Vector3[] points = new Vector3[0];

	// De Casteljau's construction over the points, t from 0 to 1.
	public Vector3 GetPathPosition(float t)
	{
		if (points.Length == 0) return transform.position;
		Vector3[] p = (Vector3[])points.Clone();
		for (int n = p.Length - 1; n > 0; n--)
			for (int i = 0; i < n; i++) p[i] = Vector3.Lerp(p[i], p[i + 1], t);
		return p[0];
	}
}

public class CameraPathBezierAnimator : MonoBehaviour
{
	public enum modes { once, loop, reverse, reverseLoop }
	public modes animationMode = modes.once;
	public CameraPathBezier bezier;
	public Transform animationTarget;
	public float pathTime = 10;
	public bool isPlaying;
	public float percentage;

	bool reversed { get { return animationMode == modes.reverse || animationMode == modes.reverseLoop; } }

	public void Play() { isPlaying = true; }
	public void Pause() { isPlaying = false; }
	public void Stop()
	{
		isPlaying = false;
		percentage = reversed ? 1 : 0;
		UpdateTarget();
	}
	public void Seek(float value)
	{
		percentage = Mathf.Clamp01(value);
		UpdateTarget();
	}

	void Update()
	{
		if (!isPlaying || bezier == null) return;
		percentage += (reversed ? -1 : 1) * Time.deltaTime / pathTime;
		if (percentage > 1 || percentage < 0)
		{
			if (animationMode == modes.loop || animationMode == modes.reverseLoop) percentage -= Mathf.Floor(percentage);
			else
			{
				percentage = Mathf.Clamp01(percentage);
				isPlaying = false;
			}
		}
		UpdateTarget();
	}

	void UpdateTarget()
	{
		if (bezier == null) return;
		Transform target = animationTarget != null ? animationTarget : transform;
		Vector3 position = bezier.GetPathPosition(percentage);
		target.position = position;
		if (bezier.viewMode == CameraPathBezier.viewmodes.followpath || bezier.viewMode == CameraPathBezier.viewmodes.reverseFollowpath)
		{
			float step = bezier.viewMode == CameraPathBezier.viewmodes.followpath ? 0.01f : -0.01f;
			Vector3 ahead = bezier.GetPathPosition(Mathf.Clamp01(percentage + step));
			if (ahead != position) target.LookAt(ahead);
		}
		else if (bezier.viewMode == CameraPathBezier.viewmodes.mouselook)
			target.Rotate(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"), 0);
	}
}
