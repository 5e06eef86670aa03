using UnityEngine;

/// <summary>
/// The player's stunt score. Stunts (for now the gaps SimpleGapTrigger reports) add to the current
/// combo; a combo ends comboTime seconds after its last stunt, or when asked, and its score is then
/// banked in score and reported to the running event (ComboEnded). Gaps also count for the level's
/// progress and the find-the-gap event.
/// </summary>
public class VehicleStunting : MonoBehaviour
{
	public class Combo
	{
		public int score;
		public float stuntScoreMultiplier = 1f;
	}

	public class StuntCount
	{
		public int boost;
	}

	public float comboTime = 3f;
	public float stuntScoreMultiplier = 1f;
	[System.NonSerialized]
	public int score;
	[System.NonSerialized]
	public Combo currentCombo;
	// Stunts that gave boost; wheelS the same for wheel stunts, null while the car has none.
	[System.NonSerialized]
	public StuntCount stuntsV = new StuntCount();
	[System.NonSerialized]
	public StuntCount wheelS;
	[System.NonSerialized]
	public bool springStretch;

	float lastStuntTime;

	void Update()
	{
		if (currentCombo != null && Time.time > lastStuntTime + comboTime)
			EndCombo();
	}

	public void TriggerGap(string gapName, int scoreIncrease)
	{
		if (currentCombo == null)
		{
			currentCombo = new Combo();
			currentCombo.stuntScoreMultiplier = stuntScoreMultiplier;
		}
		currentCombo.score += (int)(scoreIncrease * currentCombo.stuntScoreMultiplier);
		lastStuntTime = Time.time;

		LevelManager.instance.AddGapHit(gapName);
		if (EventManager.A != null)
		{
			Event_FindTheGap gapEvent = EventManager.A.eventBehaviour as Event_FindTheGap;
			if (gapEvent != null)
				gapEvent.GapFound(gapName);
		}
	}

	public int GetRealtimeScore()
	{
		return score + (currentCombo != null ? currentCombo.score : 0);
	}

	public void EndCombo()
	{
		if (currentCombo == null)
			return;
		int comboScore = currentCombo.score;
		score += comboScore;
		currentCombo = null;
		if (EventManager.A != null && EventManager.A.eventBehaviour != null)
			EventManager.A.eventBehaviour.SendMessage("ComboEnded", comboScore, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Ends the running stunt sequence, banking its combo.
	/// </summary>
	public void EndSequence()
	{
		EndCombo();
	}
}
