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
		follow.cameraAttachment = Obj(cam.transform, "Attachment");

		GameObject ground = Obj(null, "Ground");
		ground.transform.localScale = new Vector3(1000f, 1f, 1000f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider>();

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
		for (int i = 0; i < 4; i++)
			Obj(events.tagObjectsRoot.transform, "TagObject" + i).AddComponent<BoxCollider>();
		// One race track: a loop of checkpoints, linked both ways.
		RaceCheckpoint[] track = new RaceCheckpoint[6];
		for (int i = 0; i < track.Length; i++)
		{
			track[i] = Add<RaceCheckpoint>(null, "Checkpoint" + i);
			track[i].transform.position = new Vector3(Mathf.Sin(i * 1.05f) * 100f, 1f, Mathf.Cos(i * 1.05f) * 100f);
			track[i].gameObject.AddComponent<BoxCollider>().isTrigger = true;
			track[i].gameObject.AddComponent<MeshRenderer>().sharedMaterial = (Material)Blank(typeof(Material), null, "Checkpoint");
		}
		for (int i = 0; i < track.Length; i++)
		{
			track[i].nextCheckpoint = track[(i + 1) % track.Length];
			track[i].reverseCheckpoint = track[(i + track.Length - 1) % track.Length];
		}
		track[track.Length - 1].isLast = true;
		events.eventCheckpoints = new GameObject[] { track[0].gameObject };
		Add<TutorialGUI>(null, "TutorialGUI");
		for (int i = 0; i < 8; i++)
			Add<SpawnPoint>(null, "SpawnPoint" + i).transform.position = new Vector3(i * 10f, 1f, 0f);
		for (int i = 1; i <= 5; i++)
			Obj(null, "tetp_" + i).transform.position = new Vector3(i * 40f, 1f, 40f);

		// The UI, away from the level so its button colliders touch nothing that drives.
		GameGUI gui = Add<GameGUI>(null, "UI Root");
		gui.transform.position = new Vector3(0f, -10000f, 0f);
		GameManager manager = god.GetComponent<GameManager>();
		gui.aoj = Panel(gui.transform, "Hud");
		Button(gui.aoj.transform, manager, "OnPress_OpenMenu");
		gui.aok = Panel(gui.transform, "Menu", false);
		Buttons(gui.aok.transform, manager, "OnPress_CloseMenu", "OnPress_QuitGame", "OnPress_OpenGarage", "OnPress_OpenNextLevel",
			"OnPress_Shop", "OnPress_OpenOptions");
		gui.aol = Panel(gui.transform, "MenuBackground", false);
		gui.aon = Fade(gui.transform, manager, "QuitTheGame");
		gui.aoo = Fade(gui.transform, manager, "GoGarage");
		MobileGUI mobile = Add<MobileGUI>(gui.transform, "MobileGUI");
		mobile.gameObject.AddComponent<MobileInput>();
		Fill(mobile, null);
		foreach (GameObject button in new[] { mobile.hornButton, mobile.hideHUDButton, mobile.changeCamButton, mobile.resetCamButton, mobile.lookBackButton, mobile.extraButton })
			button.AddComponent<BoxCollider>();
		EventGUI eventGUI = Add<EventGUI>(gui.transform, "EventGUI");
		eventGUI.ajy = Obj(eventGUI.transform, "Announcement");
		Add<UISprite>(eventGUI.ajy.transform, "Sprite");
		gui.aox = Obj(gui.transform, "ShopButtonHolder").transform;
		Add<UISprite>(gui.aox, rd.ic());
		gui.anz = Label(gui.transform, "Multiplier");
		gui.anz.gameObject.AddComponent<TweenScale>();
		FreeCredits(gui.transform, gui, "OnPress_CloseFreeCredits");
		Fill(gui, null, "anu=4");
		Fill(eventGUI, null, "akc=8");
	}
}
