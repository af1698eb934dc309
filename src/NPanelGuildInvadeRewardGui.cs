/*
 * Shows the damage dealt in a guild invade on a number counter when the panel starts, and moves to
 * the next stage on button click.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("NTLG/UI/GuildInvade/NPanelGuildInvadeRewardGui")]
public class NPanelGuildInvadeRewardGui : NGuiBase
{
    public NUINumberCounter m_Damage;

	// Use this for initialization
    protected override void Start()
    {
        base.Start();

        //길드레이드 정보를 보여준다.
        UpdateGuildInvadeRewardGui();
    }

	// Update is called once per frame
    void Update()
    {

    }

    // 다음으로 이동.
    public void OnClick_NextStage()
    {
        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangeToNext(true);
        }
    }
    
    private void UpdateGuildInvadeRewardGui()
    {
        if (NSession.sm_Session == null)
            return;

        if (m_Damage != null)
        {
            // The damage comes from the stage instance's result data, while the guard above checks
            // only the session.
            m_Damage.m_Number = NStageInstance.sm_Instance.ResultGameData.Guild_Invade_Damage;
        }
    }
}
