// The start: plays the engine's part. It sets the scene table, loads the first scene (Prime,
// where the game manager lives) and then reads commands, one a line, from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns text commands into the input and engine calls the game would get, advancing frames so each
/// command's effect is visible before the next line is read.
/// </summary>
static class Program
{
	/// <summary>
	/// The scene table must be installed before the first scene loads, since the load looks scenes
	/// up in what Install registered; the loop ends when the game quits or input runs out, and the
	/// result is 0 either way.
	/// </summary>
	static int Main()
	{
		Scenes.Install();
		Host.LoadFirstScene();
		string line;
		// Quit is checked before reading, so no further line is consumed once a command has made
		// the game quit.
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			// A name with spaces is given in quotes: press "Game GUI" MainMenu
			string[] words = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
			// A blank line gives no words; a line whose first word starts with # is a comment and
			// is skipped.
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			// Only parse and argument errors are reported and skipped: "wait" alone throws
			// IndexOutOfRangeException at words[1], and "wait abc" throws FormatException. Any
			// other exception ends the program.
			try { Run(words); }
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("? " + line + " (" + e.Message + ")");
			}
		}
		if (Host.Quit) Console.WriteLine("The game has quit.");
		return 0;
	}

	static void Run(string[] words)
	{
		switch (words[0])
		{
			case "wait": Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
			// Words after the method are joined into one argument, so press Menu SetName Big Bike
			// passes "Big Bike"; without them the argument is null.
			case "press": Press(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); Host.Frame(); break;
			// key and click each run two frames after the input, while hold and release run one.
			case "key": Host.PressKey(Key(words[1])); Host.Frame(); Host.Frame(); break;
			case "hold": Host.HoldKey(Key(words[1])); Host.Frame(); break;
			case "release": Host.ReleaseKey(Key(words[1])); Host.Frame(); break;
			case "tilt": Host.Tilt(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
			case "set": Set(words[1], words[2]); Host.Frame(); break;
			case "axis": Host.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); Host.Frame(); break;
			case "pad": Host.SetJoysticks(words[1] == "on" ? new[] { "Gamepad" } : new string[0]); Host.Frame(); break;
			case "click": Host.Click(Point(words)); Host.Frame(); Host.Frame(); break;
			case "touch": Touch(Point(words)); Host.Frame(); break;
			// After the Ended touch's frame, SetTouches is called with no touch, so the ended
			// finger appears for one frame only.
			case "lift": Lift(); Host.Frame(); Host.SetTouches(); break;
			// Only the reachability flag changes; no frame runs, so the effect shows on the next
			// frame-advancing command.
			case "offline": PlayFab.PlayFabClientAPI.Reachable = false; break;
			case "online": PlayFab.PlayFabClientAPI.Reachable = true; break;
			case "screen": Console.Write(Scenes.Screen()); break;
			default: Console.WriteLine("? unknown command " + words[0]); break;
		}
	}

	/// <summary>
	/// Names are matched case-insensitively; an unknown name throws ArgumentException, which Main
	/// reports.
	/// </summary>
	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	static Vector2 Point(string[] words) { return new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)); }

	/// <summary>A toggle on or off, or a slider's value, by the control's object name.</summary>
	static void Set(string objectName, string value)
	{
		// Find returns only active objects, so a hidden control falls through to the message; the
		// Toggle is checked first, and any value other than "on" turns it off.
		GameObject control = GameObject.Find(objectName);
		if (control?.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = value == "on";
		else if (control?.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
		else Console.WriteLine("? no active toggle or slider " + objectName);
	}

	/// <summary>
	/// Position of the finger currently down, or null when none is down; Touch and Lift share it.
	/// </summary>
	static Vector2? finger;

	/// <summary>A finger down at a point, or moved there when already down.</summary>
	static void Touch(Vector2 at)
	{
		// The first touch begins with a zero delta; later ones move with the delta from the last
		// point, so touch 100 200 followed by touch 130 200 gives Moved with delta (30, 0).
		Host.SetTouches(new UnityEngine.Touch { phase = finger == null ? TouchPhase.Began : TouchPhase.Moved, position = at, deltaPosition = at - (finger ?? at) });
		finger = at;
	}

	static void Lift()
	{
		// Lift with no finger down sends nothing and leaves finger null.
		if (finger != null) Host.SetTouches(new UnityEngine.Touch { phase = TouchPhase.Ended, position = finger.Value });
		finger = null;
	}

	static void Press(string objectName, string method, string arg)
	{
		object value = arg;
		// Int is tried before float, so "3" goes as an int, "0.5" as a float, and anything else
		// stays a string.
		if (arg != null && int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) value = i;
		else if (arg != null && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) value = f;
		if (!Scenes.Press(objectName, method, value)) Console.WriteLine("? no active object " + objectName);
	}
}
