using UnityEngine;

/// <summary>
/// Level select in the main menu, enabled while it shows: the selected level's progress, and a lock
/// while the level cannot be played yet.
/// </summary>
public class LevelSelectGUI : MonoBehaviour
{
	public static LevelSelectGUI instance;

	public UILabel progressLabel;
	public GameObject lockedObject;

	void Awake()
	{
		instance = this;
	}

	public void ShowLevel(int level)
	{
		progressLabel.text = Mathf.FloorToInt(LevelManager.instance.GetLevelProgress(level) * 100) + "%";
		lockedObject.SetActive(!LevelManager.instance.CanPlayLevel(level));
	}
}
