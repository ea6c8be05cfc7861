using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for the game. It builds the scenes, then reads commands, one a
/// line ('#' starts a comment), turns them into taps, touches and keys, runs frames and prints the screen.
/// </summary>
public static class Player
{
	public static int Main(string[] args)
	{
		string sScene = "MainMenu";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs") PlayerPrefs.UseFile(args[++i]);
			else sScene = args[i];
		}
		Start(sScene);
		string sLine;
		while (!Engine.quitRequested && (sLine = Console.ReadLine()) != null)
		{
			sLine = sLine.Split('#')[0].Trim();
			if (sLine.Length == 0) continue;
			Console.WriteLine("> " + sLine);
			Run(sLine);
		}
		PlayerPrefs.Save();
		return 0;
	}

	public static void Start(string sScene)
	{
		Scenes.Register();
		Engine.LoadScene(sScene);
		Engine.RunFrame();
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	public static void Run(string sLine)
	{
		string[] w = sLine.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string[] xy = w.Length > 1 ? w[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
		switch (w[0])
		{
			case "tap": Tap(w[1]); break;
			case "down": Engine.MouseDown(F(xy[0]), F(xy[1])); Engine.RunFrame(); break;
			case "move": Engine.MouseMove(F(xy[0]), F(xy[1])); Engine.RunFrame(); break;
			case "up": Engine.MouseUp(); Engine.RunFrame(); break;
			case "key": Engine.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.RunFrame(); break;
			case "wait": Engine.RunFor(F(w[1])); break;
			case "show": Console.Write(Show()); break;
			default: Console.WriteLine("Commands: tap NAME, down X Y, move X Y, up, key Escape, wait SECONDS, show"); break;
		}
	}

	/// <summary>Where an object's collider shows on screen, if its centre is in view and nothing in front hides it.</summary>
	public static Vector3? ScreenPoint(GameObject go)
	{
		var box = go.GetComponent<BoxCollider>();
		if (box == null || !box.enabled || !go.activeInHierarchy || Camera.main == null) return null;
		Vector3 p = Camera.main.WorldToScreenPoint(box.transform.TransformPoint(box.center));
		if (p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height) return null;
		RaycastHit hit;
		bool bSeen = Physics.Raycast(Camera.main.ScreenPointToRay(p), out hit) && hit.collider == box;
		return bSeen ? p : (Vector3?)null;
	}

	/// <summary>A press and a release on the named object, a frame each, through the engine's input.</summary>
	public static bool Tap(string sName)
	{
		Vector3? p = Engine.SceneObjects.Where(o => o.name == sName).Select(ScreenPoint).FirstOrDefault(s => s != null);
		if (p == null)
		{
			Console.WriteLine(sName + " is not on screen");
			return false;
		}
		Engine.MouseDown(p.Value.x, p.Value.y);
		Engine.RunFrame();
		Engine.MouseUp();
		Engine.RunFrame();
		return true;
	}

	static string Path(Transform t) => t.parent == null ? t.name : t.parent.name + "/" + t.name;

	static string At(Transform t)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(t.position);
		return string.Format(CultureInfo.InvariantCulture, "{0} ({1:0}, {2:0})", t.name, p.x, p.y);
	}

	/// <summary>The scene, its active texts and meters, the tappable buttons, and the fish, power-ups and arrows.</summary>
	public static string Show()
	{
		var s = new StringWriter();
		var objects = Engine.SceneObjects.Where(o => o.activeInHierarchy).ToList();
		s.WriteLine("Scene " + Engine.sceneName + (Time.timeScale == 0 ? " (time stopped)" : ""));
		foreach (var t in objects.Select(o => o.GetComponent<TextMesh>()).Where(t => t != null && t.text != ""))
			s.WriteLine("  " + Path(t.transform) + ": " + t.text.Replace("\n", " | "));
		foreach (var m in objects.Select(o => o.GetComponent<MenuMeterScript>()).Where(m => m != null))
			s.WriteLine("  " + Path(m.transform) + " meter " + m.fTargetRatio.ToString("0.00", CultureInfo.InvariantCulture));
		s.WriteLine("  Buttons: " + string.Join(", ", objects.Where(o => o.GetComponent<MenuButtonScript>() != null && ScreenPoint(o) != null).Select(o => At(o.transform))));
		if (Engine.sceneName == "Beginner")
		{
			s.WriteLine("  Fish: " + string.Join(", ", objects.Where(o => o.GetComponent<FishControllerScript>() != null).Select(o => At(o.transform))));
			s.WriteLine("  Power-ups: " + string.Join(", ", objects.Where(o => o.GetComponent<PowerupScript>() != null).Select(o => At(o.transform))));
			s.WriteLine("  Arrows: " + string.Join(", ", objects.Where(o => o.GetComponent<ArrowScript>() != null).Select(o => At(o.transform))));
		}
		return s.ToString();
	}
}
