using UnityEngine;

/// <summary>
/// The game's own analytics tracker, reached through atl. Stand-in: hits are written to the log and
/// sent nowhere.
/// </summary>
public class Google
{
	public static Google atl = new Google();

	public void logPageView(string page)
	{
		Debug.Log("Analytics page view: " + page);
	}

	public void logEvent(string category, string action, string label, string value)
	{
		Debug.Log("Analytics event: " + category + "/" + action + "/" + label + "/" + value);
	}

	public void logEvent(string category, string action, string label, string platform, int value)
	{
		Debug.Log("Analytics event: " + category + "/" + action + "/" + label + "/" + platform + "/" + value);
	}
}
