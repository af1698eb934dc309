/*
 * Shows the raid result. Set_Result closes the game-clear panel, hides the main camera, plays the
 * result music, then fills the timer and raid sections. Set_RaidGui shows the total and gained
 * raid points, announces a defeated boss, refreshes the reward data and turns on the buttons,
 * which OnClick_RewardNext needs before it leaves the stage.
 */
using UnityEngine;

public class NPanelRaidRewardGui : NPanelRewardGui
{
    public UILabel      m_lbTotalPoint;
    public NUINumberCounter       m_lbAddPoint;
    public AudioClip    m_ResultSound;

    protected override void Set_Result()
    {
        if (null != NPanelGameClearGui.sm_Instance)
        {
            NPanelGameClearGui.sm_Instance.OnClick_Close();
        }
        if (null != NGameManager.sm_GameManager && null != NGameManager.sm_GameManager.m_MainCamera)
        {
            NGameManager.sm_GameManager.m_MainCamera.gameObject.SetActive(false);
        }

        if (null != NAudioManager.sm_Instance && null != m_ResultSound)
        {
            NAudioManager.sm_Instance.PlayMusic(m_ResultSound);
        }

        this.Set_GameTimerGui();
        this.Set_RaidGui();
    }

    public void Set_RaidGui()
    {
        int totalPoint = 0;
        int addPoint = 0;

        if (null != NStageInstance.sm_Instance && null != NStageInstance.sm_Instance.ResultGameData)
        {
            totalPoint = NStageInstance.sm_Instance.ResultGameData.Raid_LastPoint;
            // The total label uses Raid_LastPoint and the counter uses Raid_CurPoint.
            addPoint = NStageInstance.sm_Instance.ResultGameData.Raid_CurPoint;

            if (m_lbTotalPoint)
            {
                m_lbTotalPoint.text = string.Format("{0}{1}", NUtil.Localize("Label_Raid_Result_Total_Point"), NUtil.GetMoneyString(totalPoint.ToString()));
            }

            if (m_lbAddPoint)
            {
                m_lbAddPoint.m_Prefix = NUtil.Localize("Label_Raid_Result_Point");
                // A gain of zero or less is shown as 0; for example, -20 shows 0.
                if (addPoint > 0)
                {
                    m_lbAddPoint.Number = addPoint;
                }
                else
                {
                    m_lbAddPoint.Number = 0;
                }
            }

            // Only a boss HP of exactly 0 opens the suppress-complete message box.
            if (NStageInstance.sm_Instance.ResultGameData.Raid_BossHp == 0)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Raid_Boss_Suppress_Complete"), null, string.Empty);
            }
        }

        if (null != NRaidInven.sm_Instance)
        {
            // Requires an NRaidResultRewardGui component on this same object.
            GetComponent<NRaidResultRewardGui>().UpdateRewardData();
        }

        SetActive_ButtonContainer(true);
    }


    public override void OnClick_RewardNext()
    {
        // Clicks are ignored until Set_RaidGui has turned on the button container.
        if (null != m_ButtonContainer && m_ButtonContainer.gameObject.activeSelf)
        {
            if (null != NGameManager.sm_GameManager)
            {
                NGameManager.sm_GameManager.ChangePreStage();
            }
        }

    }
}
