using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using InControl;
using TMPro;

Scenes.Register();
Host.Load("Splash");
for (string line; (line = Console.ReadLine()) != null && Commands.Run(line);) { }

/// <summary>
/// The typed commands, one a line; the tests drive the same ones. Everything the game prints
/// (scene loads, sounds, music, Debug.Log, exceptions) goes through Host.Output.
/// </summary>
public static class Commands
{
	public static bool Echo = Console.IsInputRedirected;	//repeat piped commands in the output
	static InputDevice s_Pad;

	/// <summary>
	/// Runs one command (# starts a comment); false when the session ends (quit, or the game quit).
	/// </summary>
	public static bool Run(string line)
	{
		string[] w = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return true;
		if (Echo)
			Host.Log("> " + string.Join(" ", w));
		int frames = w.Length > 1 && int.TryParse(w[w.Length - 1], out int n) ? n : 1;
		string arg = w.Length > 1 ? w[1] : "";
		KeyCode[] keys = null;
		InputControlType control = default;
		if (w[0] == "hold" && !TryParse(arg.Split('+'), out keys) || w[0] == "pad" && !Named(arg, out control))
		{
			Host.Log("unknown key or control: " + arg);
			return true;
		}
		switch (w[0])
		{
			case "hold": Hold(keys, frames); break;
			case "pad": Pad(control, frames); break;
			case "wait": Host.Frames(frames); break;
			case "click": if (!Click(arg)) Host.Log("no button " + arg); break;
			case "submit": Host.Submit(); Host.Frame(); break;
			case "blur": Host.Focus(false); break;
			case "focus": Host.Focus(true); break;
			case "screen": Screen().ForEach(Host.Log); break;
			case "quit": return false;
			default: Host.Log("commands: hold KEY[+KEY] [FRAMES], pad CONTROL [FRAMES], wait FRAMES, click NAME, submit, blur, focus, screen, quit"); break;
		}
		return !Host.QuitRequested;
	}

	static bool TryParse(string[] names, out KeyCode[] keys)
	{
		keys = new KeyCode[names.Length];
		for (int i = 0; i < names.Length; i++)
			if (!Named(names[i], out keys[i]))
				return false;
		return true;
	}

	static bool Named<T>(string name, out T value) where T : struct
	{
		return Enum.TryParse(name, true, out value) && name.Length > 0 && char.IsLetter(name[0]);
	}

	/// <summary>
	/// Holds the keys for the frames, then releases them for one more frame.
	/// </summary>
	public static void Hold(KeyCode[] keys, int frames = 1)
	{
		foreach (KeyCode k in keys)
			Host.HoldKey(k);
		Host.Frames(frames);
		foreach (KeyCode k in keys)
			Host.ReleaseKey(k);
		Host.Frame();
	}

	/// <summary>
	/// Presses a control on a second pad (attached on first use) for the frames, then one frame released.
	/// </summary>
	public static void Pad(InputControlType control, int frames = 1)
	{
		if (s_Pad == null || !InputManager.Devices.Contains(s_Pad))
			InputManager.AttachDevice(s_Pad = new InputDevice("Pad 2"));
		s_Pad.SetControl(control, true);
		Host.Frames(frames);
		s_Pad.SetControl(control, false);
		Host.Frame();
	}

	/// <summary>
	/// Clicks the active, interactable button of that name, then runs a frame.
	/// </summary>
	public static bool Click(string name)
	{
		Button b = Host.SceneObjects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<Button>())
			.FirstOrDefault(x => x != null && x.isActiveAndEnabled && x.IsInteractable());
		if (b == null)
			return false;
		b.onClick.Invoke();
		Host.Frame();
		return true;
	}

	/// <summary>
	/// What a player sees: each visible object with a text, sprite, image or button, and the selected button.
	/// </summary>
	public static List<string> Screen()
	{
		List<string> lines = new List<string> { "screen: " + Application.loadedLevelName + (Time.timeScale == 0f ? " (time stopped)" : "") };
		foreach (GameObject go in Host.SceneObjects)
		{
			if (!go.activeInHierarchy || Faded(go.transform))
				continue;
			List<string> parts = new List<string>();
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is Graphic g && (!g.enabled || g.color.a <= 0f) || c is Renderer r && !r.enabled)
					continue;
				switch (c)
				{
					case TextMeshProUGUI t: parts.Add("\"" + t.text.Replace("\n", "\\n") + "\"" + (t.font != null ? " " + t.font.name : "")); break;
					case Text t: parts.Add("\"" + t.text + "\""); break;
					case Image i when i.sprite != null: parts.Add("sprite " + i.sprite.name); break;
					case RawImage i when i.texture != null: parts.Add("image " + i.texture.name); break;
					case SpriteRenderer s when s.sprite != null && s.color.a > 0f: parts.Add("sprite " + s.sprite.name + (s.color.a < 1f ? " alpha " + F(s.color.a) : "")); break;
					case DynamicLight l when l.enabled: parts.Add("light " + F(l.lightRadius)); break;
					case Button b: parts.Add(b.IsInteractable() ? "[button]" : "[button off]"); break;
				}
			}
			Vector3 p = go.transform.position;
			if (parts.Count > 0)
				lines.Add("  " + go.name + " (" + F(p.x) + ", " + F(p.y) + ") " + string.Join(" ", parts));
		}
		Selectable sel = Selectable.Selected;
		lines.Add("  selected: " + (sel != null && sel.isActiveAndEnabled ? sel.name : "none"));
		return lines;
	}

	static bool Faded(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			CanvasGroup g = t.GetComponent<CanvasGroup>();
			if (g != null && g.enabled && g.alpha <= 0f)
				return true;
		}
		return false;
	}

	static string F(float v) { return ((float)Math.Round(v, 2) + 0f).ToString("0.##", CultureInfo.InvariantCulture); }
}
