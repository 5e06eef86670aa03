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
		garage.gameObject.AddComponent<AudioSource>();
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
		// Buttons shown only with their holders: buying with its price (arw), maxing with its cost (asl), sharing
		// (ask), the store badges (asj) and the shop (asi).
		Func<string, string[], GameObject> holder = (name, buttons) =>
		{
			GameObject h = Obj(gui.transform, name);
			foreach (string button in buttons)
				gui.transform.Find(button).parent = h.transform;
			return h;
		};
		gui.arw = holder("UnlockHolder", new[] { "OnPress_Unlock" });
		gui.asl = holder("MaxHolder", new[] { "OnPress_MaxCar" });
		gui.ask = holder("ShareHolder", new[] { "OnPress_ShareFacebook", "OnPress_ShareTwitter" });
		gui.asj = holder("StoreBadges", new[] { "OnPress_Amazon", "OnPress_Google", "OnPress_iPhone" });
		gui.asi = holder("ShopHolder", new[] { "OnPress_Shop" });
		gui.B = Label(gui.arw.transform, "Price");
		gui.G = Label(gui.asl.transform, "Cost");
		// The confirmations: choosing the car (back to the menu, or straight into a game) and leaving.
		gui.ary = Panel(gui.transform, "SelectConfirm", false);
		Buttons(gui.ary.transform, garage, "SelectCar", "PlayLevel");
		gui.arz = Panel(gui.transform, "BackConfirm", false);
		Button(gui.arz.transform, garage, "BackToMain");
		// Tank mode's confirmation of the chosen tank.
		gui.asw = Panel(gui.transform, "TankSelectConfirm", false);
		Buttons(gui.asw.transform, garage, "SelectCar", "PlayLevel");
		// The new-car badges beside the next and previous buttons, each count on its own holder.
		gui.g = Label(Obj(gui.transform, "NewCarsNext").transform, "Count");
		gui.H = Label(Obj(gui.transform, "NewCarsPrev").transform, "Count");
		FreeCredits(gui.transform, null, "CloseFreeCredits");
		// The tutorial leads through the pulsing unlock and select buttons: the way back to the menu is hidden meanwhile.
		gui.asm = new[] { gui.transform.Find("OnPress_BackToMain").gameObject };
		Fill(garage, null);
		Fill(gui, null);
	}
}
