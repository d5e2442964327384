// Stand-in for the game engine's UnityEngine.Object (the engine is not on these machines):
// names, end-of-frame Destroy with destroyed objects equal to null, Instantiate copying a whole
// hierarchy member by member, DontDestroyOnLoad and the FindObjectOfType look-ups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Destroyed objects equal null under ==, Equals and the bool conversion, and Destroy only
	/// queues removal for Time.time plus the delay. Instantiate copies a GameObject hierarchy
	/// through Copier and remaps references to the copies. It then adopts and awakens the new root
	/// and returns the copy of what was passed.
	/// </summary>
	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get => objectName; set => objectName = value; }

		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)) found.Add(c);
			}
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// Position and rotation are applied only after Clone has run Engine.Awaken on the
			// copy, whereas Unity places the new object before its Awake runs.
			T copy = (T)Clone(original, null);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T copy = (T)Clone(original, parent);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }

		internal virtual Object ShallowCopy() { return (Object)MemberwiseClone(); }

		static Object Clone(Object original, Transform parent)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				// A non-GameObject object is copied member by member, so its reference-type fields
				// stay shared with the original, while Unity's Instantiate copies such an object
				// through serialization.
				Object plain = original.ShallowCopy();
				plain.destroyed = false;
				plain.name = original.name + "(Clone)";
				return plain;
			}
			var map = new Dictionary<Object, Object>();
			GameObject copyRoot = Copier.CopyHierarchy(sourceGo, map);
			copyRoot.name = sourceGo.name + "(Clone)";
			if (parent != null) copyRoot.transform.SetParent(parent, false);
			Engine.Adopt(copyRoot);
			Engine.Awaken(copyRoot);
			return map[original];
		}
	}

	/// <summary>Copies a hierarchy the way the engine's Instantiate does: each component's
	/// serialized members, references into the copied hierarchy pointing at the copies.</summary>
	static class Copier
	{
		internal static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			var pairs = new List<(Component from, Component to)>();
			GameObject root = CopyObjects(source, null, map, pairs);
			foreach (var (from, to) in pairs)
				foreach (FieldInfo f in Fields(from.GetType()))
					if (ShouldCopy(f, from)) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
			return root;
		}

		static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			map[source] = go;
			Transform t = go.transform;
			map[source.transform] = t;
			t.localPositionRaw = source.transform.localPositionRaw;
			t.localRotationRaw = source.transform.localRotationRaw;
			t.localScaleRaw = source.transform.localScaleRaw;
			if (parent != null) t.AttachTo(parent);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(go);
				if (c is Behaviour b) ((Behaviour)copy).enabledRaw = b.enabledRaw;
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in source.transform.children)
				CopyObjects(child.gameObject, t, map, pairs);
			return go;
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static bool ShouldCopy(FieldInfo f, Component owner)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly) return !f.IsDefined(typeof(EngineStateAttribute));
			// Public fields are copied whatever their type. A field Unity leaves unserialized,
			// such as a Dictionary, therefore carries the source's contents rather than its
			// initializer's value.
			return f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		internal static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					{
						var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
						return copy;
					}
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (!type.IsValueType && type.IsSerializable && depth < 8 && !(value is Delegate))
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}
	}

	/// <summary>Marks the stand-in's own bookkeeping fields, which Instantiate does not copy.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	sealed class EngineStateAttribute : Attribute { }

}
