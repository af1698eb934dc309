/*
 * Lists guilds in a scroll view either from the recommended list or as the single result of a name
 * search, as chosen by m_RecommendVeiw. OnClick_Reflash asks NGuildInven for a new recommendation
 * list and, if the request is accepted, clears the search box and returns to recommended mode.
 * OnClick_FindGuild starts a search coroutine on the session and switches to search mode.
 * UpRecommendFrameGui redraws from NGuildInven in the current mode, and Update runs a one-minute
 * refresh cooldown against the server clock, showing the time left and disabling the refresh
 * button until it ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NGuildRecommendFrameGui : NAddScrollViewItem {

	public UIButton m_btnReflash;
	public UILabel m_TxReflashTime;
	public UIInput m_GuildFindInput;
	public GameObject m_objNotFind;
		
	// singleton
	public static NGuildRecommendFrameGui sm_Instance = null;

	/// <summary>
	/// True shows NGuildInven.Recommends; false shows only the guild found for
	/// NGuildInven.SearchInfo.
	/// </summary>
	protected bool m_RecommendVeiw = true;
	
	// Use this for initialization
	protected void Awake()
	{
		sm_Instance = this;
	}
	
	protected override void Start () {
		base.Start();

		UpRecommendFrameGui();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}

	public void Update()
	{
        bool reflash_fail = false;
		if(m_TxReflashTime != null) {
			string text_reflashmessage = NUtil.Localize("Label_RefreshPossible");

            // check time. reflash fail
            if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.m_Dirty_Recommends == false)
            {
                // The cooldown applies only while the recommendation list is not marked dirty; a
                // dirty list offers a refresh at once.
                DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
                // Refresh opens one minute after LastRecommendTime. For example, a last refresh 40
                // seconds ago leaves 20 seconds, so the label shows the remaining time and the
                // button is disabled.
                DateTime nextRecommendTime = NGuildInven.sm_Instance.LastRecommendTime + TimeSpan.FromMinutes(1);
                
                TimeSpan leftTime = nextRecommendTime - serverTime;
                
                if (leftTime > TimeSpan.Zero)
                {
                    reflash_fail = true;
                    text_reflashmessage = string.Format(NUtil.Localize("Label_RefreshPossibleTime"), NUtil.GetTimeString(leftTime));
                }
            }

            m_TxReflashTime.text = text_reflashmessage;
        }

        // isEnabled is written only when the cooldown state changes, not on every frame.
        if (m_btnReflash != null)
        {
            // cooldown running: disable the button
            if (reflash_fail == true && m_btnReflash.isEnabled == true)
            {
                m_btnReflash.isEnabled = false;
            }
            // refresh possible: enable the button
            else if(reflash_fail == false && m_btnReflash.isEnabled == false)
            {
                m_btnReflash.isEnabled = true;
            }
        }
	}

    public IEnumerator UpRecommendFrameGuiCo()
    {
        // execute after one frame. (need to wait for scroll view's start.)
        yield return new WaitForEndOfFrame();

        UpRecommendFrameGui();

        yield return null;
    }

    public void UpRecommendFrameGui()
    {
		if(m_objNotFind != null)
		{
			// The not-found notice is hidden on every redraw and is shown again only by a search
			// that finds nothing.
			if(m_objNotFind.activeSelf)
				m_objNotFind.SetActive(false);
		}

        // detach items.
        UnActiveChild();

        // check null
        if ( NGuildInven.sm_Instance == null )
            return;

		if(m_RecommendVeiw)
		{
			List<NetGuildInfo> recommends = NGuildInven.sm_Instance.Recommends;
			if(recommends != null) {
				for(int i=0; i<recommends.Count; ++i) {
					NetGuildInfo info = recommends[i];
					if(info == null)
						continue;
					
					GameObject go = AddItemSelf();
					
					if(go == null)
						continue;
					
					NGuildSRObjectGui script = go.GetComponent<NGuildSRObjectGui>();
					if(script != null) {
						// fit grid explicitly. after that, reset the UIRect setting
						// (this routine added, when the preview to the first index, not changed perfectly)
						UIRect rect = script.GetComponent<UIRect>();
						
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
		}
		else
		{
			//SearchName
			NGuildInstance curinst = NGuildInven.sm_Instance.Find_GuildInst(NGuildInven.sm_Instance.SearchInfo);
			// When no guild matches SearchInfo, no row is added and the not-found notice is shown
			// instead.
			if(curinst != null)
			{
				GameObject go = AddItemSelf();
				
				if(go == null)
					return;
				
				NGuildSRObjectGui script = go.GetComponent<NGuildSRObjectGui>();
				if(script != null) {
					// fit grid explicitly. after that, reset the UIRect setting
					// (this routine added, when the preview to the first index, not changed perfectly)
					UIRect rect = script.GetComponent<UIRect>();
					
					rect.leftAnchor.target = mScrollView.transform;
					rect.rightAnchor.target = mScrollView.transform;
					
					rect.ResetAnchors();
					rect.UpdateAnchors();
					rect.SetAnchor((Transform)null);
					
					script.m_GuildInfo = curinst.BaseInfo;
					script.UpdateGuildSRObjGui();
				}
			}
			else if(m_objNotFind != null)
			{
				m_objNotFind.SetActive(true);
			}
		}

        ResetPosition();
    }

	public void OnClick_Reflash()
	{
        // The search box and view mode are reset only when the refresh request returns true;
        // otherwise the current view is kept.
        if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.Request_GuildRecommendList())
		{
			if(m_GuildFindInput != null)
			{
				m_GuildFindInput.value = string.Empty;
			}
			m_RecommendVeiw = true;
        }
	}

	public void OnClick_FindGuild()
	{
		if(m_GuildFindInput == null)
			return;

		if(!string.IsNullOrEmpty(m_GuildFindInput.value))
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildSearch(m_GuildFindInput.value));
        }
		// Switches to search mode even when the input is empty, in which case no search is
		// started; the list itself is not redrawn here.
		m_RecommendVeiw = false;
	}
}
