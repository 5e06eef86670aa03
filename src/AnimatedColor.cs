using UnityEngine;

/// <summary>
/// Attaching this script to a sprite allows it's color to be controllable via animation.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class AnimatedColor : MonoBehaviour
{
	UIWidget mWidget;

	/// <summary>
	/// The color that will be applied to the sprite.
	/// </summary>

	public Color color = Color.white;

	void Awake()
	{
		mWidget = GetComponent<UIWidget>();
	}

	/// <summary>
	/// Runs in edit mode too, so animated colour is visible while editing.
	/// </summary>
	void Update()
	{
		mWidget.color = color;
	}
}
