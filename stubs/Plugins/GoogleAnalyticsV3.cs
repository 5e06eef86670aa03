// Stands in for the Google Analytics plug-in: GoogleAnalyticsV3 (the component, reached through getInstance)
// and its IGALogger. It records the hits the game logs and sends nothing; its logger is told of each request.
using System.Collections.Generic;
using UnityEngine;

public interface IGALogger
{
	void log(string data);
	void logStartRequest(string url);
	void logSuccessfulRequest(string url);
	void logFailedRequest(string url, string error);
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
	static GoogleAnalyticsV3 instance;
	public static readonly List<string> hits = new List<string>();
	public IGALogger logger;

	public static GoogleAnalyticsV3 getInstance() { return instance; }

	void Awake() { instance = this; }

	public void LogScreen(string title)
	{
		string hit = "screenview cd=" + title;
		if (logger != null) logger.logStartRequest(hit);
		hits.Add(hit);
		if (logger != null) logger.logFailedRequest(hit, "not sent");
	}
}
