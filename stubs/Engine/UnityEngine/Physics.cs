// Stand-in for the Unity engine's 3D physics: only the ray cast that finds what lies under a screen
// point. A ray hits the live, enabled box colliders on the mask's layers (a box: its center and size
// in its object's space, turned and scaled with the object); there is no simulation.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			float nearest = maxDistance;
			foreach (var go in GameObject.All.ToArray())
			{
				if (!go.Running || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (var box in go.GetComponents<BoxCollider>())
				{
					float distance;
					if (box.enabled && HitBox(box, ray, out distance) && distance <= nearest)
					{
						found = true;
						nearest = distance;
						hitInfo = new RaycastHit { collider = box };
					}
				}
			}
			return found;
		}

		// The slab test in the box's own space; the ray's parameter there is its distance in the world.
		static bool HitBox(BoxCollider box, Ray ray, out float distance)
		{
			distance = 0f;
			var t = box.transform;
			var scale = t.lossyScale;
			if (scale.x == 0f || scale.y == 0f || scale.z == 0f) return false;
			var o = t.InverseTransformPoint(ray.origin);
			var d = t.InverseTransformDirection(ray.direction);
			d = new Vector3(d.x / scale.x, d.y / scale.y, d.z / scale.z);
			var min = box.center - box.size / 2f;
			var max = box.center + box.size / 2f;
			float near = 0f, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-6f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(a, b));
				far = Mathf.Min(far, Mathf.Max(a, b));
				if (near > far) return false;
			}
			distance = near;
			return true;
		}
	}
}
