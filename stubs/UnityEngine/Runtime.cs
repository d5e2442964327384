// Stand-ins for the game engine's Time, Application, Screen, Debug, Handheld, PlayerPrefs and
// SceneManager (the engine is not on these machines): plain state the host drives; PlayerPrefs
// are kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static float deltaTimeRaw;
		internal static bool inFixedStep;
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float deltaTime => inFixedStep ? fixedDeltaTime : deltaTimeRaw;
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		internal static void Reset()
		{
			time = fixedTime = deltaTimeRaw = unscaledDeltaTime = realtimeSinceStartup = 0f;
			fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0; inFixedStep = false;
		}
	}


	public static class Application
	{
		internal static string persistentDataPathValue = Path.Combine(Path.GetTempPath(), "game-data");
		public static string persistentDataPath => persistentDataPathValue;
		/// <summary>
		/// Unlike Unity, where dataPath is the game's own data folder, this stub returns the same
		/// folder as persistentDataPath.
		/// </summary>
		public static string dataPath => persistentDataPathValue;
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0";
		public static int loadedLevel => SceneManagement.SceneManager.current;
		public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
		public static void Quit() { Host.Quit = true; foreach (GameObject go in Engine.SceneObjects()) Engine.Send(go, "OnApplicationQuit", null); }
		/// <summary>
		/// Unity opens the address in the system browser; this stub only records it in
		/// Host.OpenedUrls.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
		/// <summary>The renderer is not rebuilt: writes a blank 1x1 PNG at the name, a relative name taken under persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename, int superSize = 0)
		{
			string path = Path.GetFullPath(Path.Combine(persistentDataPath, filename));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="));
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class SystemInfo
	{
		/// <summary>A stable id for this machine, as a device's id.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Built as a 32-bit FNV-1a hash of the machine and user names, printed as eight
				// hex digits, rather than read from the device as in Unity.
				uint h = 2166136261;
				foreach (char c in Environment.MachineName + "/" + Environment.UserName) h = (h ^ c) * 16777619;
				return h.ToString("x8");
			}
		}
	}


	public static class Debug
	{
		static void Write(string line, bool error)
		{
			Host.Log.Add(line);
			if (error) Host.Errors.Add(line);
			if (Host.Echo || error) Console.Error.WriteLine(line);
		}
		public static void Log(object message) { Write(message?.ToString() ?? "Null", false); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to highlight that object when the
		/// Console entry is selected.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write("Warning: " + message, false); }
		public static void LogError(object message) { Write("Error: " + message, true); }
		public static void LogException(Exception e)
		{
			string[] frames = (e.StackTrace ?? "").Split('\n');
			string at = (frames.FirstOrDefault(f => !f.Contains(" System.") && !f.Contains(" UnityEngine.")) ?? frames[0]).Trim();
			Write("Exception: " + e.GetType().Name + ": " + e.Message + " " + at, true);
		}
	}

	public static class Handheld
	{
		public static int vibrations { get; private set; }
		/// <summary>
		/// Unity vibrates the device; this stub only counts calls in vibrations, which Unity's
		/// Handheld lacks.
		/// </summary>
		public static void Vibrate() { vibrations++; }
	}

	/// <summary>Kept in a file under persistentDataPath, as the engine keeps them between runs;
	/// each value is stored with its type's letter (i, f or s).</summary>
	public static class PlayerPrefs
	{
		static readonly JsonFile<Dictionary<string, string>> file = new JsonFile<Dictionary<string, string>>(() => Path.Combine(Application.persistentDataPath, "playerprefs.json"));
		internal static void Forget() { file.Forget(); }

		static void Set(string key, string typed)
		{
			file.Value[key] = typed;
			// Each set writes the whole file at once, whereas Unity writes prefs to disk only on
			// Save or when the application quits.
			Save();
		}

		static string Get(string key, char type) { return file.Value.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null; }

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static bool HasKey(string key) { return file.Value.ContainsKey(key); }
		public static void DeleteKey(string key) { if (file.Value.Remove(key)) Save(); }
		public static void DeleteAll() { file.Value.Clear(); Save(); }
		public static void Save() { file.Save(); }
	}

	/// <summary>A value kept as JSON in a file whose path follows the save folder: read from the
	/// current path when first needed there, written by Save. Shared by the stand-ins that keep
	/// data between runs.</summary>
	internal sealed class JsonFile<T> where T : class, new()
	{
		readonly Func<string> path;
		T value;
		string loadedFrom;

		internal JsonFile(Func<string> path) { this.path = path; }

		internal T Value
		{
			get
			{
				string current = path();
				if (value == null || loadedFrom != current)
				{
					loadedFrom = current;
					value = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<T>(File.ReadAllText(loadedFrom)) : new T();
				}
				return value;
			}
		}

		internal void Save()
		{
			T current = Value;
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(current));
		}

		internal void Forget() { value = null; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		internal static int current = -1;
		public static Scene GetActiveScene()
		{
			return new Scene { buildIndex = current, name = current >= 0 && current < Host.sceneTable.Count ? Host.sceneTable[current].name : "" };
		}
		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= Host.sceneTable.Count)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
				return;
			}
			Engine.pendingScene = sceneBuildIndex;
		}
		public static void LoadScene(string sceneName)
		{
			int index = Host.SceneIndex(sceneName);
			if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded");
			else Engine.pendingScene = index;
		}
	}
}
