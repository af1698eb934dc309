/*
 * Holds the scene's two spawn roots and makes itself the static instance when Start runs. Cutscene
 * events use it to choose a parent for spawned objects. ClearExplosion destroys the NExplosion
 * objects placed directly under either root.
 */
using UnityEngine;
using System.Collections.Generic;

//==========================
// NCineConfig
//
//        构建大招和进入地图的特效
//
//        只用于构建单例
//        构建挂点
//        构建挂在上面的东西的配置
//
//========================
public class NCineConfig : MonoBehaviour
{
    [HideInInspector]
    public bool m_LockCameraFocus = false;
    [HideInInspector]
    public bool m_LockFade = false;

    public GameObject m_SpawnRoot;
    public GameObject m_OutSpawnRoot;
	/// <summary>
	/// Null until Start runs. A later config overwrites it, and destroying any config sets it back
	/// to null.
	/// </summary>
	public static NCineConfig sm_Instance = null;

	void Start() {
		sm_Instance = this;
	}

	protected void OnDestroy ()
	{
		sm_Instance = null;
	}

    public GameObject GetSpawnRoot(bool outSpawn = false)
    {
        // An inactive main root forces the out root, even when the caller asked for the main one.
        // A missing main root does not, so the main field's null can be returned.
        if(m_SpawnRoot != null && !m_SpawnRoot.activeSelf)
        {
            outSpawn = true;
        }
        if (outSpawn)
        {
            return m_OutSpawnRoot;
        }
        return m_SpawnRoot;
    }

    public void ClearExplosion()
    {
        // Matching children are gathered first and destroyed afterwards. Only direct children of
        // each root are checked, not deeper descendants.
        List<GameObject> list = new List<GameObject>();
        if(m_SpawnRoot!=null)
        {
            for (int i = 0; i < m_SpawnRoot.transform.childCount; i++)
            {
                if (m_SpawnRoot.transform.GetChild(i).GetComponent<NExplosion>() != null)
                {
                    list.Add(m_SpawnRoot.transform.GetChild(i).gameObject);
                }
            }
        }
        if (m_OutSpawnRoot != null)
        {
            for (int i = 0; i < m_OutSpawnRoot.transform.childCount; i++)
            {
                if (m_OutSpawnRoot.transform.GetChild(i).GetComponent<NExplosion>() != null)
                {
                    list.Add(m_OutSpawnRoot.transform.GetChild(i).gameObject);
                }
            }
        }
        for(int i = 0; i < list.Count; i++)
        {
            Destroy(list[i]);
        }
    }
}
