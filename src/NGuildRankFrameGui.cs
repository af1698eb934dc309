/*
 * Shows one page of the guild ranking held by NGuildInven in a scroll view, with the page number
 * beside it. Start asks NGuildInven for the first page and draws straight away when that request
 * call returns false; ReqRankList does the same for a paging offset. UpdateGuildRankFrameGui
 * rebuilds the rows from RankList, adding one NGuildRankObjGui per non-null entry, and
 * UpdateGuildRankFrameGuiCo puts off that rebuild until the end of the frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGuildRankFrameGui : NAddScrollViewItem {
		
	// singleton
	public static NGuildRankFrameGui sm_Instance = null;

    public UILabel m_TxPage;

	// Use this for initialization
	protected void Awake()
	{
		sm_Instance = this;
	}
	
	protected override void Start () {
		base.Start();

        if (NGuildInven.sm_Instance != null && !NGuildInven.sm_Instance.Request_GuildRankList(0, false, false))
        {
            UpdateGuildRankFrameGui();
        }
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}

    public IEnumerator UpdateGuildRankFrameGuiCo()
    {
        // execute after one frame. (need to wait for scroll view's start.)
        yield return new WaitForEndOfFrame();

        UpdateGuildRankFrameGui();

        yield return null;
    }

    /// <summary>
    /// add_index is passed on as the rank list offset; a false return from the request redraws from
    /// the RankList already held, and a true return draws nothing here.
    /// </summary>
    public void ReqRankList(int add_index)
    {
        if (NGuildInven.sm_Instance != null && !NGuildInven.sm_Instance.Request_GuildRankList(add_index, false, true))
        {
            UpdateGuildRankFrameGui();
        }
    }

    /// update all items
    public void UpdateGuildRankFrameGui()
    {
        UnActiveChild();

        // check null
        if (NGuildInven.sm_Instance == null)
            return;

		List<NetGuildInfo> curDataList = NGuildInven.sm_Instance.RankList;
		if(curDataList != null) {
			for(int i=0; i<curDataList.Count; ++i) {
				NetGuildInfo info = curDataList[i];
				if(info == null)
					continue;

				GameObject go = AddItemSelf();

				if(go == null)
					continue;

				NGuildRankObjGui script = go.GetComponent<NGuildRankObjGui>();
				if(script != null) {
					// fit grid explicitly. after that, reset the UIRect setting
					// (this routine added, when the preview to the first index, not changed perfectly)
					UIRect rect = script.GetComponent<UIRect>();
				
					// Stretches the row to the scroll view's width once, then clears its anchors
					// so the row keeps that size without tracking the view afterwards.
					rect.leftAnchor.target = mScrollView.transform;
					rect.rightAnchor.target = mScrollView.transform;
					
					rect.ResetAnchors();
					rect.UpdateAnchors();
					rect.SetAnchor((Transform)null);

					script.m_GuildInfo = info;
					script.UpdateGuildSRObjGui();
				}
			}
		}

		ResetPosition();

        if (m_TxPage != null)
        {
            string text_page = string.Empty;
            if (NGuildInven.sm_Instance != null)
                text_page = "" + NGuildInven.sm_Instance.GetRankPage;
            m_TxPage.text = text_page;
        }
    }
}
