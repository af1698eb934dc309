/*
 * Runs the panel with the detail and ranking tabs for the boss selected in NRaidBossInvenGui.
 * OpenRaidDetailInfo records the chosen row's sequence in NRaidInven and NRaidDetailInfo, then
 * reapplies the current tab through ChangeMenu. ChangeMenu hides every tab page, looks up the
 * selected row, and shows either a notice when there is no selection or that tab's page. It then
 * requests fresh data from the server when the row's refresh check asks for it, or reuses the
 * cached detail or rank list. ShowUI then enables the attack button only for a selected raid that
 * has not ended.
 */
using UnityEngine;
using System.Collections.Generic;

public class NRaidInfoGui : MonoBehaviour
{
    public static NRaidInfoGui sm_Instance;

    /// <summary>
    /// The values index both m_tgRaidTab and m_objInfoList.
    /// </summary>
    public enum RaidDetailType
    {
        R_DetailInfo = 0,
        R_Rank,
        R_None,
    }

    public    List<UIToggle>        m_tgRaidTab;
    public    UILabel               m_lbNotice;
    public    GameObject[]          m_objInfoList;

    /// <summary>
    /// Starts as R_None, so until a tab is picked ChangeMenu loads no data and the notice text
    /// stays empty.
    /// </summary>
    public    RaidDetailType        m_RaidDetailMenu = RaidDetailType.R_None;

    //======================================================================================
    //
    //======================================================================================
    public void Awake()
    {
        sm_Instance = this;
    }

    private void Start()
    {
        // ShowUI(false) calls OpenRaidDetailInfo with null, which returns at once, and disables
        // the attack button.
        ShowUI(false);
    }

    //======================================================================================
    //
    //======================================================================================
    void OnDestroy()
    {
        sm_Instance = null;
    }

    public void OpenRaidDetailInfo( NUpdateRaidBossInfo raidInfo )
    {
        // A null row or a missing raid manager leaves the panel unchanged.
        if( NRaidManager.sm_Instance == null || raidInfo == null )
            return;

        if( NRaidInven.sm_Instance )
            NRaidInven.sm_Instance.m_SelectRaidSeq = raidInfo.RaidInfo.RaidSeq;

        if( NRaidDetailInfo.sm_Instance )
            NRaidDetailInfo.sm_Instance.SelectBoss = raidInfo;

        // Reapplies whichever tab was open last, so the new boss's data loads into that tab.
        ChangeMenu( (int)m_RaidDetailMenu );


    }

    //======================================================================================
    //
    //======================================================================================
    public void OnChange_RaidMenu( int type )
    {
        // Only the tab being switched on reacts; type is not range-checked against the toggle
        // list.
        if ( m_tgRaidTab != null && m_tgRaidTab[type].value )
        {
            ChangeMenu(type);
        }
    }

    //======================================================================================
    //
    //======================================================================================
    public void ChangeMenu( int type )
    {
        for ( int i=0; i<m_objInfoList.Length; i++ )
        {
            if( m_objInfoList[i] != null )
                m_objInfoList[i].SetActive(false);
        }

        m_RaidDetailMenu = (RaidDetailType)type;

        NUpdateRaidBossInfo SelectBoss = null;

        if (NRaidInven.sm_Instance && NRaidBossInvenGui.sm_Instance )
            SelectBoss = NRaidBossInvenGui.sm_Instance.RaidInfoList.Find( item => item.RaidInfo.RaidSeq == NRaidInven.sm_Instance.m_SelectRaidSeq );

        bool isAct = true;
        if(SelectBoss == null)
            isAct = false;

        if ( m_lbNotice )
        {
            m_lbNotice.gameObject.SetActive( !isAct );

            // The notice shows only when no boss is selected, with the text chosen by the tab
            // index.
            if( m_lbNotice.gameObject.activeSelf )
            {
                string strText = string.Empty;

                switch (type)
                {
                case 0 :
                    strText = NUtil.Localize("Label_Raid_JoinRaid");
				    break;
                case 1 :
                    strText = NUtil.Localize("Label_Raid_RankRaid");
                    break;
                }

                m_lbNotice.text = strText;
            }
        }

        // The page for the tab is shown only when a boss is selected and the index is within
        // range.
        if( m_objInfoList != null && type < m_objInfoList.Length )
        {
            if( m_objInfoList[type] != null )
                m_objInfoList[type].SetActive(isAct);
        }
        

        switch( (RaidDetailType) type )
        {
        case RaidDetailType.R_DetailInfo:
            {
                if ( isAct )
                {
                    // When the row's refresh check returns true, the detail is fetched from the
                    // server; otherwise the row's cached detail is drawn directly.
                    if( SelectBoss.CheckInfoReflashTime() )
                    {
                        NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_RaidDetailinfo(SelectBoss) );
                    }
                    else
                        NRaidDetailInfo.sm_Instance.InitRaidDetailInfo(SelectBoss, SelectBoss.RaidDetailInfo );
                }
            }
            break;
        case RaidDetailType.R_Rank :
            {
                if ( isAct )
                {
                    // The ranking follows the same rule, using the row's cached RankList when no
                    // refresh is due.
                    if( SelectBoss.CheckRankReflashTime() )
                    {
                        NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_RaidRank( SelectBoss ) );
                    }
                    else
                        NRaidRankGui.sm_Instance.InitRaidRankList(SelectBoss.RankList);
                }
            }
            break;
        }

        // The attack button state is recalculated after every tab change.
        ShowUI( true );
    }
    
    //======================================================================================
    //
    //======================================================================================
    public void ShowUI( bool isOpen )
    {
        bool isAct = isOpen;
        // The close path reuses OpenRaidDetailInfo with null, which returns early without changing
        // the selection, and then disables the attack button.
        if ( isOpen == false )
            OpenRaidDetailInfo(null);
        else
        {
            if (NRaidInven.sm_Instance && NRaidBossInvenGui.sm_Instance)
            {
                NUpdateRaidBossInfo SelectBoss = NRaidBossInvenGui.sm_Instance.RaidInfoList.Find(item => item.RaidInfo.RaidSeq == NRaidInven.sm_Instance.m_SelectRaidSeq);
                if(SelectBoss == null)
                {
                    isAct = false;
                }
                else if ( SelectBoss.RaidInfo != null )
                {
                    // An ended raid, like no selection at all, disables the attack button.
                    if (SelectBoss.RaidInfo.IsProgress == RaidProgress.End)
                        isAct = false;
                }
            }
        }

        if ( NRaidBossInvenGui.sm_Instance )
            NRaidBossInvenGui.sm_Instance.SetAttackButton(isAct);
    }
}
