using UnityEngine;

/// <summary>
/// Frame for the guild option grid; the notify object is shown to members without officer rights.
/// </summary>
public class NGuildOptFrameGui : MonoBehaviour {
	
    public UIGrid                   m_GuildOptGrid  = null;                      // Inspector auto pointing.
    public GameObject               m_GuildRequestRecieveObjGuiPrefab = null;    // Inspector auto pointing.
    public GameObject				m_NoneGuildMasterNotify = null;				// in-game auto pointing (not power notify)

	// Use this for initialization
	void Start () {
	}
	
    // clear m_GuildOptGrid
    private void ClearGuildOptGrid()
    {
		// check null
		if(m_GuildOptGrid == null)
			return;
		
        // destroy child.
        for (int i = 0; i < m_GuildOptGrid.transform.childCount; ++i )
        {
            // Destroy is deferred to the end of the frame, so the children must also be detached
            // for the grid to count zero right away.
            Destroy(m_GuildOptGrid.transform.GetChild(i).gameObject);
        }

        // clear all detach from the parent.
        m_GuildOptGrid.transform.DetachChildren();
    }

	public void UpdateGuildOptFrameGui()
	{
	}
}
