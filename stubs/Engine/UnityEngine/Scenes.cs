// Stand-in for the Unity engine's scene loading: a scene is the list of root objects the host
// registered for its name; loading one destroys what is not DontDestroyOnLoad and creates its roots
// (references filled with blank objects, then Awake and OnEnable on all).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Runs its load the first time Complete is called, then raises completed; it has no
	/// allowSceneActivation or progress, so a load cannot be held back as in Unity.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal Action onActivate;
		bool allow = true, activated;
		public bool isDone { get; private set; }
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			if (!allow || activated) return;
			activated = true;
			onActivate?.Invoke();
			isDone = true;
			completed?.Invoke(this);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal int index;
		public string name { get; internal set; }
		public int buildIndex { get { return index; } }
	}

	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, Type[]>> scenes = new List<KeyValuePair<string, Type[]>>();
		static readonly Dictionary<string, string[]> namedObjects = new Dictionary<string, string[]>();
		static Scene active;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void Register(string name, Type[] roots, string[] named)
		{
			namedObjects[name] = named;
			scenes.RemoveAll(s => s.Key == name);
			scenes.Add(new KeyValuePair<string, Type[]>(name, roots));
		}
		internal static void Clear() { active = default(Scene); }

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Load(Index(sceneName), mode); }

		/// <summary>Loads on the next frame.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			int index = Index(sceneName);
			var op = new AsyncOperation();
			op.onActivate = () => Load(index, mode);
			PlayerLoop.Schedule(Time.time, op.Complete);
			return op;
		}

		static int Index(string name)
		{
			int i = scenes.FindIndex(s => s.Key == name);
			// Throws here, where Unity only logs this error and loads nothing.
			if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return i;
		}

		static void Load(int index, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (var g in GameObject.All.ToArray())
					if (!g.destroyed && !g.isAsset && g.transform.parent == null && !g.dontDestroy) Object.Destroy(g);
			foreach (var n in namedObjects[scenes[index].Key])
				if (GameObject.Find(n) == null) Object.DontDestroyOnLoad(new GameObject(n));
			var roots = scenes[index].Value.Select(t => GameObject.CreatePlaceholder(t.Name, false)).ToList();
			var comps = roots.Select((g, i) => g.AttachComponent(scenes[index].Value[i])).ToList();
			foreach (var c in comps) Serialization.FillReferences(c);
			active = new Scene { name = scenes[index].Key, index = index };
			foreach (var g in roots) g.Activate();
			sceneLoaded?.Invoke(active, mode);
		}
	}
}
