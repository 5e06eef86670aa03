// Stands in for the AdColony SDK's V4VC (rewarded video) calls. No video is available unless a test's own call
// (MakeV4VCAvailable) says so; showing one plays it at once and reports the finish and the reward.
using System;
using System.Collections.Generic;

public static class AdColony
{
	public static Action<bool> OnVideoFinished;
	public static Action<bool, string, int> OnV4VCResult;
	static readonly Dictionary<string, KeyValuePair<string, int>> offers = new Dictionary<string, KeyValuePair<string, int>>();
	static int lastAmount;

	public static void MakeV4VCAvailable(string zoneID, string currencyName, int amount) { offers[zoneID] = new KeyValuePair<string, int>(currencyName, amount); }

	public static bool IsV4VCAvailable(string zoneID) { return offers.ContainsKey(zoneID); }
	public static int GetV4VCAmount() { return lastAmount; }
	public static int GetV4VCAmount(string zoneID) { KeyValuePair<string, int> o; return offers.TryGetValue(zoneID, out o) ? (lastAmount = o.Value) : 0; }
	public static bool OfferV4VC(bool postPopup, string zoneID) { return ShowV4VC(postPopup, zoneID); }
	public static bool ShowV4VC(bool postPopup, string zoneID)
	{
		KeyValuePair<string, int> o;
		if (!offers.TryGetValue(zoneID, out o)) return false;
		offers.Remove(zoneID);
		if (OnVideoFinished != null) OnVideoFinished(true);
		if (OnV4VCResult != null) OnV4VCResult(true, o.Key, o.Value);
		return true;
	}
}
