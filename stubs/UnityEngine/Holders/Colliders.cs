// Stands in for Unity's colliders and CharacterController: plain holders of their shapes. There is no physics
// world, so nothing collides; CharacterController.Move moves its transform by the given step.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
		}
	}

	public class SphereCollider : Collider { }

	public class CapsuleCollider : Collider { }

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public bool detectCollisions { get; set; } = true;
		public bool isGrounded { get { return true; } }
		public void Move(Vector3 motion) { transform.position += motion; }
		// speed in units per second along the ground; gravity has nothing to pull against here
		public bool SimpleMove(Vector3 speed) { speed.y = 0f; Move(speed * Time.deltaTime); return true; }
	}
}
