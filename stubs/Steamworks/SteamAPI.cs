// Stands in for Steamworks.NET's SteamAPI and its callback machinery (Callback<T>, CallResult<T>): a Steam
// client stand-in in this process. Whether the client is running is the host's option (clientRunning, default
// not). Callbacks and call results queue up and are delivered on SteamAPI.RunCallbacks, as Steam does.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool clientRunning;      // host setting: is the Steam client stand-in running
		public static uint appID = 480;        // host setting: the app id the client reports
		static bool initialized;
		static ulong nextCall;
		static readonly List<Action> queue = new List<Action>();

		public static bool Init() { initialized = clientRunning; return initialized; }
		public static void Shutdown() { initialized = false; queue.Clear(); }
		internal static bool running { get { return initialized && clientRunning; } }

		public static void RunCallbacks()
		{
			if (!running) return;
			Action[] due = queue.ToArray();
			queue.Clear();
			foreach (Action a in due) a();
		}

		// A callback the client broadcasts (also used by the host for what a user does in the Steam overlay).
		public static void PostCallback<T>(T data) { queue.Add(delegate { Callback<T>.Dispatch(data); }); }

		// Starts an asynchronous call whose result is delivered to the CallResult<T> set to the returned handle.
		internal static SteamAPICall_t PostCallResult<T>(T data)
		{
			SteamAPICall_t handle = new SteamAPICall_t(++nextCall);
			queue.Add(delegate { CallResult<T>.Dispatch(handle, data); });
			return handle;
		}
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		static readonly List<Callback<T>> registered = new List<Callback<T>>();
		DispatchDelegate func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> c = new Callback<T>();
			c.func = func;
			registered.Add(c);
			return c;
		}
		internal static void Dispatch(T data) { foreach (Callback<T> c in registered.ToArray()) c.func(data); }
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		static readonly List<CallResult<T>> all = new List<CallResult<T>>();
		APIDispatchDelegate func;
		SteamAPICall_t handle;

		public static CallResult<T> Create(APIDispatchDelegate func)
		{
			CallResult<T> c = new CallResult<T>();
			c.func = func;
			all.Add(c);
			return c;
		}
		public void Set(SteamAPICall_t hAPICall) { handle = hAPICall; }
		public void Cancel() { handle = new SteamAPICall_t(0); }
		internal static void Dispatch(SteamAPICall_t h, T data)
		{
			foreach (CallResult<T> c in all.ToArray())
			{
				if (h.m_SteamAPICall == 0 || c.handle.m_SteamAPICall != h.m_SteamAPICall) continue;
				c.handle = new SteamAPICall_t(0);
				c.func(data, false);
			}
		}
	}
}
