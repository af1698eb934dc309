// Stands in for Unity's NavMeshAgent (UnityEngine.AI). There is no navigation mesh: the agent walks straight to its
// destination at its speed, stepped by game time whenever its path is asked about, and stops within stoppingDistance.
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public float distance { get; set; }
	}

	public sealed class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;
		bool m_HasPath;
		float m_LastStep;

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public bool isOnNavMesh { get { return isActiveAndEnabled; } }
		public bool pathPending { get { return false; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public Vector3 pathEndPosition { get { return m_Destination; } }

		public Vector3 destination
		{
			get { return m_Destination; }
			set { m_Destination = value; m_HasPath = true; m_LastStep = Time.time; Step(); }
		}
		public bool hasPath { get { Step(); return m_HasPath; } }
		public float remainingDistance { get { Step(); return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }
		public void Stop() { m_HasPath = false; }

		void Step()
		{
			float now = Time.time, dt = now - m_LastStep;
			m_LastStep = now;
			if (!m_HasPath || !isActiveAndEnabled) return;
			Vector3 p = transform.position;
			if (dt > 0f) transform.position = p = Vector3.MoveTowards(p, m_Destination, speed * dt);
			if (Vector3.Distance(p, m_Destination) <= Mathf.Max(stoppingDistance, 0.01f)) m_HasPath = false;
		}

		// no mesh edges: the straight line to the target is never blocked
		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
		{
			hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(transform.position, targetPosition) };
			return false;
		}
	}
}
