// The garage scene (scene 2), built in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// ---- the garage (scene 2) ----

	static void GarageScene()
	{
		Persistents();
		MainCamera();
		Garage garage = Add<Garage>(null, "Garage");
		garage.ark = Obj(null, "CarHolder").transform;
		GarageGUI gui = Add<GarageGUI>(null, "UI Root");
		foreach (MethodInfo method in typeof(Garage).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
			if (method.Name.StartsWith("OnPress_"))
				Button(gui.transform, garage, method.Name);
		// The buttons the tutorial pulses and the key navigation links.
		gui.asn = gui.transform.Find("OnPress_Unlock").gameObject;
		gui.aso = gui.transform.Find("OnPress_SelectCar").gameObject;
		gui.asx = gui.transform.Find("OnPress_MaxCar").gameObject;
		foreach (GameObject button in new[] { gui.asn, gui.aso, gui.asx })
		{
			button.AddComponent<TweenScale>().enabled = false;
			button.AddComponent<UIButtonKeys>();
		}
		FreeCredits(gui.transform, gui, "OnPress_CloseFreeCredits");
		Fill(garage, null);
		Fill(gui, null, "asm=4");
	}
}
