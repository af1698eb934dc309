/*
 * Shows the player's raid bosses as scroll-view rows, split into an in-progress tab and an ended
 * tab. UpdateRaidInfoGui either starts a server request through the session, with a five-second
 * throttle, or re-sorts the cached data through UpdateSortInven. UpdateRaidInven merges a server
 * list into NRaidInven and then re-sorts. UpdateSortInven takes the sorted list from NRaidInven
 * and matches the rows to it in UpdateRaidInfo. It then refreshes the tab counts and the
 * attack-count label. Finally OpenRaidInfo finds the row whose RaidSeq equals
 * NRaidInven.m_SelectRaidSeq, passes it to NRaidInfoGui and highlights it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class NRaidBossInvenGui : NAddScrollViewItem
{
    /// <summary>
    /// The values double as integers: they are passed to NRaidInven.SortRaidInfo and match the
    /// indices of m_ToggleSort, so RT_PROGRESS is toggle 0 and RT_END is toggle 1.
    /// </summary>
    [HideInInspector]
    public enum RaidToggleType
    {
        RT_PROGRESS = 0,
        RT_END = 1,
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; NRaidInfoGui reads RaidInfoList through this
    /// reference to find the selected row.
    /// </summary>
    public static NRaidBossInvenGui sm_Instance = null;

    /// <summary>
    /// Rows currently in the scroll view, in the order of the last sorted list; UpdateRaidInfo
    /// reuses them by index instead of recreating them.
    /// </summary>
    protected List<NUpdateRaidBossInfo> m_RaidInfoList = new List<NUpdateRaidBossInfo>();
    public List<NUpdateRaidBossInfo> RaidInfoList { get { return m_RaidInfoList; } }

    public    UILabel                   m_lbAttackCount         = null;
    public    UIButton                  m_btnAttak              = null;
    /// <summary>
    /// Each toggle's index equals the RaidToggleType value it selects, as OnChange_RaidSort casts
    /// the index straight to the enum.
    /// </summary>
    public    UIToggle[]                m_ToggleSort;
    /// <summary>
    /// Passed to UpdateRaidCount at the end of UpdateRaidInfo; UpdateSortInven then calls
    /// UpdateRaidCount again with a flag taken from the tab, so that second call decides which rows
    /// are visible.
    /// </summary>
    protected bool                      m_isRaidEnd             = false;

    public    UILabel[]                 m_lbRaid                = null;
    public    UILabel[]                 m_lbEndRaid             = null;
    public    GameObject                m_objRewardCheck        = null;
    /// <summary>
    /// True for five seconds after a server request; while it is set, tab changes re-sort cached
    /// data instead of asking the server again.
    /// </summary>
    protected bool                      m_ReflashCheck          = false;



    //==========================================================================================
    //
    //==========================================================================================
    public void Awake()
    {
        sm_Instance = this;
    }

    //==========================================================================================
    //
    //==========================================================================================
    protected override void Start()
    {
        base.Start();

        // The attack button starts disabled until NRaidInfoGui.ShowUI finds a selected boss that
        // has not ended.
        SetAttackButton(false);

        // On first open the throttle flag is still false, so this starts a server request for the
        // progress tab rather than a local sort.
        UpdateRaidInfoGui( RaidToggleType.RT_PROGRESS );
        
    }

    //==========================================================================================
    //
    //==========================================================================================
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clearing the static keeps other screens from calling into a destroyed component.
        sm_Instance = null;
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void UpdateRaidInfoGui( RaidToggleType Type )
    {
        // Without a session nothing happens at all, neither a request nor a local re-sort.
        if( NSession.sm_Session != null )
        {
            if( !m_ReflashCheck )
            {
                // The request path does not call UpdateSortInven itself; a tab change inside the
                // five-second window takes the else branch and re-sorts whatever NRaidInven
                // already holds.
                NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_RaidInfoList( Type ) );
                m_ReflashCheck = true;

                // Throttles server requests to at most one every 5 seconds. The timer runs on the
                // session object so disabling this screen does not leave the flag set.
                NSession.sm_Session.StartCoroutine( ReflashTime() );
            }
            else
                UpdateSortInven( Type );
        }
    }

    /// <summary>
    /// Clears the throttle flag after five seconds. Because it is started on the session object, it
    /// keeps running even if this screen is disabled in the meantime.
    /// </summary>
    public IEnumerator ReflashTime()
    {
        yield return new WaitForSeconds( 5f );

        m_ReflashCheck = false;
    }

    /// <summary>
    /// If NRaidInven is absent the incoming list is dropped and no rows are refreshed; otherwise
    /// the data is merged first so that the following sort sees it.
    /// </summary>
    public void UpdateRaidInven( List<NetRaidInfo> raidList, RaidToggleType type )
    {
        if( NRaidInven.sm_Instance == null )
            return;

        NRaidInven.sm_Instance.AddRaidData(raidList);
        
        UpdateSortInven(type);        
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void UpdateSortInven( RaidToggleType Type )
    {
        if(NRaidInven.sm_Instance == null)
            return;

        // The tab type is cast to its integer value for NRaidInven's sort.
        List<NRaidInstance> list = NRaidInven.sm_Instance.SortRaidInfo((int)Type);

        // An empty sort result removes the previous entries before counts and labels are refreshed.
        if( list.Count == 0 )
        {
            // Destroying every row here leaves UpdateRaidInfo nothing to trim, including the
            // selected row that its trimming loop would otherwise keep.
            foreach( NUpdateRaidBossInfo info in m_RaidInfoList )
            {
                info.gameObject.SetActive( false );
                // The row is deactivated first because Unity's Destroy only takes effect at the
                // end of the frame, and the row would otherwise stay visible until then.
                Destroy( info.gameObject );
            }
            m_RaidInfoList.Clear();
        }

        UpdateRaidInfo(list);

        // Any type other than RT_PROGRESS counts as the ended tab.
        bool isEnd = false;
        if( Type != RaidToggleType.RT_PROGRESS )
            isEnd = true;

        // This second count pass overrides the row visibility set at the end of UpdateRaidInfo,
        // using the tab that was actually requested.
        UpdateRaidCount( isEnd );

        if( m_lbAttackCount )
        {
            int nCount = 0;
            // The count shown is that of the selected row, or 0 if it is not in the list; for
            // example AttackCount 2 with Raid_Attack_Max 5 shows "2 / 5".
            NUpdateRaidBossInfo boss = m_RaidInfoList.Find( item => item.RaidInfo.RaidSeq == NRaidInven.sm_Instance.m_SelectRaidSeq );
            if( boss != null )
                nCount = boss.RaidInfo.AttackCount;
            m_lbAttackCount.text = string.Format("{0} / {1}", nCount, NConstants.sm_Instance.Raid_Attack_Max);
        }

        // The grid is repositioned after the rows have been shown or hidden so that hidden rows
        // leave no gaps.
        ResetPosition();

        // Re-opening the detail panel keeps it in step with the selected row after the list has
        // been rebuilt.
        OpenRaidInfo();
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void UpdateRaidInfo( List<NRaidInstance> list )
    {
        // nSub is the number of surplus rows. For example, 5 rows and 3 sorted entries give nSub
        // 2, so two rows are destroyed from the front of the list.
        int nSub = m_RaidInfoList.Count - list.Count;
        if( nSub > 0 )
        {
            int nNum = 0;
            ulong idx = 0;
            if( NRaidInven.sm_Instance )
                idx = NRaidInven.sm_Instance.m_SelectRaidSeq;

            for( int i=0; i<nSub; i++ )
            {
                // The selected row is stepped over so that it survives the trim. If it sits at
                // index 0, nNum becomes 1 and the removals happen at index 1, because each Remove
                // shifts the next row into that slot.
                if( idx == m_RaidInfoList[nNum].RaidInfo.RaidSeq )
                    nNum++;

                GameObject objSub = m_RaidInfoList[nNum].gameObject;
                m_RaidInfoList.Remove( m_RaidInfoList[nNum] );
                objSub.SetActive( false );
                Destroy( objSub );
            }
        }

		for ( int i=0; i<list.Count; i++ )
        {
			// Entries with a reward waiting are flagged as new; this method never clears the flag.
			if(list[i].RaidData.CanRecvReward)
				list[i].m_bNew = true;

            // Existing rows are reused in place, so row i always shows sorted entry i; a reused
            // row is reactivated because UpdateRaidCount may have hidden it earlier.
            if( m_RaidInfoList.Count > i )
            {
                m_RaidInfoList[i].gameObject.SetActive(true);
                m_RaidInfoList[i].RaidInfo = list[i].RaidData;
            }
            else
            {
                // A row is added only when AddItemSelf returns an object that carries
                // NUpdateRaidBossInfo; otherwise that entry simply gets no row.
                GameObject boss = AddItemSelf();
                if( boss != null )
                {
                    NUpdateRaidBossInfo info = boss.GetComponent<NUpdateRaidBossInfo>();
                    if( info != null )
                    {
                        info.RaidInfo = list[i].RaidData;
                        m_RaidInfoList.Add( info );
                    }
                }
            }
        }

        // This counts and shows rows using m_isRaidEnd, before UpdateSortInven applies the
        // tab-specific pass.
        UpdateRaidCount( m_isRaidEnd );
        
        ResetPosition();
    }

    //==========================================================================================
    //
    //==========================================================================================
    public NUpdateRaidBossInfo FindRaidInfo( uint idx )
    {
        // Returns the first row whose RaidSeq equals idx, or null if no row matches.
        NUpdateRaidBossInfo info = null;

        info = m_RaidInfoList.Find( item => item.RaidInfo.RaidSeq == idx );

        return info;
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void SetAttackButton( bool isAct )
    {
        // The null check lets the screen work without an attack button assigned.
        if( m_btnAttak )
            m_btnAttak.isEnabled = isAct;
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void OpenRaidInfo()
    {
        // The lookup reads NRaidInven.sm_Instance inside the predicate, so that instance must
        // exist whenever the list has rows. If no row matches, no detail panel is opened.
        NUpdateRaidBossInfo select = m_RaidInfoList.Find( item => item.RaidInfo.RaidSeq == NRaidInven.sm_Instance.m_SelectRaidSeq );
        if( select != null && NRaidInfoGui.sm_Instance )
            NRaidInfoGui.sm_Instance.OpenRaidDetailInfo(select);

        // This passes the found row, or null, which UpdateSelect then looks up again by the
        // selected sequence.
        UpdateSelect(select);
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void UpdateSelect( NUpdateRaidBossInfo select = null )
    {
        NUpdateRaidBossInfo item = null;
        // The lookup only feeds the attack label. The highlight loop below compares against the
        // argument, so passing null clears every highlight.
        if( select == null )
            item = m_RaidInfoList.Find( info => info.RaidInfo.RaidSeq == NRaidInven.sm_Instance.m_SelectRaidSeq );
        else
            item = select;
        
        if (m_lbAttackCount && item!=null)
        {
            int nCount = item.RaidInfo.AttackCount;
            m_lbAttackCount.text = string.Format("{0} / {1}", nCount, NConstants.sm_Instance.Raid_Attack_Max);
        }

        if( m_RaidInfoList != null )
        {
            foreach( NUpdateRaidBossInfo boss in m_RaidInfoList )
            {
                if( boss == select )
                    boss.ShowSelect( true );
                else
                    boss.ShowSelect( false );
            }
        }
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void OnChange_RaidSort(int nParam)
    {
        // Out-of-range indices are ignored. Only the toggle being switched on triggers a refresh,
        // so the toggle that turns off does not cause a second request.
        if( m_ToggleSort != null && m_ToggleSort.Length > nParam )
        {
            if( m_ToggleSort[nParam].value )
            {
                UpdateRaidInfoGui( (RaidToggleType)nParam );
            }
        }
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void UpdateRaidCount( bool Act )
    {
        // Both categories are always counted, whichever tab is shown. Act true shows the ended
        // rows. For example, with 3 rows of which 1 has ended and has a pending reward, Act false
        // shows 2 rows, gives cProgress 2 and cEnd 1, and turns the reward marker on.
        int cProgress   = 0;
        int cEnd        = 0;
        bool isReward = false;

        for(int i=0; i<m_RaidInfoList.Count; i++)
        {
            if( Act )
            {
                if( m_RaidInfoList[i].RaidInfo.IsProgress == RaidProgress.End )
                {
                    m_RaidInfoList[i].gameObject.SetActive(true);
                    cEnd++;
                }
                else
                {
                    m_RaidInfoList[i].gameObject.SetActive(false);
                    cProgress++;
                }
            }
            else
            {
                if( m_RaidInfoList[i].RaidInfo.IsProgress == RaidProgress.End )
                {
                    if( m_RaidInfoList[i].RaidInfo != null && m_RaidInfoList[i].RaidInfo.CanRecvReward )
                    {
                        // The reward marker is only computed on the progress tab; on the ended tab
                        // isReward stays false and the marker is hidden.
                        isReward = true;
                    }
                    m_RaidInfoList[i].gameObject.SetActive(false);
                    cEnd++;
                }
                else
                {
                    m_RaidInfoList[i].gameObject.SetActive(true);
                    cProgress++;
                }
                    
            }
        }

        if( m_objRewardCheck )
            m_objRewardCheck.SetActive(isReward);

        if( m_lbRaid != null )
        {
            for( int i=0; i<m_lbRaid.Length; i++ )
            {
                // Every label in the array gets the same text, the localized title followed by the
                // count in brackets, such as "(2)" after it.
                m_lbRaid[i].text     =  string.Format("{0}({1})", NUtil.Localize("Raid_Progress_Boss"), cProgress);
            }
        }

        if( m_lbEndRaid != null )
        {
            for( int i=0; i<m_lbEndRaid.Length; i++ )
            {
                m_lbEndRaid[i].text      =  string.Format("{0}({1})", NUtil.Localize("Raid_End_Boss"), cEnd );
            }
        }
    }
}
