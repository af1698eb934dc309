// Stands in for SimpleLOD's LODSwitcher: swaps a model's level-of-detail meshes (renderer-side);
// here it only keeps the level it is set to.
using UnityEngine;

public class LODSwitcher : MonoBehaviour
{
	private int m_Level;

	public void SetLODLevel(int level)
	{
		m_Level = level;
	}
}
