// The program's start: does Unity's part. Builds the first scene, runs the frame loop and reads
// the player's commands on standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	static Vector2 _finger;

	public static int Main(string[] args)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_DIR")))
		{
			string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zombie-shooter");
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		}
		if (args.Length > 0 && args[0] == "--write-levels")
		{
			LevelWriter.Write(args.Length > 1 ? args[1] : Path.Combine("src", "Assets", "Resources"));
			return 0;
		}
		SceneBuilder.Register();
		Application.LoadLevel(SceneBuilder.firstScene);
		PlayerLoop.Step();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Run(line.Trim()))
				break;
		}
		if (line == null)
			PlayerLoop.RunSeconds(3f);
		// the app ends, as Unity ends it
		PlayerLoop.SendApplicationQuit();
		return 0;
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Run(string line)
	{
		string[] words = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return true;
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "wait":
				PlayerLoop.RunSeconds(Number(arg, 1f));
				break;
			case "tap":
				GameObject go = Find(arg);
				if (go == null)
					Console.WriteLine("no active object '" + arg + "'");
				else
					Tap(go);
				PlayerLoop.Step();
				break;
			case "touch":
			case "drag":
			case "release":
				string[] xy = arg.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (xy.Length == 2)
					_finger = new Vector2(Number(xy[0], 0f), Number(xy[1], 0f));
				Input.SetTouch(_finger, words[0] == "touch" ? TouchPhase.Began : words[0] == "drag" ? TouchPhase.Moved : TouchPhase.Ended);
				PlayerLoop.Step();
				break;
			case "back":
				Input.SetKeyDown(KeyCode.Escape);
				PlayerLoop.Step();
				break;
			case "screen":
				foreach (string s in Screen())
					Console.WriteLine(s);
				break;
			case "scene":
				Console.WriteLine("scene: " + Application.loadedLevelName);
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("commands: wait SECONDS, tap NAME, touch X Y, drag X Y, release, back, screen, scene, quit");
				break;
		}
		return true;
	}

	static float Number(string s, float fallback)
	{
		float f;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : fallback;
	}

	/// <summary>The active object of that name, else the active object showing that text.</summary>
	public static GameObject Find(string name)
	{
		GameObject found = Shown().FirstOrDefault(c => c.name == name)?.gameObject;
		if (found != null)
			return found;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.name == name)
				return t.gameObject;
		// a label: on a button first (a level button shows its number)
		Text[] texts = Shown().OfType<Text>().Where(t => t.text == name).ToArray();
		Text text = texts.FirstOrDefault(t => t.GetComponentInParent<Selectable>() != null) ?? texts.FirstOrDefault();
		return text != null ? text.gameObject : null;
	}

	/// <summary>A UI object gets the event system's tap; a world object what the game's InputManager sends its collider.</summary>
	public static void Tap(GameObject go)
	{
		if (go.GetComponent<RectTransform>() != null)
		{
			EventSystem.Tap(go);
			return;
		}
		InputWrapper input = InputManager.inputs != null && InputManager.inputs.Length > 0 ? InputManager.inputs[0] : null;
		go.SendMessage("OnPress", new PressInfo(true, input), SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", input, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>What the renderer would draw: active texts, images, toggles, buttons and world renderers.</summary>
	public static IEnumerable<Component> Shown()
	{
		foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
		{
			bool shows = c is Text || c is Image || c is Selectable ? ((Behaviour)c).isActiveAndEnabled
				: c is Renderer && ((Renderer)c).enabled && c.gameObject.activeInHierarchy;
			if (shows && !Hidden(c.transform))
				yield return c;
		}
	}

	static bool Hidden(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			if (t.localScale.x == 0f || t.localScale.y == 0f)
				return true;
			CanvasGroup g = t.GetComponent<CanvasGroup>();
			if (g != null && g.alpha <= 0f)
				return true;
		}
		return false;
	}

	/// <summary>One line per shown object: its name, what kind it is and what it shows.</summary>
	public static List<string> Screen()
	{
		List<string> lines = new List<string>();
		foreach (Component c in Shown())
		{
			string name = c.name;
			if (c is Text)
				lines.Add(name + ": text \"" + ((Text)c).text + "\"");
			else if (c is Toggle)
				lines.Add(name + ": toggle " + (((Toggle)c).isOn ? "on" : "off"));
			else if (c is Selectable)
				lines.Add(name + ": button" + (((Selectable)c).interactable ? "" : " (disabled)"));
			else if (c is Image && c.GetComponent<Selectable>() == null)
				lines.Add(name + ": image " + (((Image)c).sprite != null ? ((Image)c).sprite.name : "-"));
			else if (c is Renderer)
			{
				Material m = ((Renderer)c).sharedMaterial;
				Vector3 p = c.transform.position;
				lines.Add(name + ": " + (c is LineRenderer ? "line " : c is SpriteRenderer ? "sprite " : "mesh ") + (m != null ? m.name : "-")
					+ string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#})", p.x, p.y));
			}
		}
		return lines;
	}
}
