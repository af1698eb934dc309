// Stands in for Unity's RaycastHit: what a ray struck (Physics.Raycast fills it).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; set; }
	}
}
