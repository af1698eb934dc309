// Stands in for Unity's Physics: there is no physics world here, so every ray misses.
namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { hit = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
	}
}
