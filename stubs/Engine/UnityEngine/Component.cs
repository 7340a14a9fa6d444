// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: components on a
// GameObject, enabled state, coroutines (run on the player loop) and Invoke/InvokeRepeating.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public bool CompareTag(string t) { return go.CompareTag(t); }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		internal void DestroyComponent(bool withObject = false)
		{
			if (destroyed) return;
			// Here, destroying a Transform on its own just returns with no message, while Unity
			// refuses it and logs an error.
			if (this is Transform && !withObject) return;
			var b = this as Behaviour;
			if (b != null)
			{
				if (b.awoken && b.enabled && go.Running) Lifecycle.Call(b, "OnDisable");
				var mb = b as MonoBehaviour;
				if (mb != null) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
				if (b.awoken) Lifecycle.Call(b, "OnDestroy");
			}
			destroyed = true;
			if (!withObject) go.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awoken, started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (go == null || !go.Running || destroyed) return;
				if (value) { RunAwake(); Lifecycle.Call(this, "OnEnable"); }
				else Lifecycle.Call(this, "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.Running; } }

		internal void RunAwake()
		{
			if (awoken) return;
			awoken = true;
			Lifecycle.Call(this, "Awake");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new ArgumentNullException(nameof(routine));
			if (!gameObject.Running)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Advance();
			return co;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var co in coroutines.ToArray()) if (co.Root == routine) co.Stop();
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var co in coroutines.ToArray()) if (co.methodName == methodName) co.Stop();
		}
		public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.AddInvoke(new PlayerLoop.Invocation { target = this, method = methodName, due = Time.time + time, rate = repeatRate });
		}
		/// <summary>
		/// Unity also has CancelInvoke(string) to cancel one method, and IsInvoking, but this stub
		/// offers only the cancel-all form.
		/// </summary>
		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
	}

	// Finds and calls the engine's message methods (Awake, Start, Update, ...) by name, as Unity does.
	internal static class Lifecycle
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			MethodInfo m;
			if (cache.TryGetValue((type, name), out m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			cache[(type, name)] = m;
			return m;
		}

		internal static void Call(Component c, string name, object arg = null)
		{
			var m = Find(c.GetType(), name);
			if (m == null) return;
			try
			{
				var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				var routine = result as IEnumerator;
				var mb = c as MonoBehaviour;
				if (routine != null && mb != null && mb.gameObject.Running) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
