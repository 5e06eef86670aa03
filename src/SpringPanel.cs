/*
 * Begin reuses the panel's SpringPanel or adds one, resets its target, strength, callback and
 * threshold, and enables it. Update then eases localPosition toward the target in unscaled time.
 * It shifts the clip range against each step so the visible content stays put, and once close
 * enough it snaps to the target, disables itself and calls onFinished.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a panel will make it spring in the specified direction when it's clipped content
/// can no longer be pulled in.
/// </summary>

[AddComponentMenu("NGUI/Internal/Spring Panel")]
[RequireComponent(typeof(UIPanel))]
public class SpringPanel : IgnoreTimeScale
{
	static public SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		// A zero threshold makes the next Update work it out again from the new distance.
		sp.mThreshold = 0f;
		sp.enabled = true;
		return sp;
	}

	public delegate void OnFinished ();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	Transform mTrans;
	float mThreshold = 0f;

	UIDraggablePanel mDrag;

	void Start ()
	{
		mPanel = GetComponent<UIPanel>();
		mDrag = GetComponent<UIDraggablePanel>();
		mTrans = transform;
	}

	void Update ()
	{
		float deltaRealTime = UpdateRealTimeDelta();

		if (mThreshold == 0f)
		{
			// A move of 200 units gives a threshold of 1. A zero distance is raised to 0.00001, so
			// the zero check above does not keep recomputing it.
			mThreshold = (target - mTrans.localPosition).magnitude * 0.005f;
			mThreshold = Mathf.Max(mThreshold, 0.00001f);
		}

		bool finish = false;
		Vector3 before = mTrans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(mTrans.localPosition, target, strength, deltaRealTime);

		if (mThreshold >= Vector3.Magnitude(after - target))
		{
			after = target;
			enabled = false;
			finish = true;
		}

		mTrans.localPosition = after;

		Vector3 offset = after - before;
		Vector4 cr = mPanel.clipRange;
		// The panel moved by offset, so moving the clip range the other way keeps the same content
		// inside the clipped area.
		cr.x -= offset.x;
		cr.y -= offset.y;
		mPanel.clipRange = cr;

		if (mDrag != null) mDrag.UpdateScrollbars(false);

		// The callback runs after the final position, the clip range and the scrollbars are set,
		// and after the component has disabled itself.
		if (finish && onFinished != null) onFinished.Invoke();
	}
}
