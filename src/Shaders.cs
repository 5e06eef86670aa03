/// <summary>
/// Names of the shaders the scripts look up with Shader.Find.
/// </summary>
public static class Shaders
{
	// PlatformQualitySettings.SetMobileShader switches this to the mobile variant.
	public static string DIFFUSE = "Diffuse";
}
