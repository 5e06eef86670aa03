// The prefabs the game loads from Resources, built in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// ---- prefabs loaded from Resources ----

	static void RegisterPrefabs()
	{
		Host.RegisterResource(rd.pk(), PersistentsPrefab());
		for (int i = 0; i < cars.Length; i++)
			Host.RegisterResource("Cars/" + cars[i], Vehicle(cars[i], false));
		for (int i = 0; i < tanks.Length; i++)
			Host.RegisterResource("Tanks/" + tanks[i], Vehicle(tanks[i], true));

		// A crate falls from where it spawns onto the ground; driving into its trigger picks it up.
		GameObject crate = Obj(null, "PickupCrate", false);
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<BoxCollider>();
		crate.AddComponent<PickupCrate>();
		Obj(crate.transform, "Trigger").AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
		crate.transform.Find("Trigger").GetComponent<BoxCollider>().isTrigger = true;
		Host.RegisterResource("Prefabs/PickupCrate", crate);
		Host.RegisterResource("Events/KotC_Effect", Obj(null, "KotC_Effect", false));
		foreach (string effect in effects)
			Host.RegisterResource("Effects/" + effect, Obj(null, effect, false));
		foreach (string sound in sounds)
			Host.RegisterResource("Sounds/" + sound, Clip(sound));
	}

	// What lives across scenes: the profile, the level progress, achievements, sound, the store, the shop,
	// analytics, leaderboards, the options and the popup of GUIUtils.
	static GameObject PersistentsPrefab()
	{
		GameObject root = Obj(null, "Persistents", false);
		PlayerManager profile = root.AddComponent<PlayerManager>();
		profile.carResources = cars;
		profile.tankResources = tanks;
		profile.colors = colors;
		profile.colorTextures = new Texture[colors.Length];
		for (int i = 0; i < colors.Length; i++)
			profile.colorTextures[i] = (Texture)Blank(typeof(Texture), null, "Camo" + i);
		root.AddComponent<M2HIAP>();
		foreach (Type part in new[] { typeof(LevelManager), typeof(Achievements), typeof(AudioManager), typeof(EffectsManager),
			typeof(M2HSPIL), typeof(MINEVELLeaderBoards), typeof(SocialManager), typeof(GoogleAnalyticsV3), typeof(MINEVELAdcolony) })
			root.AddComponent(part);
		root.AddComponent<MINEVELAnalyticsLayer>().googleAnalytics = root.GetComponent<GoogleAnalyticsV3>();
		// A web build runs in Spil Games' portal page, whose API shows the game breaks.
		if (GameUtils.IsWeb())
			root.AddComponent<SpilGamesAPI>();

		AudioSource music = Add<MusicObject>(root.transform, "Music").gameObject.AddComponent<AudioSource>();
		music.clip = Clip("Music");
		music.loop = true;

		GUIUtils popup = Add<GUIUtils>(root.transform, "Popup");
		popup.popUpTab = Obj(popup.transform, "Tab", false);
		Transform tab = popup.popUpTab.transform;
		popup.popUpTitle = Label(tab, "Title");
		popup.popUpMessage = Label(tab, "Message");
		popup.popUpButtonOK = Button(tab, popup, "PopupOKPressed");
		popup.popUpButtonText = Caption(popup.popUpButtonOK);
		popup.popUpButtonTextYes = Caption(Button(tab, popup, "PopupYesPressed"));
		popup.popUpButtonTextNo = Caption(Button(tab, popup, "PopupNoPressed"));
		popup.steamGreenlightObject = Button(tab, popup, "SteamClicked");

		GameObject shopObject = Obj(root.transform, "Shop");
		Shop shop = shopObject.AddComponent<Shop>();
		ShopGUI shopGUI = shopObject.AddComponent<ShopGUI>();
		shopGUI.shopWindow = Panel(shopObject.transform, "ShopWindow");
		Transform window = shopGUI.shopWindow.transform;
		Buttons(window, shop, "OnPress_CloseShop", "OnPress_Boosters", "OnPress_Cash", "OnPress_Bundles", "OnPress_EarnFreeCredits");
		shopGUI.cashLabel = Label(window, "Cash");
		shopGUI.cashPanel = Panel(window, "CashPanel");
		shopGUI.boosterPanel = Panel(window, "BoosterPanel");
		shopGUI.bundlesPanel = Panel(window, "BundlesPanel");
		for (int i = 1; i <= 7; i++)
			Button(shopGUI.cashPanel.transform, shop, "OnPress_CashTier" + i);
		shopGUI.purchaseButton = shopGUI.cashPanel.transform.Find("OnPress_CashTier1").gameObject;
		shopGUI.secondaryPurchaseButton = shopGUI.cashPanel.transform.Find("OnPress_CashTier2").gameObject;
		Buttons(shopGUI.boosterPanel.transform, shop, "OnPress_CashBoostDay", "OnPress_CashBoostWeek", "OnPress_XPBoostDay", "OnPress_XPBoostWeek");
		Buttons(shopGUI.bundlesPanel.transform, shop, "OnPress_DayBundle", "OnPress_WeekBundle");
		shopGUI.removeAdsOffer = Obj(shopGUI.bundlesPanel.transform, "RemoveAdsOffer");
		Fill(shop, shopGUI.cashPanel.transform, "creditAmounts=7", "creditLabels=7", "cashPrices=7", "cashPriceLabels=7");

		OptionsGUI options = Add<OptionsGUI>(root.transform, "Options");
		options.optionsPanel = Obj(options.transform, "Panel", false);
		Transform panel = options.optionsPanel.transform;
		options.sfxCheckbox = Button(panel, options, "OnPress_ToggleSFX").AddComponent<UICheckbox>();
		options.musicCheckbox = Button(panel, options, "OnPress_ToggleMusic").AddComponent<UICheckbox>();
		Button(panel, options, "OnPress_CloseOptions");
		return root;
	}

	// A car or a tank: a rigidbody body with the vehicle scripts and four wheels. Its driving parts are set
	// up by the vehicle classes themselves.
	static GameObject Vehicle(string name, bool tank)
	{
		GameObject body = Obj(null, name, false);
		body.tag = "Player";
		body.AddComponent<Rigidbody>();
		body.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 4f);
		body.AddComponent<PhotonView>().synchronization = ViewSynchronization.Unreliable;
		foreach (Type part in new[] { typeof(VehiclePhysics), typeof(PlayerController), typeof(VehicleSound),
			typeof(VehicleStatsModifier), typeof(VehicleGraphics), typeof(VehicleStunting), typeof(VehicleColor), typeof(NetworkRigidbody) })
			body.AddComponent(part);
		body.GetComponent<PhotonView>().observed = body.GetComponent<NetworkRigidbody>();
		if (tank)
		{
			// Heavier tanks fire slower and harder; the gun sits on the turret at the front.
			int n = Array.IndexOf(tanks, name) + 1;
			TankStatsModifier stats = body.AddComponent<TankStatsModifier>();
			stats.weight = 3 * n;
			stats.fireRate = 10 - 3 * n;
			stats.firePower = 1 + 3 * n;
			body.GetComponent<VehiclePhysics>().hullRigidbody = body.rigidbody;
			BoxCollider hull = body.GetComponent<BoxCollider>();
			hull.size = new Vector3(2.5f, 2.5f, 4.5f);
			hull.center = new Vector3(0f, 0.75f, 0f);
			Shooter gun = Add<Shooter>(Obj(body.transform, "Turret").transform, "Gun");
			gun.transform.localPosition = new Vector3(0f, 0.8f, 2.2f);
			gun.view = body.GetComponent<PhotonView>();
		}
		GameObject mesh = Obj(body.transform, "Body");
		// The interior lights, which the shady dealer moves with its car's look.
		Obj(Obj(Obj(body.transform, "Main").transform, "Interior").transform, "Lights");
		mesh.AddComponent<MeshRenderer>().sharedMaterial = (Material)Blank(typeof(Material), null, name);
		VehicleColor paint = body.GetComponent<VehicleColor>();
		paint.paintRenderers = new Renderer[] { mesh.GetComponent<Renderer>() };
		paint.secondRenderers = new Renderer[0];
		for (int i = 0; i < 4; i++)
		{
			Wheel wheel = Add<Wheel>(body.transform, "Wheel" + i);
			wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, -0.3f, i < 2 ? 1.4f : -1.4f);
			wheel.springStrength = 50f;
			wheel.springDamper = 5f;
		}
		Tune(body);
		VehicleGraphics graphics = body.GetComponent<VehicleGraphics>();
		graphics.boostEffects = new GameObject[] { Obj(body.transform, "BoostEffect", false) };
		graphics.jumpRamp = Obj(body.transform, "JumpRamp", false);
		VehicleSound sound = body.GetComponent<VehicleSound>();
		sound.slipSounds = new AudioClip[] { Clip("slip") };
		foreach (string clip in new[] { "engineIdle", "engineIdlePitched", "airBrakeSound", "hornSound" })
			typeof(VehicleSound).GetField(clip).SetValue(sound, Clip(clip));
		return body;
	}

	// Driving tuning, as the prefab's inspector would hold it: the car's own gravity and suspension keep
	// it on its wheels; thrust, drag and friction give a car a top speed near 60 units/s, reached in about 3 s
	// (a tank 33), and 25 in reverse; a car's steering narrows with speed so that it holds a turn without
	// skidding; the top speed stat is twice the top speed, as VehicleStatsModifier reads it against both
	// accelerations.
	static void Tune(GameObject body)
	{
		body.rigidbody.useGravity = false;
		bool car = body.GetComponent<TankStatsModifier>() == null;
		VehiclePhysics physics = body.GetComponent<VehiclePhysics>();
		physics.input = new VehicleInput();
		physics.chassis = new Chassis { gravity = 20f, velocityDrag = 0.1f, frictionX = 5f, frictionXSkidding = 0.5f, frictionZ = car ? 0.9f : 0.5f,
			frictionHandbrake = 1f, focusVelocityDamper = 0.5f, threshold = 0.2f, startFlippingThresholdX = 6f, stopFlippingThresholdX = 1f,
			stopFlippingThresholdXDiff = 0.5f, useEuler = true, angularDragAir = 1f, angularDragGround = 10f,
			driftForwardForce = car ? 60f : 20f, driftBackwardForce = car ? -25f : -15f };
		physics.steering = new Steering { angle = 90f, angleMultiplierAtMaxSpeed = car ? 28f : 45f, minVelocity = 10f, maxVelocity = 10f,
			maxSpeed = 35f, maxRotateDegreesPerSecond = 500f };
		physics.stunting = new Stunting { airRotationSpeed = 200f, smoothing = 3f, predictionDepth = 10, velocityDrag = 3f, velocityCurveStrength = 3f };
		physics.stats = new VehicleStats { topSpeed = car ? 120f : 66f, acceleration = 1.5f, accelerationRev = 0.5f, boostPower = 15f, turnSpeed = 1f,
			driftGrip = 1f, driftTurnSpeed = 1f };
		physics.wheelAttributes = new WheelAttributes { gripForce = 1f, turnSpeed = 1f };
		physics.engineMode = new EngineMode { grip = 1f, gripBase = 1f };
	}
}
