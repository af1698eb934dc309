/*
 * Shows the gold cost and skill of one devil-crystal item and passes a contract request on to
 * NDevilCrystalManager. Setting Player or ItemInst each triggers a refresh, which returns early
 * until an item with data is present. Clicking contract hands the item to AskContract and then
 * closes the dialog.
 */
using UnityEngine;

public class NDevilCrystalContractGui : NGuiBase
{
    public NUpdateSkillInfo m_UpdateSkillInfo;
    public UILabel          m_NeedGold;

    protected NPlayer       m_Player = null;
    protected NItemInstance m_ItemInst = null;

    public NPlayer Player
    {
        set {
            m_Player = value;
            UpdateDevilCrystalContractGui();
        }
    }
    public NItemInstance ItemInst
    {
        set {
            m_ItemInst = value;
            UpdateDevilCrystalContractGui();
        }
    }

    public void OnClick_DevilCrystalContract()
    {
        if ( NDevilCrystalManager.sm_Instance != null )
        {
            NDevilCrystalManager.sm_Instance.AskContract( m_ItemInst );
        }
        OnClick_Close();
    }

    private void UpdateDevilCrystalContractGui()
    {
        if ( m_ItemInst == null || m_ItemInst.ItemData == null )
        {
            return;
        }

        if ( m_UpdateSkillInfo != null )
        {
            // The skill panel takes a skill instance, so a new one is built on each refresh that
            // carries only the item's skill data.
            NSkillInstance skillInst = new NSkillInstance();
            skillInst.m_SkillData = m_ItemInst.ItemData.m_SkillData;
            m_UpdateSkillInfo.Player = m_Player;
            m_UpdateSkillInfo.Skill_Inst = skillInst;
        }

        int price = NDataManager.GetPriceDevilContract( m_ItemInst.GetItemGrade() );
        if ( m_NeedGold != null )
        {
            m_NeedGold.text = NUtil.GetMoneyString( price.ToString() );
        }
    }
}
