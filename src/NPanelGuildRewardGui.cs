/*
 * After the base reward result, shows the guild's total gate damage in a counter and enables the
 * button container.
 */
using UnityEngine;

public class NPanelGuildRewardGui : NPanelRewardGui {
    public UISprite m_GroupEmblem;
    public UILabel m_TierNum;
    
    public NUINumberCounter m_GateDamage;
    
    protected override void Set_Result()
    {
        base.Set_Result();
        
        if (m_GateDamage != null) {
            m_GateDamage.Number = NGuildInven.GetTotalGateDamage();
        }
        
        SetActive_ButtonContainer(true);        
    }
}
