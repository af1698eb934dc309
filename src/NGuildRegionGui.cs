using UnityEngine;

/// <summary>
/// Region panel showing a guild mark and names; the open action does nothing.
/// </summary>
public class NGuildRegionGui : MonoBehaviour {

	public NGuildMark m_GuildMark;
    public UILabel m_TxGuildName;
    public UILabel m_TxRegionName;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick_OpenRegionDlg()
    {
    }
}
