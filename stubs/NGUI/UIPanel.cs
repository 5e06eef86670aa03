// Stands in for NGUI's UIPanel and UIDraggablePanel: a panel keeps its alpha and clip range; a draggable
// panel scrolls its content inside the clip range.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;

	/// <summary>
	/// Clipping area: x, y are its centre, z, w its size, in the panel's local space.
	/// </summary>

	public Vector4 clipRange = Vector4.zero;
}

public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>
	/// How far one unit of Scroll moves the content (the scene sets it; none by default, as in NGUI).
	/// </summary>

	public float scrollWheelFactor = 0f;

	/// <summary>
	/// Moves the content up by the delta while the clip range stays where it is on screen.
	/// </summary>

	public void Scroll (float delta)
	{
		UIPanel panel = GetComponent<UIPanel>();
		Vector3 offset = new Vector3(0f, delta * scrollWheelFactor, 0f);
		transform.localPosition += offset;

		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipRange = cr;
		}
	}

	/// <summary>
	/// The scroll bars follow the content; the game's panels have none.
	/// </summary>

	public void UpdateScrollbars (bool recalculateBounds) { }
}
