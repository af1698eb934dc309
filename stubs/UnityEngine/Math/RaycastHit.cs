// Stands in for Unity's RaycastHit: what a ray struck. Physics here never hits, so it stays empty.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; set; }
	}
}
