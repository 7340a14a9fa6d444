// Stand-in for what Unity's serializer does for scenes and prefabs that don't exist here: the
// serialized fields (public or [SerializeField]) of a game component that a scene or prefab would
// have set get blank objects (reusing the scene's live instance of a game type), arrays and lists
// start empty, strings empty; Instantiate copies serialized fields and points references at copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (cache.TryGetValue(type, out fields)) return fields;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t.Assembly != engine; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsNotSerialized
						&& !f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)
						&& Serializable(f.FieldType))
						list.Add(f);
			return cache[type] = list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t) || t.IsGenericType && !typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)) return false;
			return t.IsValueType || t.IsSerializable;
		}

		static bool IsGameType(Type t) { return t.Assembly != engine; }

		static readonly List<Component> filling = new List<Component>();
		// A scene's prefab references are the project's assets: a scene loaded again points at the same ones.
		static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		static bool IsSingleton(Type type)
		{
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			return type.GetProperty("Instance", flags) != null || type.GetMethod("Instance", flags, null, Type.EmptyTypes, null) != null
				|| type.GetField("instance", flags) != null || type.GetField("Instance", flags) != null;
		}

		internal static void FillReferences(Component c)
		{
			if (!IsGameType(c.GetType())) return;
			filling.Add(c);
			try { Fill(c); }
			finally { filling.Remove(c); }
		}

		static void Fill(Component c)
		{
			var taken = new HashSet<Object>();
			var fields = Fields(c.GetType());
			foreach (var f in fields)
			{
				var ft = f.FieldType;
				if (f.GetValue(c) != null) continue;
				var part = SceneData.Find(c.GetType(), f.Name);
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft.IsArray)
				{
					var items = Items(ft.GetElementType(), f.Name, c, taken, part);
					var array = Array.CreateInstance(ft.GetElementType(), items.Count);
					for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
					f.SetValue(c, array);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					var list = (IList)Activator.CreateInstance(ft);
					foreach (var item in Items(ft.GetGenericArguments()[0], f.Name, c, taken, part)) list.Add(item);
					f.SetValue(c, list);
				}
				else if (typeof(Object).IsAssignableFrom(ft)) { var o = Make(ft, f.Name, c, taken, part); taken.Add(o); f.SetValue(c, o); }
				else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null
					&& !typeof(IEnumerable).IsAssignableFrom(ft))
					f.SetValue(c, Activator.CreateInstance(ft));
			}
			// A named child that no field points at (found by the code with Find).
			foreach (var part in SceneData.For(c.GetType()))
				if (fields.All(f => f.Name != part.name) && c.transform.children.All(t => t.name != part.name))
					Group(Blank(typeof(Transform), part.name, c, taken), c, part);
			if (!c.gameObject.isAsset) SceneData.Wire(c);
		}

		// A list's or array's items: none, or as many as the scene data holds.
		static List<object> Items(Type element, string name, Component owner, HashSet<Object> taken, SceneData.Part part)
		{
			var items = new List<object>();
			if (part == null || !typeof(Object).IsAssignableFrom(element)) return items;
			for (int i = 0; i < part.count; i++)
			{
				var o = Make(element, name + " " + i, owner, taken, part, false);
				taken.Add(o);
				items.Add(o);
			}
			return items;
		}

		// A reference's object: of the field's type, or of the component the scene data puts there; a
		// GameObject or Transform the scene data names holds its items as children (a list's item is one of them).
		static Object Make(Type type, string name, Component owner, HashSet<Object> taken, SceneData.Part part, bool group = true)
		{
			if (part != null && part.component != null && type.IsAssignableFrom(part.component)) type = part.component;
			var o = Prefab(type, name, owner, taken);
			if (group && part != null && (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))) Group(o, owner, part);
			return o;
		}

		static void Group(Object o, Component owner, SceneData.Part part)
		{
			var group = o as Transform ?? (o as GameObject)?.transform;
			if (group == null) return;
			for (int i = 0; i < part.count; i++)
			{
				var item = GameObject.CreatePlaceholder(part.name + " " + i, group.gameObject.isAsset);
				item.transform.SetParentRaw(group);
				if (part.component != null && !typeof(Transform).IsAssignableFrom(part.component))
				{
					var comp = item.AttachComponent(part.component);
					if (!item.isAsset) FillReferences(comp);
				}
				if (group.gameObject.live && !item.isAsset) item.Activate();
			}
		}

		// A field named as a prefab gets a blank prefab asset (not in the scene, copied by Instantiate);
		// any other reference gets a blank object under its owner (in the scene, or part of the owner's prefab).
		static Object Prefab(Type type, string name, Component owner, HashSet<Object> taken)
		{
			if (owner.gameObject.isAsset || name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) < 0) return Blank(type, name, owner, taken);
			string key = owner.GetType().FullName + "." + name + ":" + type.FullName;
			Object o;
			if (!prefabs.TryGetValue(key, out o) || o == null) prefabs[key] = o = Blank(type, name, owner, taken);
			return o;
		}

		static Object Blank(Type type, string name, Component owner, HashSet<Object> taken)
		{
			bool part = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) < 0;
			bool asset = owner.gameObject.isAsset || !part;
			if (type == typeof(GameObject))
			{
				var g = GameObject.CreatePlaceholder(name, asset);
				if (part) g.transform.SetParentRaw(owner.transform);
				if (owner.gameObject.live && !asset) g.live = true;
				return g;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type.IsInterface) return null;
				// A scene singleton (a type with a static Instance) is the scene's one object; an owner
				// being filled is what its parts point back to; anything else gets its own blank.
				if (IsGameType(type) && !asset)
				{
					var chain = filling.FirstOrDefault(type.IsInstanceOfType);
					if (chain != null) return chain;
					var existing = !IsSingleton(type) ? null : GameObject.All.Where(g => !g.destroyed && !g.isAsset)
						.Select(g => g.GetComponentDirect(type)).FirstOrDefault(x => x != null && !taken.Contains(x));
					if (existing != null) return existing;
				}
				var go = GameObject.CreatePlaceholder(name, asset);
				if (part) go.transform.SetParentRaw(owner.transform);
				Component comp = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AttachComponent(type);
				if (!asset) FillReferences(comp);
				if (owner.gameObject.live && !asset) go.Activate();
				return comp;
			}
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			var art = (Object)Activator.CreateInstance(type, true);
			art.name = name;
			return art;
		}

		internal static void CopyFields(Component from, Component to)
		{
			var fields = IsGameType(from.GetType()) ? Fields(from.GetType()) : EngineFields(from.GetType());
			foreach (var f in fields)
			{
				var v = f.GetValue(from);
				var list = v as IList;
				if (v is Array) v = ((Array)v).Clone();
				else if (list != null && v.GetType().IsGenericType) v = Activator.CreateInstance(v.GetType(), list);
				f.SetValue(to, v);
			}
		}

		static FieldInfo[] EngineFields(Type type)
		{
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && f.Name != "coroutines" && f.Name != "awoken" && f.Name != "started") list.Add(f);
			return list.ToArray();
		}

		internal static void Remap(Component c, Dictionary<Object, Object> map)
		{
			var fields = IsGameType(c.GetType()) ? Fields(c.GetType()) : EngineFields(c.GetType());
			foreach (var f in fields)
			{
				var v = f.GetValue(c);
				var o = v as Object;
				Object mapped;
				if (o != null) { if (map.TryGetValue(o, out mapped)) f.SetValue(c, mapped); continue; }
				var list = v as IList;
				if (list == null || list.IsReadOnly && !(v is Array)) continue;
				for (int i = 0; i < list.Count; i++)
				{
					var item = list[i] as Object;
					if (item != null && map.TryGetValue(item, out mapped)) list[i] = mapped;
				}
			}
		}
	}
}
