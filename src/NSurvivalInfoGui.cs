/*
 * Shows the player's survival rank, last wave, play time, points, tier emblem, death-temple deck
 * cards and a season countdown. Start creates one card icon under each m_wgtIcon widget, keeps
 * their NUpdateCardInstInfo components in order and hides them; UpdateGuiByTroopsInfo later shows
 * entry i with the deck card at slot i+1. UpdateGui reads NDeathTempleInfo from NSurvivalInven,
 * requests troop info, and starts at most one UpdateTimer coroutine, tracked in m_UpdateTimer. The
 * coroutine redraws the remaining season time each second and clears the handle when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NSurvivalInfoGui : MonoBehaviour {
    public static NSurvivalInfoGui sm_Instance;
    public GameObject m_objIcon;
    public GameObject[] m_wgtIcon;
    /// <summary>
    /// Filled in widget order; a created icon without the component is skipped, so later entries
    /// shift down by one relative to m_wgtIcon.
    /// </summary>
    protected List<NUpdateCardInstInfo> m_DeathTempleCardInfo = new List<NUpdateCardInstInfo>();

    public UILabel m_txOverallRanking;
    public UILabel m_txTierRanking;
    public UILabel m_txLastWave;
    public UILabel m_txLastWaveTime;

    public UILabel m_txSurvivalPoint;
    public UILabel m_txTier;
    public UISprite m_sprTier;
    public UILabel m_txTierNum;

    public GameObject m_SeasonTimerGroup;
    public UILabel m_txEndSeasonTime;
    public UISlider m_SliderTime;
    public GameObject m_NoneSeasonGroup;

    public GameObject m_NewRewardMark;

    /// <summary>
    /// Non-null while a countdown coroutine is running, which stops UpdateGui from starting a
    /// second one.
    /// </summary>
    private IEnumerator m_UpdateTimer = null;

    private void Awake() {
        sm_Instance = this;
    }

    protected virtual void Start() {
        if (m_wgtIcon != null && m_objIcon) {
            for (int di = 0; di < m_wgtIcon.Length; di++) {
                GameObject card_prefab = NGuiBase.AddChild(m_wgtIcon[di], m_objIcon, false);
                if (card_prefab != null) {
                    NUpdateCardInstInfo card_info = card_prefab.GetComponent<NUpdateCardInstInfo>();
                    if (card_info != null) {
                        m_DeathTempleCardInfo.Add(card_info);
                    }
                    // Icons stay hidden until a deck card is assigned to them.
                    card_prefab.SetActive(false);
                }
            }
        }
    }

    protected virtual void OnDestroy() {
        sm_Instance = null;
    }

    private void OnDisable() {
        // Coroutines stop when the panel is disabled, so the next UpdateGui starts a new countdown.
        m_UpdateTimer = null;
    }
    public void UpdateGuiByTroopsInfo()
    {
        if (NCardTroopInven.sm_Instance == null || NCardTroopInven.sm_Instance.TroopDic == null)
            return;
        List<NCardInstance> deck_show_cards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_DeathTemple, NTroopsNo.TroopsNo_1);        
        if (deck_show_cards != null && m_DeathTempleCardInfo != null)
        {
            for (int i = 0; i < m_DeathTempleCardInfo.Count; i++)
            {
                // Deck slots are 1-based: entry 0 shows the card at slot 1.
                int target_slot = i + 1;
                NCardInstance card = deck_show_cards.Find(s => { return s.GetDeckSlotPos(TroopType.Troop_DeathTemple, NTroopsNo.TroopsNo_1) == target_slot; });
                // When no card sits at that slot, the entry is left as it was.
                if (card != null)
                {
                    m_DeathTempleCardInfo[i].gameObject.SetActive(true);
                    m_DeathTempleCardInfo[i].Card_Inst = card;
                }
            }            
        }
    }

	public void UpdateGui () {
        if (NSurvivalInven.sm_Instance == null)
        {
            Debug.LogError("NSurvivalInfoGui UpdateGui NSurvivalInven.sm_Instance is null");
            return;
        }
        if (NSurvivalInven.sm_Instance.m_DeathTempleInfo == null)
        {
            Debug.LogError("NSurvivalInfoGui UpdateGui NSurvivalInven.sm_Instance.m_DeathTempleInfo is null");
            return;
        }
        NDeathTempleInfo temple_info = NSurvivalInven.sm_Instance.m_DeathTempleInfo;
        // Tier and group are derived again from the points here rather than read from the stored
        // properties.
        Tier tier = NDataManager.FindDeathTempleTierByLP(temple_info.SurvivalPoint);
        TierGroup group = NDataManager.FindDeathTempleTierGroupByLP(temple_info.SurvivalPoint);

        string group_sprite = string.Empty;
        string tier_sprite = string.Empty;
        NPvpInfo.GetTierNames(group, tier, out group_sprite, out tier_sprite);
        if (m_sprTier != null)
        {
            m_sprTier.spriteName = group_sprite;
        }

        if (m_txTierNum != null)
        {
            // Champion shows no tier number.
            if (group == TierGroup.Champion)
            {
                m_txTierNum.text = string.Empty;
            }
            else
            {
                int tier_num_byte = NPvpInfo.ConvertTierNum(tier);
                // A tier number of 0 hides the label, though its text is still set.
                m_txTierNum.gameObject.SetActive(!(tier_num_byte == 0));
                m_txTierNum.text = tier_num_byte.ToString();
            }   
        }


        if (NCardTroopInven.sm_Instance != null) {            
            // A false return means no troop request was sent, so the held deck is shown now.
            if (!NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_DeathTemple)) {
                UpdateGuiByTroopsInfo();
            }            
        }
        ulong myRank = 0;
        ulong tierRank = 0;
        uint lastWave = 0;
        uint playTime = 0;
        uint totalPoint = 0;

        TierGroup tierGroup = TierGroup.None; 
        bool is_reward = false;        
        myRank = temple_info.m_myRank;
        tierRank = temple_info.m_tierRank;
        lastWave = temple_info.m_lastWave;
        playTime = temple_info.m_playTime;
        totalPoint = temple_info.SurvivalPoint;
        tierGroup = temple_info.SurvivalTierGroup;
        // Any nonzero reward id lights the new-reward mark.
        is_reward = temple_info.m_seasonReward != 0;

        if (m_NewRewardMark)
        {
            m_NewRewardMark.SetActive(is_reward);
        }
        if (m_txOverallRanking != null) {
            m_txOverallRanking.text = myRank.ToString();
        }

        if (m_txTierRanking != null) {
            m_txTierRanking.text = tierRank.ToString();
        }

        if (m_txLastWave != null) {
            m_txLastWave.text = lastWave.ToString();
        }

        if (m_txLastWaveTime != null) {            
            // Play time is in seconds, e.g. 125 becomes a TimeSpan of 2 minutes 5 seconds.
            m_txLastWaveTime.text = NUtil.GetTimeString(new System.TimeSpan(0, 0, (int)playTime));
        }

        if (m_txSurvivalPoint != null) {
            m_txSurvivalPoint.text = totalPoint.ToString();
        }

        if (m_txTier != null) {
            // The key is built from the enum name, e.g. TierGroup_Champion.
            m_txTier.text = NUtil.Localize(string.Format("TierGroup_{0}", tierGroup));
        }

        if(m_UpdateTimer == null)
        {
            m_UpdateTimer = UpdateTimer();
            StartCoroutine(m_UpdateTimer);
        }        
	}
    IEnumerator UpdateTimer()
    {
        NSurvivalInven inven = NSurvivalInven.sm_Instance;
        if (inven != null)
        {
            // Season state is read once up front to reset the labels and pick which group is
            // visible.
            bool isSeason = inven.m_DeathTempleInfo.IsSeason;

            if (m_txEndSeasonTime != null)
            {
                m_txEndSeasonTime.text = string.Empty;
            }
            if(m_SliderTime != null)
            {
                m_SliderTime.value = 0f;
            }
            if (m_NoneSeasonGroup != null)
            {
                m_NoneSeasonGroup.SetActive(!isSeason);
            }
            if (m_SeasonTimerGroup != null)
            {
                m_SeasonTimerGroup.SetActive(isSeason);
            }

            while (isSeason)
            {
                System.DateTime start = inven.m_DeathTempleInfo.m_SeasonStartTime;
                System.DateTime end = inven.m_DeathTempleInfo.m_SeasonEndTime;
                System.DateTime current = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
                System.TimeSpan season_duration = end - start;
                System.TimeSpan current_value = end - current;
                // Fraction of the season left: a 10-day season with 2.5 days remaining gives 0.25,
                // so the slider empties toward the end.
                float fTimeValue = (float)(current_value.TotalSeconds / season_duration.TotalSeconds);
                string remaind_time = NEncoder.TimeToString(current_value);
                if (m_txEndSeasonTime != null)
                {                    
                    m_txEndSeasonTime.text = string.Format(NUtil.Localize("Format_Remaind"), NEncoder.TimeToString(current_value));
                }
                if(m_SliderTime != null)
                {
                    m_SliderTime.value = fTimeValue;                    
                }
                // Redraw once per second.
                yield return new WaitForSeconds(1.0f);
                // The loop stops when the inventory instance is gone or the season window has
                // passed.
                isSeason = NSurvivalInven.sm_Instance != null && inven.m_DeathTempleInfo.IsSeason;
            }

            if (m_txEndSeasonTime != null)
            {
                m_txEndSeasonTime.text = string.Empty;
            }
            if(m_SliderTime != null)
            {
                m_SliderTime.value = 0f;
            }
        }

        // Clearing the handle lets the next UpdateGui start a fresh countdown.
        m_UpdateTimer = null;
        yield break;
    }
}
