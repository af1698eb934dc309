/*
 * Keeps the open guild join-request panel in sm_Instance and, on Start, asks the guild inventory
 * for the join-request list when one exists.
 */
using UnityEngine;

public class NPanelGuildRequestDlg : NGuiBase
{
    public static NPanelGuildRequestDlg sm_Instance;
    
    void Awake() {
        sm_Instance = this;
    }
    
    protected override void Start() {
        base.Start();
        if (NGuildInven.sm_Instance != null) {
            NGuildInven.sm_Instance.Request_GuildJoinReqList();
        }
    }
    
    protected override void OnDestroy() {
        base.OnDestroy();
        sm_Instance = null;
    }
}
