/*
 * Raises a local player's car stats as the car gains driving experience. Start records base stat
 * values and applies the base level. Outside tank mode it then waits for player data and loads
 * four experience counters from the selected car. FixedUpdate adds to those counters from fast
 * driving, drifting, boosting and speed gains, turns them into levels from 0 to 10, and applies
 * stat increments for any level change. It also shows feedback on even levels and writes the
 * counters back to the car's data. Increments are deltas against the previous levels, so each
 * change is applied once.
 */
using UnityEngine;
using System.Collections;

public class VehicleStatsModifier : Photon.MonoBehaviour {

    public int baseLevel = 0;
    public int topSpeedLevel = 0;
    public int accelerationLevel = 0;
    public int handlingLevel = 0;
    public int boostLevel = 0;

	/// <summary>
	/// Levels already applied to the stats; each update method uses the current level minus these
	/// values.
	/// </summary>
	private int prevTopSpeedLevel = 0;
	private int prevAccelerationLevel = 0;
	private int prevHandlingLevel = 0;
	private int prevBoostLevel = 0;
	
	private VehiclePhysics physics;
	private VehicleGraphics graphics;
	private PlayerController pController;
	
	/// <summary>
	/// Base values captured once in Start; every increment is a percentage of these, not of the
	/// current stats, so growth is linear per level.
	/// </summary>
	private float baseTopSpeedScaling;
	private float baseAccelerationScaling;
	private float baseNitroScaling;
	private float baseSpeedBoostDecay;
	private float baseHandlingScaling;
	private float baseGripForce;
	private float baseTurnSpeed;
	private float baseHandlingForwardScaling;
	private float baseHandlingRightScaling;
	private float baseDriftTurnScaling;
	private float baseDriftGripScaling;
	
	private float topSpeedCounter = 0;
	private float nitroCounter = 0;
	private float handlingCounter = 0;
	private float durabilityCounter = 0;
	private float previousSpeed = 0;

	void Start()
	{
		//getting references to car components
		physics = GetComponent<VehiclePhysics>();
		graphics = GetComponent<VehicleGraphics>();
		pController = GetComponent<PlayerController>();
		// Runs only for the local player's car with physics, graphics and controller present.
		if (physics == null || graphics == null || pController == null || !GameUtils.IsLocalPlayer (photonView, false)){
			enabled = false;
			return;
		}
		
		baseTopSpeedScaling = physics.stats.topSpeed;
		baseAccelerationScaling = physics.stats.acceleration + physics.stats.accelerationRev;
		baseNitroScaling = physics.stats.boostPower;
		baseSpeedBoostDecay = pController.boostWaitDuration;
		baseHandlingScaling = physics.stats.turnSpeed;
		
		baseGripForce = physics.wheelAttributes.gripForce;
		baseTurnSpeed = physics.wheelAttributes.turnSpeed;
		
		baseHandlingForwardScaling = physics.engineMode.grip;
		baseHandlingRightScaling = physics.engineMode.gripBase;
		
		baseDriftGripScaling = physics.stats.driftGrip;
		baseDriftTurnScaling = physics.stats.driftTurnSpeed;

		// Base stats are applied even in tank mode, but experience tracking is not.
		ApplyBaseStats();
		if (GameUtils.IsInTankMode()){
			enabled = false;
			return;
		}

		StartCoroutine(LoadVehicleStats());
	}

	void FixedUpdate()
	{
		if (!GameUtils.AreWeInGame()) return;
		//Update stats accordingly
		float maxMps = physics.stats.topSpeed / (physics.stats.accelerationRev + physics.stats.acceleration);

		// Each counter gains twice as fast while the XP boost is active.
		if (rigidbody.velocity.magnitude > maxMps * 0.85f && physics.stats.isAccelerating) topSpeedCounter += rigidbody.velocity.magnitude * (Time.fixedDeltaTime * 1f) * (!M2HIAP.IsXPBoostActive()?1:2);
		if (physics.stats.isDrifting) handlingCounter += rigidbody.velocity.magnitude * (Time.fixedDeltaTime * 1.25f) * (!M2HIAP.IsXPBoostActive()?1:2);
		if (physics.boost.isBoosting) durabilityCounter += rigidbody.velocity.magnitude * Time.fixedDeltaTime * (!M2HIAP.IsXPBoostActive()?1:2);
		if (rigidbody.velocity.magnitude > previousSpeed && physics.stats.isAccelerating){
			// Counts only speed gained this step, times 2, while accelerating.
			nitroCounter += (rigidbody.velocity.magnitude - previousSpeed) * 2 * (!M2HIAP.IsXPBoostActive()?1:2);
		}
		previousSpeed = rigidbody.velocity.magnitude;
        // Distance is recorded only for the GameManager's player car.
        if (gameObject == GameManager.A.GetPlayer()) {
            float dist = rigidbody.velocity.magnitude * Time.fixedDeltaTime;
            PlayerManager.A.distanceDriven += dist;
            LevelManager.instance.AddStatDistanceDriven(dist);
        }

		UpdateLevels();
		if (topSpeedLevel != prevTopSpeedLevel) {
			UpdateTopSpeed();
			// Feedback and a chime appear on even levels only; the chime's pitch rises 5% per
			// level, so level 4 plays at 1.2.
			if (topSpeedLevel%2==0){
				EventGUI.A.ShowFeedback( Language.Get(rd.pY(),rd.IS()) + rd.cM() + topSpeedLevel + rd.iR(),Color.white, 1.5f);
				AudioManager.A.PlaySound(rd.ig(), Camera.main.transform, false, 1.0f, true, (1.0f + topSpeedLevel * 0.05f));
			}
			Achievements.instance.CheckMaxedOutCars();
		}
		if (accelerationLevel != prevAccelerationLevel) {
			UpdateAccel();
			if (accelerationLevel%2==0){
				EventGUI.A.ShowFeedback( Language.Get(rd.py(),rd.IS()) + rd.cM() + accelerationLevel + rd.iR(),Color.white, 1.5f);
				AudioManager.A.PlaySound(rd.ig(), Camera.main.transform, false, 1.0f, true, (1.0f + accelerationLevel * 0.05f));
			}
			Achievements.instance.CheckMaxedOutCars();
		}
		if (boostLevel != prevBoostLevel) {
			UpdateBoost();
			if (boostLevel%2==0){
				EventGUI.A.ShowFeedback( Language.Get(rd.pZ(),rd.IS()) + rd.cM() + boostLevel + rd.iR(),Color.white, 1.5f);
				AudioManager.A.PlaySound(rd.ig(), Camera.main.transform, false, 1.0f, true, (1.0f + boostLevel * 0.05f));
			}
			Achievements.instance.CheckMaxedOutCars();
		}
		if (handlingLevel != prevHandlingLevel) {
			UpdateHandling();
			if (handlingLevel%2==0){
				EventGUI.A.ShowFeedback( Language.Get(rd.pz(),rd.IS()) + rd.cM() + handlingLevel + rd.iR(), Color.white, 1.5f);
				AudioManager.A.PlaySound(rd.ig(), Camera.main.transform, false, 1.0f, true, (1.0f + handlingLevel * 0.05f));
			}
			Achievements.instance.CheckMaxedOutCars();
		}

		// Must run after every update method so the next step's deltas start from the levels now
		// applied.
		UpdatePrevVars();
		// Writes the counters back to the selected car's data every physics step.
		SaveVehicleStats();
	}

	private void UpdateLevels() {
		//Determining stats levels;
		topSpeedLevel =  GameUtils.GetLevelFromCounter(topSpeedCounter, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING);
		accelerationLevel = GameUtils.GetLevelFromCounter(nitroCounter, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING);
		handlingLevel = GameUtils.GetLevelFromCounter(handlingCounter, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING);
		boostLevel = GameUtils.GetLevelFromCounter(durabilityCounter, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING);

		// Levels are capped at 10 whatever the counters hold.
		topSpeedLevel = Mathf.Clamp(topSpeedLevel, 0, 10);
		accelerationLevel = Mathf.Clamp(accelerationLevel, 0, 10);
		handlingLevel = Mathf.Clamp(handlingLevel, 0, 10);
		boostLevel = Mathf.Clamp(boostLevel, 0, 10);
	}
	void UpdatePrevVars()
	{
		prevTopSpeedLevel = topSpeedLevel;
		prevAccelerationLevel = accelerationLevel;
		prevHandlingLevel = handlingLevel;
		prevBoostLevel = boostLevel;
	}
	//Method to upgrade top speed only
	void UpdateTopSpeed() {

        float percent = 10F;
        // Each level adds 1% of base top speed: from 2 to 3, change is 0.001 and value 0.01.
        float change = (topSpeedLevel - prevTopSpeedLevel) * 0.001F;
		float value = change * percent;
		physics.stats.topSpeed += value * baseTopSpeedScaling;
	}
	void UpdateAccel() {

        float percent = 10F;
        float change = (accelerationLevel - prevAccelerationLevel) * 0.001F;
        float value = change * percent;

		// Acceleration levels also raise top speed by 1% of its base per level, besides raising
		// acceleration by 1% of the base acceleration sum.
		physics.stats.topSpeed += value * baseTopSpeedScaling;
		physics.stats.acceleration += value * baseAccelerationScaling;
	}
	//Method to only upgrade boost
	void UpdateBoost() {

        float percent = 20F;
        float change = (boostLevel - prevBoostLevel) * 0.001F;
        float value = change * percent;

		// Each boost level adds 2% of base boost power and 3% of the base boost wait duration.
		physics.stats.boostPower += value * baseNitroScaling;
		
		percent *= 1.5F;
		
		value = change * percent;

		pController.boostWaitDuration += value * baseSpeedBoostDecay;
	}
	//Method to only upgrade handling
	void UpdateHandling() {

        float change = (handlingLevel - prevHandlingLevel) * 0.001F;

		// Per level, handling adds 1.25% of base turn speed, 4% of grip force, 3% of wheel turn
		// speed, 3% of engine grip, 2% of grip base and 1.75% of each drift value.
		physics.stats.turnSpeed += baseHandlingScaling * change * (12.5F);
				
		//Update Grip
		physics.wheelAttributes.gripForce += baseGripForce * change * (40F);
		physics.wheelAttributes.turnSpeed += baseTurnSpeed * change * (30F);
		
		physics.engineMode.grip += baseHandlingForwardScaling * change * (30F);
		physics.engineMode.gripBase += baseHandlingRightScaling * change * (20F);

		physics.stats.driftTurnSpeed += baseDriftTurnScaling * change * (17.5F);
		physics.stats.driftGrip += baseDriftGripScaling * change * (17.5F);
    }

	void ApplyBaseStats() {
        // Acceleration and handling deltas here are measured against baseLevel: with baseLevel 2
        // and accelerationLevel 0, change is -0.002, so top speed and acceleration drop 2% of
        // base. Top speed and boost use their current previous values.
        prevAccelerationLevel = baseLevel;
		prevHandlingLevel = baseLevel;
		UpdateAccel();
		UpdateHandling();
		UpdateTopSpeed();
		UpdateBoost();
        // Resets the previous levels so the loaded levels are later applied as a full delta from
        // 0.
        prevAccelerationLevel = 0;
		prevHandlingLevel = 0;
	}

	IEnumerator LoadVehicleStats () {
		while (!PlayerManager.A.refreshPlayerStats) yield return 0;
		CarInfo info = PlayerManager.A.cars[PlayerManager.A.selectedCar];
		// The counters map to CarInfo fields topSpeed, acceleration, carExperience and
		// dragMultiplier; SaveVehicleStats writes the same mapping, so the values round-trip.
		topSpeedCounter = info.topSpeed;
		nitroCounter = info.acceleration;
		durabilityCounter = info.carExperience;
		handlingCounter = info.dragMultiplier;
		UpdateLevels();
		UpdateTopSpeed();
		UpdateAccel();
		UpdateBoost();
		UpdateHandling();
		// Marks the loaded levels as applied so FixedUpdate does not add them again.
		UpdatePrevVars();
	}

	public void SaveVehicleStats(){
		if (GameUtils.IsInTankMode()){
			return;
		}

		CarInfo info = PlayerManager.A.cars[PlayerManager.A.selectedCar];
		info.topSpeed = topSpeedCounter;
		info.acceleration = nitroCounter;
		info.carExperience = durabilityCounter;
		info.dragMultiplier = handlingCounter;
	}
}
