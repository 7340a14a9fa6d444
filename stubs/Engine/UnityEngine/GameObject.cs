// Stand-in for the Unity engine's GameObject: a real hierarchy of objects holding components, with
// the component lifecycle (Awake/OnEnable on add or activation, OnDisable/OnDestroy on destroy).
// A blank placeholder object (one made where a scene or prefab would have set a reference) answers
// GetComponent<T>() for a concrete T by adding a blank T.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool isPlaceholder, isAsset, dontDestroy, namedOnDemand, live = true;
		bool active = true;
		Transform tr;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool deferred)
		{
			this.name = name;
			live = !deferred;
			All.Add(this);
			// Every object here gets a RectTransform as its transform, whereas Unity's new
			// GameObject(name) gets a plain Transform.
			tr = (Transform)AttachComponent(typeof(RectTransform));
		}

		internal static GameObject CreatePlaceholder(string name, bool asset)
		{
			var go = new GameObject(name, true) { isPlaceholder = true, isAsset = asset };
			return go;
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws when the tag is not defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string t) { return tag == t; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}
		internal bool Running { get { return live && !isAsset && !destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (active == value || destroyed) return;
			var before = Snapshot();
			active = value;
			ApplyTransitions(before);
		}

		// Remembers which objects of this subtree run now, to fire OnEnable/OnDisable after a change.
		internal Dictionary<GameObject, bool> Snapshot()
		{
			var d = new Dictionary<GameObject, bool>();
			foreach (var g in SelfAndDescendants()) d[g] = g.Running;
			return d;
		}

		internal static void ApplyTransitions(Dictionary<GameObject, bool> before)
		{
			foreach (var pair in before)
			{
				var g = pair.Key;
				bool now = g.Running;
				if (now == pair.Value) continue;
				foreach (var c in g.components.ToArray())
				{
					var b = c as Behaviour;
					if (b == null || b.destroyed) continue;
					if (now) { b.RunAwake(); if (b.enabled) Lifecycle.Call(b, "OnEnable"); }
					else
					{
						if (b.enabled && b.awoken) Lifecycle.Call(b, "OnDisable");
						var mb = b as MonoBehaviour;
						if (mb != null) mb.StopAllCoroutines();
					}
				}
			}
		}

		internal IEnumerable<GameObject> SelfAndDescendants()
		{
			yield return this;
			foreach (var child in tr.children.ToArray())
				foreach (var g in child.gameObject.SelfAndDescendants()) yield return g;
		}

		// Makes a deferred object (and its subtree) live: Awake then OnEnable, as a loaded scene or instantiated copy.
		internal void Activate()
		{
			var objs = SelfAndDescendants().ToList();
			foreach (var g in objs) g.live = true;
			var behaviours = objs.Where(g => g.Running).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
			foreach (var b in behaviours) b.RunAwake();
			foreach (var b in behaviours) if (b.enabled && !b.destroyed && b.gameObject.Running) Lifecycle.Call(b, "OnEnable");
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = AttachComponent(type);
			var b = c as Behaviour;
			if (b != null && Running) { b.RunAwake(); if (b.enabled && !b.destroyed) Lifecycle.Call(b, "OnEnable"); }
			return c;
		}

		internal Component AttachComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1 })
					if (t != null && GetComponentDirect(t) == null) AttachComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		internal Component GetComponentDirect(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		// A placeholder answers a request for a concrete component by adding a blank one.
		Component Blank(Type type)
		{
			if (!isPlaceholder || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
			var c = AttachComponent(type);
			Serialization.FillReferences(c);
			var b = c as Behaviour;
			if (b != null && Running) { b.RunAwake(); if (b.enabled) Lifecycle.Call(b, "OnEnable"); }
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		/// <summary>
		/// Unity gives null for a missing component, but here a placeholder object attaches a blank
		/// component of the requested concrete component type instead.
		/// </summary>
		public Component GetComponent(Type type) { return GetComponentDirect(type) ?? Blank(type); }

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			var found = ComponentsInChildren(type, includeInactive).FirstOrDefault();
			return found ?? Blank(type);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (var c in components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			foreach (var child in tr.children.ToArray())
				foreach (var c in child.gameObject.ComponentsInChildren(type, includeInactive)) yield return c;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (var t = tr; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponentDirect(type);
				if (c != null) return c;
			}
			return Blank(type);
		}

		public static GameObject Find(string name)
		{
			// Only an exact name match on a running object counts here; Unity's Find also takes
			// slash-separated hierarchy paths.
			return All.FirstOrDefault(g => g.name == name && g.Running);
		}

		internal void DestroyObject()
		{
			foreach (var g in SelfAndDescendants().Reverse().ToList())
			{
				foreach (var c in g.components.ToArray()) c.DestroyComponent(true);
				g.destroyed = true;
				All.Remove(g);
			}
			if (tr.parent != null) tr.parent.children.Remove(tr);
		}

		// A copy of this subtree, not yet live; map takes each original object to its copy.
		internal GameObject CopyTree(Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name, true) { isPlaceholder = isPlaceholder, layer = layer, tag = tag, active = active };
			map[this] = copy;
			map[tr] = copy.tr;
			copy.tr.CopyLocal(tr);
			foreach (var c in components)
			{
				if (c == tr || c.destroyed) continue;
				var cc = copy.AttachComponentCopy(c);
				map[c] = cc;
			}
			foreach (var child in tr.children.ToArray())
			{
				var cg = child.gameObject.CopyTree(map);
				cg.tr.SetParentRaw(copy.tr);
			}
			return copy;
		}

		Component AttachComponentCopy(Component original)
		{
			var existing = GetComponentDirect(original.GetType());
			var c = existing != null && existing.GetType() == original.GetType() && original is Transform ? existing : null;
			if (c == null)
			{
				c = (Component)Activator.CreateInstance(original.GetType(), true);
				c.go = this;
				components.Add(c);
			}
			Serialization.CopyFields(original, c);
			if (c is Behaviour) ((Behaviour)c).enabled = ((Behaviour)original).enabled;
			return c;
		}
	}
}
