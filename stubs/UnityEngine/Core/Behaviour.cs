// Stands in for UnityEngine.Behaviour: a component that can be switched on and off. Here enabled raises
// OnEnable/OnDisable through the lifecycle when its object is active.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; UpdateState(); }
		}
		public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}
}
