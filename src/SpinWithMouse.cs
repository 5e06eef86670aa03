using UnityEngine;

/// <summary>
/// Allows an object to spin freely with mouse drag.
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin With Mouse")]
public class SpinWithMouse : MonoBehaviour
{
	public Transform target;

	Transform mTrans;

	/// <summary>
	/// How fast the object spins with mouse drag.
	/// </summary>

	public float speed = 1f;

	void Start ()
	{
		mTrans = transform;
	}

	void OnDrag (Vector2 delta)
	{
		// Stops the drag from also counting as a click when the touch is released.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

		if (target != null)
		{
			// Dragging 100 pixels right turns the object 50 degrees the other way at speed 1.
			target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * target.localRotation;
		}
		else
		{
			mTrans.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * mTrans.localRotation;
		}
	}
}
