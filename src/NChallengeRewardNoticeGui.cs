/*
 * Fills a one-off notice about a PvP reward that was granted. The ruby and diamond amounts come
 * from the reward list. The tier group and tier come from the entry's minimum point value and set
 * the emblem and tier number. The message text is a localized format chosen by m_RewardType: 1 for
 * a rank reward, 2 for a tier reward and 3 for a first-time tier reward.
 */
using UnityEngine;

public class NChallengeRewardNoticeGui : NGuiBase {
	public UISprite m_GroupEmblem;
	public UILabel m_TireNum;			
	public UILabel m_Message;
	
	public void UpdateGui(NRewardPvpData data)
	{
		if (data == null || data.m_RewardData == null) {
			return;
		}

		int NRubyCnt = 0;
		int NDiaCnt = 0;
		// Find returns only the first entry stored in that repository, so only its count is used;
		// with none, the count stays 0.
		NRewardData.NRewardBase NRuby = data.m_RewardData.m_Rewards.Find(delegate(NRewardData.NRewardBase s)
		{		
			return s.Reposit == NRewardReposit.RubyInven;			
		});
		if (NRuby != null) {
			NRubyCnt = NRuby.GetCount();
		}

		NRewardData.NRewardBase NDia = data.m_RewardData.m_Rewards.Find(delegate(NRewardData.NRewardBase s)
        {		
            return s.Reposit == NRewardReposit.DiamondInven;			
        });        
		if (NDia != null) {
			NDiaCnt = NDia.GetCount();
		}		

		// The tier is looked up from m_PointMin, the lower bound of the points this reward covers.
		TierGroup nTierGroup = NDataManager.FindPvpTierGroupByLP(data.m_PointMin);
		Tier nTier = NDataManager.FindPvpTierByLP(data.m_PointMin);
		int nTierNum = NPvpInfo.ConvertTierNum(nTier);

        string Emblemname = string.Empty;
		string sNoticeMessage = string.Empty;

		NPvpInfo.GetTierNames(nTierGroup, nTier, out Emblemname, out sNoticeMessage);

		if(	m_GroupEmblem != null )
		{
			m_GroupEmblem.spriteName = Emblemname;
		}
		
		if( m_TireNum != null )
		{
			// Champion has no numbered tier, so its label is blanked. For other groups the label
			// is hidden when the number is 0.
			if( nTierGroup == TierGroup.Champion )
			{
				m_TireNum.text = string.Empty;
			}
			else
			{
				m_TireNum.gameObject.SetActive( ( nTierNum != 0 ) );
				m_TireNum.text = nTierNum.ToString();
			}
		}
		
		
		string NoticeMessage = string.Empty;
		
		string rewardre = string.Empty;
		if (NRubyCnt > 0)
		{
			rewardre = string.Format("{0}x{1}",NUtil.Localize("Item_NS_Ruby"),NRubyCnt);
		}
		if (NDiaCnt > 0)
		{
			if (string.IsNullOrEmpty(rewardre))
				rewardre = string.Format("{0}x{1}",NUtil.Localize("Item_NS_Dia"),NDiaCnt);
			else 
				rewardre = string.Format("{0}, {1}x{2}",rewardre,NUtil.Localize("Item_NS_Dia"),NDiaCnt);
		}

		// A reward type other than 1, 2 or 3 leaves NoticeMessage empty, which clears the message
		// label.
		switch(data.m_RewardType )
		{
		case 1:
			string sMin = string.Empty;
			// A single rank shows as "3"; a span shows as "1~10".
			if( data.m_RankMax == data.m_RankMin )
			{
				sMin = string.Format("{0}", data.m_RankMin);
			}
			else
			{
			    sMin = string.Format("{0}~{1}", data.m_RankMin, data.m_RankMax);
			}
			//format : 당신은 Rank Y등으로 보상으로 Ruby X, Dia Y를 획득하였습니다.
			NoticeMessage = string.Format(NUtil.Localize("Format_RankRewardNotice"),
				sMin, NUtil.Localize("Item_NS_Ruby"),NRubyCnt,NUtil.Localize("Item_NS_Dia"),NDiaCnt);
			break;
		case 2:
			// The key is built from the enum name, for example Gold gives "TierGroup_Gold".
			string sTireName = NUtil.Localize (string.Format ("TierGroup_{0}", nTierGroup.ToString()));

			string sGradeName = string.Empty;
			// Champion is shown by its name alone; other groups add the tier number after a space.
			if( nTierGroup == TierGroup.Champion )
			{
				sGradeName = sTireName;
			}else{
				sGradeName = string.Format("{0} {1}",sTireName, nTierNum);
			}
		
			//format : 당신은 Bronz 1티어랭크로 보상으로 Ruby X, Dia Y를 획득하였습니다
			NoticeMessage = string.Format(NUtil.Localize("Format_GradeRewardNotice"), 
				sGradeName, NUtil.Localize("Item_NS_Ruby"),NRubyCnt,NUtil.Localize("Item_NS_Dia"),NDiaCnt);
			break;
		case 3:
			string sFirstTireName = NUtil.Localize (string.Format ("TierGroup_{0}", nTierGroup.ToString()));
			string sFirstGradeName = string.Format("{0}{1}", sFirstTireName, nTierNum);
		
			NoticeMessage = string.Format(NUtil.Localize("Format_FirstGradeRewardNotice"), 
				sFirstGradeName, NUtil.Localize("Item_NS_Ruby"),NRubyCnt, NUtil.Localize("Item_NS_Dia"),NDiaCnt);
			break;
		}
		
		if( m_Message != null )
		{
			m_Message.text = NoticeMessage;
		}
	}
}
