// A game level scene (scenes 3 to 8), built in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// ---- a game level (scenes 3 to 8) ----

	static void LevelScene(int scene)
	{
		Persistents();
		Camera cam = MainCamera();
		FollowCamera follow = cam.gameObject.AddComponent<FollowCamera>();
		Add<Camera>(cam.transform, "TankCamera").enabled = false;
		follow.soften = cam.gameObject.AddComponent<SSAOPro>();
		follow.lowqualsoften = cam.gameObject.AddComponent<SSAOPro>();
		follow.overTheTop = cam.gameObject.AddComponent<ImageEffectBase>();
		follow.tiltShift = cam.gameObject.AddComponent<ImageEffectBase>();
		follow.cameraAttachment = Obj(cam.transform, "Attachment");

		GameObject ground = Obj(null, "Ground");
		ground.transform.localScale = new Vector3(3000f, 1f, 3000f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider>();
		// Ambient sounds of the level (a waterfall by the start, surf far away), silenced when far off.
		foreach (Vector3 at in new[] { new Vector3(20f, 1f, 20f), new Vector3(1000f, 1f, 1000f) })
		{
			AudioSource ambient = Obj(null, "Ambient").AddComponent<AudioSource>();
			ambient.transform.position = at;
			ambient.clip = Clip("Ambient");
			ambient.loop = true;
			ambient.gameObject.AddComponent<SFXObject>().MuteDistant = true;
		}

		// The game's god object: GameManager and EventManager share it, with a view each for their RPCs.
		GameObject god = Obj(null, "GameManager");
		god.AddComponent<PhotonView>().viewID = 1;
		god.AddComponent<PhotonView>().viewID = 2;
		god.AddComponent<GameManager>();
		EventManager events = god.AddComponent<EventManager>();
		events.enabled = false;
		events.eventCheckpoint = Add<ParentObjectTo>(null, "EventIndicator").gameObject;
		events.eventOffScreenIndicator = Add<ParentObjectTo>(null, "OffScreenIndicator").gameObject;
		events.tagObjectsRoot = Obj(null, "TagObjects");
		// Named gaps (driven through for the level's goal and the find-the-gap event): gates across a line
		// run in +x along z = -60. Tag objects (claimed by hitting them in a combo) stand across that line
		// just past its last gap, so a car can hit one while the gaps' combo runs.
		for (int i = 0; i < 4; i++)
		{
			GameObject tagObject = Obj(events.tagObjectsRoot.transform, "TagObject" + i);
			tagObject.transform.position = new Vector3(175f, 1f, -75f + i * 15f);
			tagObject.transform.localScale = new Vector3(5f, 2f, 5f);
			tagObject.AddComponent<BoxCollider>();
			tagObject.AddComponent<MeshRenderer>().sharedMaterial = (Material)Blank(typeof(Material), null, "TagObject");
			SimpleGapTrigger gap = Add<SimpleGapTrigger>(null, "Gap" + i);
			gap.gapName = "Gap" + i;
			gap.scoreIncrease = 2500;
			gap.transform.position = new Vector3(60f + i * 30f, 3f, -60f);
			BoxCollider gate = gap.gameObject.AddComponent<BoxCollider>();
			gate.isTrigger = true;
			gate.size = new Vector3(2f, 6f, 16f);
		}
		// One race track: a loop of checkpoints, linked both ways, run either way round from the first one back to it.
		// Each checkpoint's trigger reaches down to the road (the grid is 4 below it) and spans it.
		RaceCheckpoint[] track = new RaceCheckpoint[6];
		for (int i = 0; i < track.Length; i++)
		{
			track[i] = Add<RaceCheckpoint>(null, "Checkpoint" + i);
			track[i].transform.position = new Vector3(Mathf.Sin(i * 1.05f) * 100f, 5f, Mathf.Cos(i * 1.05f) * 100f);
			BoxCollider gate = track[i].gameObject.AddComponent<BoxCollider>();
			gate.isTrigger = true;
			gate.size = new Vector3(24f, 12f, 24f);
			track[i].gameObject.AddComponent<MeshRenderer>().sharedMaterial = (Material)Blank(typeof(Material), null, "Checkpoint");
		}
		for (int i = 0; i < track.Length; i++)
		{
			track[i].nextCheckpoint = track[(i + 1) % track.Length];
			track[i].reverseCheckpoint = track[(i + track.Length - 1) % track.Length];
		}
		track[0].isLast = true;
		events.eventCheckpoints = new GameObject[] { track[0].gameObject };
		Add<TutorialGUI>(null, "TutorialGUI");
		// The spawn points' triggers lie on the Ignore Raycast layer (2), out of the line of fire.
		for (int i = 0; i < 8; i++)
		{
			SpawnPoint point = Add<SpawnPoint>(null, "SpawnPoint" + i);
			point.transform.position = new Vector3(i * 10f, 1f, 0f);
			point.gameObject.layer = 2;
		}
		for (int i = 1; i <= 5; i++)
			Obj(null, "tetp_" + i).transform.position = new Vector3(i * 40f, 1f, 40f);
		// In tank mode each battle picks one of five level areas to spawn in, and AI tanks roam the level.
		for (int i = 8; GameUtils.IsInTankMode() && i < 16; i++)
		{
			SpawnPoint point = Add<SpawnPoint>(null, "SpawnPoint" + i);
			point.spawnIndex = i / 2 - 3;
			point.gameObject.layer = 2;
			point.transform.position = new Vector3((i % 2) * 10f, 1f, (i / 2 - 3) * 50f);
		}
		for (int i = 0; GameUtils.IsInTankMode() && i < 3; i++)
		{
			GameObject bot = Vehicle(tanks[i], true);
			bot.name = "AITank" + i;
			bot.transform.position = new Vector3(i * 60f - 60f, 1f, 150f);
			bot.AddComponent<AIPlayer>();
			bot.SetActive(true);
		}

		// The UI, away from the level so its button colliders touch nothing that drives.
		GameGUI gui = Add<GameGUI>(null, "UI Root");
		gui.transform.position = new Vector3(0f, -10000f, 0f);
		Add<Camera>(gui.transform, "Camera");
		GameManager manager = god.GetComponent<GameManager>();
		gui.aoj = Panel(gui.transform, "Hud");
		Button(gui.aoj.transform, manager, "OnPress_OpenMenu");
		gui.aok = Panel(gui.transform, "Menu", false);
		Buttons(gui.aok.transform, manager, "OnPress_CloseMenu", "OnPress_QuitGame", "OnPress_OpenGarage", "OnPress_OpenNextLevel",
			"OnPress_Shop", "OnPress_OpenOptions");
		gui.aol = Panel(gui.transform, "MenuBackground", false);
		gui.aon = Fade(gui.transform, manager, "QuitTheGame");
		gui.aoo = Fade(gui.transform, manager, "GoGarage");
		// The garage button that newly affordable or unlocked cars show, with their count.
		gui.api = Button(gui.transform, manager, "OnPress_OpenGarage").AddComponent<UIImageButton>();
		gui.api.background = gui.api.gameObject.AddComponent<UISprite>();
		gui.g = Label(gui.api.transform, "Count");
		MobileGUI mobile = Add<MobileGUI>(gui.transform, "MobileGUI");
		mobile.gameObject.AddComponent<MobileInput>();
		// The on-screen buttons, shown on mobile only: each sends its press message when pressed and its release
		// message when let go; the horn honks when pressed.
		gui.aop = Panel(mobile.transform, "Buttons");
		foreach (string name in new[] { "Left", "Right", "Gass", "Brake", "Nitro", "Shoot" })
		{
			GameObject button = Button(gui.aop.transform, mobile, "OnPress_" + name);
			button.GetComponent<UIButtonMessage>().trigger = UIButtonMessage.Trigger.OnPress;
			UIButtonMessage release = button.AddComponent<UIButtonMessage>();
			release.target = mobile.gameObject;
			release.functionName = "OnRelease_" + name;
			release.trigger = UIButtonMessage.Trigger.OnRelease;
		}
		mobile.hornButton = Button(gui.aop.transform, mobile, "OnPress_HornButton");
		mobile.hornButton.GetComponent<UIButtonMessage>().trigger = UIButtonMessage.Trigger.OnPress;
		Fill(mobile, null);
		foreach (GameObject button in new[] { mobile.hornButton, mobile.hideHUDButton, mobile.changeCamButton, mobile.resetCamButton, mobile.lookBackButton, mobile.extraButton })
			button.AddComponent<BoxCollider>();
		EventGUI eventGUI = Add<EventGUI>(gui.transform, "EventGUI");
		eventGUI.gameObject.AddComponent<AudioSource>();
		// Clicking the announcement skips a race before its 10 s mark.
		eventGUI.ajy = Button(eventGUI.transform, events, "EventMessageClicked");
		Add<UISprite>(eventGUI.ajy.transform, "Sprite");
		gui.aox = Obj(gui.transform, "ShopButtonHolder").transform;
		Add<UISprite>(gui.aox, rd.ic());
		gui.anz = Label(gui.transform, "Multiplier");
		gui.anz.gameObject.AddComponent<TweenScale>();
		FreeCredits(gui.transform, null, "CloseFreeCredits");
		if (scene <= 6)
			ShadyDealer(gui);
		// The name shown over another player's car: GameManager copies it for each car that arrives.
		gui.playerNameText = Label(gui.transform, "PlayerName").gameObject.AddComponent<PlayerNameTextFollow>();
		gui.playerNameText.gameObject.SetActive(false);
		// The cash won label GameGUI copies under its holder for each payment.
		gui.aow = Label(gui.transform, "CashFeedback").transform;
		Fill(gui, null, "anu=4");
		Fill(eventGUI, null, "akc=8");
	}

	// The shady dealer of scenes 3 to 6: a start (its trigger and flag, scaled so the player's grid slot 0.4 to its
	// left sits beside the dealer's car), the dealer's own look and two finishes, 200 and 100 ahead (a race goes to
	// one of them), under one root. The start's trigger spans the lane ahead of the spawn points. Its popup asks Yes
	// or No.
	static void ShadyDealer(GameGUI gui)
	{
		gui.apc = Panel(gui.transform, "ShadyDealerPopup", false);
		Buttons(gui.apc.transform, gui, "ShadyYesPressed", "ShadyNoPressed");
		Transform root = Obj(null, "ShadyDealer").transform;
		Obj(root, "Shady").AddComponent<MeshRenderer>();
		ShadyDealerEnd[] ends = new ShadyDealerEnd[2];
		for (int i = 0; i < ends.Length; i++)
		{
			GameObject end = Obj(root, "Finish");
			end.transform.position = new Vector3(35f, 1f, 230f - i * 100f);
			Obj(end.transform, "Flag").AddComponent<MeshRenderer>().sharedMaterial = (Material)Blank(typeof(Material), null, "Flag");
			end.AddComponent<BoxCollider>().size = new Vector3(40f, 6f, 6f);
			end.GetComponent<BoxCollider>().isTrigger = true;
			ends[i] = end.AddComponent<ShadyDealerEnd>();
		}
		GameObject start = Obj(root, "Start");
		start.transform.position = new Vector3(35f, 1f, 30f);
		start.transform.localScale = new Vector3(6f, 6f, 6f);
		Obj(start.transform, "Flag");
		start.AddComponent<BoxCollider>().size = new Vector3(14f, 1f, 1f);
		start.GetComponent<BoxCollider>().isTrigger = true;
		start.AddComponent<ShadyDealerStart>().endPos = ends;
	}
}
