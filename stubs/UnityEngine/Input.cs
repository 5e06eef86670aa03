// Stand-in for UnityEngine.Input: keys, axes and mouse fed by the host (Host.SetKey/SetAxis/mousePosition),
// with the axes and buttons of Unity's default Input Manager. Edges (Down/Up) hold for the frame the key
// changed in; a name no axis or key has reads as not pressed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> thisFrame = new HashSet<KeyCode>(), lastFrame = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> overrides = new Dictionary<string, float>();
		static readonly Dictionary<string, float> smoothed = new Dictionary<string, float>();
		static Vector3 lastMouse;
		static Vector2 mouseDelta;

		// Default Input Manager: name -> negative keys, positive keys (buttons use the positive keys).
		static readonly Dictionary<string, (KeyCode[] neg, KeyCode[] pos)> axes = new Dictionary<string, (KeyCode[], KeyCode[])>
		{
			{ "Horizontal", (new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D }) },
			{ "Vertical", (new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W }) },
			{ "Fire1", (new KeyCode[0], new[] { KeyCode.LeftControl, KeyCode.Mouse0 }) },
			{ "Fire2", (new KeyCode[0], new[] { KeyCode.LeftAlt, KeyCode.Mouse1 }) },
			{ "Fire3", (new KeyCode[0], new[] { KeyCode.LeftShift, KeyCode.Mouse2 }) },
			{ "Jump", (new KeyCode[0], new[] { KeyCode.Space }) },
			{ "Submit", (new KeyCode[0], new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 }) },
			{ "Cancel", (new KeyCode[0], new[] { KeyCode.Escape, KeyCode.JoystickButton1 }) },
		};

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down) held.Add(key); else held.Remove(key);
		}

		// 0 gives the axis back to its keys.
		internal static void SetAxis(string name, float value)
		{
			if (value == 0f) overrides.Remove(name); else overrides[name] = value;
		}

		internal static void NewFrame()
		{
			lastFrame = thisFrame;
			thisFrame = new HashSet<KeyCode>(held);
			inputString = Host.inputString ?? "";
			Host.inputString = null;
			mouseDelta = (Vector2)(Host.mousePosition - lastMouse);
			lastMouse = Host.mousePosition;
			// Key axes move toward their raw value: sensitivity 3 per second, gravity 3, snapping through zero.
			float step = 3f * Time.unscaledDeltaTime;
			foreach (string name in new[] { "Horizontal", "Vertical" })
			{
				float raw = KeyAxis(name), v;
				smoothed.TryGetValue(name, out v);
				if (raw != 0f && Math.Sign(raw) != Math.Sign(v)) v = 0f;
				smoothed[name] = Mathf.MoveTowards(v, raw, step);
			}
		}

		internal static void Reset()
		{
			held.Clear();
			thisFrame.Clear();
			lastFrame.Clear();
			overrides.Clear();
			smoothed.Clear();
			lastMouse = Host.mousePosition = Vector3.zero;
			mouseDelta = Vector2.zero;
			inputString = "";
			Host.inputString = null;
		}

		static float KeyAxis(string name)
		{
			if (!axes.TryGetValue(name, out var keys)) return 0f;
			float v = 0f;
			foreach (KeyCode k in keys.pos) if (thisFrame.Contains(k)) { v += 1f; break; }
			foreach (KeyCode k in keys.neg) if (thisFrame.Contains(k)) { v -= 1f; break; }
			return v;
		}

		static float Axis(string name, bool raw)
		{
			if (overrides.TryGetValue(name, out float o)) return o;
			// There is no "Mouse ScrollWheel" axis, so it reads 0 here, while Unity's default
			// Input Manager reports the scroll wheel on it.
			if (name == "Mouse X") return mouseDelta.x * 0.1f;
			if (name == "Mouse Y") return mouseDelta.y * 0.1f;
			if (!raw && smoothed.TryGetValue(name, out float s)) return s;
			return KeyAxis(name);
		}

		public static float GetAxis(string axisName) { return Axis(axisName, false); }
		public static float GetAxisRaw(string axisName) { return Axis(axisName, true); }

		static bool Button(string name, HashSet<KeyCode> frame)
		{
			if (!axes.TryGetValue(name, out var keys)) return false;
			foreach (KeyCode k in keys.pos) if (frame.Contains(k)) return true;
			foreach (KeyCode k in keys.neg) if (frame.Contains(k)) return true;
			return false;
		}

		public static bool GetButton(string buttonName) { return Button(buttonName, thisFrame); }
		public static bool GetButtonDown(string buttonName) { return Button(buttonName, thisFrame) && !Button(buttonName, lastFrame); }

		public static bool GetKey(KeyCode key) { return thisFrame.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return thisFrame.Contains(key) && !lastFrame.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !thisFrame.Contains(key) && lastFrame.Contains(key); }

		public static bool GetKey(string name) { KeyCode k = KeyByName(name); return k != KeyCode.None && GetKey(k); }
		public static bool GetKeyDown(string name) { KeyCode k = KeyByName(name); return k != KeyCode.None && GetKeyDown(k); }
		public static bool GetKeyUp(string name) { KeyCode k = KeyByName(name); return k != KeyCode.None && GetKeyUp(k); }

		// Unity's key names: "a", "1", "up", "left shift", "right ctrl", "enter", "mouse 0", "[1]"...
		static KeyCode KeyByName(string name)
		{
			string n = (name ?? "").Trim().ToLowerInvariant();
			if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
			if (n.Length == 3 && n[0] == '[' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
			switch (n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.KeypadEnter;
			}
			n = n.Replace(" ", "").Replace("ctrl", "control").Replace("cmd", "command");
			return Enum.TryParse(n, true, out KeyCode k) && !char.IsDigit(n[0]) ? k : KeyCode.None;
		}

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static Vector3 mousePosition { get { return Host.mousePosition; } }

		public static bool anyKey { get { return thisFrame.Count > 0; } }

		public static string inputString { get; private set; } = "";

		// No touch screen or accelerometer on the host.
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static string[] GetJoystickNames() { return new string[0]; }
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
