/*
 * Fills the survival result panel. It sets the total survival point counter, then the group emblem
 * and tier number derived from the death temple survival point, then the pending reward list.
 * Finally it enables the buttons that lead back to the previous stage.
 */
using UnityEngine;

public class NPanelSurvivalRewardGui : NPanelRewardGui 
{
	public UISprite     m_GroupEmblem;
    public UILabel		m_TierNum;
    public NUINumberCounter	m_SurvivalPoint;
    public NSurvivalRewardGui m_RewardGui;

    protected override void Set_Result()
    {
        base.Set_Result();
        if (m_SurvivalPoint != null) 
        {
            m_SurvivalPoint.Number = NSurvivalInven.GetTotalSurvivalPoint();
        }

        NDeathTempleInfo  deathtemple = NSurvivalInven.sm_Instance.m_DeathTempleInfo;
        Tier tier = NDataManager.FindDeathTempleTierByLP(deathtemple.SurvivalPoint);
        TierGroup tierGroup = NDataManager.FindDeathTempleTierGroupByLP(deathtemple.SurvivalPoint);
		string groupName = string.Empty;
		string tierName = string.Empty;
        NPvpInfo.GetTierNames(tierGroup, tier, out groupName, out tierName);
        if (m_GroupEmblem != null) 
        {
            m_GroupEmblem.spriteName = groupName;
        }
        if (m_TierNum != null) 
        {
            // Champion tier shows no number; for other tiers, a converted number of 0 hides the
            // label object.
            if (tierGroup == TierGroup.Champion)
                m_TierNum.text = string.Empty;
            else 
            {
                int tiernum = NPvpInfo.ConvertTierNum(tier);
                m_TierNum.gameObject.SetActive(tiernum != 0);
                m_TierNum.text = tiernum.ToString();
            }
        }
        if (NSurvivalInven.sm_Instance.m_RewardList.Count != 0) 
        {
            m_RewardGui.UpdateRewardData();
            // Clearing after display keeps the same rewards from being shown again on a later
            // result.
            NSurvivalInven.sm_Instance.m_RewardList.Clear();
        }
        SetActive_ButtonContainer(true);
    }

    public override void OnClick_RewardNext()
    {
        // Clicks do nothing until Set_Result has made the button container active.
        if (m_ButtonContainer != null && m_ButtonContainer.gameObject.active && NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.ChangePreStage();
        }
    }
}
