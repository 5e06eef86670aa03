/*
 * Sets the x scale to the screen's width in GUI units minus fixed offsets, leaving y and z
 * unchanged.
 */
using UnityEngine;

public class SliderScaler : MonoBehaviour 
{
	void Start() 
	{
		float scaledScreenWidth = GUIUtils.GUI_HEIGHT * ((float)Screen.width / (float)Screen.height);
		float widthOfScaled = scaledScreenWidth - 886f - 400f + 47f;

		transform.localScale = new Vector3(widthOfScaled, transform.localScale.y, transform.localScale.z);
	}

}
