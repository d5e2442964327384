// The small host API of the engine stand-in: what the engine's player does around the game's
// scripts. The example (the start) and the tests use it; nothing in src does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<(string name, Action build)> sceneTable = new List<(string, Action)>();
		/// <summary>Everything logged as an error or exception since the last reset.</summary>
		public static readonly List<string> Errors = new List<string>();
		/// <summary>Every line logged since the last reset.</summary>
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool Quit { get; internal set; }
		public static bool Echo { get; set; }
		public const float FrameTime = 1f / 30f;
		/// <summary>Raised by Reset, so other stand-ins can clear their state too.</summary>
		public static event Action Resetting;

		public static void Reset(string persistentDataPath = null)
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Forget();
			Errors.Clear(); Log.Clear(); OpenedUrls.Clear();
			Quit = false;
			sceneTable.Clear();
			SceneManagement.SceneManager.current = -1;
			Application.persistentDataPathValue = persistentDataPath ?? Application.persistentDataPathValue;
			Resetting?.Invoke();
		}

		public static void AddScene(string name, Action build) { sceneTable.Add((name, build)); }
		public static int SceneIndex(string name) { return sceneTable.FindIndex(s => s.name == name); }
		public static void LoadFirstScene() { Engine.LoadScene(0, false); }
		public static void LoadScene(int index) { Engine.LoadScene(index); }
		/// <summary>Creates objects outside a scene load: their Awake comes once build has set them up.</summary>
		public static void Build(Action build) { Engine.Build(build); }
		/// <summary>Makes an object an asset (a prefab): out of the scene, copied by Instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.isAsset = true;
			foreach (Transform t in go.transform.SelfAndDescendants()) Engine.objects.Remove(t.gameObject);
			return go;
		}

		public static void Frame() { Engine.Frame(FrameTime); }
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames && !Quit; i++) Frame();
		}

		public static IEnumerable<GameObject> Objects() { return Engine.SceneObjects(); }

		public static void PressKey(KeyCode key) { Input.Press(key); Event.current = new Event { type = EventType.KeyDown, keyCode = key }; }
		/// <summary>A tap or click at a screen point, as the GUI sees it this frame.</summary>
		public static void Click(Vector2 position) { Event.current = new Event { type = EventType.MouseDown, mousePosition = position }; Input.mousePositionValue = position; }
		public static void HoldKey(KeyCode key) { Input.Press(key, false); }
		public static void ReleaseKey(KeyCode key) { Input.Release(key); }
		public static void Tilt(float x) { Input.accelerationValue = new Vector3(x, Input.accelerationValue.y, Input.accelerationValue.z); }
		public static void SetAcceleration(Vector3 a) { Input.accelerationValue = a; }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches.ToArray(); }
		public static void SetMouse(Vector3 position) { Input.mousePositionValue = position; }
		public static void SetJoysticks(params string[] names) { Input.joystickNames = names; }
	}
}
