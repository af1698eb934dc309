/*
 * One entry in the server list: clicking it writes its server to the session's selection and asks
 * the open server select screen to refresh.
 */
using UnityEngine;

public class NGameServerInfo : MonoBehaviour {

    public NSession.ServerList m_SelectServer;
    public UILabel m_serverName;
    public UIToggle m_Toggle;
    
	// Use this for initialization
	void Start () 
    {	
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    public void OnClick_SelectServer()
    {
        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.selecteServer = m_SelectServer;
        }

        if (NServerSelectGui.sm_ServerSelect != null)
        {
            NServerSelectGui.sm_ServerSelect.UpdateSelectServer();

        }
    }
}
