using UnityEngine;

/// <summary>
/// Attaching this script to a sprite will make it's alpha value controllable from animation.
/// </summary>

public class AnimatedAlpha : MonoBehaviour
{
    UIWidget mWidget;
    UIPanel mPanel;

    public float alpha = 1f;

    void Awake()
    {
        mWidget = GetComponent<UIWidget>();
        mPanel = GetComponent<UIPanel>();
        // Applied once on Awake so the first frame already shows the animated alpha.
        Update();
    }

    void Update()
    {
        if (mWidget != null) mWidget.alpha = alpha;
        if (mPanel != null) mPanel.alpha = alpha;
    }
}
