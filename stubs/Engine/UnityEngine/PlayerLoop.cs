// Stand-in for the Unity engine's player loop: each frame advances Time, runs FixedUpdate, Start,
// Update, coroutines, Invoke and LateUpdate on live, enabled behaviours. EngineHost is what the
// start program and the tests call in place of the engine: data folder, scenes, frame stepping.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float due, rate;
		}

		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<float, Action>> scheduled = new List<KeyValuePair<float, Action>>();
		internal static event Action Updating;
		internal static event Action LateUpdating;

		internal static void AddInvoke(Invocation i) { invokes.Add(i); }
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}
		internal static void Schedule(float time, Action action) { scheduled.Add(new KeyValuePair<float, Action>(time, action)); }

		static List<MonoBehaviour> Running()
		{
			return GameObject.All.ToArray().Where(g => g.Running)
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && !b.destroyed).ToList();
		}

		internal static void Step(float dt)
		{
			Time.Advance(dt);
			foreach (var b in Running())
				if (!b.started && b.gameObject.Running && b.enabled) { b.started = true; Lifecycle.Call(b, "Start"); }
			foreach (var b in Running()) if (b.started && b.gameObject.Running && b.enabled) Lifecycle.Call(b, "FixedUpdate");
			foreach (var b in Running())
				if (b.started && b.gameObject.Running && b.enabled) Lifecycle.Call(b, "Update");
			Updating?.Invoke();
			foreach (var b in GameObject.All.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
				foreach (var co in b.coroutines.ToArray())
					if (!co.endOfFrame && co.Ready && b.gameObject.Running) co.Advance();
			foreach (var i in invokes.ToArray())
			{
				if (i.due > Time.time) continue;
				if (i.target == null || !i.target.gameObject.Running) { if (i.target == null) invokes.Remove(i); continue; }
				if (i.rate > 0f) i.due += i.rate; else invokes.Remove(i);
				Lifecycle.Call(i.target, i.method);
			}
			foreach (var s in scheduled.Where(s => s.Key <= Time.time).ToList()) { scheduled.Remove(s); s.Value(); }
			foreach (var b in Running())
				if (b.started && b.gameObject.Running && b.enabled) Lifecycle.Call(b, "LateUpdate");
			LateUpdating?.Invoke();
			foreach (var b in GameObject.All.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
				foreach (var co in b.coroutines.ToArray())
					if (co.endOfFrame && b.gameObject.Running) co.Advance();
		}

		internal static void Broadcast(string message, object arg = null)
		{
			foreach (var b in Running()) Lifecycle.Call(b, message, arg);
		}

		internal static void Clear()
		{
			invokes.Clear();
			scheduled.Clear();
		}
	}

	/// <summary>What the engine does for the game here: the start program and the tests call it.</summary>
	public static class EngineHost
	{
		public static float FrameDelta = 1f / 30f;

		/// <summary>When set, frames are not run ahead of the real clock (as on a device, so the network keeps pace).</summary>
		public static bool RealTime = true;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static double realAhead;

		static void Frame()
		{
			if (RealTime)
			{
				realAhead += FrameDelta;
				double wait = realAhead - clock.Elapsed.TotalSeconds;
				if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
				else realAhead = clock.Elapsed.TotalSeconds;
			}
			PlayerLoop.Step(FrameDelta);
		}

		/// <summary>Where PlayerPrefs and the game's files are kept (Application.persistentDataPath).</summary>
		public static void SetDataPath(string path)
		{
			System.IO.Directory.CreateDirectory(path);
			Application.persistentDataPath = path;
			PlayerPrefs.Load();
		}

		/// <summary>A scene's root objects: one object per type, created when the scene loads.</summary>
		public static void RegisterScene(string name, params Type[] rootTypes)
		{
			SceneManagement.SceneManager.Register(name, rootTypes, new string[0]);
		}

		/// <summary>A scene's root objects, and the plain named objects (no components) it keeps across scene loads.</summary>
		public static void RegisterScene(string name, string[] namedObjects, params Type[] rootTypes)
		{
			SceneManagement.SceneManager.Register(name, rootTypes, namedObjects);
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void RunSeconds(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end) Frame();
		}

		/// <summary>Steps frames until the condition holds or the time runs out; says whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.time + maxSeconds;
			while (!condition())
			{
				if (Time.time >= end) return false;
				Frame();
			}
			return true;
		}

		/// <summary>The player presses the pointer (finger or mouse) at a screen point, moves it there, or lifts it; the game sees it from the next frame.</summary>
		public static void PressPointer(Vector2 screenPoint) { Input.Press(screenPoint); }
		public static void MovePointer(Vector2 screenPoint) { Input.Move(screenPoint); }
		public static void ReleasePointer() { Input.Release(); }

		/// <summary>The player leaves the app: it loses focus, is paused, then quits.</summary>
		public static void Quit()
		{
			PlayerLoop.Broadcast("OnApplicationFocus", false);
			PlayerLoop.Broadcast("OnApplicationPause", true);
			Application.Quit();
		}

		/// <summary>The app goes to the background (hasFocus false: focus lost, then paused) or comes back to the front.</summary>
		public static void Focus(bool hasFocus)
		{
			if (hasFocus) PlayerLoop.Broadcast("OnApplicationPause", false);
			PlayerLoop.Broadcast("OnApplicationFocus", hasFocus);
			if (!hasFocus) PlayerLoop.Broadcast("OnApplicationPause", true);
		}

		/// <summary>Destroys every scene object and forgets the loaded scene (between tests); assets and
		/// DontDestroyOnLoad objects stay, as in a running player (the game's static singletons still hold them).</summary>
		public static void Reset()
		{
			foreach (var g in GameObject.All.ToArray())
				if (!g.destroyed && !g.isAsset && g.transform.parent == null && !g.dontDestroy) Object.Destroy(g);
			PlayerLoop.Clear();
			Input.Release();
			SceneManagement.SceneManager.Clear();
		}
	}
}
