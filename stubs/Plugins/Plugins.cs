// Stand-ins for the game's native plugins (not rebuilt): the screenshot plugin writes a blank
// placeholder image; vibration is counted; HSBColor converts hue, saturation and brightness to
// an RGB colour for real.
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
	/// <summary>Writes a blank placeholder image under persistentDataPath/album and returns its path.</summary>
	public static string SaveScreenshot(string fileName, string albumName = "MyScreenshots", string fileType = "jpg")
	{
		string dir = Path.Combine(Application.persistentDataPath, albumName);
		Directory.CreateDirectory(dir);
		string path = Path.Combine(dir, fileName + "." + fileType);
		File.WriteAllBytes(path, new byte[0]);
		return path;
	}
}

public static class Vibration
{
	public static int Vibrations { get; private set; }
	public static void Vibrate(long milliseconds) { Vibrations++; }
}

/// <summary>A colour as hue, saturation and brightness, each 0..1.</summary>
public struct HSBColor
{
	public float h, s, b, a;
	public HSBColor(float h, float s, float b, float a = 1f) { this.h = h; this.s = s; this.b = b; this.a = a; }

	public Color ToColor()
	{
		float hue = Mathf.Repeat(h, 1f) * 6f;
		int sector = Mathf.FloorToInt(hue) % 6;
		float f = hue - Mathf.Floor(hue);
		float p = b * (1f - s), q = b * (1f - s * f), t = b * (1f - s * (1f - f));
		switch (sector)
		{
			case 0: return new Color(b, t, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, t, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(t, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}
}

/// <summary>The screenshot plugin's component; the game calls none of its members.</summary>
public class DemoScript : MonoBehaviour { }
