/*
 * Shows a popup that lifts the time limit on one expiring item or card, paid for either with a
 * matching unlock ticket or with diamonds. A caller starts one of the two Load_Gui coroutines,
 * which stores the target instance and its PERIODTYPE and then calls UpdateGui to fill the icons,
 * counts and price. UpdateGui leaves the price in m_DiaCost and the owned ticket count in
 * m_MyTicketCount. The two click handlers read those fields to decide whether to send the request
 * through NSession, and then close the popup.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 기간 캐릭터 Card, Item 해제 팝업
/// </summary>
public class NPeriodCardUnLockPopup : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it points to the most recently awakened popup and
    /// is nulled by whichever popup is destroyed.
    /// </summary>
    public static NPeriodCardUnLockPopup sm_Instance;

    public UISprite         m_spTicketIcon;         //해제 티켓 아이콘
    public UISprite         m_spCostTicketIcon;     //티켓 사용하기 버튼 옆 아이콘

    public UILabel          m_lbNotice;             //해제 사유
    public UILabel          m_lbTicketCount;        //티켓 개수
    public UILabel          m_lbDiaCount;           //사용 다이아
    public UILabel          m_lbUseTicket;          //사용할 티켓수 (항상 1개고 1개만 사용 가능함.)
    public UILabel          m_lbUseDiaCount;        //해제 다이아

    /// <summary>
    /// Diamond price from the last UpdateGui; it stays 0 when no unlock-ticket data is found, the
    /// cost label is unset, or the needed instance is missing. OnClick_UseDia checks the balance
    /// against this value.
    /// </summary>
    int                     m_DiaCost;
    /// <summary>
    /// Owned count of the unlock ticket that matches the current PERIODTYPE, 0 when none is found;
    /// OnClick_UseTicket refuses to go on below 1.
    /// </summary>
    int                     m_MyTicketCount;

    //하나로 쓰게된 ItemInstance와 CardInstance를 쓰면
    //아이템이냐 캐릭터냐 구분이 안됨으로 하나 더 만듦
    enum PERIODTYPE
    {
        /// <summary>
        /// PT_NONE and PT_END are never assigned in the shown code, and UpdateGui has no case for
        /// them.
        /// </summary>
        PT_NONE = 0,
        PT_CARD,
        PT_ITEM,
        PT_WE,
        PT_AR,
        PT_AC,
        PT_END
    }

    /// <summary>
    /// Set by Load_Gui; it selects which ticket type UpdateGui looks up and which session request
    /// the click handlers start.
    /// </summary>
    PERIODTYPE              m_PeriodType;

    // 아이템 기간 만료 관련 변수
    NItemInstance           m_ItemInstance;

    // 카드 기간 만료 관련 변수
    NCardInstance           m_CardInstance;

    protected int           m_tmpState;

    public void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        m_tmpState = -1;

        // Both ticket icons start hidden and are only shown by UpdateGui once ticket data is
        // found, so UpdateGui has to run after Start.
        if (m_spTicketIcon != null)
            m_spTicketIcon.gameObject.SetActive(false);

        if (m_spCostTicketIcon != null)
            m_spCostTicketIcon.gameObject.SetActive(false);

        // When the item inventory is empty, the full item list is requested so that ticket counts
        // can be found; the coroutine runs on the session object, so it keeps running after this
        // popup closes.
        if (NSession.sm_Session != null && NItemInven.sm_Instance.m_ItemMap.Count <= 0)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemListAll());   // 인벤토리 리스트 요청
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Sets up the popup for an item and puts Message into the notice label. Item types not matched
    /// below keep PT_ITEM and use the general item unlock ticket. For example, a Ring becomes PT_AC
    /// and later looks up AcPeriodRemove tickets, while any unlisted type looks up
    /// ItemPeriodRemove. A null item logs an error and leaves the popup unfilled.
    /// </summary>
    public IEnumerator Load_Gui(NItemInstance data, string Message)
    {
        if (data == null)
        {
            Debug.LogError("ItemInst is null");
            yield break;
        }

        if (m_lbNotice)
            m_lbNotice.text = Message;

        m_PeriodType = PERIODTYPE.PT_ITEM;
        switch (data.GetItemType())
        {
            case NItemType.Weapon:
                m_PeriodType = PERIODTYPE.PT_WE;
                break;

            case NItemType.Armor:
            case NItemType.Gloves:
            case NItemType.Shose:
                m_PeriodType = PERIODTYPE.PT_AR;
                break;

            case NItemType.Ring:
            case NItemType.Necklace:
                m_PeriodType = PERIODTYPE.PT_AC;
                break;
        }
        m_ItemInstance = data;

        // UpdateGui is deferred to the end of the frame instead of running during the call; it has
        // to come after Start, which hides the icons that UpdateGui shows.
        yield return new WaitForEndOfFrame();
        UpdateGui(m_PeriodType);
        yield return null;
    }

    /// <summary>
    /// Card variant: always PT_CARD, priced by card grade and paid with CardPeriodRemove tickets; a
    /// null card logs an error and fills nothing.
    /// </summary>
    public IEnumerator Load_Gui(NCardInstance data, string Message)
    {
        if (data == null)
        {
            Debug.LogError("CardInst is null");
            yield break;
        }

        if (m_lbNotice)
            m_lbNotice.text = Message;

        m_PeriodType = PERIODTYPE.PT_CARD;
        m_CardInstance = data;

        yield return new WaitForEndOfFrame();
        UpdateGui(m_PeriodType);
        yield return null;
    }

    /// <summary>
    /// Recomputes everything from the stored type and instances, so the shown counts reflect the
    /// current inventory and diamond balance.
    /// </summary>
    public void UpdateGui()
    {
        UpdateGui(m_PeriodType);
    }
    
    /// <summary>
    /// Each of the five cases follows one pattern and differs only in the ticket NItemType and, for
    /// cards, in which instance supplies the grade. Each looks up the ticket's item data, shows its
    /// sprite on both icons, reads the owned count from the inventory, and prices the unlock as
    /// grade times DIAMOND_FACTOR. When the ticket data is missing, a case does nothing, so the
    /// icons keep their state and both counts stay 0.
    /// </summary>
    private void UpdateGui(PERIODTYPE type)
    {
        // Reset first so that values from an earlier type or call never carry into this one.
        m_DiaCost = 0;
        m_MyTicketCount = 0;

        switch (type)
        {
            case PERIODTYPE.PT_ITEM: // any item in period
                {
                    NItemData removeitemdata = NDataManager.sm_Instance.FindItemDataByType(NItemType.ItemPeriodRemove);
                    if (removeitemdata != null)
                    {
                        // The sprites are updated only when both are assigned, so if one is
                        // missing the other also stays hidden.
                        if (m_spTicketIcon && m_spCostTicketIcon)
                        {
                            m_spTicketIcon.gameObject.SetActive(true);
                            m_spTicketIcon.atlas = removeitemdata.GetItemAtlas();
                            m_spTicketIcon.spriteName = removeitemdata.GetItemSpriteName();

                            m_spCostTicketIcon.gameObject.SetActive(true);
                            m_spCostTicketIcon.atlas = removeitemdata.GetItemAtlas();
                            m_spCostTicketIcon.spriteName = removeitemdata.GetItemSpriteName();
                        }

                        if (NItemInven.sm_Instance)
                        {
                            NItemInstance temp = NItemInven.sm_Instance.FindItemInstByType(NItemType.ItemPeriodRemove);
                            // FindItemInstByType returns a single instance, and its m_ItemCount is
                            // taken as the owned ticket count.
                            if (temp != null) m_MyTicketCount = temp.m_ItemCount;
                        }

                        if (m_lbUseDiaCount != null && m_ItemInstance != null)
                        {
                            // The price grows linearly with grade: a grade 3 item costs 3 ×
                            // DIAMOND_FACTOR diamonds. It is only computed when the cost label
                            // exists.
                            m_DiaCost = m_ItemInstance.GetItemGrade() * NConstantsCS.RemovePeriodDefine.DIAMOND_FACTOR;
                            m_lbUseDiaCount.text = string.Format("X {0}", NUtil.GetMoneyString(m_DiaCost.ToString()));
                        }
                    }
                }
                break;
            // Same steps as the general item case, using WePeriodRemove tickets.
            case PERIODTYPE.PT_WE: // weapon in period
                {
                    NItemData removeitemdata = NDataManager.sm_Instance.FindItemDataByType(NItemType.WePeriodRemove);
                    if (removeitemdata != null)
                    {
                        if (m_spTicketIcon && m_spCostTicketIcon)
                        {
                            m_spTicketIcon.gameObject.SetActive(true);
                            m_spTicketIcon.atlas = removeitemdata.GetItemAtlas();
                            m_spTicketIcon.spriteName = removeitemdata.GetItemSpriteName();

                            m_spCostTicketIcon.gameObject.SetActive(true);
                            m_spCostTicketIcon.atlas = removeitemdata.GetItemAtlas();
                            m_spCostTicketIcon.spriteName = removeitemdata.GetItemSpriteName();
                        }

                        if (NItemInven.sm_Instance)
                        {
                            NItemInstance temp = NItemInven.sm_Instance.FindItemInstByType(NItemType.WePeriodRemove);
                            if (temp != null) m_MyTicketCount = temp.m_ItemCount;
                        }

                        if (m_lbUseDiaCount != null && m_ItemInstance != null)
                        {
                            m_DiaCost = m_ItemInstance.GetItemGrade() * NConstantsCS.RemovePeriodDefine.DIAMOND_FACTOR;
                            m_lbUseDiaCount.text = string.Format("X {0}", NUtil.GetMoneyString(m_DiaCost.ToString()));
                        }
                    }
                }
                break;
            // Armor, gloves and shoes share ArPeriodRemove tickets.
            case PERIODTYPE.PT_AR: // armor in period
                {
                    NItemData removeitemdata = NDataManager.sm_Instance.FindItemDataByType(NItemType.ArPeriodRemove);
                    if (removeitemdata != null)
                    {
                        if (m_spTicketIcon && m_spCostTicketIcon)
                        {
                            m_spTicketIcon.gameObject.SetActive(true);
                            m_spTicketIcon.atlas = removeitemdata.GetItemAtlas();
                            m_spTicketIcon.spriteName = removeitemdata.GetItemSpriteName();

                            m_spCostTicketIcon.gameObject.SetActive(true);
                            m_spCostTicketIcon.atlas = removeitemdata.GetItemAtlas();
                            m_spCostTicketIcon.spriteName = removeitemdata.GetItemSpriteName();
                        }

                        if (NItemInven.sm_Instance)
                        {
                            NItemInstance temp = NItemInven.sm_Instance.FindItemInstByType(NItemType.ArPeriodRemove);
                            if (temp != null) m_MyTicketCount = temp.m_ItemCount;
                        }

                        if (m_lbUseDiaCount != null && m_ItemInstance != null)
                        {
                            m_DiaCost = m_ItemInstance.GetItemGrade() * NConstantsCS.RemovePeriodDefine.DIAMOND_FACTOR;
                            m_lbUseDiaCount.text = string.Format("X {0}", NUtil.GetMoneyString(m_DiaCost.ToString()));
                        }
                    }
                }
                break;
            // Rings and necklaces share AcPeriodRemove tickets.
            case PERIODTYPE.PT_AC: // accessory in period
                {
                    NItemData removeitemdata = NDataManager.sm_Instance.FindItemDataByType(NItemType.AcPeriodRemove);
                    if (removeitemdata != null)
                    {
                        if (m_spTicketIcon && m_spCostTicketIcon)
                        {
                            m_spTicketIcon.gameObject.SetActive(true);
                            m_spTicketIcon.atlas = removeitemdata.GetItemAtlas();
                            m_spTicketIcon.spriteName = removeitemdata.GetItemSpriteName();

                            m_spCostTicketIcon.gameObject.SetActive(true);
                            m_spCostTicketIcon.atlas = removeitemdata.GetItemAtlas();
                            m_spCostTicketIcon.spriteName = removeitemdata.GetItemSpriteName();
                        }

                        if (NItemInven.sm_Instance)
                        {
                            NItemInstance temp = NItemInven.sm_Instance.FindItemInstByType(NItemType.AcPeriodRemove);
                            if (temp != null) m_MyTicketCount = temp.m_ItemCount;
                        }

                        if (m_lbUseDiaCount != null && m_ItemInstance != null)
                        {
                            m_DiaCost = m_ItemInstance.GetItemGrade() * NConstantsCS.RemovePeriodDefine.DIAMOND_FACTOR;
                            m_lbUseDiaCount.text = string.Format("X {0}", NUtil.GetMoneyString(m_DiaCost.ToString()));
                        }
                    }
                }
                break;
            // The grade comes from m_CardInstance instead of m_ItemInstance.
            case PERIODTYPE.PT_CARD: // card in period
                {
                    NItemData removeitemdata = NDataManager.sm_Instance.FindItemDataByType(NItemType.CardPeriodRemove);
                    if (removeitemdata != null)
                    {
                        if (m_spTicketIcon && m_spCostTicketIcon)
                        {
                            m_spTicketIcon.gameObject.SetActive(true);
                            m_spTicketIcon.atlas = removeitemdata.GetItemAtlas();
                            m_spTicketIcon.spriteName = removeitemdata.GetItemSpriteName();

                            m_spCostTicketIcon.gameObject.SetActive(true);
                            m_spCostTicketIcon.atlas = removeitemdata.GetItemAtlas();
                            m_spCostTicketIcon.spriteName = removeitemdata.GetItemSpriteName();
                        }

                        if (NItemInven.sm_Instance)
                        {
                            NItemInstance temp = NItemInven.sm_Instance.FindItemInstByType(NItemType.CardPeriodRemove);
                            if (temp != null) m_MyTicketCount = temp.m_ItemCount;
                        }

                        if (m_lbUseDiaCount != null && m_CardInstance != null)
                        {
                            m_DiaCost = m_CardInstance.GetCardGrade() * NConstantsCS.RemovePeriodDefine.DIAMOND_FACTOR;
                            m_lbUseDiaCount.text = string.Format("X {0}", NUtil.GetMoneyString(m_DiaCost.ToString()));
                        }
                    }
                }
                break;
        }

        // The diamond balance and ticket count labels are written for every type, even when no
        // case matched.
        if (NUserInstance.sm_Instance && m_lbDiaCount)
        {
            m_lbDiaCount.text = string.Format("X {0}", NUtil.GetMoneyString(NUserInstance.sm_Instance.Diamond.ToString()));
        }

        if (m_lbTicketCount != null)
        {
            m_lbTicketCount.text = string.Format("X {0}", NUtil.GetMoneyString(m_MyTicketCount.ToString()));
        }

        if (m_lbUseTicket != null)
        {
            // One ticket is spent per unlock, so this label is fixed.
            m_lbUseTicket.text = "1";
        }
    }

    /// <summary>
    /// Pays with diamonds. When CheckWealthBalance fails for m_DiaCost, it returns and the popup
    /// stays open. Otherwise it starts the request with false as the second argument, the value
    /// that separates this path from the ticket path, and then closes.
    /// </summary>
    public void OnClick_UseDia()
    {
        if (NUserInstance.CheckWealthBalance(WealthType.Diamond, m_DiaCost, 1) == false)
            return;

        switch (m_PeriodType)
        {
            case PERIODTYPE.PT_ITEM: // any item in period
            case PERIODTYPE.PT_WE: // weapon in period
            case PERIODTYPE.PT_AR: // armor in period
            case PERIODTYPE.PT_AC: // accessory in period
                // All four item types share one item request; only the card type uses
                // Process_PeriodCard.
                if (m_ItemInstance != null)
                {
                    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PeriodItem(m_ItemInstance, false));
                }
                break;

            case PERIODTYPE.PT_CARD: // card in period
                if (m_CardInstance != null)
                {
                    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PeriodCard(m_CardInstance, false));
                }
                break;
        }

        // Closes right after starting the request, without waiting for its result; if the stored
        // instance was null, the popup still closes and nothing is sent.
        OnClick_Close();
    }

    /// <summary>
    /// Pays with a ticket. With fewer than one ticket, it shows a localized notice and keeps the
    /// popup open; otherwise it sends the request with true and closes.
    /// </summary>
    public void OnClick_UseTicket()
    {
        if (m_MyTicketCount < 1)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_DurationChk_Name")
                , NUtil.Localize("Period_MSG_NeedTicket"));
            return;
        }

        switch (m_PeriodType)
        {
            case PERIODTYPE.PT_ITEM: // any item in period
            case PERIODTYPE.PT_WE: // weapon in period
            case PERIODTYPE.PT_AR: // armor in period
            case PERIODTYPE.PT_AC: // accessory in period
                if (m_ItemInstance != null)
                {
                    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PeriodItem(m_ItemInstance, true));
                }
                break;

            case PERIODTYPE.PT_CARD: // card in period
                if (m_CardInstance != null)
                {
                    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PeriodCard(m_CardInstance, true));
                }
                break;
        }

        OnClick_Close();
    }
}
