// Stand-in for the game engine's player loop (the engine is not on these machines): the
// objects of the loaded scene, the order of messages in a frame, coroutines, Invoke,
// end-of-frame Destroy and scene loading. The host drives it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static bool Building;
		internal static int? pendingScene;

		internal class Invocation { internal MonoBehaviour owner; internal string method; internal float at; internal float repeat; internal int frame = Time.frameCount; }

		internal static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			Building = false; pendingScene = null;
		}

		internal static List<GameObject> SceneObjects() { return objects.Where(o => o.InScene).ToList(); }
		static IEnumerable<MonoBehaviour> ActiveBehaviours()
		{
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy)
					foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
						yield return m;
		}

		internal static void Adopt(GameObject root)
		{
			foreach (Transform t in root.transform.SelfAndDescendants())
				if (!objects.Contains(t.gameObject)) objects.Add(t.gameObject);
		}

		internal static void FillSerializedFields(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
						&& ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		/// <summary>Calls a message on one behaviour; an exception is logged and the frame goes on, as in the engine.</summary>
		internal static bool Call(MonoBehaviour target, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			try
			{
				object result;
				if (m.GetParameters().Length == 0) result = m.Invoke(target, null);
				else
				{
					Type p = m.GetParameters()[0].ParameterType;
					object value = arg;
					if (value != null && !p.IsInstanceOfType(value)) value = Convert.ChangeType(value, p);
					if (value == null && p.IsValueType) value = Activator.CreateInstance(p);
					result = m.Invoke(target, new[] { value });
				}
				// Any message whose method returns an IEnumerator is started as a coroutine here,
				// Update included, unlike Unity, which refuses frame messages such as Update or
				// LateUpdate as coroutines and logs an error.
				if (result is IEnumerator routine && target.gameObject.activeInHierarchy) StartCoroutine(target, routine, null);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
				if (!m.destroyed) any |= Call(m, name, value, true);
			return any;
		}

		internal static void Awaken(GameObject root)
		{
			foreach (Transform t in root.transform.SelfAndDescendants().ToList())
				foreach (Component c in t.gameObject.components.ToList())
					if (c is MonoBehaviour m) Awaken(m);
		}
		internal static void Awaken(Component c)
		{
			if (!(c is MonoBehaviour m) || m.awoken || m.destroyed || !m.gameObject.InScene || !m.gameObject.activeInHierarchy) return;
			m.awoken = true;
			Call(m, "Awake");
			if (m.enabled && !m.destroyed) Call(m, "OnEnable");
		}

		internal static void ActivityChanged(GameObject go, bool nowActive)
		{
			if (!go.InScene || Building && nowActive) return;
			foreach (Transform t in go.transform.SelfAndDescendants().ToList())
			{
				if (t != go.transform && !t.gameObject.activeSelf) continue;
				foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList())
				{
					if (nowActive)
					{
						if (!m.awoken) Awaken(m);
						else if (m.enabled) Call(m, "OnEnable");
					}
					else
					{
						if (m.awoken && m.enabled) Call(m, "OnDisable");
						StopCoroutines(m, c => true);
					}
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); }
				if (!more)
				{
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); }
					continue;
				}
				object y = top.Current;
				c.waitingFor = y;
				switch (y)
				{
					case IEnumerator nested: c.stack.Push(nested); continue;
					case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; break;
					case WaitForSecondsRealtime w: c.resumeAt = Time.realtimeSinceStartup + w.seconds; break;
				}
				return;
			}
		}

		static void ResumeCoroutines(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || !coroutines.Contains(c)) continue;
				if (c.owner.destroyed) { c.done = true; coroutines.Remove(c); continue; }
				if (ready(c)) Step(c);
			}
		}

		static bool ReadyInUpdate(Coroutine c)
		{
			switch (c.waitingFor)
			{
				case WaitForSeconds _: return Time.time >= c.resumeAt;
				case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= c.resumeAt;
				case WaitForEndOfFrame _: case WaitForFixedUpdate _: return false;
				case Coroutine other: return other.done;
				default: return true;
			}
		}

		internal static void QueueDestroy(Object obj, float at) { destroyQueue.Add((obj, at)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy;
				foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
				{
					foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c, active && t.gameObject.activeInHierarchy);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component comp)
			{
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour m)
			{
				if (m.awoken && active && m.enabled) Call(m, "OnDisable");
				if (m.awoken) Call(m, "OnDestroy");
				StopCoroutines(m, x => true);
				invokes.RemoveAll(i => i.owner == (object)m);
			}
			c.destroyed = true;
		}

		/// <summary>A frame message reaches the started, enabled behaviours of active objects.</summary>
		static void CallAll(string message)
		{
			foreach (MonoBehaviour m in ActiveBehaviours())
				if (m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) Call(m, message);
		}

		/// <summary>Start comes before a behaviour's first frame message; behaviours that a Start
		/// enables get theirs in the same pass.</summary>
		static void StartPending()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour m in ActiveBehaviours())
					if (m.awoken && !m.started && m.enabled && !m.destroyed && m.gameObject.activeInHierarchy && !destroyQueue.Any(d => d.obj == (object)m || d.obj == (object)m.gameObject))
					{
						m.started = any = true;
						Call(m, "Start");
					}
			}
		}

		internal static void Frame(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.realtimeSinceStartup += dt;
			Time.deltaTimeRaw = dt * Time.timeScale;
			Time.time += Time.deltaTimeRaw;
			StartPending();

			// Frame length is not capped here, so one long dt runs every fixed step it covers,
			// unlike Unity, which limits how much time one frame may add by Time.maximumDeltaTime.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time && Time.fixedDeltaTime > 0f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				CallAll("FixedUpdate");
				Physics.Step();
				Time.inFixedStep = false;
				ResumeCoroutines(c => c.waitingFor is WaitForFixedUpdate);
			}

			StartPending();
			CallAll("Update");
			// A coroutine started during this frame's Update that yields null is stepped again
			// right here in the same frame, because a null wait counts as ready; in Unity it
			// resumes only after the next frame's Update.
			ResumeCoroutines(ReadyInUpdate);
			foreach (Invocation i in invokes.Where(i => Time.time >= i.at && i.frame < Time.frameCount).ToList())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
				Call(i.owner, i.method);
			}
			CallAll("LateUpdate");
			// OnGUI runs only in frames where the host queued an event, and then once, unlike
			// Unity, which calls it every frame for at least layout and repaint.
			if (Event.current != null) { CallAll("OnGUI"); Event.current = null; }
			ResumeCoroutines(c => c.waitingFor is WaitForEndOfFrame);

			foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}
			if (pendingScene.HasValue) { int index = pendingScene.Value; pendingScene = null; LoadScene(index); }
			Input.EndFrame();
		}

		/// <summary>Loads a scene; the first scene of a run gets no OnLevelWasLoaded, as in the engine.</summary>
		internal static void LoadScene(int index, bool announce = true)
		{
			foreach (GameObject go in SceneObjects().Where(o => o.transform.parent == null && !o.keptOnLoad).ToList())
				DestroyNow(go);
			SceneManagement.SceneManager.current = index;
			Build(Host.sceneTable[index].build);
			if (announce) foreach (MonoBehaviour m in ActiveBehaviours()) Call(m, "OnLevelWasLoaded", index, true);
		}

		internal static void Build(Action build)
		{
			Building = true;
			try { build?.Invoke(); }
			finally { Building = false; }
			foreach (GameObject go in SceneObjects().Where(o => o.transform.parent == null)) Awaken(go);
		}
	}
}
