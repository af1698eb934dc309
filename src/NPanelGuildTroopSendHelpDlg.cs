/*
 * Help dialog whose button asks the open castle dialog to send troops and then closes itself.
 */
using UnityEngine;

public class NPanelGuildTroopSendHelpDlg : NGuiBase
{
    public static NPanelGuildTroopSendHelpDlg sm_Instance = null;

    protected virtual void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// Does nothing beyond closing when no castle dialog is open.
    /// </summary>
    public void OnClick_TroopSend()
    {
        if( NPanelGuildCastleDlg.sm_Instance )
        {
            NPanelGuildCastleDlg.sm_Instance.OnClick_SendTroop();
        }

        OnClick_Close();
    }
}
