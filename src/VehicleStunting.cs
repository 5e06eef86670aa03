using UnityEngine;

/// <summary>
/// The player's stunt score. Air time (scored on landing), full flips and spins in the air and the
/// gaps SimpleGapTrigger reports are stunts: each adds to the current combo, raises its multiplier
/// (up to 5), gives boost and shows in GameGUI's stunt text. A combo ends comboTime seconds after its
/// last stunt, or when asked; its score times its multiplier is then banked in score and reported to
/// the running event (ComboEnded). Hits on other vehicles and objects are reported too
/// (VehicleCollision, OnObjectHit). Gaps also count for the level's progress and the find-the-gap event.
/// </summary>
public class VehicleStunting : MonoBehaviour
{
	public class Combo
	{
		public int score;
		public float stuntScoreMultiplier = 1f;
		public float multiplier = 1f;
		public string lines = string.Empty;
	}

	public class StuntCount
	{
		public int boost;
	}

	public float comboTime = 3f;
	public float stuntScoreMultiplier = 1f;
	// Seconds in the air before landing counts as a stunt, and points per second in the air.
	public float minAirTime = 1f;
	public int airTimeScore = 100;
	public int flipScore = 500;
	public int spinScore = 300;
	// Boost charge each stunt gives.
	public float stuntBoost = 0.25f;
	[System.NonSerialized]
	public int score;
	[System.NonSerialized]
	public Combo currentCombo;
	// Stunts that gave boost; wheelStunts the same for wheel stunts, null while the car has none.
	[System.NonSerialized]
	public StuntCount stunts = new StuntCount();
	[System.NonSerialized]
	public StuntCount wheelStunts;
	[System.NonSerialized]
	public bool springStretch;

	float lastStuntTime;
	float airTime;
	float pitchTurned;
	float yawTurned;
	Quaternion lastRotation;
	VehiclePhysics physics;

	void Start()
	{
		physics = GetComponent<VehiclePhysics>();
		lastRotation = transform.rotation;
	}

	bool IsMine()
	{
		return GameManager.A != null && gameObject == GameManager.A.GetPlayer();
	}

	void Update()
	{
		if (!physics.chassis.isGrounded)
		{
			airTime += Time.deltaTime;
			Vector3 turn = (Quaternion.Inverse(lastRotation) * transform.rotation).eulerAngles;
			pitchTurned += turn.x > 180f ? turn.x - 360f : turn.x;
			yawTurned += turn.y > 180f ? turn.y - 360f : turn.y;
			if (Mathf.Abs(pitchTurned) >= 360f)
			{
				pitchTurned -= Mathf.Sign(pitchTurned) * 360f;
				AddStunt("STUNT_FLIP", flipScore);
			}
			if (Mathf.Abs(yawTurned) >= 360f)
			{
				yawTurned -= Mathf.Sign(yawTurned) * 360f;
				AddStunt("STUNT_SPIN", spinScore);
			}
		}
		else
		{
			if (airTime >= minAirTime)
				AddStunt("STUNT_AIR", (int)(airTime * airTimeScore));
			airTime = pitchTurned = yawTurned = 0f;
		}
		lastRotation = transform.rotation;

		if (currentCombo != null && Time.time > lastStuntTime + comboTime)
			EndCombo();
		if (IsMine() && GameGUI.A != null)
			GameGUI.A.SetMultiplier(currentCombo != null ? currentCombo.multiplier : 1f);
	}

	void AddStunt(string stuntName, int scoreIncrease)
	{
		if (currentCombo == null)
		{
			currentCombo = new Combo();
			currentCombo.stuntScoreMultiplier = stuntScoreMultiplier;
		}
		else
		{
			currentCombo.multiplier = Mathf.Min(currentCombo.multiplier + 1f, 5f);
		}
		currentCombo.score += (int)(scoreIncrease * currentCombo.stuntScoreMultiplier);
		lastStuntTime = Time.time;
		stunts.boost++;
		PlayerController controller = GetComponent<PlayerController>();
		if (controller != null)
			controller.boostCharge = Mathf.Clamp01(controller.boostCharge + stuntBoost);

		if (!IsMine() || GameGUI.A == null)
			return;
		string line = Language.Get(stuntName, "Stunts");
		GameGUI.A.UpdateStuntText(currentCombo.score, (int)(currentCombo.score * currentCombo.multiplier), line, currentCombo.lines);
		currentCombo.lines = line + "\n" + currentCombo.lines;
		GameGUI.A.PopStuntText();
	}

	public void TriggerGap(string gapName, int scoreIncrease)
	{
		AddStunt(gapName, scoreIncrease);

		LevelManager.instance.AddGapHit(gapName);
		if (EventManager.A != null)
		{
			Event_FindTheGap gapEvent = EventManager.A.eventBehaviour as Event_FindTheGap;
			if (gapEvent != null)
				gapEvent.GapFound(gapName);
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		GameObject other = collision.gameObject;
		bool vehicle = other.GetComponent<VehiclePhysics>() != null;
		if (vehicle)
			SendMessage("VehicleCollision", other, SendMessageOptions.DontRequireReceiver);
		if (IsMine() && EventManager.A != null)
		{
			if (vehicle)
				EventManager.A.SendMessage("VehicleCollision", other, SendMessageOptions.DontRequireReceiver);
			else
				EventManager.A.SendMessage("OnObjectHit", other.transform, SendMessageOptions.DontRequireReceiver);
		}
	}

	public int GetRealtimeScore()
	{
		return score + (currentCombo != null ? (int)(currentCombo.score * currentCombo.multiplier) : 0);
	}

	public void EndCombo()
	{
		if (currentCombo == null)
			return;
		int comboScore = (int)(currentCombo.score * currentCombo.multiplier);
		score += comboScore;
		currentCombo = null;
		if (IsMine() && GameGUI.A != null)
			GameGUI.A.UpdateStuntText(0, 0, string.Empty, string.Empty);
		if (IsMine() && EventManager.A != null && EventManager.A.eventBehaviour != null)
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
