/*
 * Opens the guild join screen and asks NGuildInven for a recommended guild list; when
 * Request_GuildRecommendList returns false, the recommend frame is refreshed directly instead.
 */
using UnityEngine;

public class NPanelGuildJoinDlg : NGuiBase 
{

    public static NPanelGuildJoinDlg sm_Instance = null;

    void Awake()
    {
        sm_Instance = this;
    }


    protected override void Start()
    {
        base.Start();

        if( NGuildInven.sm_Instance != null )
        {
            if( false == NGuildInven.sm_Instance.Request_GuildRecommendList() )
            {
                if( NGuildRecommendFrameGui.sm_Instance != null )
                {
                    NGuildRecommendFrameGui.sm_Instance.UpRecommendFrameGui();
                }
            }
        }
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
}
