/*
 * Drives the item panel for awakening, amplifying and ability conversion, reached from the
 * inventory. UpdateByItemInst reads the item's grade, added buffs and amplify level, and
 * classifies them with GetCurrentAwakenItemState, which can also clamp the shared counters. It
 * then fills the option list, the before/after ability labels for the panel's current step, the
 * material counters and the stone and gold costs. The click handlers check stones, confirm, top up
 * gold through an exchange dialog that calls them back by name, and then start the session request
 * or open the amplify confirm dialog.
 */
using System.Collections.Generic;
using UnityEngine;

// NPanelAwakenItemGui 인스턴스 인벤에서 각성에 들어갈때 item 정보 매니저
public class NUpdateAwakenItemInfo : NUpdateItem
{
    /// <summary>
    /// Result of GetCurrentAwakenItemState and the key the cost helpers switch on.
    /// AIS_ABILITYCONVERT is returned only once the amplify level reaches the maximum; otherwise it
    /// only selects the conversion cost formula.
    /// </summary>
    public enum AWAKEN_ITME_STATE
    {
        AIS_AWAKEN = 0,
        AIS_AMPLIFY = 1,
        AIS_ABILITYCONVERT = 2,
    }

    /// <summary>
    /// Option list; each refresh clears it, then adds one row per base buff, one per added buff and
    /// one for the skill description.
    /// </summary>
    public NAddScrollViewItem mNAddScrollViewItem;
    /// <summary>
    /// Created in Awake from m_objInfoPrefab; stays null when either prefab field is unset or the
    /// component is missing, so every use null-checks it.
    /// </summary>
    public NUpdateItemInfo m_itemInfo;

    public UILabel m_lbCurrentState;//현재 상태
    public UILabel m_lbNextState;//다음 상태

    /// <summary>
    /// Must hold at least as many labels as the item's added-buff maximum, because the step
    /// branches index them without a bounds check.
    /// </summary>
    public UILabel[] m_lbCurrentAbility;//현재어빌리티
    public UILabel[] m_lbNextAbility;//어빌리티 각성시

    public UISprite m_spConvertStone;// 바꾸기 버튼에 달려있는 스프라이트

    public UISprite m_spAwakenStone;
    public UISprite m_spAmplyStone;

    public UILabel m_lbConvertStoneCost;
    public UILabel m_lbAwakenStoneCost;
    public UILabel m_lbAmplyStoneCost;

    public UILabel m_lbConvertGoldCost;
    public UILabel m_lbAwakenGoldCost;
    public UILabel m_lbAmplyGoldCost;

    public UIButton m_btnAwaken;
    public UIButton m_btnAmplify;//증폭
    public UIButton m_btnAbilityConvert;//어빌리티 바꾸기

    /// <summary>
    /// Count of added buffs on the item, clamped to m_Max_Opt_Cnt by GetCurrentAwakenItemState;
    /// every cost and click handler reads this clamped value.
    /// </summary>
    private int m_AddBuffCnt = 0;
    /// <summary>
    /// Number of added-buff slots, derived from item grade in UpdateByItemInst.
    /// </summary>
    private int m_Max_Opt_Cnt = 0;
    /// <summary>
    /// Current amplify level, overwritten on every refresh and clamped to the maximum amplify level
    /// when the item reaches AIS_ABILITYCONVERT.
    /// </summary>
    private int m_AmplifyCnt = 1;

    public GameObject m_wgInfoBase = null;
    public GameObject m_objInfoPrefab = null;

    //증폭 수호권 부분
    public UISprite m_spStone;
    public UISprite m_spProtectTicket;

    public UILabel m_lpStoneValue;
    public UILabel m_lpTicketValue;


    /// <summary>
    /// Runs before any refresh, so m_itemInfo exists by the time UpdateByItemInst hands it the item
    /// instance.
    /// </summary>
    public void Awake()
    {
        if (m_wgInfoBase != null && m_objInfoPrefab != null)
        {
            GameObject obj = NGUITools.AddChild(m_wgInfoBase, m_objInfoPrefab);

            if (obj != null)
            {
                m_itemInfo = obj.GetComponent<NUpdateItemInfo>();
            }
        }
    }

    /// <summary>
    /// Returns the panel to a blank state: the list is emptied and the state labels, all three
    /// buttons and every ability label are hidden, so a refresh shows only what the current item
    /// needs.
    /// </summary>
    public override void InitItemInfo()
    {
        base.InitItemInfo();

        if (mNAddScrollViewItem != null)
            mNAddScrollViewItem.ClearScrollView();

        if (m_lbCurrentState != null)
            m_lbCurrentState.gameObject.SetActive(false);

        if (m_lbNextState != null)
            m_lbNextState.gameObject.SetActive(false);

        if (m_btnAwaken != null)
            m_btnAwaken.gameObject.SetActive(false);

        if (m_btnAmplify != null)
            m_btnAmplify.gameObject.SetActive(false);

        if (m_btnAbilityConvert != null)
            m_btnAbilityConvert.gameObject.SetActive(false);

        if (m_lbCurrentAbility != null)
        {
            for (int i = 0; i < m_lbCurrentAbility.Length; i++)
            {
                // Every array element must be assigned; a null entry throws here.
                m_lbCurrentAbility[i].gameObject.SetActive(false);
            }
        }

        if (m_lbNextAbility != null)
        {
            for (int i = 0; i < m_lbNextAbility.Length; i++)
            {
                m_lbNextAbility[i].gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {

    }

    public void OnDestroy()
    {

    }

    // 매니저에서 호출해 줄 메서드들은 protected 화
    protected override void UpdateByItemInst()
    {
        // Reset comes first so list rows and ability labels from the previous item don't
        // accumulate or stay visible.
        InitItemInfo();

        base.UpdateByItemInst();

        if (m_itemInfo != null)
        {
            m_itemInfo.Item_Inst = this.mItemInst;
        }

        // Example: grade 5 gives 3 slots, grade 2 gives 0; below grade 2 the value is negative,
        // GetCurrentAwakenItemState then sets the buff count negative too, and the label section
        // below is skipped.
        m_Max_Opt_Cnt = this.mItemInst.GetItemGrade() - 2;

        if (this.mItemInst.BaseInfo.buffs == null)
        {
            m_AddBuffCnt = 0;
        }
        else
        {
            m_AddBuffCnt = this.mItemInst.BaseInfo.buffs.Count;
        }

        m_AmplifyCnt = this.mItemInst.GetItemAmplify();

        if (m_lbConvertStoneCost != null) m_lbConvertStoneCost.text = string.Empty;
        if (m_lbAwakenStoneCost != null) m_lbAwakenStoneCost.text = string.Empty;
        if (m_lbAmplyStoneCost != null) m_lbAmplyStoneCost.text = string.Empty;

        if (m_lbConvertGoldCost != null) m_lbConvertGoldCost.text = string.Empty;
        if (m_lbAwakenGoldCost != null) m_lbAwakenGoldCost.text = string.Empty;
        if (m_lbAmplyGoldCost != null) m_lbAmplyGoldCost.text = string.Empty;

        // These visibility checks run before GetCurrentAwakenItemState clamps the counters, so
        // they use the raw buff count; the switch below only toggles isEnabled on them.
        if (m_btnAwaken) m_btnAwaken.gameObject.SetActive(m_AddBuffCnt < this.m_Max_Opt_Cnt);
        if (m_btnAmplify) m_btnAmplify.gameObject.SetActive(m_AddBuffCnt >= this.m_Max_Opt_Cnt);
        if (m_btnAbilityConvert) m_btnAbilityConvert.gameObject.SetActive(m_AddBuffCnt > 0);

        // Side effect: this call can rewrite m_AddBuffCnt and m_AmplifyCnt, so everything after it
        // works with clamped values.
        AWAKEN_ITME_STATE awakenState = GetCurrentAwakenItemState(m_AddBuffCnt, m_AmplifyCnt);

        switch (awakenState)
        {
            case AWAKEN_ITME_STATE.AIS_AWAKEN:
                {
                    SetButton(m_btnAwaken, true);
                    break;
                }

            case AWAKEN_ITME_STATE.AIS_AMPLIFY:
            case AWAKEN_ITME_STATE.AIS_ABILITYCONVERT:
                {
                    // Amplify stays visible at the maximum level but is disabled; clicking it is
                    // also guarded in OnClick_Amplify.
                    if (m_AmplifyCnt < NConstantsCS.ItemBuffAwaken.ITEM_BUFF_MAX_AMPLIFY_LEVEL)
                    {
                        SetButton(m_btnAmplify, true);
                    }
                    else
                    {
                        SetButton(m_btnAmplify, false);
                    }

                    // In both states handled here the count was just set to m_Max_Opt_Cnt, so
                    // conversion is enabled.
                    if (m_AddBuffCnt == this.m_Max_Opt_Cnt)
                    {
                        SetButton(m_btnAbilityConvert, true);
                    }
                    break;
                }
        }

        if (mNAddScrollViewItem != null)
        {
            float randAmp = 1f;

            int enhance = 0;
            int ItemAmplify = 0;

            if (mItemInst != null)
            {
                enhance = mItemInst.GetItemEnhance();
                ItemAmplify = mItemInst.GetItemAmplify();
                randAmp = mItemInst.GetRandAmp();
            }

            // Base options from the item data use the enhance level, with amplify 0 and a final
            // flag of 0; added buffs below pass the reverse (enhance 0, amplify level, flag 1).
            if (mItemData.m_BuffList != null)
            {
                foreach (NBuffData Err in mItemData.m_BuffList)
                {
                    GameObject obj = mNAddScrollViewItem.AddItemSelf();

                    if (obj != null)
                    {
                        NItemOptDescGui OptInfo = obj.GetComponent<NItemOptDescGui>();
                        if (OptInfo != null)
                        {
                            // Each row is filled by a coroutine running on this component, so rows
                            // complete over later frames and stop if this object is disabled or
                            // destroyed.
                            StartCoroutine(OptInfo.UpdateItemOptDescGuiCo(Err, randAmp, enhance, 0, 0));
                        }
                    }
                }
            }

            // Iterates the clamped count, so an item holding more buffs than slots shows only the
            // first m_Max_Opt_Cnt of them.
            for (int i = 0; i < m_AddBuffCnt; i++)
            {
                NBuffData buffData = NDataManager.sm_Instance.FindBuffData(this.mItemInst.BaseInfo.buffs[i].buffIdx);

                if (buffData != null)
                {
                    GameObject obj = mNAddScrollViewItem.AddItemSelf();

                    if (obj != null)
                    {
                        NItemOptDescGui OptInfo = obj.GetComponent<NItemOptDescGui>();
                        if (OptInfo != null)
                        {
                            StartCoroutine(OptInfo.UpdateItemOptDescGuiCo(buffData, randAmp, 0, m_AmplifyCnt, 1));//증폭 레벨로 넘기자
                        }
                    }
                }
            }

            // DevilCrystal items get no skill row even when skill data exists.
            if (mItemData.m_SkillData != null && mItemData.m_ItemType != NItemType.DevilCrystal)
            {
                GameObject obj = mNAddScrollViewItem.AddItemSelf();

                if (obj != null)
                {
                    // Skill level is one above enhance, e.g. enhance 3 describes level 4.
                    int level = 1;
                    if (mItemInst != null)
                    {
                        level += mItemInst.GetItemEnhance();
                    }

                    obj.SetActive(true);
                    NItemOptDescGui OptInfo = obj.GetComponent<NItemOptDescGui>();
                    if (OptInfo != null && OptInfo.m_txItemOptDesc != null)
                    {
                        OptInfo.m_txItemOptDesc.text = mItemData.m_SkillData.GetSkillDesc(null, level);
                    }
                }
            }

            // Called once after all rows are added so the list is laid out from its start.
            mNAddScrollViewItem.ResetPosition();
        }

        //Label 해당 상태에 맞는 텍스트로 변경

        if (m_AddBuffCnt >= 0)
        {
            // Assumes the label exists and that mItemInst and the panel singleton are set; none of
            // them is null-checked in this section.
            m_lbCurrentState.gameObject.SetActive(true);

            float aRand = 1f;
            int aEnhance = 0;
            int aAmplify = 0;

            aRand = mItemInst.GetRandAmp();

            // The panel's step decides which texts appear: plain status, before/after for a
            // conversion, or before/after for an amplify attempt.
            switch (NpanelAwakenItemGui.sm_Instance.EnhanceStep)
            {
                case NpanelAwakenItemGui.ENHANCE_STEP.STEP_NONE:
                    {
                        // Localized format takes the added count and the slot maximum, e.g. 2 and
                        // 3.
                        m_lbCurrentState.text = string.Format(NUtil.Localize("Amplify_0004"), m_AddBuffCnt, m_Max_Opt_Cnt);

                        int j = 0;
                        aAmplify = m_AmplifyCnt;
                        for (int i = 0; i < m_AddBuffCnt; i++)
                        {
                            m_lbCurrentAbility[j].gameObject.SetActive(true);
                            NBuffData buffData = NDataManager.sm_Instance.FindBuffData(this.mItemInst.BaseInfo.buffs[i].buffIdx);

                            if (buffData != null)
                            {
                                // Status view: one green line per added buff at the current
                                // amplify level; a buff index missing from data shows
                                // "NotExistBuff".
                                m_lbCurrentAbility[j].text = NDataManager.sm_Instance.GetItemBuffText(buffData, aRand, 0, aAmplify, 1, "[00FF00]");
                            }
                            else
                            {
                                m_lbCurrentAbility[j].text = "NotExistBuff";
                            }

                            j++;
                        }
                        break;
                    }

                case NpanelAwakenItemGui.ENHANCE_STEP.STEP_ABILTYCONVERT:
                    {
                        if (m_lbNextState)
                            m_lbNextState.gameObject.SetActive(true);

                        m_lbCurrentState.text = NUtil.Localize("Amplify_0006");
                        m_lbNextState.text = NUtil.Localize("Amplify_0007");

                        int k = 0;//현재 능력치 갱신변수
                        int h = 0;//다음 능력치 갱신변수
                        aAmplify = m_AmplifyCnt;
                        for (int i = 0; i < m_AddBuffCnt; i++)
                        {
                            bool abilityChangeBuff = false;
                            NBuffData prevBuffData = null;
                            NBuffData nextBuffData = null;
                            string buffStr2 = string.Empty;

                            // The panel's m_oldBuffList supplies the before side; if it is missing
                            // or has fewer buffs than index i, that current label shows
                            // "NotExistBuff".
                            if (NpanelAwakenItemGui.sm_Instance.m_oldBuffList != null &&
                                NpanelAwakenItemGui.sm_Instance.m_oldBuffList.BaseInfo != null &&
                                NpanelAwakenItemGui.sm_Instance.m_oldBuffList.BaseInfo.buffs.Count > i)
                            {
                                prevBuffData = NDataManager.sm_Instance.FindBuffData(NpanelAwakenItemGui.sm_Instance.m_oldBuffList.BaseInfo.buffs[i].buffIdx);
                            }

                            nextBuffData = NDataManager.sm_Instance.FindBuffData(this.mItemInst.BaseInfo.buffs[i].buffIdx);
                            // When the panel's check returns false for this buff, the next text
                            // gets a trailing red color tag appended below.
                            abilityChangeBuff = NpanelAwakenItemGui.sm_Instance.CheckBuffInfo(mItemInst.BaseInfo.buffs[i]);

                            m_lbCurrentAbility[k].gameObject.SetActive(true);

                            if (prevBuffData != null)
                            {
                                // Before and after lines use the same rand factor and amplify
                                // level, so only the buff identity differs between them.
                                m_lbCurrentAbility[k].text = NDataManager.sm_Instance.GetItemBuffText(prevBuffData, aRand, 0, aAmplify, 1, "[ffe5cc]");
                            }
                            else
                            {
                                m_lbCurrentAbility[k].text = "NotExistBuff";
                            }
                            k++;

                            //다음 예상 어빌리티를 보여줘야한다.
                            m_lbNextAbility[h].gameObject.SetActive(true);

                            if (nextBuffData != null)
                            {
                                buffStr2 = NDataManager.sm_Instance.GetItemBuffText(nextBuffData, aRand, 0, aAmplify, 1, "[00FF00]");

                                if (abilityChangeBuff == false)
                                {
                                    m_lbNextAbility[h].text = string.Format("{0}[ff0000]", buffStr2);
                                }
                                else
                                {
                                    m_lbNextAbility[h].text = buffStr2;
                                }
                            }
                            else
                            {
                                m_lbNextAbility[h].text = "NotExistBuff";
                            }

                            h++;
                        }
                        break;
                    }
                case NpanelAwakenItemGui.ENHANCE_STEP.STEP_AMPLIFY:
                    {
                        if (m_lbNextState)
                            m_lbNextState.gameObject.SetActive(true);

                        // m_bAmplify selects between two sets of texts and levels for the before
                        // and after columns.
                        if (NpanelAwakenItemGui.sm_Instance.m_bAmplify == true)
                        {
                            m_lbCurrentState.text = NUtil.Localize("Amplify_0008");
                            // At the maximum level the next-state label switches to the text also
                            // used by OnClick_Amplify's notice.
                            if (m_AmplifyCnt < NConstantsCS.ItemBuffAwaken.ITEM_BUFF_MAX_AMPLIFY_LEVEL)
                            {
                                m_lbNextState.text = NUtil.Localize("Amplify_0009");
                            }
                            else
                            {
                                m_lbNextState.text = NUtil.Localize("Amplify_0010");
                            }

                            // Example: new level 5 shows level 4 on the left and 5 on the right.
                            aEnhance = m_AmplifyCnt - 1;
                            aAmplify = m_AmplifyCnt;
                        }
                        else
                        {
                            m_lbCurrentState.text = NUtil.Localize("Amplify_0039");
                            m_lbNextState.text = NUtil.Localize("Amplify_0040");

                            // Falls back to the current level when the panel has no earlier item;
                            // otherwise uses that item's amplify level as the before value.
                            aEnhance = m_AmplifyCnt;

                            if (NpanelAwakenItemGui.sm_Instance != null &&
                                NpanelAwakenItemGui.sm_Instance.m_oldBuffList != null)
                            {
                                aEnhance = NpanelAwakenItemGui.sm_Instance.m_oldBuffList.GetItemAmplify();
                            }

                            // Example with a before level of 4: protection keeps 4, type 0 keeps
                            // 4, type 1 gives 3 (level 1 gives 0, never negative), type 2 gives 0;
                            // any other type leaves the initial 0.
                            if(NpanelAwakenItemGui.sm_Instance.m_isProtection == true)
                            {
                                aAmplify = aEnhance;
                            }
                            else
                            {
                                switch (NpanelAwakenItemGui.sm_Instance.m_amplifyType)
                                {
                                    case 0: aAmplify = aEnhance; break;
                                    case 1:
                                        aAmplify = aEnhance - 1;
                                        if (aAmplify <= 0)
                                            aAmplify = 0;
                                        break;
                                    case 2: aAmplify = 0; break;
                                }
                            }

                            
                        }

                        // j indexes both the buff list and the two label arrays and moves forward
                        // only after a row is filled.
                        int j = 0;

                        for (int i = 0; i < m_AddBuffCnt; i++)
                        {
                            NBuffData buffData1 = null;
                            string buffStr2 = string.Empty;

                           
                            buffData1 = NDataManager.sm_Instance.FindBuffData(this.mItemInst.BaseInfo.buffs[j].buffIdx);

                            if (buffData1 != null && m_lbCurrentAbility[j] != null && m_lbNextAbility[j] != null)
                            {
                                m_lbCurrentAbility[j].gameObject.SetActive(true);
                                m_lbNextAbility[j].gameObject.SetActive(true);
                                // The left column passes aEnhance in the amplify slot, so it
                                // always shows the before level and the right column the after
                                // level.
                                m_lbCurrentAbility[j].text = NDataManager.sm_Instance.GetItemBuffText(buffData1, aRand, 0, aEnhance, 1, "[ffe5cc]");


                                // In this branch the right-hand text is built with the red tag as
                                // its color argument; in the other it is green with a red tag
                                // appended.
                                if (NpanelAwakenItemGui.sm_Instance.m_bAmplify == false)
                                    buffStr2 = NDataManager.sm_Instance.GetItemBuffText(buffData1, aRand, 0, aAmplify, 1, "[ff0000]");
                                else
                                    buffStr2 = string.Format("{0}[ff0000]", NDataManager.sm_Instance.GetItemBuffText(buffData1, aRand, 0, aAmplify, 1, "[00ff00]"));

                                m_lbNextAbility[j].text = buffStr2;

                                j++;
                            }
                        }
                        break;
                    }
            }
        }

        // One lookup feeds the stone counter and all three cost icons; the result is dereferenced
        // without a null check.
        NItemData materialAmplifyData = NDataManager.sm_Instance.FindItemDataByType(NItemType.MaterialAmplify);

        if (m_spStone && NItemInven.sm_Instance)
        {
            m_spStone.atlas = materialAmplifyData.GetItemAtlas();
            m_spStone.spriteName = materialAmplifyData.GetItemSpriteName();
           
            int cntTmp = NItemInven.sm_Instance.GetHaveItemCount(materialAmplifyData.m_ItemIndex);

            if (m_lpStoneValue)
            {
                // The "#,###" format prints nothing for zero, so zero is written as "0"
                // explicitly; the same pattern is used for every counter and cost below.
                if (cntTmp > 0)
                {
                    m_lpStoneValue.text = string.Format("{0:#,###}", cntTmp);
                }
                else
                {
                    m_lpStoneValue.text = "0";
                }
            }
        }

        if (m_spProtectTicket && NItemInven.sm_Instance)
        {
            // Protection ticket count uses a second lookup by type; like the stone data, it is
            // dereferenced unchecked.
            NItemData protectData = NDataManager.sm_Instance.FindItemDataByType(NItemType.BrokeAmplifyProtect);
            m_spProtectTicket.atlas = protectData.GetItemAtlas();
            m_spProtectTicket.spriteName = protectData.GetItemSpriteName();

            int cntTmp = NItemInven.sm_Instance.GetHaveItemCount(protectData.m_ItemIndex);

            if (m_lpTicketValue)
            {
                if (cntTmp > 0)
                {
                    m_lpTicketValue.text = string.Format("{0:#,###}", cntTmp);
                }
                else
                {
                    m_lpTicketValue.text = "0";
                }
            }
        }

        //아이콘 얻어오기
        if (m_spConvertStone != null)
        {
            // All three cost icons show the same amplify material sprite as the stone counter.
            m_spConvertStone.atlas = materialAmplifyData.GetItemAtlas();
            m_spConvertStone.spriteName = materialAmplifyData.GetItemSpriteName();
        }

        if (m_spAwakenStone != null)
        {
            m_spAwakenStone.atlas = materialAmplifyData.GetItemAtlas();
            m_spAwakenStone.spriteName = materialAmplifyData.GetItemSpriteName();
        }

        if (m_spAmplyStone != null)
        {
            m_spAmplyStone.atlas = materialAmplifyData.GetItemAtlas();
            m_spAmplyStone.spriteName = materialAmplifyData.GetItemSpriteName();
        }

        //비용표현

        if (m_lbConvertStoneCost != null)
        {
            // Costs use the counters after clamping, e.g. conversion with 3 added buffs costs 3
            // times the conversion stone factor.
            int cost = GetStoneCost(AWAKEN_ITME_STATE.AIS_ABILITYCONVERT, m_AddBuffCnt, m_AmplifyCnt);

            if (cost > 0)
            {
                m_lbConvertStoneCost.text = string.Format("{0:#,###}", cost);
            }
            else
            {
                m_lbConvertStoneCost.text = "0";
            }
        }


        if (m_lbAwakenStoneCost != null)
        {
            int cost = GetStoneCost(AWAKEN_ITME_STATE.AIS_AWAKEN, m_AddBuffCnt, m_AmplifyCnt);

            if (cost > 0)
            {
                m_lbAwakenStoneCost.text = string.Format("{0:#,###}", cost);
            }
            else
            {
                m_lbAwakenStoneCost.text = "0";
            }
        }



        if (m_lbAmplyStoneCost != null)
        {
            int cost = GetStoneCost(AWAKEN_ITME_STATE.AIS_AMPLIFY, m_AddBuffCnt, m_AmplifyCnt);

            if (cost > 0)
            {
                m_lbAmplyStoneCost.text = string.Format("{0:#,###}", cost);
            }
            else
            {
                m_lbAmplyStoneCost.text = "0";
            }
        }

        if (m_lbConvertGoldCost != null)
        {
            int goldCost = GetGoldCost(AWAKEN_ITME_STATE.AIS_ABILITYCONVERT, m_AddBuffCnt, m_AmplifyCnt);

            if (goldCost > 0)
            {
                m_lbConvertGoldCost.text = string.Format("{0:#,###}", goldCost);
            }
            else
            {
                m_lbConvertGoldCost.text = "0";
            }
        }

        if (m_lbAwakenGoldCost != null)
        {
            int goldCost = GetGoldCost(AWAKEN_ITME_STATE.AIS_AWAKEN, m_AddBuffCnt, m_AmplifyCnt);

            if (goldCost > 0)
            {
                m_lbAwakenGoldCost.text = string.Format("{0:#,###}", goldCost);
            }
            else
            {
                m_lbAwakenGoldCost.text = "0";
            }
        }

        if (m_lbAmplyGoldCost != null)
        {
            int goldCost = GetGoldCost(AWAKEN_ITME_STATE.AIS_AMPLIFY, m_AddBuffCnt, m_AmplifyCnt);

            if (goldCost > 0)
            {
                m_lbAmplyGoldCost.text = string.Format("{0:#,###}", goldCost);
            }
            else
            {
                m_lbAmplyGoldCost.text = "0";
            }
        }
    }//end of protected override void UpdateByItemInst()

    /// <summary>
    /// Below the slot maximum it returns AIS_AWAKEN with no side effects. Otherwise it clamps
    /// m_AddBuffCnt to the maximum and returns AIS_AMPLIFY, unless m_AmplifyCnt is above 0 and
    /// enhance has reached the maximum amplify level; then it clamps m_AmplifyCnt to that level and
    /// returns AIS_ABILITYCONVERT. Example: 2 buffs of 3 gives AIS_AWAKEN; 4 buffs of 3 sets the
    /// count to 3.
    /// </summary>
    public AWAKEN_ITME_STATE GetCurrentAwakenItemState(int buffCnt, int enhance)
    {
        AWAKEN_ITME_STATE retState = AWAKEN_ITME_STATE.AIS_AWAKEN;

        if (buffCnt >= this.m_Max_Opt_Cnt)
        {
            m_AddBuffCnt = m_Max_Opt_Cnt;
            retState = AWAKEN_ITME_STATE.AIS_AMPLIFY;
        }
        else
        {
            return retState;
        }

        // The greater-than-zero test reads the field while the level comparison reads the
        // parameter; UpdateByItemInst passes the field, so both agree there.
        if (retState == AWAKEN_ITME_STATE.AIS_AMPLIFY && m_AmplifyCnt > 0)
        {
            if (enhance >= NConstantsCS.ItemBuffAwaken.ITEM_BUFF_MAX_AMPLIFY_LEVEL)
            {
                m_AmplifyCnt = NConstantsCS.ItemBuffAwaken.ITEM_BUFF_MAX_AMPLIFY_LEVEL;
                retState = AWAKEN_ITME_STATE.AIS_ABILITYCONVERT;
                return retState;
            }

            return retState;
        }

        return retState;
    }//end of public AWAKEN_ITME_STATE GetCurrentAwakenItemState(int buffCnt, int enhance)

    #region 버튼 핸들러
    public void OnClick_Awaken()
    {
        // Ignores the click while the amplify protection dialog exists.
        if(NItemAmplifyProtectionGui.sm_Instance != null)
            return;

        // Only stones are checked before confirming; gold is checked after the yes answer in
        // SendItemAwaken.
        if (CostCheck(GetStoneCost(AWAKEN_ITME_STATE.AIS_AWAKEN, m_AddBuffCnt, m_AmplifyCnt)) == false)
        {
            return;
        }

        // NEventDelegate calls SendItemAwaken by name, so renaming that method would break the
        // confirmation.
        NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Amplify_YesNo_Ability_Enchant"), new NEventDelegate(this, "SendItemAwaken"), null);
    }//end of public void OnClick_Awaken()

    /// <summary>
    /// Stone cost is recomputed here rather than carried from the click, so it reflects the
    /// counters at the time of the yes answer.
    /// </summary>
    public void SendItemAwaken()
    {
        //골드 조건 확인
        int goldCost = GetGoldCost(AWAKEN_ITME_STATE.AIS_AWAKEN, m_AddBuffCnt, m_AmplifyCnt);

        // When gold is short, this opens a ruby-to-gold exchange and names this method as its
        // callback, then stops without sending.
        if (NUserInstance.CheckWealthBalance(WealthType.Gold, goldCost) == false)
        {
            //골드 바꾸기
            NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)goldCost, this, "SendItemAwaken");
            return;
        }

        List<NetUseMaterial> materialup = NItemInven.sm_Instance.GetNetUseMaterials(NItemType.MaterialAmplify, GetStoneCost(AWAKEN_ITME_STATE.AIS_AWAKEN, m_AddBuffCnt, m_AmplifyCnt));

        //AP 아이템 각성 꺼내기
        if (NSession.sm_Session != null)
        {
            // The request coroutine runs on the session object, so it does not depend on this
            // panel staying active.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemAwaken(mItemInst, materialup));
        }
    }//end of public void SendItemAwaken()

    public void OnClick_Amplify()
    {
        // Ignores the click while a yes/no box is open.
        if (NMessageBoxYesNo.sm_Instance != null)
            return;
        

        if (CostCheck(GetStoneCost(AWAKEN_ITME_STATE.AIS_AMPLIFY, m_AddBuffCnt, m_AmplifyCnt)) == false)
        {
            return;
        }

        int goldCost = GetGoldCost(AWAKEN_ITME_STATE.AIS_AMPLIFY, m_AddBuffCnt, m_AmplifyCnt);

        // Gold is checked before the maximum-level test, so a maxed item with too little gold gets
        // the exchange dialog rather than the notice; the exchange callback re-enters this
        // handler.
        if (NUserInstance.CheckWealthBalance(WealthType.Gold, goldCost) == false)
        {
            //골드 바꾸기
            NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)goldCost, this, "OnClick_Amplify");
            return;
        }

        //PS 아 만렙증폭이구나.
        if (m_AmplifyCnt >= NConstantsCS.ItemBuffAwaken.ITEM_BUFF_MAX_AMPLIFY_LEVEL)
        {
            // The maximum-level notice uses the same text as the next-state label at maximum
            // level.
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Amplify_0010"));
        }
        else
        {
            //증폭에 따른 강화석 소모량 만큼 리스트 만들어주기
            List<NetUseMaterial> materialup = NItemInven.sm_Instance.GetNetUseMaterials(NItemType.MaterialAmplify, GetStoneCost(AWAKEN_ITME_STATE.AIS_AMPLIFY, m_AddBuffCnt, m_AmplifyCnt));

            //AP 아이템 각성 꺼내기

            GameObject objectConfirm = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NPanelAmplifyCheckGuiPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
            // The pushed confirm dialog receives the item and the material list through its
            // Load_Gui coroutine, started on this component.
            NItemAmplifyProtectionGui buffInfomation = objectConfirm.GetComponent<NItemAmplifyProtectionGui>();

            if (buffInfomation != null)
            {
                StartCoroutine(buffInfomation.Load_Gui(mItemInst, materialup));
            }
        }


    }//end of public void OnClick_Amplify()

    public void OnClick_AbilityConvert()
    {
        // Same guard as OnClick_Awaken: no action while the protection dialog exists.
        if (NItemAmplifyProtectionGui.sm_Instance != null)
            return;

        if (CostCheck(GetStoneCost(AWAKEN_ITME_STATE.AIS_ABILITYCONVERT, m_AddBuffCnt, m_AmplifyCnt)) == false)
        {
            return;
        }

        // Confirmation calls SendAbilityConvert by name through NEventDelegate.
        NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Amplify_YesNo_Ability_Convert"), new NEventDelegate(this, "SendAbilityConvert"), null);
    }//end of public void OnClick_AbilityConvert()

    public void SendAbilityConvert()
    {
        //골드 조건 확인
        int goldCost = GetGoldCost(AWAKEN_ITME_STATE.AIS_ABILITYCONVERT, m_AddBuffCnt, m_AmplifyCnt);

        // Short gold opens the exchange dialog with SendAbilityConvert as its callback.
        if (NUserInstance.CheckWealthBalance(WealthType.Gold, goldCost) == false)
        {
            //골드 바꾸기
            NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)goldCost, this, "SendAbilityConvert");
            return;
        }

        List<NetUseMaterial> materialup = NItemInven.sm_Instance.GetNetUseMaterials(NItemType.MaterialAmplify, GetStoneCost(AWAKEN_ITME_STATE.AIS_ABILITYCONVERT, m_AddBuffCnt, m_AmplifyCnt));

        //AP 아이템 능력치 변경 꺼내기
        if (NSession.sm_Session != null)
        {
            // Sends the conversion request with the stones counted for conversion.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemBuffChange(mItemInst, materialup));
        }
    }

    #endregion

    /// <summary>
    /// Only toggles interactivity, not visibility; btn must not be null because it is dereferenced
    /// directly.
    /// </summary>
    public void SetButton(UIButton btn, bool isAct)
    {
        btn.isEnabled = isAct;
    }


    /// <summary>
    /// Each formula is cast to int and floored at 0. Awaken charges for one slot beyond the stone
    /// formula: with 1 added buff, gold is 3 times its factor while stones are 2 times theirs.
    /// </summary>
    public int GetGoldCost(AWAKEN_ITME_STATE state, int buffCnt, int amplifyLevel)
    {
        //어빌리티  
        int cost = 0;
        switch (state)
        {
            // Example: with 0 added buffs the first awaken costs 2 times the gold factor.
            case AWAKEN_ITME_STATE.AIS_AWAKEN: cost = (int)((1 + (buffCnt + 1)) * NConstantsCS.ItemBuffAwaken.ITEM_BUFF_MAKE_FACTOR_GOLD); break;
            case AWAKEN_ITME_STATE.AIS_ABILITYCONVERT: cost = (int)(buffCnt * NConstantsCS.ItemBuffAwaken.ITEM_BUFF_CHANGE_FACTOR_GOLD); break;
            // Example: amplify level 2 costs 3 times the amplify gold constant.
            case AWAKEN_ITME_STATE.AIS_AMPLIFY: cost = (int)((1 + amplifyLevel) * NConstantsCS.ItemBuffAwaken.ITEM_BUFF_AMPLIFY_LEVEL_UP_GOLD); break;
        }

        // Keeps a negative product, for example from a negative buff count, from reaching the
        // labels or the exchange dialog.
        if (cost < 0)
            cost = 0;

        return cost;
    }//end of public int GetGoldCost(AWAKEN_ITME_STATE state, int buffCnt, int amplifyLevel)

    /// <summary>
    /// Same three formulas as GetGoldCost but with stone constants; conversion scales with the
    /// number of added buffs, so it is 0 when none exist.
    /// </summary>
    public int GetStoneCost(AWAKEN_ITME_STATE state, int buffCnt, int amplifyLevel)
    {
        //어빌리티  
        int cost = 0;
        switch (state)
        {
            // Example: with 2 added buffs the next awaken costs 3 times the stone factor.
            case AWAKEN_ITME_STATE.AIS_AWAKEN: cost = (int)((1 + buffCnt) * NConstantsCS.ItemBuffAwaken.ITEM_BUFF_MAKE_FACTOR_STONE); break;
            case AWAKEN_ITME_STATE.AIS_ABILITYCONVERT: cost = (int)(buffCnt * NConstantsCS.ItemBuffAwaken.ITEM_BUFF_CHANGE_FACTOR_STONE); break;
            case AWAKEN_ITME_STATE.AIS_AMPLIFY: cost = (int)((1 + amplifyLevel) * NConstantsCS.ItemBuffAwaken.ITEM_BUFF_AMPLIFY_LEVEL_UP_STONE); break;
        }

        if (cost < 0)
            cost = 0;

        return cost;
    }//end of public int GetStoneCost(AWAKEN_ITME_STATE state, int buffCnt, int amplifyLevel)

    /// <summary>
    /// Returns false silently if the user or inventory singleton is missing; otherwise compares the
    /// count of amplify-material item instances with stoneCost, so a cost of 0 always passes.
    /// </summary>
    public bool CostCheck(int stoneCost)
    {
        if (NUserInstance.sm_Instance == null)
            return false;

        if (NItemInven.sm_Instance == null)
            return false;

        int cnt = NItemInven.sm_Instance.GetItemInstCountByType(NItemType.MaterialAmplify);

        if (cnt < stoneCost)//바꾸고자 하는 개수 보다 강화석이 적다면
        {
            // Shortage shows the panel's popup 2 and blocks the action; the panel singleton must
            // exist here.
            NpanelAwakenItemGui.sm_Instance.AwakenItemPopupMessage(2);
            return false;
        }

        return true;
    }//end of public bool CostCheck()

    // 강화석 구매하러가기
    public void Onclick_GoShop()
    {
        // Selects the ticket page before either path so the shop opens on that page.
        NShopInven.sm_Instance.TryShopPage = NShopPage.ShopPage_Ticket;

        // If the shop scene root already exists it is refreshed in place; otherwise the scene
        // stage is switched to the shop and loaded.
        if (NSceneShopRootGui.m_Instance != null)
        {
            NSceneShopRootGui.m_Instance.UpdateSceneShopRootGui();
        }
        else if (NManagerBase.sm_BaseInstance != null)
        {
            // Assumes the session exists once the manager does; the session is not null-checked.
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Shop;
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
        }
    }
}
