/*
 * Lets the player pick a minimum user-level join condition for a guild. Start labels each option
 * from its NParamComp value, and a click passes the chosen level to the open guild create and/or
 * management dialog, then closes.
 */
using UnityEngine;

public class NPanelGuildJoinLevelConditionDlg : NGuiBase
{
    public GameObject[] m_ConditionList = null;


    protected override void Start()
    {        
        UpdateGuildJoinBattleConditionGui();
    }


    private void UpdateGuildJoinBattleConditionGui()
    {
        if (m_ConditionList != null)
        {
            for (int i = 0; i < m_ConditionList.Length; ++i)
            {
                GameObject condition = m_ConditionList[i];
                // Null entries are skipped, and an entry missing a UILabel child or an NParamComp
                // keeps its text unchanged.
                if (condition == null)
                {
                    continue;
                }

                UILabel txValue = condition.GetComponentInChildren<UILabel>();
                NParamComp paramComp = condition.GetComponent<NParamComp>();
                if (txValue != null && paramComp != null)
                {
                    // A positive ParamA fills the level format, so 30 shows as that level
                    // threshold; zero or less shows the localised none label.
                    if (paramComp.m_ParamA > 0)
                    {
                        txValue.text = string.Format(NUtil.Localize("Format_Guild_LevelCondition"), paramComp.m_ParamA);
                    }
                    else
                    {
                        txValue.text = NUtil.Localize("Label_None");
                    }
                }
            }
        }
    }      


    public void OnClick_UserLevel(int userLevel)
    {
        if (NPanelGuildCreateDlg.sm_Instance != null)
        {
            NPanelGuildCreateDlg.sm_Instance.SetGuildJoinCondition_UserLevel(userLevel);
        }

        // Both dialogs receive the level if both are open.
        if (NPanelGuildManagementDlg.sm_Instance != null)
        {
            NPanelGuildManagementDlg.sm_Instance.SetGuildJoinCondition_UserLevel(userLevel);
        }

        OnClick_Close();
    }
}
