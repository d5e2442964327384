// The start: plays the engine's part. It sets the scene table, loads the first scene (Prime,
// where the game manager lives) and then reads commands, one a line, from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	static int Main()
	{
		Scenes.Install();
		Host.LoadFirstScene();
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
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
			case "press": Press(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); Host.Frame(); break;
			case "key": Host.PressKey(Key(words[1])); Host.Frame(); Host.Frame(); break;
			case "hold": Host.HoldKey(Key(words[1])); Host.Frame(); break;
			case "release": Host.ReleaseKey(Key(words[1])); Host.Frame(); break;
			case "tilt": Host.Tilt(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
			case "screen": Console.Write(Scenes.Screen()); break;
			default: Console.WriteLine("? unknown command " + words[0]); break;
		}
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	static void Press(string objectName, string method, string arg)
	{
		object value = arg;
		if (arg != null && int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) value = i;
		else if (arg != null && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) value = f;
		if (!Scenes.Press(objectName, method, value)) Console.WriteLine("? no active object " + objectName);
	}
}
