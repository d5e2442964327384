// Stand-in for the game engine's input (the engine is not on these machines): keys, axes,
// device tilt, touches, mouse and joystick names, all set by the host; Event.current for OnGUI.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every value here comes from the host, never from devices. Press, Release and EndFrame move
	/// keys through the held, down and up sets, and the internal fields feed the read-only members.
	/// Reset clears all of it, along with Event.current.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector3 accelerationValue;
		internal static Touch[] touchList = new Touch[0];
		internal static Vector3 mousePositionValue;
		internal static string[] joystickNames = new string[0];

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); tapped.Clear(); axes.Clear();
			accelerationValue = Vector3.zero; touchList = new Touch[0]; mousePositionValue = Vector3.zero; joystickNames = new string[0];
			Event.current = null;
		}
		/// <summary>A key goes down; a tap is let go at the end of the frame, a held key stays down.</summary>
		internal static void Press(KeyCode key, bool tap = true) { held.Add(key); down.Add(key); if (tap) tapped.Add(key); }
		internal static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); tapped.Remove(key); }
		internal static void EndFrame()
		{
			down.Clear(); up.Clear();
			foreach (KeyCode k in tapped) { held.Remove(k); up.Add(k); }
			tapped.Clear();
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// An axis the host never set reads as 0 here, whereas Unity throws an ArgumentException
		/// for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static string[] GetJoystickNames() { return joystickNames; }
		public static Vector3 acceleration => accelerationValue;
		public static Touch[] touches => touchList;
		public static int touchCount => touchList.Length;
		public static Vector3 mousePosition => mousePositionValue;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

	public class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public Vector2 mousePosition { get; set; }
		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
		public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
	}
}
