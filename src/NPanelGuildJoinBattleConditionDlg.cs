/*
 * Lets the player pick a minimum battle-power join condition for a guild. Start labels each option
 * from its NParamComp value, and a click passes the chosen value to whichever of the guild create
 * and management dialogs are open, then closes.
 */
using UnityEngine;

public class NPanelGuildJoinBattleConditionDlg : NGuiBase 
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
                // Null entries are skipped, and an entry missing either a UILabel child or an
                // NParamComp keeps its text unchanged.
                if (condition == null)
                {
                    continue;
                }

                UILabel txValue = condition.GetComponentInChildren<UILabel>();
                NParamComp paramComp = condition.GetComponent<NParamComp>();
                if (txValue != null && paramComp != null)
                {
                    // A positive ParamA fills the localised format, so 5000 shows as that
                    // threshold; zero or less shows the localised none label.
                    if( paramComp.m_ParamA > 0 )
                    {
                        txValue.text = string.Format(NUtil.Localize("Format_Guild_TroopCondition"), paramComp.m_ParamA);
                    }
                    else
                    {
                        txValue.text = NUtil.Localize("Label_None");
                    }
                }
            }
        }
    }


    public void OnClick_TroopBattle( int battlePoint )
    {

        // Both dialogs receive the value if both are open.
        if (NPanelGuildCreateDlg.sm_Instance != null)
        {
            NPanelGuildCreateDlg.sm_Instance.SetGuildJoinCondition_Battle(battlePoint);
        }

        if (NPanelGuildManagementDlg.sm_Instance != null)
        {
            NPanelGuildManagementDlg.sm_Instance.SetGuildJoinCondition_Battle(battlePoint);
        }

        OnClick_Close();
    }
}
