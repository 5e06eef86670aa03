/*
 * Shows a test screen for the Adjust SDK: five full-width buttons, each a fifth of the screen
 * high, stacked from the top. The buttons start the SDK, send plain and parameter events, send
 * revenue events, register responseDelegate and switch tracking on or off. responseDelegate logs
 * the success and retry flags, then every other field of the response that is set. isEnabled is
 * static, so the toggle label is shared by all instances.
 */
using System.Collections.Generic;
using UnityEngine;
using com.adjust.sdk;

public class ExampleGUI : MonoBehaviour
{
	void OnGUI()
	{
		// Start the SDK.
		if (GUI.Button(new Rect(0, Screen.height * 0 / buttonsCount, Screen.width, Screen.height / buttonsCount), "Track event"))
		{
			// Setting isEnabled marks the SDK as started, so the last button reads "Disable".
			Adjust.appDidLaunch ("{YourAppToken}", AdjustUtil.AdjustEnvironment.Sandbox, AdjustUtil.LogLevel.Verbose, false);
			isEnabled = true;
		}

		// Track event with and without parameters.
		if (GUI.Button(new Rect(0, Screen.height * 1 / buttonsCount, Screen.width, Screen.height / buttonsCount), "Track event with parameters"))
		{
			Adjust.trackEvent ("{YourEventToken}", null);

			Dictionary<string, string> eventParameters = new Dictionary<string, string>(2);
			eventParameters.Add("key", "value");
			eventParameters.Add("foo", "bar");
			Adjust.trackEvent ("{YourParameterEventToken}", eventParameters);
		}

		// Revenue tracking event.
		if (GUI.Button(new Rect(0, Screen.height * 2 / buttonsCount, Screen.width, Screen.height / buttonsCount), "Track revenue event"))
		{
			// Two revenue calls, the first with no event token and the second with one, and no
			// parameters.
			Adjust.trackRevenue (3.44, null, null);
			Adjust.trackRevenue (3.45, "{YourRevenueEventToken}", null);

			Dictionary<string, string> eventParameters = new Dictionary<string, string>(2);
			eventParameters.Add("key", "value");
			eventParameters.Add("foo", "bar");
			Adjust.trackRevenue (0.1, "{YourRevenueParameterEventToken}", eventParameters);
		}

		// Track response data.
		if (GUI.Button(new Rect(0, Screen.height * 3 / buttonsCount, Screen.width, Screen.height / buttonsCount), "Track response data"))
		{
			// Only registers the callback; nothing is logged until the SDK sends a response.
			Adjust.setResponseDelegate (this.responseDelegate);
		}

		// Enable/Disable SDK.
		string enabledText = isEnabled ? "Disable" : "Enable";
		if (GUI.Button(new Rect(0, Screen.height * 4 / buttonsCount, Screen.width, Screen.height / buttonsCount), enabledText))
		{
			// Reads the SDK's own state and flips it, so the label is corrected even if isEnabled
			// is stale.
			isEnabled = !Adjust.isEnabled ();
			Adjust.setEnabled (isEnabled);
		}
	}

	public void responseDelegate(ResponseData responseData)
	{
		Debug.Log ("Attribution Wasssuuuuuuup "+responseData.success);
		Debug.Log ("Will retry: "+responseData.willRetry);
		// Only fields that are set are logged; the activity kind is also skipped when empty.
		if (!string.IsNullOrEmpty(responseData.activityKindString)) {
			Debug.Log ("Activity kind: " + responseData.activityKindString);
		}
		if (responseData.trackerName != null) {
			Debug.Log ("Tracker name: " + responseData.trackerName);
		}
		if (responseData.trackerToken != null) {
			Debug.Log ("Tracker token: " + responseData.trackerToken);
		}
		if (responseData.network != null) {
			Debug.Log ("Network: " + responseData.network);
		}
		if (responseData.campaign != null) {
			Debug.Log ("Campaign: " + responseData.campaign);
		}
		if (responseData.adgroup != null) {
			Debug.Log ("Adgroup: " + responseData.adgroup);
		}
		if (responseData.creative != null) {
			Debug.Log ("Creative: " + responseData.creative);
		}
		if (responseData.error != null) {
			Debug.Log ("Error: " + responseData.error);
		}
	}

	private int buttonsCount = 5;

	/// <summary>
	/// Static, so the label stays the same across instances and scene loads.
	/// </summary>
	private static bool isEnabled = false;
}
