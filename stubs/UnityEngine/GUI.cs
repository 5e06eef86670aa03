// Stand-in for UnityEngine's immediate mode GUI (GUI, GUILayout, GUIContent, GUILayoutOption): nothing is
// drawn; the text of labels, buttons and boxes of the last OnGUI pass goes to the printed screen
// (Host.Screen), and a button returns true in the pass after Host.Click named its text.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		internal static readonly List<string> drawn = new List<string>();
		internal static string pendingClick, click;

		internal static void BeginPass()
		{
			drawn.Clear();
			click = pendingClick;
			pendingClick = null;
		}

		internal static void EndPass() { click = null; }

		internal static void Reset() { drawn.Clear(); pendingClick = click = null; }

		internal static void Draw(string text)
		{
			if (!string.IsNullOrEmpty(text)) drawn.Add(text);
		}

		internal static bool Pressed(string text)
		{
			Draw(text);
			if (click == null || click != text) return false;
			click = null;
			return true;
		}

		public static void Label(Rect position, string text) { Draw(text); }
		public static void Label(Rect position, GUIContent content) { Draw(content.text); }
		public static void Box(Rect position, string text) { Draw(text); }
		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static bool Button(Rect position, GUIContent content) { return Pressed(content.text); }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw(text); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Draw(content.text); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Draw(text); }
		public static void Box(GUIContent content, params GUILayoutOption[] options) { GUI.Draw(content.text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Pressed(content.text); }
		/// <summary>
		/// Space and Width have no effect here; in Unity, Space adds the given gap and Width fixes
		/// the control's width in the layout.
		/// </summary>
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption { }

	public class GUIContent
	{
		public string text = "";
		public Texture image;

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}
}
