/*
 * Draws one row of a PvP reward table from an NRewardPvpData entry. Assigning RewardData stores
 * the entry and redraws the row at once. UpdateGui reads the rank range, point threshold and
 * ruby/diamond counts, falling back to zeros and type -1 when there is no entry. It fills the
 * rank, point and reward labels, adds a description for first-tier rewards, and shows the tier
 * emblem and number derived from the point threshold.
 */
using UnityEngine;

public class NChallengeRewardObjectGui : MonoBehaviour {
	/// <summary>
	/// Writing this field directly, for example from the inspector, does not redraw; the RewardData
	/// setter does.
	/// </summary>
	public NRewardPvpData m_RewardData;
	public NRewardPvpData RewardData
	{
		get{ return m_RewardData;}
		set{ m_RewardData = value; UpdateGui();}
	}	
	
	// 풀 싸이즈 항목
	public UISprite m_GroupEmblem;
	public UILabel m_TireNum;
	// 오버
	public UITable m_RankPointTable;
	public UILabel m_Rank;
	public UILabel m_Point;
	public UILabel m_Desc;
	public UILabel m_RewardRuby;
	public UILabel m_RewardDiamond;	


	// Use this for initialization
	void Start () 
	{
	
	}
	
	public void UpdateGui()
	{
		uint p_PointMin = 0;
		uint p_RankMin = 0; 
		uint p_RankMax = 0;				
		
		int NRubyCnt = 0;
		int NDiaCnt = 0;
		
		// -1 matches no reward type, so with no data the rank label is hidden and no description
		// is written.
		int  p_RewardType = -1;
				
		if( m_RewardData != null )
		{							
			p_RewardType = m_RewardData.m_RewardType;
			p_PointMin = m_RewardData.m_PointMin;
			p_RankMin = m_RewardData.m_RankMin;
			p_RankMax = m_RewardData.m_RankMax;
						
			if (m_RewardData.m_RewardData != null)
			{
				NRewardData.NRewardBase NRuby = m_RewardData.m_RewardData.m_Rewards.Find(delegate(NRewardData.NRewardBase s)
				{		
					return s.Reposit == NRewardReposit.RubyInven;			
				});
				if (NRuby != null) {
					NRubyCnt = NRuby.GetCount();
				}
				
				NRewardData.NRewardBase NDia = m_RewardData.m_RewardData.m_Rewards.Find(delegate(NRewardData.NRewardBase s)
				{		
					return s.Reposit == NRewardReposit.DiamondInven;			
				});        
				if (NDia != null) {
					NDiaCnt = NDia.GetCount();
				}
			}			
			
		}
		
		
		// Casting a UnityEngine.Object to bool is Unity's check for null or destroyed.
		if( (bool)m_Rank )
		{
			m_Rank.gameObject.SetActive( p_RewardType == (int)NChallengePvpRewardType.Ranker );		
			if( p_RewardType == (int)NChallengePvpRewardType.Ranker )
			{
				string sRank =string.Empty;
				// A minimum below the maximum uses the range format (1 and 10). Equal bounds, or a
				// minimum above the maximum, show only the minimum (5 and 5 gives 5).
				if( p_RankMin < p_RankMax )
				{
					sRank = string.Format( NUtil.Localize("Format_RankingsRange"), p_RankMin, p_RankMax);
				}
				else
				{
					sRank = string.Format( NUtil.Localize("Format_Rankings"), p_RankMin );
				}
				m_Rank.text = sRank;
			}
		}
		
		if( (bool)m_Point )
		{
			m_Point.text = string.Format( NUtil.Localize("Format_PointOver"), p_PointMin);
		}
		
		if( m_RankPointTable != null )
		{
			// Repositions after the rank label may have been shown or hidden, so the table closes
			// or opens the gap next to the point label.
			m_RankPointTable.Reposition();
		}
		
		if( (bool)m_RewardRuby )
		{
			m_RewardRuby.text = string.Format( NUtil.Localize("FormatChallengeRewardRuby"), NRubyCnt );
		}
		
		if( (bool)m_RewardDiamond )
		{
			m_RewardDiamond.text = string.Format( NUtil.Localize("FormatChallengeRewardDia"), NDiaCnt );
		}
		
		////get Pvp TierGroup
		TierGroup nTierGroup = NDataManager.FindPvpTierGroupByLP(p_PointMin);
		Tier nTier = NDataManager.FindPvpTierByLP(p_PointMin);
		string Emblemname = string.Empty;
		string NoticeMessage = string.Empty;

		NPvpInfo.GetTierNames(nTierGroup, nTier, out Emblemname, out NoticeMessage);
		
		
		if( m_Desc != null )
		{
			string NDesc = string.Empty;
			
			// Only first-tier rewards get a description; every other type clears the label. If the
			// format string is missing, the localized group name is shown alone.
			if( p_RewardType == (int)NChallengePvpRewardType.FirstGradeReward )
			{				
				string sFormat = NUtil.Localize("FormatTagPvpTierFirstReward");
				string sTireName = NUtil.Localize( string.Format( "TierGroup_{0}" , nTierGroup ) );
				
				if( string.IsNullOrEmpty(sFormat) == false )
				{
					NDesc = string.Format( sFormat, sTireName  );
				}
				else
				{
					NDesc = sTireName;
				}
			}
			
			m_Desc.text = NDesc;			
		}
				
		if( m_GroupEmblem != null )
		{
			m_GroupEmblem.spriteName = Emblemname;
		}
		
		if( m_TireNum != null )
		{
			// Champion has no tier number, so its label is blanked. Other groups hide the label
			// when ConvertTierNum gives 0.
			if( nTierGroup == TierGroup.Champion )
			{
				m_TireNum.text = string.Empty;
			}
			else
			{
				int nTierNum = NPvpInfo.ConvertTierNum(nTier);
				m_TireNum.gameObject.SetActive( ( nTierNum != 0 ) );
				m_TireNum.text = nTierNum.ToString();
			}
		}
	}
}
