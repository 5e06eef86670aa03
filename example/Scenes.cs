// Unity's part of the start: the game's scenes and the prefabs it loads from Resources, built in code from
// the project's own components the way the scene and prefab files would wire them. Art that is missing is a
// blank placeholder (empty material, texture, sound, mesh); a UI field the code only writes gets a blank
// widget. Buttons are NGUI buttons: a GameObject with a UIButtonMessage naming the script's method.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// 30 cars: the shady dealer's specials are 25-28 (ShadyDealerStart), the social-media special is 29
	// (MainMenuGUI's co-op button); PlayerManager picks them out by these names.
	public static readonly string[] cars = {
		"Car1Buggy", "Car2Hatchback", "Car3Pickup", "Car4Muscle", "Car5Jeep", "Car6Van", "Car7Sedan", "Car9Monster",
		"Car10Rally", "Car11Truck", "Car14Roadster", "Car15Hotrod", "Car16Police", "Car19Taxi", "Car20Bus",
		"Car21Limo", "Car22Formula", "Car23Tractor", "Car24Ambulance", "Car25Firetruck", "Car26Camper",
		"Car27Dragster", "Car28Hover", "Car29Rocket", "Car30Ghost", "Car17FlamethrowerSpecialUnlock",
		"Car13BigRigBobSpecialUnlock", "Car8ElectroSpecialUnlock", "Car18VladimirSpecialUnlock",
		"Car12VikingSteamSpecialUnlock" };
	public static readonly string[] tanks = { "Tank1Scout", "Tank2Panzer", "Tank3Titan" };
	static readonly Color[] colors = { Color.red, Color.blue, Color.green, Color.yellow, Color.white, Color.black, Color.cyan, Color.magenta };
	static readonly string[] sounds = { "Bet_Lost", "Bet_Revived", "EventCountDown", "EventRace1Loop", "EventRace2Loop", "EventRace3Loop",
		"Event_RaceCheckpoint", "Event_Tag", "Event_Tag2", "Singleplayer_Failed", "explosion", "mpSingleplayerWon", "shopping",
		rd.iI(), rd.ig(), rd.pX(), rd.pw(), rd.px(), rd.qa() };
	static readonly string[] effects = { "BossMissile", "Explosion", "MissileLauncher", "TheBombExplosion" };

	public static void Register()
	{
		// The menu is scene 1 (its code plays scene 1 + level + 2 and comes back to 1); scene 0 is where the
		// player starts: it spawns the persistents and goes on to the menu.
		Host.RegisterScene(0, "Start", () => { Persistents(); Application.LoadLevel(1); });
		Host.RegisterScene(1, "MainMenu", MainMenuScene);
		Host.RegisterScene(2, "Garage", GarageScene);
		for (int i = 3; i <= 8; i++)
		{
			int scene = i;
			// In tank mode scene 7, where the menu goes, is the co-op battle against the AI tanks.
			Host.RegisterScene(scene, scene == 7 && GameUtils.IsInTankMode() ? "DefenceCoop" : "Level" + (scene - 2), () => LevelScene(scene));
		}
		RegisterPrefabs();
	}

	// ---- small builders ----

	static GameObject Obj(Transform parent, string name, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		go.SetActive(active);
		return go;
	}

	static T Add<T>(Transform parent, string name, bool active = true) where T : Component
	{
		return Obj(parent, name, active).AddComponent<T>();
	}

	static UIPanel Panel(Transform parent, string name, bool active = true)
	{
		return Add<UIPanel>(parent, name, active);
	}

	static UILabel Label(Transform parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		label.font = label.gameObject.AddComponent<UIFont>();
		return label;
	}

	// A button sending message to target's scripts when clicked, with its caption as a child label.
	static GameObject Button(Transform parent, Component target, string message)
	{
		GameObject go = Obj(parent, message);
		UIButtonMessage button = go.AddComponent<UIButtonMessage>();
		button.target = target.gameObject;
		button.functionName = message;
		Label(go.transform, "Label");
		return go;
	}

	static UILabel Caption(GameObject button)
	{
		return button.transform.Find("Label").GetComponent<UILabel>();
	}

	static void Buttons(Transform parent, Component target, params string[] messages)
	{
		foreach (string message in messages)
			Button(parent, target, message);
	}

	static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 44100, 1, 44100, false, false);
	}

	// Fills the serialized fields of a UI script that the scene above left unset with blank placeholders:
	// a child per field holding the field's component; arrays get the sizes given as "field=size".
	static void Fill(MonoBehaviour script, Transform parent, params string[] sizes)
	{
		Transform under = Obj(parent != null ? parent : script.transform, "Widgets").transform;
		for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)))
					continue;
				object value = f.GetValue(script);
				if (!f.FieldType.IsArray)
				{
					if (value == null || (value is UnityEngine.Object o && !o))
						f.SetValue(script, Blank(f.FieldType, under, f.Name));
					continue;
				}
				string size = Array.Find(sizes, s => s.StartsWith(f.Name + "="));
				int n = size == null ? 0 : int.Parse(size.Substring(f.Name.Length + 1));
				if (value is Array old && old.Length >= n)
					continue;
				Type e = f.FieldType.GetElementType();
				Array array = Array.CreateInstance(e, n);
				for (int i = 0; i < n; i++)
					if (!e.IsValueType)
						array.SetValue(Blank(e, under, f.Name + i), i);
				f.SetValue(script, array);
			}
	}

	static object Blank(Type type, Transform under, string name)
	{
		if (type == typeof(GameObject))
			return Obj(under, name);
		if (type == typeof(Transform))
			return Obj(under, name).transform;
		if (type == typeof(UILabel))
			return Label(under, name);
		if (type == typeof(UIImageButton))
		{
			UIImageButton button = Add<UIImageButton>(under, name);
			button.background = button.gameObject.AddComponent<UISprite>();
			return button;
		}
		if (typeof(Component).IsAssignableFrom(type))
			return type.IsAbstract ? null : Obj(under, name).AddComponent(type);
		if (type == typeof(AudioClip))
			return Clip(name);
		UnityEngine.Object asset;
		if (type == typeof(Texture) || type == typeof(Texture2D))
			asset = new Texture2D(1, 1);
		else if (type == typeof(Material))
			asset = new Material((Shader)null);
		else if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !type.IsAbstract)
			asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
		else
			return null;
		asset.name = name;
		return asset;
	}

	// Every scene starts with the persistents spawner, so any scene can be the first one played.
	static void Persistents()
	{
		Add<SpawnPersistents>(null, "SpawnPersistents");
	}

	static Camera MainCamera()
	{
		GameObject go = Obj(null, "Main Camera");
		go.tag = "MainCamera";
		go.AddComponent<AudioListener>();
		return go.AddComponent<Camera>();
	}

	// A fade panel, shown to leave the scene: when it has faded in, it sends the message to the target.
	static UIPanel Fade(Transform parent, Component target, string message)
	{
		UIPanel panel = Panel(parent, "Fade" + message, false);
		TweenAlpha tween = panel.gameObject.AddComponent<TweenAlpha>();
		tween.from = 0f;
		tween.duration = 0.5f;
		tween.onFinished = t => target.SendMessage(message);
		return panel;
	}

	// A row template the code instantiates (an achievement, a leaderboard line, a free-credit offer): kept
	// under an inactive holder so only its copies show.
	static GameObject Template(Transform holder, string name, params string[] labels)
	{
		GameObject row = Obj(holder, name);
		foreach (string label in labels)
			Label(row.transform, label);
		return row;
	}
}
