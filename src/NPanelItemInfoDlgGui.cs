/*
 * Drives the action buttons of an item information popup, while an NUpdateItemInfo component built
 * from a prefab in Start renders the item details. Awake publishes the instance through a static
 * field, and Close or OnNotify_Close clears it. Callers fill the dialog through one of two
 * UpdatePanelItemInfoDlg overloads, for an owned NItemInstance or for bare NItemData, often
 * through coroutine wrappers that first wait for the end of the frame. The instance overload
 * caches the item that every click handler later forwards to the inherited Try_ methods. It picks
 * which buttons appear from the session's current scene stage, the item kind, the troop's equip
 * state and m_HideButton. InitPeriod primes the state that UpdatePriodTime uses to refresh the
 * countdown of a timed item.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 아이템 정보를 보여주는 기본 팝업창의 Gui 스크립트. 인벤토리등 대부분의 아이템 리스트창에서 아이템 클릭시 보인다.
/// 각 상황에 따라서 보여지는 버튼이 다르다. (정보창에서 클릭시 강화,판매,분해버튼 보임 아이템 감정중 클릭시 버튼이 다름)
/// 정보를 보여주는 것은 NUpdateItemInfo에서 담당하고 이 스크립트는 버튼과 관련된 기능을 수행.
/// </summary>
public class NPanelItemInfoDlgGui : NPanelItemInfoBaseGui
{
	/// <summary>
	/// Set in Awake and cleared by both close paths, so it is null once the dialog has closed; when
	/// Awake runs again, the newest instance replaces the old one.
	/// </summary>
	public	static	NPanelItemInfoDlgGui 	sm_NPanelItemInfoDlgGui;		// static 인스턴스.

	/// <summary>
	/// Only the instance overload of UpdatePanelItemInfoDlg assigns this field and m_ItemInst,
	/// always together; the NItemData overload leaves both unchanged. The click handlers read them.
	/// </summary>
	NItemData		m_ItemData;
	NItemInstance	m_ItemInst;

	// 아이템 정보 업데이트 컴포넌트
	public NUpdateItemInfo mNUpdateItemInfo;

	// 정보창 안에 해당 아이템 사진을 나타난다.
	public NAddScrollViewItem m_scrollItem;

	// 다이나믹 버튼.
	public UIButton m_btnCombine;
	public UIButton m_btnEnhance;
	public UIButton m_btnAwaken;
	public UIButton m_btnSell;
	public UIButton m_btnEquip;
	public UIButton m_btnUnEquip;
	public UIButton m_btnCollect;
	public UIButton m_btnLock;
	public UISprite m_spLock;
	public UISprite m_spUnLock;
	/// <summary>
	/// When true, both update overloads hide every action button through HideButton and return
	/// before any per-item button logic runs.
	/// </summary>
	public bool m_HideButton = false;

	// 버튼에 붙는 라벨.
	public UILabel	m_TxItemName;
	public UILabel	m_TxEquipLabel;
	public UILabel	m_TxUnEquipLabel;
    public UISprite m_SpEquip;
    public UISprite m_SpUnEquip;

    //악마의계약 혹은 판매
    public UISprite   m_SpDevil;
    public UISprite   m_SpUnDevil;
	public UILabel	m_TxItemSell;

    //버튼의 후보별갯수 (강화, 각성)
    bool isEbutton = false;
    bool isMbutton = false;

    //기간제 아이템
	public	GameObject	m_objPeriodFrame;
	public	GameObject	m_objPeriodTime;
	public	UILabel		m_lbPeriodTime;
    /// <summary>
    /// True only while a timed item still has time left. UpdatePriodTime returns at once when it is
    /// false.
    /// </summary>
    protected bool m_bPeriod = false;
    /// <summary>
    /// Remaining seconds from the last check. UpdatePriodTime rebuilds the label only when a fresh
    /// reading differs from this value.
    /// </summary>
    protected double m_PeriodTime = 0;

	// 주사위 처럼 아이템 박스를 사용한다.
	public	GameObject	m_objItemBoxUse;
	public	GameObject	m_wgInfoBase;
	public	GameObject	m_objInfoPrefab;

    //악마의 계약
    public GameObject m_devilContact;
    public GameObject m_devilCancellation;
    public UILabel m_devilContactPrice;
    public UILabel m_devilCancellationPrice;

    public GameObject m_ItemCoolObj;
    public UILabel m_TxItemCool;
    //[ABN]을 위한 아이템 비교 다이얼로그 구분
    [HideInInspector]
    public bool m_bCompareDlg = false;

    public UILabel   m_ItemDesc;

    public GameObject   m_DevilDesc;

	/// <summary>
	/// 매니저에 인스턴스를 켜준다.
	/// </summary>
	public override void Awake()
	{
		// The base setup runs first; then the static reference points at this instance.
		base.Awake();
		sm_NPanelItemInfoDlgGui = this;
	}

	/// <summary>
	/// 초기화.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		// InfoDlg에 updateItemInfo가 사용할 아이템 정보 wrap pannel 틀 세팅.
		if( m_wgInfoBase != null && m_objInfoPrefab != null )
		{
            // When both the parent and the prefab are set, mNUpdateItemInfo is overwritten with
            // whatever the new child carries, which can be null. The dialog's own description
            // label is handed to it so the skill text appears in this window.
            GameObject obj = NGUITools.AddChild( m_wgInfoBase, m_objInfoPrefab );
		    if( obj != null )
		    {
    			mNUpdateItemInfo = obj.GetComponent<NUpdateItemInfo>();
                if (mNUpdateItemInfo != null)
                {
                    mNUpdateItemInfo.m_TxItemSkillDesc = m_ItemDesc;
                }
            }
		}
		
		// 해당 아이템 사진 스크롤뷰 세팅
		if( mNUpdateItemInfo != null && m_scrollItem != null )
		{
			// The item picture scroll view is connected only after the info component exists,
			// because that component is created just above.
			mNUpdateItemInfo.mNAddScrollViewItem = m_scrollItem;
		}

        // The period frame and the other optional widgets start hidden. The update methods switch
        // on only the ones that fit the item shown.
        SetPeriodBox(false);

		// 주사위를 사용하는 버튼이다.
	
		if ( m_objItemBoxUse != null ) 
			m_objItemBoxUse.SetActive( false );
		
		if( m_objPeriodTime)
			m_objPeriodTime.SetActive( false );

        //악마의계약 기본 비활성
        if (m_devilContact)
            m_devilContact.SetActive(false);

        if (m_devilCancellation)
            m_devilCancellation.SetActive(false);

        if (m_ItemCoolObj)
            m_ItemCoolObj.SetActive(false);

        if (m_DevilDesc)
            m_DevilDesc.SetActive(false);
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// The update methods call ShowPeriodTime(false) on the info component, since this dialog
		// draws its own countdown. Destroying the dialog turns that display back on.
		if( mNUpdateItemInfo )
			mNUpdateItemInfo.ShowPeriodTime(true);
	}

	/// <summary>
	/// 매니저의 인스턴스를 끈다.
	/// </summary>
	public override void Close()
	{
		base.Close();
		sm_NPanelItemInfoDlgGui = null;
	}

    /// <summary>
    /// Both the explicit close and the notified close clear the static reference, so neither path
    /// leaves a stale instance reachable.
    /// </summary>
    public override void OnNotify_Close()
    {
        base.OnNotify_Close();
		sm_NPanelItemInfoDlgGui = null;
    }

	/// <summary>
	/// 강화버튼 클릭. 버튼이 아이템강화로 가서 강화 실행.
	/// </summary>
	public void	OnClick_Enhance()
	{
		// Like the other instance-based handlers, this passes m_ItemInst, which stays null until
		// the instance overload has run.
		Try_Enhance ( m_ItemInst );
	}

	/// <summary>
	/// 각성버튼 클릭. 버튼이 아이템각성으로 가서 각성 실행.
	/// </summary>
	public void	OnClick_Awaken()
	{
		Try_Awaken( m_ItemInst );
	}

	/// <summary>
	/// 재료버튼 클릭. 버튼이 아이템합성으로 가서 재료보기.
	/// </summary>
	public void OnClick_Combine()
	{
		Try_Combine( m_ItemInst );
	}

	/// <summary>
	/// 재료버튼 클릭. 버튼이 아이템제작으로 가서 재료보기.
	/// </summary>
    public void OnClick_CombineByData()
    {
        // Uses the data held by the info component, so this works in the data-only view where no
        // instance is cached.
        if( mNUpdateItemInfo != null )
        {
		    Try_CombineData( mNUpdateItemInfo.Item_Data );
        }
    }

	public void OnClick_Use()
	{
	}
	
	/// <summary>
	/// 장착버튼 클릭. 장착으로 가서 실행.
	/// </summary>
	public void OnClick_Equip()
	{
		Try_Equip( m_ItemInst );
	}

	/// <summary>
	/// 해제버튼 클릭. 장착해제으로 가서 실행.
	/// </summary>
	public void OnClick_UnEquip()
	{
		Try_UnEquip( m_ItemInst );
	}

	/// <summary>
	/// 판매버튼 클릭. 판매으로 가서 실행.
	/// </summary>
	public void OnClick_Sell()
	{
        if(m_ItemInst != null)
        {
            // Items with grade at or above NConstants.ITEM_WARNING_GRADE go through a yes/no box
            // that names StartItemSell as its callback. Lower grades sell at once, and a null
            // instance does nothing.
            if(m_ItemInst.ItemData.m_ItemGrade >= NConstants.ITEM_WARNING_GRADE)
            {
                NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Are_you_sell_over_grade"), this, "StartItemSell");       //5n_5성_아이템_판매_경고_메시지
            }
            else
            {
                Try_Sell( m_ItemInst );
            }
        }
	}

    /// <summary>
    /// The sell warning box targets this method by its string name, so renaming it breaks confirmed
    /// sales.
    /// </summary>
    public void StartItemSell()
    {
        Try_Sell(m_ItemInst);
    }

	/// <summary>
	/// 아이템을 신화도감에 등록한다. 
	/// </summary>
	public void OnClick_Collect()
	{
        // Looks for something to register in this order: cached data, then the info component's
        // data, then the cached instance.
        if (m_ItemData != null)
        {
            Try_Collect_Data(m_ItemData);
        }
        else if( mNUpdateItemInfo != null && mNUpdateItemInfo.Item_Data != null )
        {
            Try_Collect_Data( mNUpdateItemInfo.Item_Data );
        }
        else if( m_ItemInst != null )
		{
			Try_Collect_Inst( m_ItemInst );
		}
	}

    /// <summary>
    /// 기간제 아이템 잠금해제 할 수 있는 아이템 사용
    /// </summary>
    public void OnClick_PeriodUnLock()
    {
        Try_PeriodUnLock(m_ItemInst);
    }
	/// <summary>
	/// 아이템 박스를 사용한다.
	/// </summary>
	public void OnClick_ItemBoxUse()
	{
		Try_ItemBoxUse( m_ItemInst );
	}

    public void Onclick_ItemSwap()
    {
        Try_ItemSwap(m_ItemInst);
    }

	/// <summary>
	/// 아이템을 잠근다( 강화, 판매, 분해, 경매장에서 방어 )
	/// </summary>
	public void OnClick_ItemLock()
	{
		Try_ItemLock( m_ItemInst );
	}
	
	/// <summary>
	/// 포럼 열기.
	/// </summary>
	public void OnClick_OpenForum()
	{
        // Prefers the cached data. Otherwise it forwards the info component's data even when that
        // is null.
        if( m_ItemData != null)
        {
            Try_OpenForum_Data(m_ItemData);
        }
        else if( mNUpdateItemInfo != null )
        {
            Try_OpenForum_Data(mNUpdateItemInfo.Item_Data);
        }
	}

    /// <summary>
    /// Must be started as a coroutine. A null argument logs an error and stops; otherwise it waits
    /// for the end of the frame before updating the dialog.
    /// </summary>
    public IEnumerator UpdateItemDataCo(NItemData ItemData)
    {
        if (ItemData == null)
        {
            Debug.LogError("ItemData is null");
            yield break;
        }

        yield return new WaitForEndOfFrame();

        UpdatePanelItemInfoDlg(ItemData);
        yield return null;
    }

    /// <summary>
    /// Clears m_bCompareDlg before waiting for the end of the frame. This null check is the guard
    /// the instance overload relies on.
    /// </summary>
    public IEnumerator UpdatePanelItemInfoDlgCo(NItemInstance itemInst)
    {
        if (itemInst == null)
        {
            Debug.LogError("ItemInst is null");
            yield break;
        }
        m_bCompareDlg = false;
        yield return new WaitForEndOfFrame();

        UpdatePanelItemInfoDlg(itemInst);
    }

    /// <summary>
    /// Reads itemInst.ItemData right away, so itemInst must not be null. Order: info panel, price,
    /// period, box button, description, name, then buttons unless hidden, and finally the lock
    /// state.
    /// </summary>
    public void UpdatePanelItemInfoDlg(NItemInstance itemInst)
    {
        m_ItemInst = itemInst;
        m_ItemData = m_ItemInst.ItemData;

        // 아이템 정보 창에 아이템 인스턴스에 해당하는 정보를 보여준다.
        if (mNUpdateItemInfo)
        {
            mNUpdateItemInfo.Item_Inst = itemInst;
            mNUpdateItemInfo.ShowPeriodTime(false);

            int iPrice = 0;

            if (m_ItemInst != null)
            {
                iPrice = mNUpdateItemInfo.GetItemPriceValue();
            }

            if (m_TxItemSell != null)
            {
                // The price is turned into a string through NEncoder.Int32ToStr before
                // NUtil.GetMoneyString formats it.
                m_TxItemSell.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(iPrice));
            }

            //아이템 기간 정보 갱신
            InitPeriod();

            // Decides whether the box-use button appears for this instance.
            UpdateInvenExtend(itemInst);

            //아이템 스킬 정보 갱신 (장비 아이템 제외)
            if (m_ItemDesc != null)
            {
                string itemDescString = string.Empty;
                bool canOPen = false;

                // A devil crystal shows its skill text one level above its enhance value; enhance
                // 2 gives level 3. Without skill data the label hides. Other non-equipment items
                // show their item description, and equipment hides the label.
                if(m_ItemData.IsDevilCrystal )
                {
                    if(m_ItemData.m_SkillData != null)
                    {
                        canOPen = true;
                        if( m_ItemInst != null )
                        {
                            itemDescString = m_ItemData.m_SkillData.GetSkillDesc(null, m_ItemInst.GetItemEnhance() + 1);
                        }
                        else
                        {
                            itemDescString = m_ItemData.m_SkillData.GetSkillDesc(null, 1);                            
                        }
                    }
                }
                else if(!m_ItemData.IsEquipmentItem())
                {
                    canOPen = true;
                    itemDescString = m_ItemData.GetItemDescNS();
                }
                m_ItemDesc.gameObject.SetActive(canOPen);
                m_ItemDesc.text = itemDescString;
            }
        }

        if (m_TxItemName)
        {
            m_TxItemName.text = m_ItemInst.GetItemName();
        }

        // When hiding is on, this return also skips UpdateItemLock, so the lock sprites keep their
        // previous state.
        if (m_HideButton)
        {
            HideButton(m_HideButton);
            return;
        }

        // Equip and UnEquip are reset here before the item-specific checks, so a previously shown
        // item cannot leave them in its state.
        if (m_btnEquip)
        {
            m_btnEquip.isEnabled = false;
            m_btnEquip.gameObject.SetActive(true);
        }

        if (m_btnUnEquip)
        {
            m_btnUnEquip.isEnabled = false;
            m_btnUnEquip.gameObject.SetActive(false);
        }

        // inst가 있을 때
        if (m_ItemInst != null && m_ItemInst.ItemData != null)
        {
            // Lowercase isEquip is the troop's equip state. It picks Equip versus UnEquip and
            // blocks selling; the capitalised IsEquip below is a separate flag.
            bool isEquip = NCardTroopInven.sm_Instance.IsEquipItem(m_ItemInst);

            // With no session, the dialog behaves as if opened from the item stage.
            NSceneStage stage = NSceneStage.SceneStage_Item;                // 기본적으로 들어온다(꾸민다) = 재료을 수 있다.

            if (NSession.sm_Session != null)
            {
                stage = NSession.sm_Session.CurrentStage;
            }

            // _bItemEquip goes false only in the combine stage. _isEquipItem enables the equip
            // buttons, and IsEquip gates enhance, awaken and the devil-contract choice.
            bool _bItemEquip = true;
            bool _isEquipItem = m_ItemInst.IsEquipmentItem();

            bool _isMaterialItem = m_ItemInst.IsMaterial();

            bool IsEquip = _isEquipItem;

            // The later assignments override this one. Material type forces combine on, and then
            // inventory boxes, information boxes and reborn tickets force it off.
            bool bCombine = !m_ItemInst.IsEnhanceMaterial() && !m_ItemInst.IsDevilCrystal() && !m_ItemInst.IsRuneItem() && !m_ItemInst.IsWealthItem() && !m_ItemInst.IsMaterial();
            //버튼 매형 타입
            bool bCollect = true;

            /* 소재류 버튼 타입 변경 정상화 :: 아이템 합성 결과물로 변경 2015-09-07 */
            if (m_ItemInst.GetItemType() == NItemType.Material)
                bCombine = true;

            // [박스착용중][itemwear]
            if (m_ItemInst.IsInvenExtend() || m_ItemInst.IsInformationBox() || m_ItemInst.IsRebornTicket)
                bCombine = false;

            switch (stage)
            {
                case NSceneStage.SceneStage_Item:
                    {
                        // In the item stage, a rune is treated as equipped for enhance and awaken.
                        // A devil crystal gets its equip buttons enabled, but isEquip is forced
                        // false, so Equip shows and selling stays enabled whatever the troop
                        // reports.
                        if (m_ItemInst.IsRuneItem())
                        {
                            IsEquip = true;
                        }
                        else if ( m_ItemInst.IsDevilCrystal() )
                        {
                            _isEquipItem = true;
                            isEquip = false;
                        }
                        break;
                    }
                case NSceneStage.SceneStage_ItemCombine:
                    {
                        // The combine stage disables both equip buttons and leaves enhance and
                        // awaken off.
                        _bItemEquip = false;
                        IsEquip = false;
                        break;
                    }
                case NSceneStage.SceneStage_DevilCrystal:
                    {
                        if ( m_ItemInst.IsDevilCrystal() )
                        {
                            _isEquipItem = true;
                            // Reads NSession.sm_Session without a null check, so this stage needs
                            // a session. The crystal counts as equipped only if the selected card
                            // holds an item with the same guid.
                            NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
                            if ( cardInst != null)
                            {
                                NItemInstance eItemInst = cardInst.GetEquipItemByGuid(m_ItemInst.m_ItemGuid);

                                if (eItemInst != null)
                                    IsEquip = true;
                            }

                            // 악마의 계약 설명하는 새로운 텍스트 가져오기. 
                            if (m_ItemInst != null && m_ItemInst.ItemData != null)
                            {
                                NSkillData skillData = m_ItemInst.ItemData.m_SkillData;
                                string skillDesc = string.Empty;

                                if (NDevilCrystalManager.sm_Instance != null && NDevilCrystalManager.sm_Instance.m_Player != null)
                                {
                                    // The description uses the player's ability only when the
                                    // crystal manager and its player exist. Otherwise skillDesc
                                    // stays empty and the earlier description remains.
                                    skillDesc = skillData.GetSkillDesc(NDevilCrystalManager.sm_Instance.m_Player.m_Ability, m_ItemInst.GetItemEnhance() + 1);
                                }

                                if( skillDesc.Length > 0 && m_ItemDesc )
                                {
                                    m_ItemDesc.gameObject.SetActive(true);
                                    m_ItemDesc.text = skillDesc;
                                }
                            }

                            // 이 카드에 소속되어 있으면 해지.
                            if ( IsEquip )
                            {
                                // Exactly one of the two panels opens. An equipped crystal shows
                                // the cancellation price and an unequipped one the contract price,
                                // both looked up by item grade. These widgets are used without
                                // null checks.
                                m_devilCancellation.SetActive(true);
                                int priceDevilUn = NDataManager.GetPriceDevilUnContract(m_ItemInst.GetItemGrade());
                                m_devilCancellationPrice.text = NUtil.GetMoneyString(priceDevilUn.ToString());
                            }
                            else
                            {
                                m_devilContact.SetActive(true);
                                int devilContract = NDataManager.GetPriceDevilContract(m_ItemInst.GetItemGrade());
                                m_devilContactPrice.text = NUtil.GetMoneyString(devilContract.ToString());
                            }
                        }

                        break;
                    }
            }
            // Publishes the selected item's index and guid in the session for use outside this
            // dialog.
            if (NSession.sm_Session != null)
            {
                NSession.sm_Session.m_SelectItemDataIndex = m_ItemInst.ItemData.m_ItemIndex;
                NSession.sm_Session.m_SelectItemGuid = m_ItemInst.m_ItemGuid;
            }

            if ( _isMaterialItem && !m_ItemInst.IsLock && m_btnLock )
            {
                m_btnLock.gameObject.SetActive(true);
            }

            if (m_btnEquip)
            {
                // Equip is visible when the item is not equipped, and UnEquip below mirrors it.
                // Both are hidden for enhance materials, materials, inventory boxes, information
                // boxes and reborn tickets.
                m_btnEquip.isEnabled = _isEquipItem && _bItemEquip;
                m_btnEquip.gameObject.SetActive(!isEquip);

                if (m_ItemInst.IsEnhanceMaterial() || m_ItemInst.IsMaterial() || m_ItemInst.IsInvenExtend() || m_ItemInst.IsInformationBox() || m_ItemInst.IsRebornTicket)
                {
                    m_btnEquip.gameObject.SetActive(false);
                }
            }

            if (m_btnUnEquip)
            {
                m_btnUnEquip.isEnabled = _isEquipItem && _bItemEquip;
                m_btnUnEquip.gameObject.SetActive(isEquip);

                if (m_ItemInst.IsEnhanceMaterial() || m_ItemInst.IsMaterial() || m_ItemInst.IsInvenExtend() || m_ItemInst.IsInformationBox() || m_ItemInst.IsRebornTicket)
                {
                    m_btnUnEquip.gameObject.SetActive(false);
                }
            }
			
            if (m_btnCombine)
            {
                m_btnCombine.gameObject.SetActive(true);
            }


            if (m_btnCollect)
            {
                m_btnCollect.gameObject.SetActive(true);
            }
			
            if (m_btnEnhance && m_btnAwaken)
            {

                //9n_장비_강화_각성_버튼_비활성화
                isEbutton = false;
                isMbutton = false;
                // Enhance and awaken are considered only when IsEquip is true. A crystal allows
                // enhance below MAX_SKILL_LEVEL and never awaken. Other items allow enhance below
                // MAX_ITEM_ENHANCE_LEVEL and always awaken, so an item already at the maximum
                // keeps awaken while enhance greys out.
                if (IsEquip)
                {
                    if( m_ItemInst.IsDevilCrystal() )
                    {
                        if (m_ItemInst.GetItemEnhance() < NConstantsCS.SkillDefine.MAX_SKILL_LEVEL )
                            isEbutton = true;
                    }
                    else
                    {
                        if (m_ItemInst.GetItemEnhance() < NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL)
                        {
                            isEbutton = true;
                        }
                        isMbutton = true;
                    }
                }
                if (m_btnEnhance != null)
                {
                    if (isEbutton)
                    {
                        // Enhance stays on screen and is greyed through enabled plus SetState,
                        // while awaken is shown or hidden outright.
                        m_btnEnhance.enabled = true;
                        m_btnEnhance.SetState(UIButtonColor.State.Normal, true);
                    }
                    else
                    {
                        m_btnEnhance.enabled = false;
                        m_btnEnhance.SetState(UIButtonColor.State.Disabled, true);
                    }
                }
                m_btnAwaken.isEnabled = isMbutton;
                m_btnAwaken.gameObject.SetActive(isMbutton);
            }

            if (m_btnCombine)
            {
                m_btnCombine.gameObject.SetActive(bCombine);
            }

            if (m_btnCollect)
            {
                m_btnCollect.gameObject.SetActive( bCollect );
            }

            if (m_btnSell)
            {
                // Selling is disabled while the troop reports the item as equipped.
                m_btnSell.isEnabled = !isEquip;
            }

            if (m_TxEquipLabel)
            {
                // The equip and unequip labels switch to contract wording for devil crystals.
                m_TxEquipLabel.text = m_ItemInst.IsDevilCrystal() ? NUtil.Localize("Label_Devil_Contract") : NUtil.Localize("Label_Item_Equip");
            }

            if (m_TxUnEquipLabel)
            {
                m_TxUnEquipLabel.text = m_ItemInst.IsDevilCrystal() ? NUtil.Localize("Label_Devil_Contract_Cancel") : NUtil.Localize("Label_Item_UnEquip");
            }
            
            // Crystals show the contract sprites and hide the equip sprites; every other item gets
            // the opposite.
            if(m_ItemInst.IsDevilCrystal())
            {
                // 판매 관련 스프라이트 비활성화.
                if (m_SpEquip != null)
                {
                    m_SpEquip.gameObject.SetActive(false);
                }
                if (m_SpUnEquip != null)
	        {
                    m_SpUnEquip.gameObject.SetActive(false);
	        }

                // 계약 관련 스프라이트 활성화
				if (m_SpDevil != null)
				{
					m_SpDevil.gameObject.SetActive(true);
				}

				if (m_SpUnDevil != null)
				{
					m_SpUnDevil.gameObject.SetActive(true);
				}
            }
            else
            {
                // 판매 관련 스프라이트 활성화.
                if (m_SpEquip != null)
                {
                    m_SpEquip.gameObject.SetActive(true);
                }
                if (m_SpUnEquip != null)
                {
                    m_SpUnEquip.gameObject.SetActive(true);
                }
                // 계약 관련 스프라이트 비활성화
                if (m_SpDevil != null)
                {
                    m_SpDevil.gameObject.SetActive(false);
                }
                if (m_SpUnDevil != null)
                {
                    m_SpUnDevil.gameObject.SetActive(false);
                }
            }
			// Devil Description. 
			if( m_DevilDesc )
			{
				m_DevilDesc.SetActive( m_ItemInst.IsDevilCrystal() );			
			}
            // 아이템 쿨타임 판매창
            NSkillData skillDataTemp = m_ItemInst.ItemData.m_SkillData;
            // The cooldown box turns on only when the skill has a positive cool time. This method
            // never turns it off; only Start hides it.
            if (skillDataTemp != null)
            {
                if (skillDataTemp.m_CoolTime > 0)
                {
                    // 오브잭트 활성화
                    if (m_ItemCoolObj != null)
                    {
                        m_ItemCoolObj.SetActive(true);
                    }

                    // 쿨타임 슬롯 보이기
                    if (m_TxItemCool != null)
                    {
                        // Shows whole seconds with the suffix 초, so a cool time of 30 displays as
                        // 30초.
                        m_TxItemCool.text = String.Format("{0}초", skillDataTemp.m_CoolTime);
                    }
                }
            }
        }

        // Runs last so the lock button and sprites follow the inventory's copy of the item.
        UpdateItemLock();
    }



    /// <summary>
    /// Handles an item with no owned instance. It shows info, price, period and a level-1
    /// description, then disables enhance, equip and sell, and hides awaken and unequip. It does
    /// not call UpdateInvenExtend or UpdateItemLock.
    /// </summary>
    public void UpdatePanelItemInfoDlg(NItemData itemData)
    {
        if (mNUpdateItemInfo)
        {
            mNUpdateItemInfo.Item_Data = itemData;
            mNUpdateItemInfo.ShowPeriodTime(false);

            if (m_TxItemSell != null)
            {
                m_TxItemSell.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(mNUpdateItemInfo.GetItemPriceValue()));
            }

            //아이템 기간 정보 갱신
            InitPeriod();

            //아이템 스킬 정보 갱신 (장비 아이템 제외)
            if (m_ItemDesc != null)
            {
                string itemDescString = string.Empty;
                bool canOPen = false;

                if (itemData.IsDevilCrystal)
                {
                    if (itemData.m_SkillData != null)
                    {
                        canOPen = true;
                        itemDescString = itemData.m_SkillData.GetSkillDesc(null, 1);
                    }
                }
                else if (!itemData.IsEquipmentItem())
                {
                    canOPen = true;
                    itemDescString = itemData.GetItemDescNS();
                }

                m_ItemDesc.gameObject.SetActive(canOPen);
                m_ItemDesc.text = itemDescString;
            }
        }

        if (m_HideButton)
        {
            HideButton(m_HideButton);
            return;
        }

        if (itemData != null)
        {
            // Reads NSession.sm_Session without a null check, so a session must exist when data is
            // shown with buttons.
            NSession.sm_Session.m_SelectItemDataIndex = itemData.m_ItemIndex;
			
            if (m_btnEnhance)
            {
                m_btnEnhance.isEnabled = false;
            }

            if (m_btnAwaken)
            {
                m_btnAwaken.gameObject.SetActive(false);
            }

            if (m_btnEquip)
            {
                m_btnEquip.isEnabled = false;
            }

            if (m_btnUnEquip)
            {
                m_btnUnEquip.gameObject.SetActive( false );
            }

            if (m_btnSell)
            {
                m_btnSell.isEnabled = false;
            }
			
            // [아이템정보틀처리][itemdlg]
            bool bCombine = !itemData.IsDevilCrystal && !itemData.IsRuneItem() && !itemData.IsWealthItem();

            /* 신수제작이라면 */
            if( NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_ItemMake )
            {
                // In the item-make stage the combine button is hidden even for items that would
                // otherwise qualify.
                bCombine = false;
            }

			if( m_btnCombine != null )
			{
                m_btnCombine.gameObject.SetActive(bCombine);
			}
        }
    }

    /// <summary>
    /// With hide set, it hides all eight controls. Otherwise it shows them, but enhance and awaken
    /// follow the flags from the last instance update, and only when both buttons exist.
    /// </summary>
    private void HideButton( bool hide )
    {
        m_HideButton = hide;

        if (m_HideButton)
        {
            if (m_btnCombine)
            {
                m_btnCombine.gameObject.SetActive(false);
            }
            if (m_btnEnhance)
            {
                m_btnEnhance.gameObject.SetActive(false);
            }
            if (m_btnAwaken)
            {
                m_btnAwaken.gameObject.SetActive(false);
            }
            if (m_btnSell)
            {
                m_btnSell.gameObject.SetActive(false);
            }
            if (m_btnEquip)
            {
                m_btnEquip.gameObject.SetActive(false);
            }
            if (m_btnUnEquip)
            {
                m_btnUnEquip.gameObject.SetActive(false);
            }
            if (m_btnCollect)
            {
                m_btnCollect.gameObject.SetActive(false);
            }
            if (m_btnLock)
            {
                m_btnLock.gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_btnCombine)
            {
                m_btnCombine.gameObject.SetActive(true);
            }
            if (m_btnEnhance && m_btnAwaken)
            {
                m_btnEnhance.gameObject.SetActive(isEbutton);
                m_btnAwaken.gameObject.SetActive(isMbutton);
            }
            if (m_btnSell)
            {
                m_btnSell.gameObject.SetActive(true);
            }
            if (m_btnEquip)
            {
                m_btnEquip.gameObject.SetActive(true);
            }
            if (m_btnUnEquip)
            {
                m_btnUnEquip.gameObject.SetActive(true);
            }
            if (m_btnCollect)
            {
                m_btnCollect.gameObject.SetActive(true);
            }
            if (m_btnLock)
            {
                m_btnLock.gameObject.SetActive(true);
            }
        }
    }

	// 종 주머니를 사용할 수 있게 해준다.
	public 	void	UpdateInvenExtend( NItemInstance itemInst )
	{
		// A null instance returns without touching the box-use button.
		if( itemInst == null )
			return;

		// An inventory box is hidden once either the card or the item inventory maximum has
		// reached its cap. For example, a full card cap hides it even when the item inventory has
		// room.
		if
		(
			itemInst.GetItemType() == NItemType.InvenBox &&
			NUserInstance.sm_Instance.BaseInfo.card_inven_max_count >= NConstantsCS.Restriction.MaxInvenCardCount
		)
		{
			if ( m_objItemBoxUse != null )
				m_objItemBoxUse.SetActive( false );
			return;
		}
		
		if
		(
			itemInst.GetItemType() == NItemType.InvenBox &&
			NUserInstance.sm_Instance.BaseInfo.item_inven_max_count >= NConstantsCS.Restriction.MaxInvenItemCount
		)
		{
			if ( m_objItemBoxUse != null )
				m_objItemBoxUse.SetActive( false );
			return;
		}
		
		// Inventory boxes below both caps and formation boxes show the use button; every other
		// item type hides it.
		if
		(
			itemInst.GetItemType() == NItemType.InvenBox ||
			itemInst.GetItemType() == NItemType.FormationBox
		)
		{
			// 주사위는 버튼 사용
			if ( m_objItemBoxUse != null )
				m_objItemBoxUse.SetActive( true );
		}
		else
		{
			// 주사위는 버튼 비사용
			if ( m_objItemBoxUse != null )
				m_objItemBoxUse.SetActive( false );
		}
	}

	/// <summary>
	/// Also runs from the data overload, where m_ItemInst still holds whatever instance was last
	/// cached.
	/// </summary>
	public	void	InitPeriod()
	{
		m_bPeriod = false;
		
		if( m_ItemInst != null && m_ItemInst.GetPeriodCheck() )
		{
			// m_bPeriod becomes true only when a timed item has more than zero seconds left.
			m_PeriodTime = m_ItemInst.GetPeriodSpareTimeSeconds();
			if( m_PeriodTime > 0 )
				m_bPeriod = true;
			
			if( m_objPeriodTime)
				m_objPeriodTime.SetActive( m_bPeriod );
			
			// A timed item with time left shows the countdown and hides the frame, while an
			// expired one shows the frame. A non-timed item hides both.
			SetPeriodBox( !m_bPeriod );
		}
		else
		{
			if( m_objPeriodTime)
				m_objPeriodTime.SetActive( m_bPeriod );
			
			SetPeriodBox( m_bPeriod );
		}
	}

	/// <summary>
	/// Only works while m_bPeriod is true, which InitPeriod sets only after finding a cached
	/// instance, so m_ItemInst is not null-checked here.
	/// </summary>
	public	override	void	UpdatePriodTime()
	{
		if( m_bPeriod == false )
			return;

		// Any change in the reading triggers a rebuild, and a negative reading is stored as zero.
		double _time = m_ItemInst.GetPeriodSpareTimeSeconds();
		
		if( m_PeriodTime != _time )
		{
			m_PeriodTime = _time;
			
			if( m_PeriodTime <= 0 )
				m_PeriodTime = 0;
			
			var timeSpan = m_ItemInst.GetPeriodSpareTimeSpan();
			
			string strTime = string.Empty;
			
			// Shows the two largest non-zero units. 1 day, 5 hours and 3 minutes uses the day-hour
			// format with 1 and 5; 0 hours and 4 minutes uses the minute-second format.
			if (timeSpan.Days > 0)
			{
				strTime = string.Format(NUtil.Localize("Fomat_Time_D_H"), timeSpan.Days, timeSpan.Hours);
			}
			else if (timeSpan.Hours > 0)
			{
				strTime = string.Format(NUtil.Localize("Fomat_Time_H_M"), timeSpan.Hours, timeSpan.Minutes);
			}
			else if (timeSpan.Minutes > 0)
			{
				strTime = string.Format(NUtil.Localize("Fomat_Time_M_S"), timeSpan.Minutes, timeSpan.Seconds);
			}
			else if (timeSpan.Seconds > 0)
			{
				strTime = string.Format(NUtil.Localize("Fomat_Time_S"), timeSpan.Seconds);
			}
			else
			{
				// At zero the frame appears and m_bPeriod goes false, so later calls return early.
				// The label still gets the prefix, followed by an empty time.
				SetPeriodBox( true );
				m_bPeriod = false;
			}
			
			if( m_lbPeriodTime)
				m_lbPeriodTime.text = string.Format("{0}\n{1}", NUtil.Localize("Fomat_PeriodTime"), strTime);
		}
	}

	/// <summary>
	/// Does nothing when no frame is assigned.
	/// </summary>
	public void SetPeriodBox( bool isShow )
	{
		if( m_objPeriodFrame != null )
		{
			m_objPeriodFrame.SetActive( isShow );
		}
	}

	public override	void	UpdateItemLock()
	{
		if( m_ItemInst != null )
		{
			// The lock flag comes from the inventory's copy of the item found by guid, because the
			// shown instance can hold an older value.
			NItemInstance foundItemInst = NItemInven.sm_Instance.FindItemInst( m_ItemInst.m_ItemGuid );
			if( foundItemInst != null && m_ItemInst.IsMaterial() == false )
			{
				if( m_btnLock )
					m_btnLock.gameObject.SetActive( true );
				
				// Copies the inventory's lock flag onto the cached instance, then shows exactly
				// one of the lock and unlock sprites.
				m_ItemInst.IsLock = foundItemInst.IsLock;
				if( m_ItemInst.IsLock )
				{
					if( m_spLock != null )
					{
						m_spLock.gameObject.SetActive( true );
					}
					if( m_spUnLock != null )
					{
						m_spUnLock.gameObject.SetActive( false );
					}
				}
				else
				{
					if( m_spLock != null )
					{
						m_spLock.gameObject.SetActive( false );
					}
					if( m_spUnLock != null )
					{
						m_spUnLock.gameObject.SetActive( true );
					}
				}
			}
			else
			{
				// Items missing from the inventory, and materials, have their lock button hidden.
				if( m_btnLock )
					m_btnLock.gameObject.SetActive( false );
			}
		}
		
		// The info component refreshes its own lock display even when no instance is cached.
		if( mNUpdateItemInfo != null )
		{
			mNUpdateItemInfo.UpdateItemLock();
		}
	}

	/// <summary>
	/// Closes the drop dialog and any open collection dialog before opening a collection dialog for
	/// the shown data. On failure it shows the returned message and keeps this popup open; on
	/// success it closes it.
	/// </summary>
	public	void	OnClick_ItemGetInfo()
	{
		if( NAdventureDropItemDlgGui.sm_Instance != null )
		{
			NAdventureDropItemDlgGui.sm_Instance.OnClick_Close();
		}
		
		if( mNUpdateItemInfo != null )
		{
            NCollectDlg.Close();

            string errMsg = string.Empty;

            if ( !NCollectDlg.OpenColletDlg(mNUpdateItemInfo.Item_Data, out errMsg) )
	        {
                NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), errMsg );
                return;
	        }

			OnClick_Close();
		}
	}
	
	public	void	OnClick_ItemMakeInfo()
	{
		if( mNUpdateItemInfo != null && mNUpdateItemInfo.Item_Data != null )
		{
			// Looks up the combine recipe whose product is the shown item. Without a recipe, a
			// notice opens and this popup stays open.
			NItemCombineData combineData = NDataManager.sm_Instance.GetItemCombineDataByCombinedItemData( mNUpdateItemInfo.Item_Data.m_ItemIndex );
			if( combineData != null ) // [동물도감][animalbook]
			{
				if( NAdventureDropItemDlgGui.sm_Instance != null )
				{
					NAdventureDropItemDlgGui.sm_Instance.OnClick_Close();
				}

                NCollectDlg.Close();
				
				NItemCombineInfoDlg itemCombineInfoDlg = null;
				// Reuses an open combine info dialog when there is one; otherwise it pushes the
				// make-info prefab.
				if( NItemCombineInfoDlg.sm_Instance != null )
				{
					itemCombineInfoDlg = NItemCombineInfoDlg.sm_Instance;
				}
				else
				{
					GameObject popDlgObj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/itemmake/NPanelItemMakeInfoDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
					if( popDlgObj != null )
					{
						itemCombineInfoDlg = popDlgObj.GetComponent<NItemCombineInfoDlg>(); 
					}
				}
				if( itemCombineInfoDlg != null )
				{
					if( NItemInven.sm_Instance != null )
					{
						NItemInven.sm_Instance.SelectCombineData = combineData;
					}
					
					itemCombineInfoDlg.ItemData = mNUpdateItemInfo.Item_Data;
					itemCombineInfoDlg.UpdateGui( combineData.m_ItemCombineMaterialList.ToArray(), mNUpdateItemInfo.Item_Data.m_ItemType, true );
				}
				
				// Closes this popup once a recipe exists, even if no combine info dialog could be
				// obtained.
				OnClick_Close();
			}
			else
			{
				NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemBook_NoInfo_ItemMake") ); // 5n_아이템_제작정보_없음_문구
			}
		}
		else
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_NoneItemErr") );
		}
	}
}
