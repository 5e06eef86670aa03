using UnityEngine;
using System.Collections;

/// <summary>
/// In the game scene: shows the tutorial's last steps (or the tank tutorial) one after another
/// through GameGUI's intro text, then ends the tutorial.
/// </summary>
public class TutorialGUI : MonoBehaviour
{
	public static TutorialGUI A;

	// Language keys of the steps, each shown for stepTime seconds.
	public string[] endSteps = new string[] { "TUTORIAL_DRIVE", "TUTORIAL_BOOST", "TUTORIAL_EVENTS" };
	public string[] tankSteps = new string[] { "TUTORIAL_TANK_DRIVE", "TUTORIAL_TANK_SHOOT" };
	public float stepTime = 4f;

	void Awake()
	{
		A = this;
	}

	public void InvokeEnd()
	{
		StartCoroutine(ShowSteps(endSteps, false));
	}

	public void InvokeTankTutorial()
	{
		StartCoroutine(ShowSteps(tankSteps, true));
	}

	IEnumerator ShowSteps(string[] steps, bool tank)
	{
		foreach (string step in steps)
		{
			GameGUI.A.SetIntroText(step);
			yield return new WaitForSeconds(stepTime);
		}
		GameGUI.A.SetIntroText(string.Empty);

		if (tank)
			Tutorial.FinishTankTutorial();
		else
			Tutorial.NextTut();
	}
}
