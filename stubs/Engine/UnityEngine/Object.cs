// Stand-in for the Unity engine's Object: identity, destroy (a destroyed object then == null),
// Instantiate (a copy with its children and components) and the object finders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Gives each object an id from a shared counter and makes a destroyed object compare equal to
	/// null; Instantiate copies a GameObject's whole tree and remaps references within it, and
	/// Destroy takes effect at once rather than after the current frame's update loop as in Unity.
	/// </summary>
	public class Object
	{
		static int nextId = 1;
		int instanceId = nextId++;
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName ?? GetType().Name; } set { objName = value; } }
		public int GetInstanceID() { return instanceId; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			var go = obj as GameObject;
			if (go != null) { go.DestroyObject(); return; }
			var c = obj as Component;
			if (c != null) { c.DestroyComponent(); return; }
			obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		public static Object Instantiate(Object original) { return Instantiate(original, null, true); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate(original, position, rotation, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Clone(original, parent, false, t => { t.position = position; t.rotation = rotation; });
		}
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			return Clone(original, parent, worldPositionStays, null);
		}

		static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				// A non-GameObject is copied shallowly and keeps its name, where Unity copies its
				// serialized data and appends "(Clone)" to the name.
				var copy = (Object)original.MemberwiseClone();
				copy.instanceId = nextId++;
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var clone = srcGo.CopyTree(map);
			clone.name = srcGo.name + "(Clone)";
			if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
			if (place != null) place(clone.transform);
			foreach (var pair in map)
			{
				var comp = pair.Value as Component;
				if (comp != null) Serialization.Remap(comp, map);
			}
			if (clone.isPlaceholder) foreach (var c in clone.GetComponentsInChildren<Component>(true)) Serialization.FillReferences(c);
			clone.Activate();
			return original is GameObject ? clone : map[original];
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return Live(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Live(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) { return Live(type).ToArray(); }

		static IEnumerable<Object> Live(Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type))
				return GameObject.All.Where(g => g.activeInHierarchy && !g.isAsset).Cast<Object>();
			return GameObject.All.Where(g => g.activeInHierarchy && !g.isAsset)
				.SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).Cast<Object>();
		}
	}
}
