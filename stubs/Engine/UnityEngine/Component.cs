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
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.CompareTag(t); }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public bool TryGetComponent<T>(out T component) { return go.TryGetComponent(out component); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { go.GetComponentsInChildren(includeInactive, result); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value = null) { go.BroadcastMessage(methodName, value); }

		internal void DestroyComponent(bool withObject = false)
		{
			if (destroyed) return;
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
		public bool useGUILayout { get; set; }

		public static void print(object message) { Debug.Log(message); }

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

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Lifecycle.Find(GetType(), methodName);
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			var co = StartCoroutine(routine);
			if (co != null) co.methodName = methodName;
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
		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }
		public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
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

		internal static bool Has(Component c, string name) { return Find(c.GetType(), name) != null; }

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
