// Stand-in for what Unity's scenes and prefabs hold that the code reads (their serialized data):
// the host registers it, in its plainest form, and the engine applies it when it fills a scene's or
// prefab's references: which component a field's object carries, how many items a group holds, and
// the inspector's wiring (events, buttons, element names) done to each object as it is made.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class SceneData
	{
		internal class Part
		{
			public Type owner, component;
			public string name;
			public int count;
		}

		static readonly List<Part> parts = new List<Part>();
		static readonly List<KeyValuePair<Type, Action<Component>>> wirings = new List<KeyValuePair<Type, Action<Component>>>();

		/// <summary>The owner's field or named child holds an object carrying the component (null: a plain
		/// object); a list or array holds count such items, a GameObject or Transform count such children.</summary>
		public static void Holds(Type owner, string part, Type component, int count = 1)
		{
			parts.RemoveAll(p => p.owner == owner && p.name == part);
			parts.Add(new Part { owner = owner, name = part, component = component, count = count });
		}

		/// <summary>Done to each T that a scene or an instantiated prefab makes, once its references are set.</summary>
		public static void Wires<T>(Action<T> wiring) where T : Component
		{
			wirings.Add(new KeyValuePair<Type, Action<Component>>(typeof(T), c => wiring((T)c)));
		}

		// The most specific part registered for the owner's type under that name.
		internal static Part Find(Type owner, string name)
		{
			for (var t = owner; t != null; t = t.BaseType)
			{
				var p = parts.FirstOrDefault(x => x.owner == t && x.name == name);
				if (p != null) return p;
			}
			return null;
		}

		internal static IEnumerable<Part> For(Type owner)
		{
			return parts.Where(p => p.owner.IsAssignableFrom(owner));
		}

		internal static void Wire(Component c)
		{
			foreach (var w in wirings.ToArray()) if (w.Key.IsInstanceOfType(c)) w.Value(c);
		}
	}
}
