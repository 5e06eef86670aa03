// The typed commands of the start, one per line: press <Message> [seconds], click <label>,
// key <KeyCode> [seconds], type <text>, wait <seconds>, show, quit. After each command (but show) a few
// frames run.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Commands
{
	public static int framesAfter = 30;

	public static string Run(string line)
	{
		line = line.Trim();
		if (line == string.Empty || line.StartsWith("#"))
			return string.Empty;
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		string result = string.Empty;
		switch (command)
		{
			case "press": result = Press(arg); break;
			case "click": Host.Click(arg); break;
			case "key": result = Key(arg); break;
			case "type": result = Type(arg); break;
			case "wait": Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "show": return Show();
			case "quit": Application.Quit(); break;
			default: return "unknown command: " + command;
		}
		Host.Step(command == "quit" ? 1 : framesAfter);
		return result;
	}

	// The printed screen, then the buttons that can be pressed and the text of the inputs shown.
	static string Show()
	{
		List<string> lines = Host.Screen().FindAll(text => text != string.Empty);
		var buttons = new List<string>();
		foreach (UIButtonMessage button in (UIButtonMessage[])UnityEngine.Object.FindObjectsOfType(typeof(UIButtonMessage)))
			if (Visible(button) && !string.IsNullOrEmpty(button.functionName) && !buttons.Contains(button.functionName))
				buttons.Add(button.functionName);
		lines.Add("buttons: " + string.Join(" ", buttons));
		foreach (UIInput input in (UIInput[])UnityEngine.Object.FindObjectsOfType(typeof(UIInput)))
			if (Visible(input))
				lines.Add("input: " + input.text);
		return string.Join("\n", lines);
	}

	// Clicking an NGUI button as UICamera does: it becomes the selected object and gets OnPress(true), then
	// (held for the seconds given, if any) OnPress(false) and OnClick.
	static string Press(string arg)
	{
		string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		foreach (UIButtonMessage button in (UIButtonMessage[])UnityEngine.Object.FindObjectsOfType(typeof(UIButtonMessage)))
		{
			if (parts.Length == 0 || button.functionName != parts[0] || !Visible(button))
				continue;
			GameObject go = button.gameObject;
			UICamera.selectedObject = go;
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (parts.Length > 1)
				Host.Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			return string.Empty;
		}
		return "no button " + arg;
	}

	// Shown: enabled, under no transparent panel, not switched off and on the screen (panels slide out).
	static bool Visible(Behaviour widget)
	{
		if (!widget.enabled)
			return false;
		UIImageButton image = widget.GetComponent<UIImageButton>();
		if (image != null && !image.isEnabled)
			return false;
		for (Transform t = widget.transform; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null && panel.alpha <= 0f)
				return false;
		}
		return Mathf.Abs(widget.transform.position.x) < GUIUtils.GetGUIWidth() / 2f;
	}

	static string Key(string arg)
	{
		string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		KeyCode key;
		if (parts.Length == 0 || !Enum.TryParse(parts[0], true, out key))
			return "no key " + arg;
		Host.SetKey(key, true);
		if (parts.Length > 1)
			Host.Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
		else
			Host.Step();
		Host.SetKey(key, false);
		return string.Empty;
	}

	static string Type(string text)
	{
		UIInput input = UICamera.selectedObject != null ? UICamera.selectedObject.GetComponent<UIInput>() : null;
		if (input == null || !input.gameObject.activeInHierarchy)
			input = Array.Find((UIInput[])UnityEngine.Object.FindObjectsOfType(typeof(UIInput)), Visible);
		if (input == null)
			return "no input";
		UICamera.selectedObject = input.gameObject;
		input.text = text;
		return string.Empty;
	}
}
