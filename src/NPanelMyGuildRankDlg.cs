/*
 * Lists guild rankings in a scroll view with tabs chosen by index, where index 0 is the my-rank
 * tab. Changing tabs clears the inventory's rank list and requests the first page. ReqRankList
 * loads further pages, and when the inventory sends no request it redraws at once through
 * UpdateMyGuildRankDlg. The redraw adds one row for each non-null rank entry. On tab 0 it also
 * scrolls so that the player's guild row is in view.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPanelMyGuildRankDlg : NAddScrollViewItem
{
	public static NPanelMyGuildRankDlg sm_Instance;
	
	public UIToggle[] m_Toggles;
	public UILabel	m_TxPage;
	
	[HideInInspector]
	public int		m_SelectIndex = 0;
	
	bool m_MyRankDirty = true;
	bool m_RankDirty = true;
	
	bool isMyRank {get{return m_SelectIndex == 0;}}

	protected void Awake()
	{
		sm_Instance = this;
	}
	
	protected override void Start()
	{
		base.Start();
		ChangeRankTab(0);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
	//-----------------------------------------------------------
	// Network
	//-----------------------------------------------------------
	public void OnClick_SelectRank(int index)
	{
		ChangeRankTab( index );
	}

	public void ChangeRankTab(int index)
	{
		m_SelectIndex = index;
		
		if( NGuildInven.sm_Instance != null )
		{
			NGuildInven.sm_Instance.ClearRankList();
			NGuildInven.sm_Instance.Request_GuildRankList( 0, isMyRank );
		}
		
	}
	
	public void ReqRankList(int add_index)
	{	
		if( add_index > 0 && NGuildInven.sm_Instance != null )
		{
			int firstRank = NGuildInven.sm_Instance.GetFirstRank;
			// Paging forward stops after five pages. For example, with a page size of 20, a first
			// rank of 81 gives 101, which is over 100, so no request is made.
			if( firstRank + NConstantsCS.GuildDefine.RANK_PAGE_MAX > NConstantsCS.GuildDefine.RANK_PAGE_MAX * 5 )
				return;
		}
		
		// A false return redraws the current list here instead of waiting for a response.
		if( NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.Request_GuildRankList( add_index ) == false )
		{
			UpdateMyGuildRankDlg();
		}
	}

	public void UpdateMyGuildRankDlg()
	{
		UnActiveChild();

		// The index is bounds-checked, so a tab index without a toggle is ignored.
		if (m_Toggles!=null && m_SelectIndex < m_Toggles.Length && m_Toggles[m_SelectIndex] != null)
			m_Toggles[m_SelectIndex].value = true;
		
		if (NGuildInven.sm_Instance == null)
			return;
		
		List<NetGuildInfo> guildList = NGuildInven.sm_Instance.RankList;
		if (guildList == null)
			return;
		
		for(int i= 0;i < guildList.Count;i++)
		{
			NetGuildInfo info = guildList[i];
			if(info == null) 
				continue;
			
			GameObject oSRObj = AddItemSelf();
			if(oSRObj == null) 
				continue;
			
			NGuildRankObjGui gui = oSRObj.GetComponent<NGuildRankObjGui>();
			if(gui != null)
			{
				gui.m_GuildInfo = info;
				gui.UpdateGuildSRObjGui();
			}
		}
		
		// The position is reset after all rows are added, and only then does UpdateCOC move the
		// view, so this order matters.
		ResetPosition();
		
		UpdateCOC();

		if (m_TxPage != null) {
			string pageInfo = "";
			if (NGuildInven.sm_Instance != null) {
				pageInfo = string.Format ("{0}", NGuildInven.sm_Instance.GetRankPage);
			}
			m_TxPage.text = pageInfo;
		}

	}

	protected void UpdateCOC()
	{
		if (!isMyRank || NGuildInven.sm_Instance == null
		    || mGrid == null || mScrollView == null)
			return;

		if (!NGuildInven.sm_Instance.ExistGuild)
			return;
		
		GameObject me = null;
		// Only active children are searched, and a row matches when its guild_seq equals the
		// player's GuildSeq; the first match is used.
		for (int i=0; i < mGrid.transform.childCount; i++) {
			
			GameObject newObj = mGrid.transform.GetChild(i).gameObject;
			NGuildRankObjGui rank = null;
			if(newObj != null && newObj.activeSelf)
				rank = newObj.GetComponent<NGuildRankObjGui>();
			
			if(rank == null) continue;
			
			if(rank.m_GuildInfo.guild_seq != NGuildInven.sm_Instance.GuildSeq)
				continue;
			
			me = newObj;
			break;
		}
		
		if (me == null) return;
		
		if (mScrollView.panel != null)
		{
			// Negating the row's position in panel space gives the panel offset that brings the
			// row to the panel origin; any axis the view cannot scroll keeps its current value.
			Vector3 vector = (-mScrollView.panel.cachedTransform.InverseTransformPoint(me.transform.position));
			if (!mScrollView.canMoveHorizontally) vector.x = mScrollView.panel.cachedTransform.localPosition.x;
			if (!mScrollView.canMoveVertically) vector.y = mScrollView.panel.cachedTransform.localPosition.y;
			
			Vector3 vector_a = mScrollView.panel.cachedTransform.localPosition;
			mScrollView.panel.cachedTransform.localPosition = vector;
			
			// The clip offset moves by the same amount in the opposite direction, so the visible
			// area follows. For example, moving the panel up by 120 lowers clipOffset.y by 120.
			Vector3 vector_b = vector - vector_a;
			Vector2 clipOffset = mScrollView.panel.clipOffset;
			clipOffset.x -= vector_b.x;
			clipOffset.y -= vector_b.y;
			mScrollView.panel.clipOffset = clipOffset;
			
			// Finally clamps the view so it does not scroll past the content edges.
			mScrollView.RestrictWithinBounds (true, mScrollView.canMoveHorizontally, mScrollView.canMoveVertically);
		}
	}
}
