// Stands in for NGUI's widgets (UIWidget, UILabel, UISprite, UIFilledSprite): they keep their values, and
// a label shows its text on the printed screen while it is visible.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	/// <summary>
	/// Enabled, active in the hierarchy, not transparent and under no transparent panel.
	/// </summary>

	public bool isVisible
	{
		get
		{
			if (!enabled || !gameObject.activeInHierarchy || mColor.a <= 0f) return false;

			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel panel = t.GetComponent<UIPanel>();
				if (panel != null && panel.alpha <= 0f) return false;
			}
			return true;
		}
	}
}

public class UILabel : UIWidget, IScreenText
{
	public string text = "";
	public UIFont font;
	public int lineWidth = 0;

	public bool visibleOnScreen { get { return isVisible; } }

	public string screenText { get { return text; } }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIFilledSprite : UISprite
{
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
