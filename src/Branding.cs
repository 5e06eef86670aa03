using UnityEngine;

/// <summary>
/// The A10 portal that hosts the web build.
/// </summary>
public static class Branding
{
	public static string GetA10URL()
	{
		return "http://www.a10.com/";
	}

	/// <summary>
	/// True when the web player runs on a page of the A10 portal.
	/// </summary>
	public static bool IsA10Site()
	{
		return Application.isWebPlayer && Application.absoluteURL.ToLower().Contains("a10.com");
	}
}
