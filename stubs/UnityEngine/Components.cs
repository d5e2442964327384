// Stand-ins for the game engine's physics, render, audio and animation components (the engine
// is not on these machines). Rigidbody keeps its fields; colliders have world bounds whose
// overlaps raise the trigger messages; render and audio components keep their state only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			// Velocity changes at once, with Force and Acceleration scaled by fixedDeltaTime,
			// whereas Unity applies added forces during its next physics step.
			float m = mode == ForceMode.Force || mode == ForceMode.Impulse ? Math.Max(mass, 1e-6f) : 1f;
			float dt = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
			velocity += force * (dt / m);
		}
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
	}

	public struct Bounds
	{
		public Vector3 min, max;
		public Bounds(Vector3 center, Vector3 size) { min = center - size * 0.5f; max = center + size * 0.5f; }
		public Vector3 center => (min + max) * 0.5f;
		public Vector3 size => max - min;
		public Vector3 extents => size * 0.5f;
		public bool Intersects(Bounds o) { return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z; }
		public void Encapsulate(Vector3 p) { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
	}

	public class Collider : Component
	{
		bool colliderEnabled = true;
		public bool enabled { get => colliderEnabled; set => colliderEnabled = value; }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 h = size * 0.5f;
				var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
				return b;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
			}
		}
	}


	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Physics() { Host.Resetting += () => touching.Clear(); }

		static List<Collider> ActiveColliders()
		{
			return Engine.SceneObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
		}

		/// <summary>One fixed step: overlaps where one collider is a trigger and one side has a
		/// Rigidbody get OnTriggerEnter, Stay and Exit, sent to both sides.</summary>
		internal static void Step()
		{
			List<Collider> all = ActiveColliders();
			var bounds = all.ToDictionary(c => c, c => c.bounds);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
					// Pairs touch when their axis-aligned bounding boxes overlap, so a sphere or a
					// rotated box can trigger from a corner of its box; Unity tests the colliders'
					// actual shapes.
					if (bounds[a].Intersects(bounds[b])) now.Add((a, b));
				}
			foreach (var pair in now)
				Notify(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
				if (pair.Item1 && pair.Item2 && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
					Notify(pair, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Notify((Collider a, Collider b) pair, string message)
		{
			Deliver(pair.a, pair.b, message);
			if (pair.a && pair.b) Deliver(pair.b, pair.a, message);
		}
		static void Deliver(Collider self, Collider other, string message)
		{
			if (!self || !other) return;
			Engine.Send(self.gameObject, message, other);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Engine.Send(rb.gameObject, message, other);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var sphere = new Bounds(position, Vector3.one * (2f * radius));
			// The sphere is tested as the cube around it against each collider's box, so corner
			// hits count; Unity's OverlapSphere tests the true sphere.
			return ActiveColliders().Where(c => c.bounds.Intersects(sphere)).ToArray();
		}
		/// <summary>
		/// The layer mask is ignored and colliders on every layer are returned, whereas Unity
		/// returns only colliders on layers in the mask.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius); }
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material(Material source) { name = source.name; color = source.color; properties = new Dictionary<string, object>(source.properties); }
		public Material(string name = "") { this.name = name; }
		public Color color { get; set; } = Color.white;
		public void SetColor(string property, Color value) { if (property == "_Color") color = value; else properties[property] = value; }
		public Color GetColor(string property) { return property == "_Color" ? color : properties.TryGetValue(property, out object v) ? (Color)v : Color.black; }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public float GetFloat(string property) { return properties.TryGetValue(property, out object v) ? (float)v : 0f; }
		internal override Object ShallowCopy() { return new Material(this); }
	}


	public class Renderer : Component
	{
		bool rendererEnabled = true;
		Material[] shared = new Material[0];
		[EngineState] Material[] instances;
		public bool enabled { get => rendererEnabled; set => rendererEnabled = value; }
		public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { shared = new[] { value }; instances = null; } }
		public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instances = null; } }
		/// <summary>The renderer's own copies of its materials, made on first use, as the engine does.</summary>
		public Material[] materials
		{
			get
			{
				if (instances == null)
				{
					instances = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
					shared = (Material[])instances.Clone();
				}
				return (Material[])instances.Clone();
			}
			set { shared = (Material[])value.Clone(); instances = (Material[])value.Clone(); }
		}
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instances = (Material[])shared.Clone(); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		readonly Dictionary<int, float> weights = new Dictionary<int, float>();
		public Mesh sharedMesh { get; set; }
		public float GetBlendShapeWeight(int index) { return weights.TryGetValue(index, out float w) ? w : 0f; }
		public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
	}

	public class Mesh : Object
	{
		public List<string> blendShapeNames { get; } = new List<string>();
		public int blendShapeCount => blendShapeNames.Count;
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get => mesh; set => mesh = value; }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = Enumerable.Repeat(Color.white, width * height).ToArray(); }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		/// <summary>
		/// Coordinates outside the texture are clamped to the edge here, whereas Unity clamps or
		/// repeats them by the texture's wrap mode, repeating by default.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public void Apply() { }
	}

	public class Sprite : Object { public Texture2D texture { get; set; } }
	public class Font : Object { }

	public class Camera : Behaviour
	{
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
		public float[] layerCullDistances { get; set; } = new float[32];
	}


	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
		static RenderSettings() { Host.Resetting += () => skybox = null; }
	}

	public class AudioClip : Object { public float length { get; set; } = 1f; }

	public class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float time { get; set; }
		/// <summary>
		/// Playback never ends on its own and time never advances, unlike Unity, where isPlaying
		/// turns false once a non-looping clip finishes.
		/// </summary>
		public bool isPlaying => playing && enabled && gameObject.activeInHierarchy;
		public void Play() { playing = true; time = 0f; }
		/// <summary>
		/// The delay is ignored and play starts at once, whereas Unity waits the given number of
		/// samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip c) { lastOneShot = c; }
		public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
		/// <summary>The last clip played as a one-shot (state only).</summary>
		public AudioClip lastOneShot { get; private set; }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
		static AudioListener() { Host.Resetting += () => { pause = false; volume = 1f; }; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed { get; set; } = 1f;
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0f; }
	}

	public class GUIStyle { }
	public class GUISkin : Object { public GUIStyle textArea { get; set; } = new GUIStyle(); }

	/// <summary>The immediate-mode GUI: nothing is drawn.</summary>
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		/// <summary>
		/// The text comes back unchanged, as no typing reaches it, whereas Unity returns the edited
		/// text.
		/// </summary>
		public static string TextArea(Rect position, string text, GUIStyle style) { return text; }
		public static void DrawTexture(Rect position, Texture image) { }
		/// <summary>Held while a mouse or touch event of the host lies inside it.</summary>
		public static bool RepeatButton(Rect position, string text) { return Event.current != null && Event.current.isMouse && position.Contains(Event.current.mousePosition); }
		/// <summary>
		/// Always false here, so no click reaches the game, whereas Unity returns true when the
		/// button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
	}

	/// <summary>The Android bridge: this machine is no Android device; it answers as a device
	/// with no other apps installed.</summary>
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public T Call<T>(string method, params object[] args)
		{
			object result;
			switch (method)
			{
				case "size": result = 0; break;
				case "getPackageManager": result = new AndroidJavaObject("android.content.pm.PackageManager"); break;
				case "getInstalledPackages": result = new AndroidJavaObject("java.util.List"); break;
				default: result = typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(className) : null; break;
			}
			return result is T t ? t : default(T);
		}
		public void Call(string method, params object[] args) { }
		public T Get<T>(string field) { return default(T); }
		public T GetStatic<T>(string field) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(field) : default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
