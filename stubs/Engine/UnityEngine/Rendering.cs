// Stand-in for the Unity engine's drawing side: camera, renderers, art (sprites, materials,
// textures, meshes: blank placeholders), animators and particles. Nothing is drawn; the objects
// hold what the code sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Holds only what the code sets and draws nothing; Camera.main makes a camera when none is
	/// tagged MainCamera, whereas Unity's returns null, and the projections are always
	/// orthographic.
	/// </summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				var cam = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
				if (cam != null) return cam;
				var go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				go.transform.position = new Vector3(0f, 0f, -10f);
				return go.AddComponent<Camera>();
			}
		}
		/// <summary>
		/// Unity's default orthographic size is 5.
		/// </summary>
		public float orthographicSize { get; set; } = 10f;
		public int cullingMask { get; set; } = -1;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// An orthographic projection centred on the camera.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var local = transform.InverseTransformPoint(p);
			float unitsPerPixel = orthographicSize * 2f / pixelHeight;
			return new Vector3(local.x / unitsPerPixel + pixelWidth / 2f, local.y / unitsPerPixel + pixelHeight / 2f, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float unitsPerPixel = orthographicSize * 2f / pixelHeight;
			return transform.TransformPoint(new Vector3((s.x - pixelWidth / 2f) * unitsPerPixel, (s.y - pixelHeight / 2f) * unitsPerPixel, s.z));
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var s = WorldToScreenPoint(p);
			return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
		}
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(s), transform.forward); }
	}

	/// <summary>No sound device here: the listener only keeps its settings.</summary>
	public class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Sprite : Object { }

	public class Material : Object
	{
		public Material() { }
	}

	public class Mesh : Object { }

	public class Renderer : Component
	{
		Material[] mats = { new Material() };
		public bool enabled { get; set; } = true;
		public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		/// <summary>
		/// Both properties give the same material, where Unity's material getter hands out an
		/// instance copied from the shared one.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public int sortingOrder { get; set; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public class MeshFilter : Component { }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class AnimationClip : Object
	{
		public void SampleAnimation(GameObject go, float time) { }
	}
	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo { }

	/// <summary>Holds its parameters and the last state or trigger it was asked to play.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public void SetTrigger(string name) { parameters[name] = true; state = name; }
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { state = stateName; }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		string playing;
		public bool isPlaying { get { return playing != null; } }
		/// <summary>
		/// Always returns true, where Unity returns false for a clip the component lacks.
		/// </summary>
		public bool Play(string animation, PlayMode mode) { playing = animation; return true; }
		public void PlayQueued(string animation) { if (playing == null) playing = animation; }
		public void Stop() { playing = null; }
		public bool IsPlaying(string name) { return playing == name; }
		// On a blank object (a prefab that isn't here) every clip asked for is a blank clip.
		public AnimationClip GetClip(string name)
		{
			AnimationClip c;
			if (!clips.TryGetValue(name, out c) && gameObject.isPlaceholder) clips[name] = c = new AnimationClip { name = name };
			return c;
		}
		public System.Collections.IEnumerator GetEnumerator() { return clips.Values.GetEnumerator(); }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public void Play() { playing = true; }
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}
	public class GUIStyleState { public Color textColor { get; set; } }
}

namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}
}

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
		public Sprite GetSprite(string name)
		{
			Sprite s;
			// Any name yields a blank sprite, where Unity returns null for a sprite the atlas
			// lacks.
			if (!sprites.TryGetValue(name, out s)) sprites[name] = s = new Sprite { name = name };
			return s;
		}
	}
}
