// Stands in for the Adjust SDK for Unity (namespace com.adjust.sdk): Adjust, AdjustUtil and ResponseData.
// It records what the game tracks and sends nothing; each tracked activity is answered, to the response
// delegate, as not sent (willRetry, with the error), as the SDK answers a request that did not go out.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public static class AdjustUtil
	{
		public enum AdjustEnvironment { Sandbox, Production }
		public enum LogLevel { Verbose = 1, Debug, Info, Warn, Error, Assert }
	}

	public class ResponseData
	{
		public string activityKindString;
		public bool success;
		public bool willRetry;
		public string error;
		public string trackerToken;
		public string trackerName;
		public string network;
		public string campaign;
		public string adgroup;
		public string creative;
	}

	public static class Adjust
	{
		public static readonly List<string> sent = new List<string>(); // what would have gone out
		static string appToken;
		static bool enabled = true;
		static Action<ResponseData> responseDelegate;

		public static void appDidLaunch(string appToken, AdjustUtil.AdjustEnvironment environment, AdjustUtil.LogLevel logLevel, bool eventBuffering)
		{
			Adjust.appToken = appToken;
			Track("session", appToken + " " + environment);
		}
		public static void trackEvent(string eventToken, Dictionary<string, string> parameters)
		{
			Track("event", eventToken + Join(parameters));
		}
		public static void trackRevenue(double cents, string eventToken, Dictionary<string, string> parameters)
		{
			Track("revenue", cents + " " + eventToken + Join(parameters));
		}
		public static void setResponseDelegate(Action<ResponseData> responseDelegate) { Adjust.responseDelegate = responseDelegate; }
		public static bool isEnabled() { return enabled; }
		public static void setEnabled(bool enabled) { Adjust.enabled = enabled; }

		static void Track(string kind, string what)
		{
			if (appToken == null || !enabled)
			{
				Debug.Log("Adjust: not started or disabled, " + kind + " not tracked");
				return;
			}
			sent.Add(kind + ": " + what);
			if (responseDelegate == null) return;
			ResponseData response = new ResponseData();
			response.activityKindString = kind;
			response.willRetry = true;
			response.error = "not sent";
			responseDelegate(response);
		}
		static string Join(Dictionary<string, string> parameters)
		{
			string s = string.Empty;
			if (parameters != null) foreach (KeyValuePair<string, string> p in parameters) s += " " + p.Key + "=" + p.Value;
			return s;
		}
	}
}
