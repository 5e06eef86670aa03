using UnityEngine;

/// <summary>
/// Example script showing how to modify the sprite's color based on UICheckbox's selection.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Examples/Set Color on Selection")]
[RequireComponent(typeof(UIWidget))]
public class SetColorOnSelection : MonoBehaviour
{
	UIWidget mWidget;

	void OnSelectionChange (string val)
	{
		// The widget is fetched on first use because the script has no Awake and also runs in edit
		// mode.
		if (mWidget == null) mWidget = GetComponent<UIWidget>();

		// Names other than these seven leave the color unchanged.
		switch (val)
		{
			case "White": mWidget.color = Color.white; break;
			case "Red": mWidget.color = Color.red; break;
			case "Green": mWidget.color = Color.green; break;
			case "Blue": mWidget.color = Color.blue; break;
			case "Yellow": mWidget.color = Color.yellow; break;
			case "Cyan": mWidget.color = Color.cyan; break;
			case "Magenta": mWidget.color = Color.magenta; break;
		}
	}
}
