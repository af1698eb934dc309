/*
 * Extends the grid so that AddChild clones m_Prefab and passes the clone's transform to the base
 * AddChild, doing nothing when no prefab is set; GetChildRect always returns zero.
 */
using UnityEngine;


//------------------------------------------------------------------------------
public class NGrid : UIGrid
{
    public GameObject m_Prefab;

	public NGrid()
	{
	}
	
    public void AddChild()
	{
        if(m_Prefab == null)
        {
            return;
        }

        GameObject inst = GameObject.Instantiate(m_Prefab);
        if(inst != null)
        {
            AddChild(inst.transform);
        }
	}

    public Vector2 GetChildRect()
    {
        return Vector2.zero;
    }
}
