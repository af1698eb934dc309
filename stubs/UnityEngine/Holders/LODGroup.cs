// Stands in for Unity's LODGroup and LOD: a plain holder of the detail levels and their renderers.
namespace UnityEngine
{
	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public Renderer[] renderers;
		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
		{
			this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
			this.renderers = renderers;
		}
	}

	public class LODGroup : Component
	{
		LOD[] m_Lods = new LOD[0];
		public LOD[] GetLODs() { return (LOD[])m_Lods.Clone(); }
		public void SetLODs(LOD[] lods) { m_Lods = lods != null ? (LOD[])lods.Clone() : new LOD[0]; }
	}
}
