// Stands in for NGUI's UICamera: the selected object and the touch whose event is being sent.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	/// <summary>
	/// The touch or mouse whose event (OnDrag, OnClick...) is being sent; a drag receiver sets its
	/// clickNotification to None so the release sends no OnClick.
	/// </summary>

	static public MouseOrTouch currentTouch = null;

	/// <summary>
	/// The object that keyboard and controller input goes to.
	/// </summary>

	static public GameObject selectedObject;
}
