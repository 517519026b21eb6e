/*
 * The start: does the engine's part on the stand-in engine. It loads the intro level, follows every
 * Application.LoadLevel, and reads commands from standard input, one a line:
 *   tap NAME      press and release at the centre of the GUITexture whose object is NAME
 *   key NAME      press and release a KeyCode (Z, X, C, Escape)
 *   wait SECONDS  run frames of 1/30 s
 *   show          print the level, its enabled GUITexts, its enabled GUITextures as [NAME] and its other
 *                 active objects
 * A line it can't follow is answered with one line saying why.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Play
{
	public const float FrameTime = 1f / 30;

	public static void Main()
	{
		Levels.Register();
		Application.LoadLevel("intro");
		if (!Frame())
			return;
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Run(line.Trim()))
				return;
	}

	// Runs one command; false once the game has quit.
	public static bool Run(string line)
	{
		string[] words = line.Split(' ');
		if (words.Length < 2 && (words[0] == "tap" || words[0] == "key" || words[0] == "wait"))
		{
			Console.WriteLine(words[0] + " needs an argument");
			return true;
		}
		switch (words[0])
		{
		case "tap":
			GameObject button = GameObject.Find(words[1]);
			GUITexture texture = button == null ? null : button.GetComponent<GUITexture>();
			if (texture == null)
			{
				Console.WriteLine("no button " + words[1]);
				return true;
			}
			Rect r = texture.pixelInset;
			Input.mousePosition = new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0);
			Input.mouseDown = true;
			if (!Frame())
				return false;
			Input.mouseUp = true;
			return Frame();
		case "key":
			KeyCode key;
			if (!Enum.TryParse(words[1], out key) || !Enum.IsDefined(typeof(KeyCode), key))
			{
				Console.WriteLine("no key " + words[1]);
				return true;
			}
			Input.keysDown.Add(key);
			if (!Frame())
				return false;
			Input.keysUp.Add(key);
			return Frame();
		case "wait":
			float seconds;
			if (!float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				Console.WriteLine("no number of seconds: " + words[1]);
				return true;
			}
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
				if (!Frame())
					return false;
			return true;
		case "show":
			Show();
			return true;
		}
		Console.WriteLine("unknown command: " + line);
		return true;
	}

	public static bool Frame()
	{
		Engine.Frame(FrameTime);
		Input.mouseDown = Input.mouseUp = false;
		Input.keysDown.Clear();
		Input.keysUp.Clear();
		if (Application.quitRequested)
		{
			Console.WriteLine("quit");
			return false;
		}
		// A level that the frame asked for is built and started at once.
		return !Application.isLoadingLevel || Frame();
	}

	static void Show()
	{
		Console.WriteLine(Application.loadedLevelName);
		foreach (GUIText text in UnityEngine.Object.FindObjectsOfType(typeof(GUIText)))
			if (text.enabled)
				Console.WriteLine(text.name + ": " + text.text);
		foreach (GUITexture texture in UnityEngine.Object.FindObjectsOfType(typeof(GUITexture)))
			if (texture.enabled)
				Console.WriteLine("[" + texture.name + "]");
		foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent(typeof(GUIElement)) == null))
		{
			Vector3 p = o.transform.position;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.##} {2:0.##} {3:0.##}", o.name, p.x, p.y, p.z));
		}
	}
}
