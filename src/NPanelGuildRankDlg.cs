/*
 * Keeps the open guild rank panel in sm_Instance and clears it on destroy; Start is overridden to
 * do nothing.
 */
using UnityEngine;

public class NPanelGuildRankDlg : NGuiBase
{
    public static NPanelGuildRankDlg sm_Instance;
    
    void Awake() {
        sm_Instance = this;
    }

    protected override void Start() {
    }
    
    protected override void OnDestroy() {
        base.OnDestroy();
        sm_Instance = null;
    }
    
} // NPanelGuildRankDlg
