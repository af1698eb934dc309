// Stands in for Unity's LODGroup and LOD: a plain holder of the detail levels and their renderers.
namespace UnityEngine
{
	public struct LOD
	{
		public Renderer[] renderers;
	}

	public class LODGroup : Component
	{
		LOD[] m_Lods = new LOD[0];
		public LOD[] GetLODs() { return (LOD[])m_Lods.Clone(); }
	}
}
