/*
 * Scroll list of per-player battle statistics with a selectable category. On Start it adds one row
 * per deck-manager player, ordered by deck slot. The toggle callbacks change the category, and the
 * property setter asks every row to refresh. GetMaxValue gives the rows a shared maximum for a
 * category, never below 1000.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPanelBattleStatisticDlg : NAddScrollViewItem
{
    /// <summary>
    /// Category handled in GetMaxValue, where Damage means Ad plus Ap.
    /// </summary>
    public enum NBattleStatisticType
    {
        Damage = 0,
        Ad = 1,
        Ap = 2,
        OnHit = 3,
        Heal = 4,
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, with no check of which instance it points to.
    /// </summary>
    public static NPanelBattleStatisticDlg sm_Instance = null;
    
    protected NBattleStatisticType m_BattleStatisticType = NBattleStatisticType.Damage;
    
    /// <summary>
    /// Setting the category refreshes every row at once, even when the value does not change.
    /// </summary>
    public  NBattleStatisticType BattleStatisticType { get { return m_BattleStatisticType; } set { m_BattleStatisticType = value; UpdateBattleStatistic(); } }

    // Use this for initialization
    protected virtual void Awake()
    {
        sm_Instance = this;
    }
    protected override void Start()
    {
        base.Start();
        UpdateBattleStatisticDlg();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    void UpdateBattleStatisticDlg()
    {
        // Existing rows are cleared first, so a rebuild does not duplicate rows.
        ClearScrollView();

        if (NDeckManager.sm_Instance != null)
        {
            // Copied so the sort by ascending deck slot leaves the deck manager's list in its own
            // order.
            List<NPlayerStateInfo> sortPlayerList = new List<NPlayerStateInfo>();
            sortPlayerList.AddRange(NDeckManager.sm_Instance.m_PlayerList);
            
            //deck slot
            sortPlayerList.Sort((a,b) => (a.m_DeckSlot - b.m_DeckSlot));
            for (int i = 0; i < sortPlayerList.Count; ++i)
            {
                NPlayerStateInfo state = sortPlayerList[i];
                if (state == null)
                    continue;

                // A row that fails to spawn, or lacks NBattleStatisticObjGui, gets no player info.
                GameObject objBattleStatisticRankGui = AddItemSelf();
                if (objBattleStatisticRankGui == null )
                    continue;

                NBattleStatisticObjGui battleStatisticObjGui = objBattleStatisticRankGui.GetComponent<NBattleStatisticObjGui>();
                if (battleStatisticObjGui == null)
                    continue; 

                battleStatisticObjGui.PlayerStateInfo = state;
            }
        }

        ResetPosition();
    }

    void UpdateBattleStatistic()
    {
        // Rows are found as children of mGrid, so only objects under the grid are refreshed.
        if (mGrid == null)
            return;

        for (int i = 0; i < mGrid.transform.childCount ; ++i)
        {
            Transform tsfDetailObject = mGrid.transform.GetChild(i);
            NBattleStatisticObjGui battleStatisticObjGui = tsfDetailObject.GetComponent<NBattleStatisticObjGui>();
            if (battleStatisticObjGui != null)
                battleStatisticObjGui.UpdateBattleStatisticObjGui();
        }
    }

    #region UI callback
    /// <summary>
    /// Each toggle handler acts only when its toggle turns on, so the toggle turning off in the
    /// same group does not change the category.
    /// </summary>
    public void OnToggle_BattleStatistic_Damage(UIToggle tg)
    {
        if (tg != null && tg.value)
        {
            BattleStatisticType = NBattleStatisticType.Damage;
        }
    }

    public void OnToggle_BattleStatistic_Ad(UIToggle tg)
    {
        if (tg != null && tg.value)
        {
            BattleStatisticType = NBattleStatisticType.Ad;
        }
    }

    public void OnToggle_BattleStatistic_Ap(UIToggle tg)
    {
        if (tg != null && tg.value)
        {
            BattleStatisticType = NBattleStatisticType.Ap;
        }
    }

    public void OnToggle_BattleStatistic_OnHit(UIToggle tg)
    {
        if (tg != null && tg.value)
        {
            BattleStatisticType = NBattleStatisticType.OnHit;
        }
    }

    public void OnToggle_BattleStatistic_Heal(UIToggle tg)
    {
        if (tg != null && tg.value)
        {
            BattleStatisticType = NBattleStatisticType.Heal;
        }
    }
    #endregion

    /// <summary>
    /// Starts at 1000, so while a deck manager exists the result is never below that. Example: Ad
    /// values 400 and 1500 give 1500, while 300 and 700 give 1000. With no deck manager it returns
    /// 0.
    /// </summary>
    public int GetMaxValue(NBattleStatisticType battleStatisticType)          
    {
        if (NDeckManager.sm_Instance == null)
            return 0;

        const int defaultValue = 1000;
        int maxValue = defaultValue;
        for (int i = 0; i < NDeckManager.sm_Instance.m_PlayerList.Count; i++)
        {
            NPlayerStateInfo state = NDeckManager.sm_Instance.m_PlayerList[i];
            if (state == null)
                continue; 
            
            switch (battleStatisticType)
            {
                case NBattleStatisticType.Damage:           
                    // Compares each player's Ad+Ap sum; for example, 600+500 = 1100 replaces the
                    // 1000 default.
                    if (maxValue < state.m_AttAd + state.m_AttAp)
                        maxValue = state.m_AttAd + state.m_AttAp;
                    break;

                case NBattleStatisticType.Ad:
                    if (maxValue < state.m_AttAd)
                        maxValue = state.m_AttAd;
                    break;

                case NBattleStatisticType.Ap:
                    if (maxValue < state.m_AttAp)
                        maxValue = state.m_AttAp;
                    break;

                case NBattleStatisticType.OnHit:
                    if (maxValue < state.m_OnHit)
                        maxValue = state.m_OnHit;
                    break;

                case NBattleStatisticType.Heal:
                    if (maxValue < state.m_Heal)
                        maxValue = state.m_Heal;
                    break;
            }
        }
        return maxValue;
    }
}
