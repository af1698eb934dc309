/*
 * Drives one raid boss entry in a list. It fills the level, HP, time, attack-count, attribute and
 * difficulty widgets from a NetRaidInfo and keeps the countdown running. Setting RaidInfo looks up
 * the raid inventory entry, the raid table data and the boss card, then calls UpdateGui.
 * LateUpdate recomputes the remaining seconds each frame while m_bRaidAct is true and calls
 * UpdateGui when they reach zero, which moves the raid from Ready to Progress or from Progress to
 * End. Two flags, each cleared by a five-second coroutine, limit how often info and ranking
 * refreshes are allowed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NUpdateRaidBossInfo : MonoBehaviour
{
    public NRaidInstance m_RaidInst = null;
    public UILabel m_lbLevel = null;
    public UILabel m_lbHp = null;
    public UILabel m_lbTime = null;
    public UISlider m_sliderHp = null;
    public NUpdateCardInstInfo m_CardInfo = null;
    public GameObject m_spNew = null;
    public GameObject[] m_spAttack = null;
    public UISprite m_Attribute = null;
    public UILabel m_TxDifficult = null;

    protected NetRaidInfo m_RaidInfo = null;
    protected NRaidInfoData m_RaidInfoData = null;

    /// <summary>
    /// Set while an info refresh cooldown is running; StartRefalshTime(0) clears it after five
    /// seconds.
    /// </summary>
    protected bool m_bInfoReflashTime = false;
    /// <summary>
    /// Set while a ranking refresh cooldown is running; StartRefalshTime(1) clears it after five
    /// seconds.
    /// </summary>
    protected bool m_bRankReflashTiem = false;
    protected NetRaidDetailInfo m_RaidDetailInfo = null;
    protected List<RaidRankingInfo> m_RankList = null;

    public GameObject m_objSelect = null;
    public GameObject m_objEnd = null;
    public GameObject m_objReady = null;

    /// <summary>
    /// When false, LateUpdate skips the countdown; UpdateGui sets it true on every redraw and
    /// clears it only when the raid has ended and m_lbTime exists.
    /// </summary>
    public bool m_bRaidAct = true;

    [HideInInspector]
    public double m_Time = 0.0f;

    public NetRaidInfo RaidInfo
    {
        get { return m_RaidInfo; }
        set
        {
            m_RaidInfo = value;
            // Assigning reloads the table data and all widgets; assigning null only reruns
            // UpdateGui, which returns at once and leaves the earlier display in place.
            InitRaidBossInfo();
        }
    }

    public NRaidInfoData RaidInfoData
    {
        get { return m_RaidInfoData; }
    }

    public NetRaidDetailInfo RaidDetailInfo
    {
        get { return m_RaidDetailInfo; }
        set { m_RaidDetailInfo = value; }
    }

    public List<RaidRankingInfo> RankList
    {
        get { return m_RankList; }
        set { m_RankList = value; }
    }

    protected virtual void Awake()
    {
        InitCardInfo();
    }

    /// <summary>
    /// Blanks the labels, zeroes the slider and hides the end, select, attribute and ready objects,
    /// so an entry starts empty before any RaidInfo is set.
    /// </summary>
    public virtual void InitCardInfo()
    {
        if (m_lbLevel)
        {
            m_lbLevel.text = string.Empty;
        }

        if (m_lbHp)
        {
            m_lbHp.text = string.Empty;
        }

        if (m_lbTime)
        {
            m_lbTime.text = string.Empty;
        }

        if (m_sliderHp)
        {
            m_sliderHp.value = 0;
        }

        if (m_objEnd)
        {
            m_objEnd.SetActive(false);
        }

        if (m_objSelect)
        {
            m_objSelect.SetActive(false);
        }

        if (m_Attribute)
        {
            m_Attribute.gameObject.SetActive(false);
        }

        if (m_TxDifficult)
        {
            m_TxDifficult.text = string.Empty;
        }

        if (m_objReady)
        {
            m_objReady.SetActive(false);
        }
    }

    public void LateUpdate()
    {
        if (m_bRaidAct)
        {
            var now = NSession.sm_Session.GetServerTimeNow();
            // The countdown targets the end time, or the start time while the raid is Ready.
            TimeSpan tSpan = m_RaidInfo.EndDateTime - now;

            if (m_RaidInfo != null && m_RaidInfo.IsProgress == RaidProgress.Ready)
            {
                tSpan = m_RaidInfo.StartDateTime - now;
            }

            // TotalSeconds includes fractions, so this test usually passes every frame while time
            // remains.
            if (m_Time != tSpan.TotalSeconds)
            {
                m_Time = tSpan.TotalSeconds;

                // At zero, UpdateGui advances the state: a Ready raid becomes Progress and its end
                // time gives a new positive m_Time, while a Progress raid becomes End and this
                // loop stops when m_lbTime is set.
                if (m_Time <= 0)
                {
                    m_Time = 0;
                }

                if (m_lbTime)
                {
                    m_lbTime.text = NDataManager.GetTimeText(m_Time);
                }

                if (m_Time == 0)
                {
                    UpdateGui();
                }
            }
        }
    }

    public void InitRaidBossInfo()
    {
        if (m_RaidInfo != null)
        {
            // m_RaidInst is refreshed only when the NRaidInven instance exists.
            if (NRaidInven.sm_Instance)
                m_RaidInst = NRaidInven.sm_Instance.FindToIndex(m_RaidInfo.RaidSeq);

            if (NDataManager.sm_Instance.DATA_RAIDINFO_MAP != null &&
                NDataManager.sm_Instance.DATA_RAIDINFO_MAP.ContainsKey((int)m_RaidInfo.RaidIdx))
            {
                // m_RaidInfoData keeps its previous value when RaidIdx is not in the table.
                m_RaidInfoData = NDataManager.sm_Instance.DATA_RAIDINFO_MAP[(int)m_RaidInfo.RaidIdx];
            }

            if (m_RaidInfoData != null)
            {
                NStageData stageData = NDataManager.sm_Instance.FindStageData(m_RaidInfoData.m_StageIdx);
                if (stageData != null)
                {
                    int troopIdx = 0;
                    // The boss troop is taken from the first troop of the first spawn wave, and
                    // the card with the raid mob class in that troop becomes the displayed card.
                    troopIdx = stageData.m_SpawnWaveTroopList[0].m_TroopList[0];
                    NTroopData td = NDataManager.sm_Instance.FindTroopData(troopIdx);
                    NCardData cardData = td.FindCardDataByClass(NConstantsCS.Troops.Mob_Class_Raid);
                    if (cardData != null)
                    {
                        m_CardInfo.Card_Data = cardData;
                    }
                }
                else
                {
                    // A raid whose stage is missing shows a notice, but UpdateGui below still
                    // runs.
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"));
                }
            }
        }

        UpdateGui();
    }

    /// <summary>
    /// Redraws every widget from m_RaidInfo and advances the state when time runs out. The guard
    /// returns when m_RaidInfo is null, since the code below reads from it.
    /// </summary>
    public void UpdateGui()
    {
        if (m_RaidInfo == null)
        {
            return;
        }

        if (m_lbLevel)
        {
            m_lbLevel.text = string.Format("Lv.{0}", m_RaidInfo.RaidLevel);
        }

        // HP ratio for the slider; for example 2500 of 10000 gives 0.25, shown as 25.00%. Negative
        // ratios are clamped to zero.
        float fHP = (float)m_RaidInfo.CurHP / m_RaidInfo.MaxHP;

        if (fHP <= 0)
        {
            fHP = 0;
        }

        if (m_lbHp)
        {
            m_lbHp.text = string.Format("{0:F2}%", fHP * 100f);
        }

        if (m_sliderHp)
        {
            m_sliderHp.value = fHP;
        }

        if (m_spNew && m_RaidInst != null)
        {
            m_spNew.gameObject.SetActive(m_RaidInst.m_bNew);
        }

        TimeSpan tSpan = m_RaidInfo.EndDateTime - NSession.sm_Session.GetServerTimeNow();

        if (m_RaidInfo != null && m_RaidInfo.IsProgress == RaidProgress.Ready)
        {
            tSpan = m_RaidInfo.StartDateTime - NSession.sm_Session.GetServerTimeNow();
        }

        m_Time = tSpan.TotalSeconds;

        if (m_Time <= 0f)
        {
            m_Time = 0f;
        }

        bool bReady = false;
        bool bEnd = false;

        if (m_lbTime)
        {
            m_lbTime.text = NDataManager.GetTimeText(m_Time);
        }

        // The countdown is switched back on here and turned off below only when the raid has
        // ended.
        m_bRaidAct = true;

        if (m_RaidInfo.IsProgress == RaidProgress.End)
        {
            bEnd = true;
        }
        else
        {
            // Ready and Progress move forward only when the countdown is zero; any other state
            // leaves both flags false.
            switch (m_RaidInfo.IsProgress)
            {
                case RaidProgress.Ready:
                    if (m_Time == 0)
                    {
                        // 레이드 시작 조건이 충족되어도 다른 Zone에서 여전히 Ready인 경우가 있다. 이런 경우 Progress로 업데이트 한다.
                        m_RaidInfo.IsProgress = RaidProgress.Progress;
                    }
                    else
                    {
                        bReady = true;
                    }
                    break;
                case RaidProgress.Progress:
                    if (m_Time == 0)
                    {
                        bEnd = true;
                        m_RaidInfo.IsProgress = RaidProgress.End;
                    }
                    break;
            }
        }

        if (m_lbTime)
        {
            if (bEnd)
            {
                m_bRaidAct = false;
                m_lbTime.text = NUtil.Localize("Label_Raid_End");
            }
        }

        if (m_objReady)
        {
            m_objReady.SetActive(bReady);
        }

        if (m_objEnd)
        {
            m_objEnd.SetActive(bEnd);
        }

        if (m_spAttack != null)
        {
            for (int i = 0; i < m_spAttack.Length; ++i)
            {
                // Markers at indexes below AttackCount are hidden and the rest are shown; with
                // AttackCount 2 and three markers, only the third is active.
                bool bDept = true;

                if (i < m_RaidInfo.AttackCount)
                    bDept = false;

                m_spAttack[i].SetActive(bDept);
            }
        }

        if (m_Attribute && m_RaidInfoData != null)
        {
            // The sprite name is elemental_ followed by the ToString text of the attribute value.
            m_Attribute.spriteName = string.Format("elemental_{0}", m_RaidInfoData.m_Attribute.ToString());
            m_Attribute.gameObject.SetActive(true);
        }

        if (m_TxDifficult && m_RaidInfoData != null)
        {
            // The difficulty label key embeds the ToString text of the difficulty value before it
            // is localized.
            m_TxDifficult.text = NUtil.Localize(string.Format("Label_Difficulty_{0}_Color",
                m_RaidInfoData.GetLevelOfDifficulty().ToString()));
        }
    }

    public void UpdateRaidState(float fTime)
    {
        if (fTime <= 0f)
        {
        }
    }

    //Raid Boss 선택
    public void OnClick_BossSelect()
    {
        if (NRaidInfoGui.sm_Instance)
        {
            // The detail panel and the boss list are each told about the selection when their
            // instance exists.
            NRaidInfoGui.sm_Instance.OpenRaidDetailInfo(this);
        }

        if (NRaidBossInvenGui.sm_Instance)
        {
            NRaidBossInvenGui.sm_Instance.UpdateSelect(this);
        }
    }


    /// <summary>
    /// Returns true whenever no info cooldown is running, even when the object is inactive and no
    /// cooldown is started; returns false during a cooldown.
    /// </summary>
    public bool CheckInfoReflashTime()
    {
        if (!m_bInfoReflashTime)
        {
            if (gameObject.activeSelf)
            {
                m_bInfoReflashTime = true;
                StartCoroutine(StartRefalshTime(0));
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike CheckInfoReflashTime, this returns false when the object is inactive, since Unity
    /// cannot start a coroutine on an inactive object.
    /// </summary>
    public bool CheckRankReflashTime()
    {
        if (!m_bRankReflashTiem && gameObject.activeSelf)
        {
            m_bRankReflashTiem = true;
            StartCoroutine(StartRefalshTime(1));

            return true;
        }

        return false;
    }

    public IEnumerator StartRefalshTime(int type)
    {
        // The cooldown is a fixed five seconds; type 0 clears the info flag, type 1 clears the
        // rank flag, and other types clear nothing.
        yield return new WaitForSeconds(5f);

        switch (type)
        {
            case 0:
                m_bInfoReflashTime = false;
                break;
            case 1:
                m_bRankReflashTiem = false;
                break;
        }
    }

    public void ShowSelect(bool show)
    {
        if (m_objSelect)
            m_objSelect.SetActive(show);
    }
}
