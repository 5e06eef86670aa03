// Stands in for NGUI's input controls (UISlider, UIInput, UICheckbox, UIImageButton, UIButtonKeys,
// UIButtonMessage): they keep their values, and a button message is sent on click, or on press or release
// as its trigger says.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	public float sliderValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	public string text = "";
}

public class UICheckbox : MonoBehaviour
{
	public bool isChecked = true;
}

public class UIImageButton : MonoBehaviour
{
	public UISprite background;

	bool mEnabled = true;

	/// <summary>
	/// A disabled button takes no clicks: its collider, where it has one, is turned off.
	/// </summary>

	public bool isEnabled
	{
		get { return mEnabled; }
		set
		{
			mEnabled = value;
			Collider col = collider;
			if (col != null) col.enabled = value;
		}
	}
}

public class UIButtonKeys : MonoBehaviour
{
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;
	public UIButtonKeys selectOnLeft;
	public UIButtonKeys selectOnRight;
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnPress (bool isPressed)
	{
		if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	void OnClick ()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	/// <summary>
	/// Sends the function to the target, or to this button's own object when there is no target, with
	/// the button as its argument.
	/// </summary>

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = (target != null) ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
