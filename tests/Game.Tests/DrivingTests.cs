using System;
using UnityEngine;
using Xunit;
using static Play;

// Driving: the first level of the example, then held keys.
public class DrivingTests
{
	// A new run of the game into the first level (the profile set up first): the car spawned and given
	// control, the game offline in its local room once the connection has failed.
	static VehiclePhysics Drive(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, Action setUp = null)
	{
		Start(null, () => { Host.platform = platform; Returning(); });
		Run("press OnPress_Play");
		if (setUp != null)
			setUp();
		Run("press OnPress_PlayLevel");
		Until(() => PhotonNetwork.offlineMode && PhotonNetwork.room != null);
		Run("wait 1");
		return GameManager.A.GetPlayer().GetComponent<VehiclePhysics>();
	}

	/// <summary>
	/// Keys go down together, stay down for the given game time, then all come up. Keys pressed
	/// before the call stay down, as Space does in the drift steps.
	/// </summary>
	static void Hold(float seconds, params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
			Host.SetKey(key, true);
		Host.Wait(seconds);
		foreach (KeyCode key in keys)
			Host.SetKey(key, false);
	}

	/// <summary>
	/// Signed speed along the car's nose. It is negative while reversing.
	/// </summary>
	static float Forward(VehiclePhysics car)
	{
		return Vector3.Dot(car.rigidbody.velocity, car.transform.forward);
	}

	[Fact]
	public void KeysDriveBrakeReverseSteerDriftAndTurnInTheAirUntilControlIsRemoved()
	{
		VehiclePhysics car = Drive();
		Assert.InRange(car.transform.position.y, 0.6f, 0.8f);
		Assert.True(car.wheels[0].isGrounded);
		// This launches the car up and forward. Throttle held in the air must pitch the nose down
		// (forward.y below -0.2), and 2.5 s later the car must have landed upright.
		car.rigidbody.velocity = car.transform.forward * 10f + Vector3.up * 15f;
		Hold(1f, KeyCode.UpArrow);
		Assert.False(car.chassis.isGrounded);
		Assert.True(car.transform.forward.y < -0.2f);
		Host.Wait(2.5f);
		Assert.True(car.chassis.isGrounded);
		Assert.True(car.transform.up.y > 0.95f);

		// Throttle alone must pass 15 along the nose before steering is tried.
		Hold(1.5f, KeyCode.UpArrow);
		Assert.True(Forward(car) > 15f);
		Hold(1f, KeyCode.UpArrow, KeyCode.RightArrow);
		Assert.True(car.transform.forward.x > 0.3f);
		// Space held with steering must set isDrifting within 0.3 s.
		Host.SetKey(KeyCode.Space, true);
		Hold(0.3f, KeyCode.RightArrow);
		Assert.True(car.stats.isDrifting);
		Host.SetKey(KeyCode.Space, false);
		float fast = Forward(car);
		// Braking must take more than 10 off in one second, and two more seconds must reverse past
		// -10.
		Hold(1f, KeyCode.DownArrow);
		Assert.True(Forward(car) < fast - 10f);
		Hold(2f, KeyCode.DownArrow);
		Assert.True(Forward(car) < -10f);

		// Once control is removed, held throttle must leave the input at 0 and the car only slows.
		car.GetComponent<PlayerController>().RemoveControl();
		float coasting = car.rigidbody.velocity.magnitude;
		Hold(1f, KeyCode.UpArrow);
		Assert.Equal(0f, car.input.throttle);
		Assert.True(car.rigidbody.velocity.magnitude < coasting);
	}

	// Fingers held on the level's on-screen buttons that send these messages, as UICamera presses them.
	static void Touch(bool down, params string[] messages)
	{
		// Each button whose functionName is listed gets one OnPress(down). Several buttons with
		// the same name are all pressed.
		foreach (UIButtonMessage button in (UIButtonMessage[])UnityEngine.Object.FindObjectsOfType(typeof(UIButtonMessage)))
			if (Array.IndexOf(messages, button.functionName) >= 0)
				button.SendMessage("OnPress", down);
	}

	[Fact]
	public void OnMobileTheOnScreenButtonsDriveSteerHonkBrakeAndBoost()
	{
		VehiclePhysics car = Drive(RuntimePlatform.Android);
		// Held together: brake wins over nitro's throttle (boost and drift both stay on), right over left, gas over brake.
		string[] all = { "OnPress_Nitro", "OnPress_Brake", "OnPress_Left", "OnPress_Right", "OnPress_Shoot", "OnPress_Gass" };
		// Every button but gas is held: one step must give steering 1 and set brake, sprint,
		// handbrake and fire.
		Touch(true, all[0], all[1], all[2], all[3], all[4]);
		Host.Step();
		VehicleInput input = car.input;
		Assert.Equal(new object[] { 1f, true, true, true, true }, new object[] { input.steering, input.brakePressed, input.isSprinting, input.handbrakePressed, input.isFiring });
		Touch(true, all);
		Host.Step();
		Assert.Equal(1f, car.input.throttle);
		Touch(false, all);

		// Backing away first keeps the car short of the shady dealer's trigger ahead, whose popup hides the buttons.
		Run("press OnPress_HornButton", "press OnPress_Brake 2");
		Assert.Equal(1, PlayerManager.A.horns);
		Assert.True(Forward(car) < 0f);
		Run("press OnPress_Gass 1");
		Assert.True(Forward(car) > 10f);
		Run("press OnPress_Right 0.5");
		Assert.True(car.transform.forward.x > 0.3f);
		Run("press OnPress_Nitro 1");
		Assert.True(Forward(car) > 6f && car.GetComponent<PlayerController>().boostCharge < 1f);
	}

	[Fact]
	public void BoostRunsOutAndRechargesOverTheWaitDurationOnTheBarAndTheCar()
	{
		VehiclePhysics car = Drive();
		PlayerController controller = car.GetComponent<PlayerController>();
		GameObject flames = car.GetComponent<VehicleGraphics>().boostEffects[0];
		Host.SetKey(KeyCode.LeftShift, true);
		// After one second of boost the flames show and the bar reads between 0.6 and 0.7.
		Host.Wait(1f);
		Assert.True(car.boost.isBoosting && flames.activeSelf);
		Assert.True(Forward(car) > 5f);
		Assert.InRange(GameGUI.A.any.fillAmount, 0.6f, 0.7f);
		// With the key still held, boostWaitDuration more spends the boost and puts the flames
		// out. The same wait with the key up refills the charge to exactly 1.
		Host.Wait(controller.boostWaitDuration);
		Assert.False(car.boost.isBoosting || flames.activeSelf);
		Host.SetKey(KeyCode.LeftShift, false);
		Host.Wait(controller.boostWaitDuration);
		Assert.Equal(1f, controller.boostCharge);
	}

	[Fact]
	public void CameraFollowsCloserAndWiderWithSpeedAndOrbitsWhileFiring()
	{
		VehiclePhysics car = Drive();
		Camera cam = Camera.main;
		FollowCamera follow = cam.GetComponent<FollowCamera>();
		float near = follow.props.distance;
		// After three seconds at boost speed, the follow distance must drop by over 5 and the view
		// widen past 65. The camera must stay within 12 of the car and look along it.
		Hold(3f, KeyCode.UpArrow, KeyCode.LeftShift);
		Assert.True(follow.props.distance < near - 5f);
		Assert.True(cam.fieldOfView > 65f);
		Assert.InRange(Vector3.Distance(cam.transform.position, car.transform.position), 1f, 12f);
		Assert.True(Vector3.Dot(cam.transform.forward, car.transform.forward) > 0.8f);
		// Mouse X held while firing with LeftControl must bring manualCameraFactor under 0.5.
		Host.SetAxis("Mouse X", -30f);
		Hold(1f, KeyCode.LeftControl);
		Assert.True(follow.props.manualCameraFactor < 0.5f);
	}

	[Fact]
	public void EngineFollowsSpeedLoopsPlayAndSoundEffectsOffMuteAll()
	{
		VehiclePhysics car = Drive();
		// This finds the audio source under the main camera that has a clip of that name, or null
		// if there is none.
		Func<string, AudioSource> source = clip => Array.Find(Camera.main.GetComponentsInChildren<AudioSource>(), s => s.clip != null && s.clip.name == clip);
		AudioSource engine = source("engineIdle");
		float idle = engine.pitch;
		Host.SetKey(KeyCode.UpArrow, true);
		Hold(2f, KeyCode.LeftShift);
		Assert.True(engine.pitch > idle + 0.1f);
		Assert.NotNull(source("airBrakeSound"));
		Host.SetKey(KeyCode.Space, true);
		Hold(0.5f, KeyCode.RightArrow);
		Assert.NotNull(source("slip"));
		Host.SetKey(KeyCode.Space, false);
		Host.SetKey(KeyCode.UpArrow, false);
		AudioSource[] ambient = Array.FindAll((AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)), s => s.clip != null && s.clip.name == "Ambient");
		// Ambient sources are sorted by x. The leftmost must be playing unmuted and the next one
		// muted.
		Array.Sort(ambient, (a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
		Assert.True(ambient[0].isPlaying && !ambient[0].mute);
		Assert.True(ambient[1].mute);
		// Turning sound effects off must mute the engine and the playing ambient loop within half
		// a second.
		PlayerManager.A.isSFX = false;
		Run("wait 0.5");
		Assert.True(engine.mute && ambient[0].mute);
	}

	[Fact]
	public void HornHonksCountsFlipsTheRampAndTheHundredthUnlocksTheAchievement()
	{
		VehiclePhysics car = Drive();
		VehicleGraphics graphics = car.GetComponent<VehicleGraphics>();
		// H and Return each honk and flip the ramp. Starting from 98, two honks leave the ramp off
		// and reach 100, the count that unlocks the achievement.
		PlayerManager.A.horns = 98;
		Run("key H");
		Assert.True(graphics.jumpRamp.activeSelf);
		Assert.False(Achievements.GotAchievement(Achievement.HONK_100_TIMES));
		Run("wait 1", "key Return");
		Assert.Equal(100, PlayerManager.A.horns);
		Assert.False(graphics.jumpRamp.activeSelf);
		Assert.True(Achievements.GotAchievement(Achievement.HONK_100_TIMES));
	}

	[Fact]
	public void DrivingFastDriftingAndBoostingRaiseTheCarsLevelsKeptInTheProfile()
	{
		CarInfo info = null;
		VehiclePhysics car = Drive(setUp: () =>
		{
			info = PlayerManager.A.GetCarInfo();
			// Values just under 1000 mean a few seconds of driving crosses 1000 and raises each
			// level exactly once.
			info.topSpeed = info.acceleration = info.carExperience = info.dragMultiplier = 990f;
		});
		VehicleStatsModifier levels = car.GetComponent<VehicleStatsModifier>();
		float topSpeed = car.stats.topSpeed, boostPower = car.stats.boostPower, drift = car.stats.driftTurnSpeed, turn = car.stats.turnSpeed;
		Hold(3f, KeyCode.UpArrow, KeyCode.LeftShift);
		Host.SetKey(KeyCode.Space, true);
		Hold(1f, KeyCode.UpArrow, KeyCode.RightArrow);
		Host.SetKey(KeyCode.Space, false);
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { levels.topSpeedLevel, levels.accelerationLevel, levels.boostLevel, levels.handlingLevel });
		Assert.True(car.stats.topSpeed > topSpeed && car.stats.boostPower > boostPower);
		// Handling level 1 must give 1.25% more turn speed and 1.75% more drift turn speed, to 4
		// places.
		Assert.Equal(turn * 1.0125f, car.stats.turnSpeed, 4);
		Assert.Equal(drift * 1.0175f, car.stats.driftTurnSpeed, 4);
		Assert.True(info.topSpeed > 1000f && info.carExperience > 1000f && info.dragMultiplier > 1000f);
		Assert.True(PlayerManager.A.distanceDriven > 50f);
	}

	[Fact]
	public void AirTimeAndGapsMakeACombo()
	{
		VehiclePhysics car = Drive();
		VehicleStunting stunts = car.GetComponent<VehicleStunting>();
		Run("wait 6");
		// This adds a 10x10 trigger 20 ahead of the car, across the path of the jump below.
		GameObject gap = new GameObject("Gap");
		gap.transform.position = car.transform.position + car.transform.forward * 20f;
		BoxCollider box = gap.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(10f, 10f, 1f);
		SimpleGapTrigger trigger = gap.AddComponent<SimpleGapTrigger>();
		trigger.gapName = "Bridge";
		trigger.scoreIncrease = 200;
		// A jump at 20 forward and 12 up crosses the gap in the air. Air time plus the gap must
		// give multiplier 2 and a score of 300 to 330.
		car.rigidbody.velocity = car.transform.forward * 20f + Vector3.up * 12f;
		Run("wait 2.5");
		Assert.Equal(2f, stunts.currentCombo.multiplier);
		Assert.Equal(1, LevelManager.instance.GetNumGapsHit());
		int combo = stunts.currentCombo.score;
		Assert.InRange(combo, 300, 330);
		Assert.Equal(combo.ToString(rd.hE()), GameGUI.A.aob.text);
		Run("wait 3");
		Assert.Null(stunts.currentCombo);
		// When the combo ends, its score is banked times its multiplier of 2.
		Assert.Equal(combo * 2, stunts.score);
	}

	[Fact]
	public void AFallenOrFlippedCarIsPutBackAtASpawnPointWithTheCamera()
	{
		VehiclePhysics car = Drive();
		FollowCamera follow = Camera.main.GetComponent<FollowCamera>();
		Hold(2f, KeyCode.UpArrow);
		// The car is moved far below the level. Two steps later it must sit within 0.5 of some
		// spawn point and be nearly still.
		car.transform.position = new Vector3(0f, -25f, 0f);
		Host.Step(2);
		Assert.Contains((SpawnPoint[])UnityEngine.Object.FindObjectsOfType(typeof(SpawnPoint)), p => Vector3.Distance(p.transform.position, car.transform.position) < 0.5f);
		Assert.True(car.rigidbody.velocity.magnitude < 1f);
		Assert.True(follow.props.reverseSlowdown > 2.9f);
		Run("wait 3");
		// The car is turned upside down, and within 3.5 s it must be righted.
		car.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
		Run("wait 3.5");
		Assert.True(car.transform.up.y > 0.9f);
	}
}
