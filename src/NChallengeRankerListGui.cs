/*
 * Shows a PvP ranking list inside a scroll view. When the object is enabled, it asks
 * NChallengeInven to request the list for the chosen ranking type, and if no request goes out it
 * redraws at once from the rankers already held. UpdateGuiByPvpRankingLists hides the old rows,
 * binds one row per ranker, stretches each row to the scroll view's width, then labels the tier
 * group and repositions the grid. In Tier mode, m_LastGroup holds the group being viewed, and the
 * up/down buttons step it and request again.
 */
using UnityEngine;
using Nettention.Proud;

public class NChallengeRankerListGui : MonoBehaviour
{
	public UIScrollView		m_Scroll;
	public UIGrid			m_Grid;
	public GameObject 		m_Child;
	public RankingsType		m_RankingsType = RankingsType.None;
	
	public UILabel m_TierGroup;
	/// <summary>
	/// Group being viewed. It stays None until Send_PvpTierRank first fills it from the player's
	/// own group, and the up/down handlers then move it one step at a time.
	/// </summary>
	private TierGroup m_LastGroup;
	
	
	// Use this for initialization
	void Start() 
	{
	
	}
	
	void OnEnable() 
	{
		// An unset type is logged and then treated as Tier, so the switch below always has a case
		// to run.
		if( m_RankingsType == RankingsType.None)
		{
			Debug.LogError("NChallengeRankerListGui m_RankingsType is None.");
			m_RankingsType = RankingsType.Tier;
		}
	
		bool bReq = false;
		
		if( NChallengeInven.sm_Instance != null )
		{
			switch( m_RankingsType )
			{
			case RankingsType.Tier:
				bReq = Send_PvpTierRank();
				break;
			case RankingsType.High:
				bReq = NChallengeInven.sm_Instance.Request_PvpThisWeeklyRank();
				break;
			case RankingsType.Friend:
				bReq = NChallengeInven.sm_Instance.Request_PvpFriendRank();
				break;
			case RankingsType.HOF :
				bReq = NChallengeInven.sm_Instance.Request_PvpHallOfFameRank();
				break;
				
			}
		}
		
		// No request was sent, because the inventory is absent or the Request_ call returned
		// false, so the rows are built from whatever GetRankers already returns.
		if( bReq == false )
		{
			UpdateGuiByPvpRankingLists();
		}		
	}

	public void UpdateGuiByPvpRankingLists()
	{
		if( m_Child == null || m_Grid == null )
		{
			return;
		}
				
		// Hides every existing row first so entries from a previous list don't linger; the loop
		// below reactivates and reuses them.
		NGuiBase.UnActiveChild(m_Grid);
		
		NPvpUserRankInfo[] Rankers = null;
		
		if( NChallengeInven.sm_Instance != null )
		{
			Rankers = NChallengeInven.sm_Instance.GetRankers(m_RankingsType);
		}
			
		if( Rankers == null )
		{
			return;
		}
		

		for( int i=0; i< Rankers.Length; ++i )
		{
			if( Rankers[i] == null )
			{
				continue;
			}
			
			// A hidden row is reused before a new one is cloned from m_Child, so repeated
			// refreshes don't keep growing the grid.
			GameObject NewChild = NGuiBase.GetUnActiveChild<NChallengeRankObjGui>( m_Grid.transform );
			if( NewChild == null )
			{
				NewChild = NGuiBase.AddChild( m_Grid.gameObject, m_Child );
			}
			
			if( NewChild == null )
			{
				continue;
			}
		
			NewChild.SetActive(true);
			NewChild.name = string.Format("Ranker{0}", i);
			
			NChallengeRankObjGui RankObj = NewChild.GetComponent<NChallengeRankObjGui>();
			if( RankObj != null )
			{
				RankObj.PvpUserRankInfo = Rankers[i];				
			}
	
			
		////Set Anchors위치및 크기 지정
			UIRect tempBoundRect = RankObj.GetComponent<UIRect>();
			
			// Both horizontal anchors point at the scroll view so the row takes its width.
			// ResetAnchors and UpdateAnchors apply that once, and SetAnchor(null) then drops the
			// anchors so the row keeps the size without tracking afterwards.
			tempBoundRect.leftAnchor.target = m_Scroll.transform;
			tempBoundRect.rightAnchor.target = m_Scroll.transform;
			
			tempBoundRect.ResetAnchors();
			tempBoundRect.UpdateAnchors();
			tempBoundRect.SetAnchor(null);
			
		}
		
		if( m_TierGroup != null )
		{
			// Uses m_LastGroup whatever the ranking type, so High, Friend and HOF lists show
			// "TierGroup_None" unless a tier request has set it.
			switch(m_LastGroup)
			{
			case TierGroup.Brons:
				m_TierGroup.text = NUtil.Localize("TierGroup_Brons");
				break;
			case TierGroup.Silver:
				m_TierGroup.text = NUtil.Localize("TierGroup_Silver");
				break;
			case TierGroup.Gold:
				m_TierGroup.text = NUtil.Localize("TierGroup_Gold");
				break;
			case TierGroup.Platinum:
				m_TierGroup.text = NUtil.Localize("TierGroup_Platinum");
				break;
			case TierGroup.Diamond:
				m_TierGroup.text = NUtil.Localize("TierGroup_Diamond");
				break;
			case TierGroup.Champion:
				m_TierGroup.text = NUtil.Localize("TierGroup_Champion");
				break;
			default:
				m_TierGroup.text = NUtil.Localize("TierGroup_None");
				break;
			}
		}
		
		// Runs after all rows are active so the grid lays out the final set; ResetPosition then
		// moves the scroll view back to its start.
		m_Grid.Reposition();
		
		if(m_Scroll != null)
			m_Scroll.ResetPosition();		
	}
	
	public void OnClick_UpTireRankings()
	{		
		if( m_LastGroup == TierGroup.Champion )
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Challenge_0005"));									
			return;		
	
		}
		
        // Steps to the next enum value; the Champion check above keeps it from passing the top
        // group.
        m_LastGroup = m_LastGroup + 1;
		Send_PvpTierRank();		
	}
	
	public void OnClick_DownTireRankings()
	{
		if( m_LastGroup == TierGroup.Brons )
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Challenge_0005"));			
			return;		
	
		}
		
		m_LastGroup = m_LastGroup - 1;
		Send_PvpTierRank();
	}
	
	public bool Send_PvpTierRank()
	{
		bool bReq = false;		
		if( NChallengeInven.sm_Instance != null )
		{
			// None means no group has been picked yet, so the player's own group is
			// used.
			if( m_LastGroup == TierGroup.None )
			{
				m_LastGroup = NChallengeInven.sm_Instance.m_PvpInfo.PvpTierGroup;	
			}
			// A group below Brons, such as a player's own group still reading None, is raised to
			// Brons before the request.
			if( (int)m_LastGroup < (int)TierGroup.Brons )
			{
				m_LastGroup = TierGroup.Brons;
			}
			bReq = NChallengeInven.sm_Instance.Request_PvpTierRank(m_LastGroup);
		}
		
		return bReq;
	}
	
}
