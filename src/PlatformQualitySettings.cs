/// <summary>
/// Per-platform settings. mayConnect says whether this build may go online at all; connectBlocked
/// is set where going online is refused. The host sets both as a build would.
/// </summary>
public static class PlatformQualitySettings
{
	public static bool mayConnect = true;
	public static bool connectBlocked = false;

	/// <summary>
	/// Mobile builds colour objects with the cheaper mobile shader.
	/// </summary>
	public static void SetMobileShader()
	{
		Shaders.DIFFUSE = "Mobile/Diffuse";
	}
}
