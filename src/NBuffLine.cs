/*
 * Holds a lightning bolt together with the attach helpers and players it links. On destroy it
 * destroys each attach helper's game object but only clears the player list, leaving the players
 * themselves alive.
 */
using UnityEngine;
using System.Collections.Generic;
using DigitalRuby.ThunderAndLightning;

public class NBuffLine : MonoBehaviour {
    public LightningBoltPathScript m_LightningBolt = null;
    public List<NAttachParent> m_AttachParentList;
    public List<NPlayer> m_AttachPlayerList;

	// Use this for initialization
	void Start () {
	}

    void OnDestroy()
    {
        if (m_AttachPlayerList != null)
        {
            m_AttachPlayerList.Clear();
        }
        if (m_AttachParentList != null)
        {
            for (int i = 0; i < m_AttachParentList.Count; ++i )
            {
                if (m_AttachParentList[i] != null)
                {
                    Destroy(m_AttachParentList[i].gameObject);
                }
            }
            m_AttachParentList.Clear();
        }
    }
}
