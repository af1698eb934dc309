/*
 * Shows one lobby notification, a speech balloon with a 3D character. It picks by priority among
 * new hero cards, school, achievement, level-up and item-combine notices held by the inventory
 * singletons. The static PushPopup queues this popup when a source has pending notices. On Start
 * the instance collects the chosen type into m_LobbyNotifyList and calls PlayLobbyNotify, which
 * renders the first entry, clears every source's pending state and empties the list. OnClick_Ok
 * plays again, normally finding the list empty and closing. OnClick_GetPost opens the screen for
 * the shown type, re-queues if needed, and closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class NLobbyNotifyManagerGui : NGuiBase
{
    /// <summary>
    /// Kinds of notification the popup can show; None marks that nothing is being displayed and is
    /// set by OnClick_Ok before replaying.
    /// </summary>
    public enum NLobbyNotifyType
    {
        None = 0,
        UserLevelUp,
        Achievement,
        School,
        NewHero,
        ItemCombine,
    }
    
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no popup instance is alive.
    /// </summary>
    public static NLobbyNotifyManagerGui sm_Instance = null;

    /// <summary>
    /// Prefab paths for the 3D character, indexed by Push3DLive: 0 for level-up, 1 for achievement,
    /// school and new hero, 2 for item combine; an empty entry or an index past the end shows no
    /// character.
    /// </summary>
    public string[]         m_3DLivePathList;
    public GameObject       m_FrameObj;

    public TweenAlpha       m_BgAlpha;
    public TweenAlpha       m_TalkFrameAlpha;

    public UILabel          m_txTalkBalloon;
    public UILabel          m_txTalkName;
    public NTutoTalkFrameGui m_TutoTalkFrameGui;

    /// <summary>
    /// Type shown by the last PlayLobbyNotify call; ShowAchieveReward reads it to choose the
    /// destination screen.
    /// </summary>
    protected NLobbyNotifyType m_CurrentNotifyType;
    protected NTutoLive3DGui m_TutoLive3DGui = null;

    public UILabel m_lbRewardConfirm;
    /// <summary>
    /// Filled only in Start and emptied at the end of each PlayLobbyNotify call, so only its first
    /// entry is ever displayed.
    /// </summary>
    protected List<NLobbyNotifyType> m_LobbyNotifyList;
    protected GameObject    m_CardNotiObj;
    /// <summary>
    /// Combine entry kept by PlayLobbyNotify so ShowAchieveReward can pick the crafting category;
    /// once set it is not replaced.
    /// </summary>
    protected NItemInven.NItemCombineNotify m_itemCombineNotify;
    /// <summary>
    /// First pending achievement shown; ShowAchieveReward uses its type to choose between the post
    /// box and an achievement tab.
    /// </summary>
    protected NAchieveInven.AchieveInstance m_achievementNotify;

    public NLobbyNotifyManagerGui()
    {
    }

    private void Awake()
    {
        sm_Instance = this;
        // Awake runs before Start, so the list exists before Start fills it.
        m_LobbyNotifyList = new List<NLobbyNotifyType>();
    }

    protected override void Start()
    {
        base.Start();
        
        // Becomes true as soon as any block below adds an entry, so every later, lower-priority
        // block is skipped; the order of the blocks is the priority order.
        bool bSchoolNonHero = false;
        
        // 그룹을 새로 지급한 경우에는 새로주인공 말풍선을 최우선
        if (bSchoolNonHero == false && NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.IsRemainCardNotify)
        {
            // Cards no longer found in the troop are collected here and removed after the loop,
            // because removing inside the index loop would shift and skip entries.
            List<NCardInstance> tempSync = new List<NCardInstance>();

            for (int i = 0; i < NCardTroopInven.sm_Instance.m_CardNotifyList.Count; i++)
            {
                NCardInstance cardInst = NCardTroopInven.sm_Instance.m_CardNotifyList[i];

                // One NewHero entry is added per card still in the troop, e.g. three found cards
                // give three entries, though only the first is shown.
                if (cardInst != null && NCardTroopInven.sm_Instance != null && 
                    NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardInst.Card_Seq) != null)
                    m_LobbyNotifyList.Add(NLobbyNotifyType.NewHero);
                else
                    tempSync.Add(cardInst);
            }

            for (int i = 0; i < tempSync.Count; i++)
                NCardTroopInven.sm_Instance.m_CardNotifyList.Remove(tempSync[i]);

            tempSync = null;

            // If every card was stale, nothing was added and the lower-priority checks still run.
            if (m_LobbyNotifyList.Count > 0)
                bSchoolNonHero = true;
        }

        if (bSchoolNonHero == false && NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.IsRemainSchoolNotify)
        {
            m_LobbyNotifyList.Add(NLobbyNotifyType.School);
            bSchoolNonHero = true;
        }

        if (bSchoolNonHero == false && NConfigManager.EnableAchieve && NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.IsRemainAchieveNotify)
        {
            m_LobbyNotifyList.Add(NLobbyNotifyType.Achievement);
            bSchoolNonHero = true;
        }

        if (bSchoolNonHero == false && NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.NotifyUserLevel)
        {
            // The level-up flag is reset as soon as it is queued.
            NUserInstance.sm_Instance.NotifyUserLevel = false;
            m_LobbyNotifyList.Add(NLobbyNotifyType.UserLevelUp);
            bSchoolNonHero = true;
        }

        if (bSchoolNonHero == false && NItemInven.sm_Instance != null && NItemInven.sm_Instance.ItemCombinePossibleList != null && 
            NItemInven.sm_Instance.ItemCombinePossibleList.Count > 0)
        {
            for (int i = 0; i < NItemInven.sm_Instance.ItemCombinePossibleList.Count; i++)
            {
                NItemInven.NItemCombineNotify itemCombineNotify = NItemInven.sm_Instance.ItemCombinePossibleList[i];
                // Only the first entry not yet shown in the lobby adds an ItemCombine entry, and
                // only when combining is enabled; the loop stops there either way.
                if (itemCombineNotify != null && !itemCombineNotify.m_LobbyNotify)
                {
                    if (NConfigManager.EnableCombine)
                        m_LobbyNotifyList.Add(NLobbyNotifyType.ItemCombine);
                    break;
                }
            }
           
            // The flag is set even when no entry was added, e.g. all entries already notified or
            // combining disabled.
            bSchoolNonHero = true;
        }

        // With an empty list PlayLobbyNotify closes the popup at once.
        PlayLobbyNotify();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
    
    /// <summary>
    /// Static so other screens can request the popup without an instance; it is queued only when at
    /// least one source still reports pending notices, and with flush true the popup manager is
    /// asked to show its queue right away.
    /// </summary>
    public static void PushPopup(bool flush = false)
    {
        if ((NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.NotifyUserLevel) || 
            (NConfigManager.EnableAchieve && NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.IsRemainNotify) ||
            (NConfigManager.EnableCombine && NItemInven.sm_Instance != null && NItemInven.sm_Instance.IsItemCombinePossibleLobbyNotify) ||
            (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.IsRemainCardNotify))
        {
            NPopupManager.sm_Instance.Add_Popup("bundle/gui/lobby/NLobbyNotifyManagerGui.prefab", NSceneStage.SceneStage_Lobby, 0.2f);
            if (flush)
                NPopupManager.sm_Instance.PushPopup();
        }
    }

    void Update()
    {
        
    }

    public override void OnClick_Close()
    {
        // The 3D character is closed before the base close so it does not outlive the popup.
        if (m_TutoLive3DGui != null)
        {
            m_TutoLive3DGui.CloseLive3DGui();
            m_TutoLive3DGui = null;
        }

        base.OnClick_Close();
    }

    public void OnClick_Ok()
    {
        // The list was emptied by the previous play, so this replay normally ends in closing the
        // popup.
        m_CurrentNotifyType = NLobbyNotifyType.None;
        PlayLobbyNotify();
    }

    public void OnClick_GetPost()
    {
        // Order matters: the destination is chosen from m_CurrentNotifyType first, then PushPopup
        // re-queues this popup if new notices remain, then the popup closes.
        ShowAchieveReward();
        PushPopup();
        OnClick_Close();
    }

    protected void PlayLobbyNotify()
    {
        if (m_LobbyNotifyList.Count == 0)
        {
            OnClick_Close();
            return;
        }

        // Only the first queued type is displayed; the rest of the list is discarded at the end of
        // this method.
        m_CurrentNotifyType = m_LobbyNotifyList[0];

		switch (m_CurrentNotifyType)
		{
			case NLobbyNotifyType.UserLevelUp :
				Push3DLive(0);

				if (m_TutoTalkFrameGui != null)
				{
					m_TutoTalkFrameGui.SetTalkName(NUtil.Localize("Card_NS_92"));

                    string ballonText = string.Format(NUtil.Localize("Lobby_Notify_LevelUp"), NUserInstance.sm_Instance.UserLevel);
                    // The balloon text is split on spaces and handed to the talk frame as a word
                    // list.
                    m_TutoTalkFrameGui.SetTalkWordList(ballonText.Split(' '), true);
				}
				break;

			case NLobbyNotifyType.Achievement :
				Push3DLive(1);
				if (m_TutoTalkFrameGui != null)
				{
					m_TutoTalkFrameGui.SetTalkName(NUtil.Localize("Card_NS_151"));

                    // The first pending achievement is shown; with more pending, a line with the
                    // rest is appended, e.g. 4 pending reports 3.
                    if (NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.m_AchieveNotifyList.Count > 0)
                        m_achievementNotify = NAchieveInven.sm_Instance.m_AchieveNotifyList[0];

                    if (m_achievementNotify != null)
                    {
                        string ballonText = string.Format(NUtil.Localize("Lobby_Notify_Achievement"), m_achievementNotify.m_Data.GetAchieveTarget(m_achievementNotify.Step));
                        if(NAchieveInven.sm_Instance.m_AchieveNotifyList.Count > 1)
                            ballonText = ballonText + string.Format("\n그외 {0}개 완료한 달성이 있습니다.", (NAchieveInven.sm_Instance.m_AchieveNotifyList.Count -1));

                        m_TutoTalkFrameGui.SetTalkWordList(ballonText.Split(' '), true);
                    }

                    // Cleared here even if no text was built; ClearLobbyNotify below clears it
                    // again.
                    if (NAchieveInven.sm_Instance != null)
                        NAchieveInven.sm_Instance.m_AchieveNotifyList.Clear();
                }
				break;
                
            case NLobbyNotifyType.School:
                Push3DLive(1);
                if (m_TutoTalkFrameGui != null)
                {
                    m_TutoTalkFrameGui.SetTalkName(NUtil.Localize("Card_NS_151"));

                    NAchieveInven.AchieveInstance schoolNotify = null;

                    // Same pattern as the achievement case: the first school entry is described
                    // and the count of the others, total minus one, is appended.
                    if (NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.m_SchoolNotifyList.Count > 0)
                        schoolNotify = NAchieveInven.sm_Instance.m_SchoolNotifyList[0];

                    if (schoolNotify != null)
                    {
                        string ballonText = string.Format(NUtil.Localize("Lobby_Notify_School"), schoolNotify.m_Data.GetAchieveDesc(schoolNotify.Step));
                        if (NAchieveInven.sm_Instance.m_SchoolNotifyList.Count > 1)
                            ballonText = ballonText + string.Format("\n그외 {0}개 완료한 학습이 있습니다.", (NAchieveInven.sm_Instance.m_SchoolNotifyList.Count - 1));

                        m_TutoTalkFrameGui.SetTalkWordList(ballonText.Split(' '), true);
                    }

                    if (NAchieveInven.sm_Instance != null)
                        NAchieveInven.sm_Instance.m_SchoolNotifyList.Clear();
                }
                break;

			case NLobbyNotifyType.NewHero :
				Push3DLive(1);
				if (m_TutoTalkFrameGui != null)
				{
					m_TutoTalkFrameGui.SetTalkName(NUtil.Localize("Card_NS_151"));

                    NCardInstance CardInst = null;
                    // Only the first pending card is shown, with a card display built from a
                    // prefab under m_FrameObj.
                    if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.m_CardNotifyList.Count > 0)
                        CardInst = NCardTroopInven.sm_Instance.m_CardNotifyList[0];
                    if (CardInst != null)
                    {
                        GameObject notiPrefab = AssetLoader.LoadAsset<GameObject>("bundle/gui/lobby/NLobbyCardNotify.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
                        if (notiPrefab != null)
                        {
                            // Any card display from an earlier play is destroyed first, so at most
                            // one exists under the frame.
                            if (m_CardNotiObj != null)
                            {
                                Destroy(m_CardNotiObj);
                                m_CardNotiObj = null;
                            }

                            m_CardNotiObj = AddChild(m_FrameObj, notiPrefab, false);
                            if (m_CardNotiObj != null)
                            {
                                NUpdateCardInstInfo update_inst_info = m_CardNotiObj.GetComponent<NUpdateCardInstInfo>();
                                update_inst_info.Card_Inst = CardInst;
                            }
                        }

                        string ballonText = string.Format(NUtil.Localize("Lobby_Notify_Achievement_GetHero"), CardInst.GetCardName());
                        m_TutoTalkFrameGui.SetTalkWordList(ballonText.Split(' '), true);
                    }

                    // The shown card is removed from the pending list; ClearLobbyNotify then
                    // empties the rest.
                    NCardTroopInven.sm_Instance.m_CardNotifyList.Remove(CardInst);
                }
				break;

            case NLobbyNotifyType.ItemCombine:
                // The confirm button label changes only for item combine.
                if (m_lbRewardConfirm)
                    m_lbRewardConfirm.text = NUtil.Localize("Label_Making");

                Push3DLive(2);
                if (m_TutoTalkFrameGui != null)
                {
                    m_TutoTalkFrameGui.SetTalkName(NUtil.Localize("Card_NS_11"));

                    if (NItemInven.sm_Instance != null)
                    {
                        // Every entry not yet shown in the lobby is marked as shown, and the first
                        // such entry is kept for the message and the crafting page.
                        for (int i = 0; i < NItemInven.sm_Instance.ItemCombinePossibleList.Count; i++)
                        {
                            NItemInven.NItemCombineNotify itemCombineNotify = NItemInven.sm_Instance.ItemCombinePossibleList[i];
                            if (itemCombineNotify != null && !itemCombineNotify.m_LobbyNotify)
                            {
                                itemCombineNotify.m_LobbyNotify = true;

                                if (m_itemCombineNotify == null)
                                    m_itemCombineNotify = itemCombineNotify;
                            }
                        }
                    }

                    if (m_itemCombineNotify != null && m_itemCombineNotify.m_ItemCombine.m_ItemData != null)
                    {
                        string ballonText = string.Format(NUtil.Localize("Lobby_Notify_ItemCombine"), m_itemCombineNotify.m_ItemCombine.m_ItemData.GetItemNameNS());

                        // The extra count is the whole list minus one, including entries notified
                        // earlier, e.g. 5 entries report 4.
                        if (NItemInven.sm_Instance.ItemCombinePossibleList.Count > 1)
                            ballonText = ballonText + string.Format("\n그외 {0}개 제작 가능한 아이템이 있습니다.", (NItemInven.sm_Instance.ItemCombinePossibleList.Count - 1));

                        m_TutoTalkFrameGui.SetTalkWordList(ballonText.Split(' '), true);
                    }
                }
                break;
		}

        // Every source is cleared after one notice is shown, so pending notices that were not
        // displayed are dropped rather than shown next time.
        ClearLobbyNotify();
        m_LobbyNotifyList.Clear();
    }

    /// <summary>
    /// Replaces the current 3D character with the prefab at idx, placed under m_FrameObj at unit
    /// scale and zero local position; the previous one is closed even when the new one cannot be
    /// loaded.
    /// </summary>
    private void Push3DLive(int idx)
    {
        if (m_TutoLive3DGui != null)
        {
            m_TutoLive3DGui.CloseLive3DGui();
            m_TutoLive3DGui = null;
        }

        if (m_FrameObj == null)
            return;

        if (m_3DLivePathList == null || idx >= m_3DLivePathList.Length)
            return;

        GameObject live3DPrefab = null;
        if(!string.IsNullOrEmpty(m_3DLivePathList[idx]))
            live3DPrefab = AssetLoader.LoadAsset<GameObject>(m_3DLivePathList[idx], true, GameLoad.CachingType.Mortality_LoadStep);
        
        if (live3DPrefab == null)
            return;
        
        GameObject live3D = GameObject.Instantiate(live3DPrefab);
        live3D.transform.parent = m_FrameObj.transform;
        live3D.transform.localScale = Vector3.one;
        live3D.transform.localPosition = Vector3.zero;

        // Kept so the next Push3DLive or OnClick_Close can close this character.
        m_TutoLive3DGui = live3D.GetComponent<NTutoLive3DGui>();
    }

    /// <summary>
    /// Sends the player to the screen for the notice last shown: the post box for level-up and
    /// system achievements, the achievement dialog on the matching tab, the school dialog, the hero
    /// screen, or item crafting filtered to possible recipes.
    /// </summary>
    public void ShowAchieveReward()
    {
        switch (m_CurrentNotifyType)
        {
            case NLobbyNotifyType.UserLevelUp:
                NPostInven.sm_Instance.TryGroupToInt32 = 0;

                if (NPopupManager.sm_Instance != null)
                    NPopupManager.sm_Instance.Add_Popup("bundle/gui/post/NPostBoxPrefab.prefab", NSceneStage.SceneStage_Lobby, 0.2f);
                NPopupManager.sm_Instance.PushPopup();
                break;

            case NLobbyNotifyType.Achievement:
                if (m_achievementNotify != null)
                {
                    if (m_achievementNotify.AchieveType == NAchieveType.System)
                    {
                        NPostInven.sm_Instance.TryGroupToInt32 = 0;

                        if (NPopupManager.sm_Instance != null)
                            NPopupManager.sm_Instance.Add_Popup("bundle/gui/post/NPostBoxPrefab.prefab", NSceneStage.SceneStage_Lobby, 0.2f);
                        NPopupManager.sm_Instance.PushPopup();
                    }
                    else
                    {
                        // The tab is set on the achievement inventory before the dialog is queued;
                        // types not listed keep the previous tab.
                        switch (m_achievementNotify.AchieveType)
                        {
                            case NAchieveType.Normal: NAchieveInven.sm_Instance.TryAchievePage = NAchieveDlgGui.AchieveTab.Normal; break;
                            case NAchieveType.Daily: case NAchieveType.DailyAll: NAchieveInven.sm_Instance.TryAchievePage = NAchieveDlgGui.AchieveTab.Day; break;
                            case NAchieveType.Weekly: case NAchieveType.WeeklyAll: NAchieveInven.sm_Instance.TryAchievePage = NAchieveDlgGui.AchieveTab.Weeks; break;
                            case NAchieveType.Monthly: NAchieveInven.sm_Instance.TryAchievePage = NAchieveDlgGui.AchieveTab.Month; break;
                            case NAchieveType.Adventure: NAchieveInven.sm_Instance.TryAchievePage = NAchieveDlgGui.AchieveTab.Adventure; break;
                            case NAchieveType.Event: NAchieveInven.sm_Instance.TryAchievePage = NAchieveDlgGui.AchieveTab.Event; break;
                        }
                        if (NPopupManager.sm_Instance != null)
                            NPopupManager.sm_Instance.Add_Popup("bundle/gui/achievement/NAchievementDlgPrefab.prefab", NSceneStage.SceneStage_Lobby, 0.2f);
                        NPopupManager.sm_Instance.PushPopup();
                    }
                }
			    break;

            case NLobbyNotifyType.School:
                // The school dialog is added only if it is not already open; PushPopup is called
                // either way.
                if (NPopupManager.sm_Instance != null && NAdventureSchoolDlgGui.sm_Instance == null)
                    NPopupManager.sm_Instance.Add_Popup("bundle/gui/achievement/NPanelAdvSchoolDlgPrefab.prefab", NSceneStage.SceneStage_Lobby, 0.2f);
                NPopupManager.sm_Instance.PushPopup();
                break;

            case NLobbyNotifyType.NewHero:
                if (NRtLobbyManager.sm_RtInstance != null)
                    NRtLobbyManager.sm_RtInstance.ChangeToHero();
                break;

            case NLobbyNotifyType.ItemCombine:
                if (m_itemCombineNotify != null && m_itemCombineNotify.m_ItemCombine != null && m_itemCombineNotify.m_ItemCombine.m_ItemData != null)
                {
                    // Item types not listed leave TryCombinePage unchanged while the filter is
                    // still set to possible recipes.
                    switch (m_itemCombineNotify.m_ItemCombine.m_ItemData.m_ItemType)
                    {
                        case NItemType.Weapon: NItemInven.sm_Instance.TryCombinePage = NCombineCategory.Weapons; break;
                        case NItemType.Armor:
                        case NItemType.Gloves:
                        case NItemType.Shose: NItemInven.sm_Instance.TryCombinePage = NCombineCategory.Armors; break;
                        case NItemType.Ring:
                        case NItemType.Necklace: NItemInven.sm_Instance.TryCombinePage = NCombineCategory.Accessory; break;
                    }
                    NItemInven.sm_Instance.TryCombineFilter = NCombineFilter.Possible;

                    if (NRtLobbyManager.sm_RtInstance != null)
                        NRtLobbyManager.sm_RtInstance.ChangeToItemMake();
                }
                break;
        }
    }

    /// <summary>
    /// Marks every notice as consumed in all sources: resets the level-up flag, empties the
    /// achievement, school and card lists, and flags each combine entry as lobby-notified so the
    /// Start loop skips it next time.
    /// </summary>
    private void ClearLobbyNotify()
    {
        NUserInstance.sm_Instance.NotifyUserLevel = false;

        if (NAchieveInven.sm_Instance != null)
            NAchieveInven.sm_Instance.m_AchieveNotifyList.Clear();

        if (NAchieveInven.sm_Instance != null)
            NAchieveInven.sm_Instance.m_SchoolNotifyList.Clear();

        NCardTroopInven.sm_Instance.m_CardNotifyList.Clear();

        if (NItemInven.sm_Instance != null)
        {
            for (int i = 0; i < NItemInven.sm_Instance.ItemCombinePossibleList.Count; i++)
            {
                NItemInven.NItemCombineNotify itemCombineNotify = NItemInven.sm_Instance.ItemCombinePossibleList[i];
                if (itemCombineNotify != null && !itemCombineNotify.m_LobbyNotify)
                    itemCombineNotify.m_LobbyNotify = true;
            }
        }
    }
}
