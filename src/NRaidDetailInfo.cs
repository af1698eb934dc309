/*
 * Shows the detail panel for one selected raid boss: level, HP bar, name, difficulty, the player's
 * rank and damage, the reward button, attack icons and a countdown. A boss is selected either
 * through the SelectBoss setter, which caches its end time, or through InitRaidDetailInfo, which
 * also stores the server detail data and redraws. UpdateGui renders everything and moves the
 * boss's local state from Ready to Progress to End when the countdown reaches zero. While the
 * selected row's m_bRaidAct is true, LateUpdate recomputes the countdown every frame by server
 * time and calls UpdateGui once it hits zero.
 */
using UnityEngine;
using System;

public class NRaidDetailInfo : MonoBehaviour
{
    public static NRaidDetailInfo sm_Instance;

    public NUpdateCardInstInfo      m_CardInfo;
    protected NUpdateRaidBossInfo   m_SelectBoss;
    /// <summary>
    /// Setting a boss caches its EndDateTime for the countdown; assigning null keeps the previous
    /// m_EndTime.
    /// </summary>
    public NUpdateRaidBossInfo SelectBoss { get { return m_SelectBoss;  } set{ m_SelectBoss = value; if(value != null) { m_EndTime = value.RaidInfo.EndDateTime; } } }
    public UILabel      m_lbLevel;
    public UILabel      m_lbHpMin;
    public UILabel      m_lbHpMax;
    public UILabel      m_lbName;
    public UILabel      m_lbTimeText;

    public UILabel      m_lbTime;

    public UILabel      m_lbUserRank;
    public UILabel      m_lbUserScore;
    public UILabel      m_lbDifficult;

    public UIButton     m_btnReward;

    public UISprite     m_spNew;

    /// <summary>
    /// Seconds left on the current countdown, clamped at 0; LateUpdate compares against it so the
    /// label is only rewritten when the value changes.
    /// </summary>
    protected double    m_Time;
    protected DateTime  m_EndTime;

    public GameObject   m_spEnd;
    public GameObject   m_spReady;
    
    public UISlider     m_slBossHp;

    public UISprite     m_spAttribute;

    public NetRaidDetailInfo    m_Detailinfo;

    /// <summary>
    /// One icon for each attack slot; icons whose index is below the used attack count are hidden.
    /// </summary>
    public GameObject[]  m_spAttIcon;

    //==========================================================================================
    //
    //==========================================================================================
    public void Awake()
    {
        sm_Instance     = this;
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void Start()
    {
        // Until a boss is selected the panel shows blanks, a disabled reward button and no state
        // markers.
        if( m_lbLevel )
            m_lbLevel.text      = string.Empty;

        if( m_lbHpMin )
            m_lbHpMin.text      = string.Empty;

        if( m_lbHpMax )
            m_lbHpMax.text      = string.Empty;

        if( m_lbName )
            m_lbName.text       = string.Empty;

        if( m_lbDifficult )
            m_lbDifficult.text  = string.Empty;

        if( m_lbTime )
            m_lbTime.text       = string.Empty;

        if( m_lbUserRank )
            m_lbUserRank.text   = string.Empty;

        if( m_lbUserScore )
            m_lbUserScore.text  = string.Empty;

        if( m_btnReward )
            m_btnReward.isEnabled = false;

        if( m_spNew )
            m_spNew.gameObject.SetActive(false);

        if( m_spAttribute )
            m_spAttribute.gameObject.SetActive( true );

        if( m_spEnd )
            m_spEnd.SetActive(false);

        if( m_spReady )
            m_spReady.SetActive(false);
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void OnDestroy()
    {
        sm_Instance = null;
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void InitRaidDetailInfo( NUpdateRaidBossInfo bossinfo, NetRaidDetailInfo info )
    {
        // The assignment goes through the property so that the end time is cached. bossinfo must
        // not be null, because its card data is read on the next line before the null check.
        SelectBoss              = bossinfo;
        m_CardInfo.Card_Data    = bossinfo.m_CardInfo.Card_Data;

        m_Detailinfo            = info;

        if ( m_SelectBoss != null )
        {
            // Opening the detail clears the entry's new flag, which UpdateRaidInfo in the boss
            // list sets for pending rewards.
            if (m_SelectBoss.m_RaidInst != null)
                m_SelectBoss.m_RaidInst.m_bNew = false;

            UpdateGui();
        }
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void UpdateGui()
    {
        // Nothing is drawn without both the server raid info and the static raid data.
        if ( m_SelectBoss == null || m_SelectBoss.RaidInfo == null || m_SelectBoss.RaidInfoData == null)
            return;

        if ( m_lbLevel )
            m_lbLevel.text      = string.Format("Lv.{0}", m_SelectBoss.RaidInfo.RaidLevel);

        if ( m_lbHpMin )
            m_lbHpMin.text      = NUtil.GetMoneyString( m_SelectBoss.RaidInfo.CurHP.ToString() );

        if ( m_lbHpMax )
            m_lbHpMax.text      = NUtil.GetMoneyString( m_SelectBoss.RaidInfo.MaxHP.ToString() );

        if ( m_slBossHp )
        {
            // Casting CurHP to float makes the division fractional; for example CurHP 2500 and
            // MaxHP 10000 set the slider to 0.25.
            float bossHp = (float)m_SelectBoss.RaidInfo.CurHP / m_SelectBoss.RaidInfo.MaxHP;
            m_slBossHp.value = bossHp;
        }

        if ( m_lbName && m_SelectBoss.m_CardInfo.Card_Data != null)
            m_lbName.text       = m_SelectBoss.m_CardInfo.Card_Data.GetCardNameNS();

        if ( m_lbDifficult != null )
            m_lbDifficult.text  =  NUtil.Localize( string.Format("Label_Difficulty_{0}_Color", m_SelectBoss.RaidInfoData.GetLevelOfDifficulty().ToString()) );

        if ( m_lbUserRank && m_Detailinfo != null )
            m_lbUserRank.text =  string.Format( NUtil.Localize("Format_Rankings"),  NUtil.GetMoneyString(m_Detailinfo.Rank.ToString()));

        if ( m_lbUserScore && m_Detailinfo != null )
            m_lbUserScore.text =  string.Format( NUtil.Localize("Format_Point"), NUtil.GetMoneyString(m_Detailinfo.Damage.ToString()));

        // With no attribute the sprite keeps whatever it showed before.
        if ( m_spAttribute && m_SelectBoss.RaidInfoData.m_Attribute != NAttribute.None)
        {
            m_spAttribute.spriteName = string.Format("elemental_{0}", m_SelectBoss.RaidInfoData.m_Attribute.ToString() );
            m_spAttribute.gameObject.SetActive(true);
        }

        if( m_btnReward && m_Detailinfo != null )
        {
            bool isRew = false;
            
            // The reward is claimable only when it has not been received yet, the raid has ended
            // and the player attacked at least once.
            if (m_Detailinfo.IsRecvReward == false && m_SelectBoss.RaidInfo.IsProgress == RaidProgress.End  && m_SelectBoss.RaidInfo.AttackCount > 0 )
            {
                isRew = true;
            }

            if (isRew)
            {
                if (m_SelectBoss.RaidInfo.IsProgress != RaidProgress.End || m_SelectBoss.RaidInfo.AttackCount <= 0)
                    isRew = false;
            }

            // The new marker follows the same condition as the reward button.
            if( m_spNew )
                m_spNew.gameObject.SetActive(isRew);

            m_btnReward.isEnabled = isRew;
        }

        if( m_spAttIcon != null )
        {
            int nCount = m_SelectBoss.RaidInfo.AttackCount;

            for( int i=0; i<m_spAttIcon.Length; i++ )
            {
                bool isAct = true;
                // For example, 3 icons with AttackCount 1 hide icon 0 and show icons 1 and 2.
                if( i < nCount )
                    isAct = false;

                m_spAttIcon[i].SetActive(isAct);
            }
            
        }

        if (m_SelectBoss != null)
        {
            // Both countdowns use server time.
            TimeSpan ts = m_EndTime - NSession.sm_Session.GetServerTimeNow();

            // A raid that has not started counts down to its start time instead of its end time.
            if (m_SelectBoss.RaidInfo.IsProgress == RaidProgress.Ready)
            {
                ts = m_SelectBoss.RaidInfo.StartDateTime - NSession.sm_Session.GetServerTimeNow();
            }

            // Negative spans are clamped to 0, so the state switch below sees exactly 0 once the
            // time has passed.
            m_Time = ts.TotalSeconds;
            if (m_Time <= 0)
                m_Time = 0;

            bool isReady = false;
            bool isEnd   = false;

            if( m_lbTimeText )
            {
                if(m_SelectBoss.RaidInfo.IsProgress == RaidProgress.Ready)
                {
                    m_lbTimeText.text = NUtil.Localize("Label_Raid_Ready_Time");
                }
                else
                {
                    m_lbTimeText.text = NUtil.Localize("Label_Raid_Remain_Time");
                }
            }

            if( m_lbTime )
                m_lbTime.text          = NDataManager.GetTimeText(m_Time, false);

            // End
            if (m_SelectBoss.RaidInfo.IsProgress == RaidProgress.End)
            {
                isEnd       = true;
            }
            else
            {
                switch (m_SelectBoss.RaidInfo.IsProgress)
                {
                    case RaidProgress.Ready :
                        {
                            // When the start time is reached the state switches locally to
                            // Progress. The Ready marker then stays off, and the next countdown
                            // runs toward the end time.
                            if (m_Time == 0)
                                m_SelectBoss.RaidInfo.IsProgress = RaidProgress.Progress;
                            else
                                isReady = true;
                        }
                        break;

                    case RaidProgress.Progress :
                        {
                            if (m_Time == 0)
                            {
                                isEnd = true;
                                // When a running raid reaches its end time it is marked End
                                // locally; no server call is made here.
                                m_SelectBoss.RaidInfo.IsProgress = RaidProgress.End;
                            }
                        }
                        break;
                }
            }

            // For an ended raid the localized end text replaces the time.
            if( m_lbTime && isEnd)
                m_lbTime.text = NUtil.Localize("Label_Raid_End");

            if( m_spEnd )
                m_spEnd.SetActive( isEnd );

            if( m_spReady )
                m_spReady.SetActive( isReady );


        }
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void LateUpdate()
    {

        {
            // Runs in LateUpdate so the countdown is refreshed after the frame's Update calls.
            if ( m_SelectBoss != null && m_SelectBoss.RaidInfo != null )
            {
                // Ticking only happens while the selected row's m_bRaidAct is set.
                if (m_SelectBoss.m_bRaidAct == true)
                {
                    DateTime SvrNow = NSession.sm_Session.GetServerTimeNow();

                    TimeSpan ts = m_EndTime - SvrNow;

                    if (m_SelectBoss.RaidInfo.IsProgress == RaidProgress.Ready)
                    {
                        ts = m_SelectBoss.RaidInfo.StartDateTime - SvrNow;
                    }

                    // When the value has not changed the label is not reformatted.
                    if (m_Time != ts.TotalSeconds)
                    {
                        m_Time = ts.TotalSeconds;

                        if (m_Time <= 0) 
                            m_Time = 0;

                        if( m_lbTime )
                            m_lbTime.text = NDataManager.GetTimeText(m_Time, false);

                        // When the countdown reaches zero, UpdateGui is called to advance the
                        // state and swap the markers and labels.
                        if (m_Time == 0)
                            UpdateGui();                
                    }                    
                }
            }
        }
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void OnClick_Reward()
    {
        if( NSession.sm_Session )
        {
            // Requests the reward for the selected raid's sequence; a boss must have been selected
            // first, or m_SelectBoss is null here.
            NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_RaidReward( m_SelectBoss.RaidInfo.RaidSeq ) );
        }
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void Onclick_RewardView()
    {
        // Opens the raid reward dialog through the raid manager's dialog stack.
        GameObject obj = NRaidManager.sm_Instance.PushDialog("bundle/gui/raid/NPanelRaidRewardDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
    }

    //==========================================================================================
    //
    //==========================================================================================
    public void Onclick_ToShop()
    {
        // The shop page is set before the scene load, so the shop opens on the raid page.
        NShopInven.sm_Instance.TryShopPage = NShopPage.ShopPage_Raid;

        if (NManagerBase.sm_BaseInstance != null)
        {
            // The stage to load is stored on the session before LoadToSceneStage runs.
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Shop;
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
        }
    }

    //==========================================================================================
    //
    //==========================================================================================
    public int GetSelectBossMaxHP()
    {
        if ( m_SelectBoss != null && m_SelectBoss.RaidInfo != null)
        {
            // Returns 0 when no boss is selected; otherwise MaxHP is cast to int.
            return (int)m_SelectBoss.RaidInfo.MaxHP;
        }

        return 0;
    }
}
