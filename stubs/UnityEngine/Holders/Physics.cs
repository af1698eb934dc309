// Stands in for Unity's Physics: no physics world, only rays: a ray hits the nearest enabled collider (its bounds
// box) of an active object on the mask's layers within the distance; a collider the ray starts inside is passed by.
namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			float best = maxDistance;
			foreach (GameObject go in GameObject.s_All.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					float d;
					if (c.enabled && Enter(ray, c.bounds, out d) && d <= best) { best = d; hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * d }; }
				}
			}
			return hit.collider != null;
		}

		// The distance at which the ray enters the box (slab test); false if it misses or starts inside.
		static bool Enter(Ray ray, Bounds b, out float enter)
		{
			float lo = 0f, hi = float.MaxValue;
			Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				if (os[i] < mins[i] || os[i] > maxs[i]) inside = false;
				if (Mathf.Abs(ds[i]) < 1e-6f) { if (os[i] < mins[i] || os[i] > maxs[i]) { enter = 0f; return false; } continue; }
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				lo = Mathf.Max(lo, t1); hi = Mathf.Min(hi, t2);
				if (lo > hi) { enter = 0f; return false; }
			}
			enter = lo;
			return !inside;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
	}
}
