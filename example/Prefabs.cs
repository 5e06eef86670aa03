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

		GameObject crate = Obj(null, "PickupCrate", false);
		crate.AddComponent<BoxCollider>().isTrigger = true;
		crate.AddComponent<PickupCrate>();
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
			typeof(M2HSPIL), typeof(MINEVELLeaderBoards), typeof(SocialManager), typeof(GoogleAnalyticsV3) })
			root.AddComponent(part);
		root.AddComponent<MINEVELAnalyticsLayer>().googleAnalytics = root.GetComponent<GoogleAnalyticsV3>();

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
		body.AddComponent<PhotonView>();
		foreach (Type part in new[] { typeof(VehiclePhysics), typeof(PlayerController), typeof(VehicleSound),
			typeof(VehicleStatsModifier), typeof(VehicleGraphics), typeof(VehicleStunting), typeof(VehicleColor), typeof(NetworkRigidbody) })
			body.AddComponent(part);
		if (tank)
			body.AddComponent<TankStatsModifier>();
		GameObject mesh = Obj(body.transform, "Body");
		mesh.AddComponent<MeshRenderer>().sharedMaterial = (Material)Blank(typeof(Material), null, name);
		VehicleColor paint = body.GetComponent<VehicleColor>();
		paint.paintRenderers = new Renderer[] { mesh.GetComponent<Renderer>() };
		paint.secondRenderers = new Renderer[0];
		for (int i = 0; i < 4; i++)
			Add<Wheel>(body.transform, "Wheel" + i).transform.localPosition = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, -0.3f, i < 2 ? 1.4f : -1.4f);
		VehicleSound sound = body.GetComponent<VehicleSound>();
		sound.slipSounds = new AudioClip[] { Clip("slip") };
		foreach (string clip in new[] { "engineIdle", "engineIdlePitched", "airBrakeSound", "hornSound" })
			typeof(VehicleSound).GetField(clip).SetValue(sound, Clip(clip));
		return body;
	}
}
