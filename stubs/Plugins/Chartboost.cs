// Stands in for the Chartboost SDK: interstitials and the more-games page. It records what is shown and shows
// nothing.
using System.Collections.Generic;

public static class Chartboost
{
	public static readonly List<string> shown = new List<string>();

	public static void showInterstitial() { shown.Add("interstitial"); }
	public static void showMoreApps() { shown.Add("more apps"); }
}
