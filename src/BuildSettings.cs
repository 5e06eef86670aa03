/// <summary>
/// The build flavour, as a Unity build target and its defines would fix it. The host (a test or the
/// example's options) sets these fields before the first scene loads. Defaults: desktop, car mode,
/// no Steam, full game.
/// </summary>
public class BuildSettings
{
	public bool steam = false;
	public bool tankMode = false;
	public bool IsDemo = false;
	// Web demo variant that shows the Facebook colour instead of the demo one.
	public bool useFacebookAsDemo = false;
	// Builds without social sharing buttons.
	public bool IsMass = false;
	// The highest player level, shown in the menu.
	public int totalLevels = 30;
	// Game version: rooms and connections only match players of the same version.
	public string A = "1.0";
	// One-level build: starts on the fifth level, straight into scene 7 on the web, and does not run
	// in the background.
	public bool B = false;
	// Android store the build is for: "GooglePlay", "Amazon" or "Ouya"; empty elsewhere.
	public string store = string.Empty;

	public bool IsGooglePlay()
	{
		return store == "GooglePlay";
	}

	public bool IsAmazon()
	{
		return store == "Amazon";
	}

	public bool IsOuya()
	{
		return store == "Ouya";
	}
}
