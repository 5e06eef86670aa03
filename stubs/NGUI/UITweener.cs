// Stands in for NGUI's IgnoreTimeScale, UITweener and its TweenPosition, TweenScale and TweenAlpha:
// tweens run over real (unscaled) time from their start value to their end value.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mTimeStart = 0f;
	float mTimeDelta = 0f;

	protected virtual void OnEnable ()
	{
		mTimeStart = Time.realtimeSinceStartup;
		mTimeDelta = 0f;
	}

	/// <summary>
	/// Real time since the last call (or since the component was enabled), at most one second, so a
	/// paused game (timeScale 0) still animates.
	/// </summary>

	protected float UpdateRealTimeDelta ()
	{
		float rt = Time.realtimeSinceStartup;
		mTimeDelta = Mathf.Clamp(rt - mTimeStart, 0f, 1f);
		mTimeStart = rt;
		return mTimeDelta;
	}
}

public abstract class UITweener : IgnoreTimeScale
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public delegate void OnFinished (UITweener tween);

	public Method method = Method.Linear;
	public float duration = 1f;
	public OnFinished onFinished;

	float mFactor = 0f;
	bool mForward = true;

	protected void Update ()
	{
		float delta = UpdateRealTimeDelta();
		float amount = (duration > 0f) ? delta / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (mForward ? amount : -amount));
		bool finished = mForward ? mFactor >= 1f : mFactor <= 0f;
		Sample(mFactor, finished);

		if (finished)
		{
			enabled = false;
			if (onFinished != null) onFinished(this);
		}
	}

	/// <summary>
	/// Applies the tween at the given point (0 = start, 1 = end) shaped by the method.
	/// </summary>

	public void Sample (float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);

		if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
		else if (method == Method.EaseInOut) val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);

		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate (float factor, bool isFinished);

	/// <summary>
	/// Runs the tween toward its end (forward) or back toward its start.
	/// </summary>

	public void Play (bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	/// <summary>
	/// Returns to the start of the current direction.
	/// </summary>

	public void Reset ()
	{
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}

	/// <summary>
	/// The object's tween of that type (added when missing), restarted forward over the duration.
	/// </summary>

	static public T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mForward = true;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}

	static public TweenPosition Begin (GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}

	static public TweenScale Begin (GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	/// <summary>
	/// The alpha of the object's widget, or else of its panel.
	/// </summary>

	public float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return (p != null) ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.alpha = value; return; }
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}

	static public TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return comp;
	}
}
