using UnityEngine;

/// <summary>
/// Build flavour queries and helpers shared by the menus, the garage and the game.
/// </summary>
public static class GameUtils
{
	static BuildSettings settings = new BuildSettings();

	public static BuildSettings buildSettings
	{
		get { return settings; }
	}

	// Quality level: 1 once the menu measured a low frame rate (PlayerPrefs "QualityLevel"), else 0.
	public static int qualityLevel = 0;

	// Scene the garage returns to when a car is chosen or the garage is left.
	public static int garageReturnLevel = 1;

	// Stat levels run from 0 to this.
	const int MAX_STAT_LEVEL = 10;

	public static bool IsWeb()
	{
		return Application.isWebPlayer;
	}

	public static bool IsMobile()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
	}

	public static bool IsStandalone()
	{
		return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer;
	}

	public static bool IsSteam()
	{
		return settings.steam;
	}

	public static bool IsInTankMode()
	{
		return settings.tankMode;
	}

	public static bool HasJoystick()
	{
		return settings.IsOuya() || Input.GetJoystickNames().Length > 0;
	}

	public static bool HasShop()
	{
		return !IsWeb() && !settings.IsDemo;
	}

	public static bool IsLowEndDevice()
	{
		return qualityLevel == 1;
	}

	/// <summary>
	/// In a game scene, where GameManager lives; false in the menu and the garage.
	/// </summary>
	public static bool AreWeInGame()
	{
		return GameManager.A != null;
	}

	/// <summary>
	/// The view is this client's own, or the game has no room yet (the car is spawned before the game
	/// has its room); views of AI players count only when includeAI is set.
	/// </summary>
	public static bool IsLocalPlayer(PhotonView view, bool includeAI)
	{
		if (view == null || !(view.isMine || PhotonNetwork.room == null))
			return false;
		return includeAI || view.GetComponent<AIPlayer>() == null;
	}

	public static void PUNConnect()
	{
		PhotonNetwork.ConnectUsingSettings(settings.A);
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// Called by the menu on every start. The game's code sets no rule for asking a review on its own (the
	/// Steam build asks on quitting, in MainMenu), so nothing is asked here.
	/// </summary>
	public static void AskForReview()
	{
	}

	/// <summary>
	/// Shows the vehicle prefab (car, or tank in tank mode) at the parent, as a child of it. It is
	/// for show, so its rigidbody does not simulate.
	/// </summary>
	public static GameObject SpawnVehicle(int index, Transform parent)
	{
		GameObject prefab = (GameObject)Resources.Load(PlayerManager.A.GetCarOrTankResource(index), typeof(GameObject));
		GameObject go = (GameObject)Object.Instantiate(prefab, parent.position, parent.rotation);
		go.transform.parent = parent;
		if (go.rigidbody != null)
			go.rigidbody.isKinematic = true;
		return go;
	}

	/// <summary>
	/// Level 1 needs basePoints, and each further level scaling more than the one before. For example,
	/// with 1000 and 250, 2250 points give level 2 (1000 + 1250) and 3749 still give 2.
	/// </summary>
	public static int GetLevelFromCounter(float counter, float basePoints, float scaling)
	{
		int level = 0;
		float needed = basePoints;
		while (level < MAX_STAT_LEVEL && counter >= needed)
		{
			counter -= needed;
			needed += scaling;
			level++;
		}
		return level;
	}

	/// <summary>
	/// The points one counter needs for the top stat level.
	/// </summary>
	public static float GetXPForMaxLevel()
	{
		float total = 0;
		float needed = PlayerManager.BASE_LEVEL_POINTS;
		for (int i = 0; i < MAX_STAT_LEVEL; i++)
		{
			total += needed;
			needed += PlayerManager.LEVEL_POINTS_SCALING;
		}
		return total;
	}

	public static float GetCarLevel()
	{
		return GetCarLevel(PlayerManager.A.GetCarInfo());
	}

	/// <summary>
	/// From 0.1 with every stat at level 0 to 1 with all four at the top: 0.1 plus 0.9 times the
	/// share of the 40 stat levels reached. Shown as car level (int)(value * 10), 1 to 10.
	/// </summary>
	public static float GetCarLevel(CarInfo car)
	{
		int levels = GetLevelFromCounter(car.topSpeed, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING)
			+ GetLevelFromCounter(car.acceleration, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING)
			+ GetLevelFromCounter(car.carExperience, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING)
			+ GetLevelFromCounter(car.dragMultiplier, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING);
		return (40f + 9f * levels) / 400f;
	}

	public static string GetVehicleName(int index)
	{
		return ReadableName(PlayerManager.A.carResources[index], "Car");
	}

	public static string GetTankName(int index)
	{
		return ReadableName(PlayerManager.A.tankResources[index], "Tank");
	}

	/// <summary>
	/// The name in a vehicle's resource name: the prefix and its number, "Steam" and "SpecialUnlock"
	/// are dropped and the words are spaced, so "Car13BigRigBobSpecialUnlock" gives "Big Rig Bob".
	/// </summary>
	static string ReadableName(string resource, string prefix)
	{
		string name = resource;
		if (name.StartsWith(prefix))
			name = name.Substring(prefix.Length).TrimStart('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
		name = name.Replace("SpecialUnlock", string.Empty).Replace("Steam", string.Empty);
		string spaced = string.Empty;
		for (int i = 0; i < name.Length; i++)
		{
			if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1]))
				spaced += " ";
			spaced += name[i];
		}
		return spaced;
	}

	/// <summary>
	/// Seconds as minutes and seconds: 75 gives "1:15".
	/// </summary>
	public static string MinSecFormat(float seconds)
	{
		int total = Mathf.Max(0, (int)seconds);
		return (total / 60) + ":" + (total % 60).ToString("00");
	}

	/// <summary>
	/// The amount with a dollar sign, green when the player can pay it and red when not.
	/// </summary>
	public static string GetColoredMoneyString(int amount)
	{
		return (amount <= PlayerManager.A.GetCash() ? Symbols.GREEN_COLOR_TAG : Symbols.RED_COLOR_TAG) + Symbols.dollar + amount.ToString(Symbols.number_no_points);
	}
}
