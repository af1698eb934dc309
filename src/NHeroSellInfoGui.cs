using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
/// <summary>
///   <para>영웅 판매</para>
/// </summary>
public class NHeroSellInfoGui : NGuiBase
{
	public static NHeroSellInfoGui sm_Instance = null;
	private List<System.UInt64> m_SelectedHeroList; // 선택할 영웅들
    private List<System.UInt64> m_splitheroList; //한번에 15개 제한둬서 15개 나눠서 보내는 영웅리스트 


    public UILabel m_sell_HeroMsg;
	public UILabel m_sell_count; // 보유 레드 루비 수량 다이얼 로그
	public NNumberToNumber m_sell_gold;	// 카드 판매 골드 (재화)

  	private NUpdateCardInstInfo m_AddSelCardInfo; // 골드 초과시 루비 부족 확인창 띄우고 재화 획득 다이얼로그 출력 하는데 선택한 칸이 초기화 되서 추가로 넘어가는 루비를 위한 버퍼 
	private void Awake()
	{
		sm_Instance = this;
		m_SelectedHeroList = new List<System.UInt64>();
        m_splitheroList = new List<System.UInt64>();
    }
	protected override void Start()
	{
		base.Start();
        UpdateCount();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
    /// <summary>
    ///   <para>원화 변환</para>
    /// </summary>
    private void UpdateCount()
	{
		if (m_sell_count != null)
			m_sell_count.text = string.Format("{0}", m_SelectedHeroList.Count);

        if (m_sell_gold != null)
            m_sell_gold.Target = GetTotalSellPrice();
	}
    /// <summary>
    /// Returns the gold actually credited, which can be less than TotalSellPrice when the gold cap
    /// would be exceeded.
    /// </summary>
    private int GetTotalSellPrice()
    {
        // 해당 칸의 영웅 판매가
        int price = TotalSellPrice();

        // Sale total is capped so current gold plus the sale never exceeds the gold item's max;
        // e.g. gold 990, max 1000, sale 50 gives 10. The 40 above the cap is not counted here.
        int tempPrice = price; // 골드 최대량 넘어서 추가로 추가하려는 만큼 골드가 남는다면 그 추가하는 양 확인하기 위해서 
        // 최대량 넘어섰을 경우 추가하는 양 확인하여 넘어서는 양 만큼 빼주도록
        int nCurrencyCnt = (int)NUserInstance.Instance().Gold;  // 현재 골드
        NItemData itemData = NDataManager.Instance().FindItemDataByType(NItemType.Gold);
        if (itemData != null && (nCurrencyCnt + tempPrice) > itemData.m_ItemCountMax)
        {
            price -= (nCurrencyCnt + tempPrice) - itemData.m_ItemCountMax; // 추가하려는 양에서 최대량을 넘어선 양을 빼고 가능한 양만큼만 추가 & 최대량 넘어서는 양을 차후 RubyBalanceInquiryGui 에서 물어봐서 부족한 재화 획득 창에서 추가 될 양만 갱신되도록 
        }
        return price;
    }	
	/// <summary>
	///   <para>선택한 영웅 총 판매 계산</para>
	/// </summary>
	private int TotalSellPrice()
	{
        int nPrice = 0;
        foreach (System.UInt64 heroInst in m_SelectedHeroList)
        {
            // 클라 : 필요한 데이터(get.Data)
            // 서버 : 규칙

            if (NCardTroopInven.Instance() != null)
            {
                NCardInstance buffCardInst = NCardTroopInven.Instance().TroopDic.FindCardInst(heroInst);
                if (buffCardInst != null && buffCardInst.CardData != null)
                {
                    nPrice += NDataManager.GetPriceHeroSellGold(buffCardInst.GetCardGrade(), buffCardInst.GetCardEnhance());
                }
            }
        } // DB에서 읽어옴(기준 가격) : card_grade

        return nPrice;
	}

    /// <summary>
    ///   <para>판매할 영웅 추가 (골드 최대량 초과시 확인창)</para>
    /// </summary>
    public bool AddSellHeroInfo(NUpdateCardInstInfo cardInfo)
    {
        if (cardInfo == null || cardInfo.Card_Inst == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_SellSelectErr"), null, string.Empty);
            return false;
        }

        int nCurrencyCnt = (int)NUserInstance.Instance().Gold;  // 현재 골드
        // The check counts only heroes already selected, not the one being added, so the last hero
        // that crosses the cap is still held in m_AddSelCardInfo and added after the dialog.
        if (nCurrencyCnt + TotalSellPrice() >= (long)(ulong)NConstantsCS.WealthDefine.GOLD_CNT_MAX)
        {
            // Kept so the dialog callback can add this hero after the selection cell has been
            // reset.
            m_AddSelCardInfo = cardInfo;
            // The dialog calls back OnAddSelHeroInfo by name, so renaming that method breaks this
            // flow.
            NSkipWealthDlg.OpenMessageBox(WealthType.Gold, this, "OnAddSelHeroInfo");
            return false;
        }

        System.UInt64 heroInst = System.Convert.ToUInt64(cardInfo.Card_Inst.CardGuid);
        // A hero is never listed twice; re-adding the same guid only refreshes the count.
        if (m_SelectedHeroList.Contains(heroInst) == false)
        {
            m_SelectedHeroList.Add(heroInst);
        }
        UpdateCount();
        return true;
    }

    /// <summary>
    ///   <para>골드 부족 다이얼로그 확인 다음 추가하려는 영웅을 선택한 창에 추가하기 위해서 제작 </para>
    /// </summary>
    public void OnAddSelHeroInfo()
    {
        if (m_AddSelCardInfo == null)
        {
            return;
        }

        // m_AddSelCardInfo is not cleared afterwards, so a repeat callback re-adds the same hero,
        // which the Contains check turns into a no-op.
        System.UInt64 heroInst = System.Convert.ToUInt64(m_AddSelCardInfo.Card_Inst.CardGuid);
        if (m_SelectedHeroList.Contains(heroInst) == false)
        {
            m_SelectedHeroList.Add(heroInst);
        }
        UpdateCount();
        m_AddSelCardInfo.Selected = true;
        m_AddSelCardInfo.SetSelected(true);
    }
	/// <summary>
	/// Deselects the inventory cell first, then drops the guid; removing a guid not in the list
	/// does nothing.
	/// </summary>
	public void RemoveSellHeroInfo(System.UInt64 cardSeq)
	{
        if (NHeroDeckInvenGui.Instance() != null)
        {
            NUpdateCardInstInfo instInfo = NHeroDeckInvenGui.Instance().FindCharCardGuiByGuid(cardSeq);
            if (instInfo != null)
                instInfo.SetSelected(false);
        }		
		
        if (m_SelectedHeroList != null)
            m_SelectedHeroList.Remove(cardSeq);

        UpdateCount();
	}

	/// <summary>
	///   <para>선택해 있는지 확인 (Select)</para>
	/// </summary>
	public bool IsSelectedCard(System.UInt64 heroSeq)
	{
		if (m_SelectedHeroList.Contains(heroSeq) == true)
		{
            return true;
		}
        return false;
	}

	/// <summary>
	///   <para>판매 시작 (Sell)</para>
	/// </summary>
	public void OnClick_StartHeroSell()
	{
		if (m_SelectedHeroList.Count == 0)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellNoneHeroErr_Name"), NUtil.Localize("Message_Hero_SellNoneHeroErr"), null, string.Empty);
			return;
		}
        // 선택한 영웅 6성 이상이면 팝업 띄우기
        bool is6Star = false;
        for (int i = 0; i < m_SelectedHeroList.Count; ++i)
        {
            NCardInstance instance = NCardTroopInven.Instance().TroopDic.FindCardInst(m_SelectedHeroList[i]);
            // An init grade of 5 or more is treated as six-star here; any one such hero switches
            // to the yes/no warning.
            if (instance != null && instance.CardData != null && instance.CardData.m_InitGrade >= 5)
            {
                is6Star = true;
            }
        }
        if (is6Star == true)
        {
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_0001"), this, "StartCardSell", null, string.Empty);
        }
        else
        {
		    string message = NUtil.Localize("Message_Hero_SellChk");
            // Shows the capped price, not the raw total, so the confirmation matches what will be
            // credited.
            NYSPriceDlg.OpenNYSPriceDlg(NUtil.Localize("Message_Hero_SellChk_Name"), message, NUtil.Localize("Label_Common_Sell"), WealthType.Gold, GetTotalSellPrice(), this, "StartCardSell", null, string.Empty);
        }
	}

	/// <summary>
	///   <para>닫기 (Close)</para>
	/// </summary>
	public override void OnClick_Close()
	{
        // 판매리스트 해제
        foreach (System.UInt64 seq in m_SelectedHeroList)
        {
            if (NHeroDeckInvenGui.Instance() != null)
            {
                NUpdateCardInstInfo instInfo = NHeroDeckInvenGui.Instance().FindCharCardGuiByGuid(seq);
                if (instInfo != null && instInfo.Selected == true)
                {
                    instInfo.SetSelected(false);
                }
            }
        }

        base.OnClick_Close();
    }

    /// <summary>
    ///   <para>카드 판매 처리 Coroutine</para>
    /// </summary>
    public void StartCardSell()
    {
        StartCoroutine(StartCardSellCo());
    }

    /// <summary>
    ///   <para>카드 판매</para>
    /// </summary>
    public IEnumerator StartCardSellCo()
    {
        NPopupMessageBox.OpenPopupMessageBox(NUtil.Localize("SystemMSG_WaitForServer"), true, false);
        // The one-second wait lets the waiting popup show before the request goes out.
        yield return new WaitForSeconds(1.0f);

        //여기서 선택한 영웅리스트를 15개로 나누어 영웅판매 하도록 
        m_splitheroList.Clear();

        // Requests are limited to HeroSellCount heroes each; a larger selection sends only the
        // first HeroSellCount here.
        if (m_SelectedHeroList.Count > (long)(ulong)NConstantsCS.Restriction.HeroSellCount)
        {
            for (int i = 0; i < m_SelectedHeroList.Count; ++i)
            {
                m_splitheroList.Add(m_SelectedHeroList[i]);
                // Stops once the batch reaches the limit, e.g. limit 15 and 20 selected sends
                // heroes 0 to 14.
                if(m_splitheroList.Count >= (long)(ulong)NConstantsCS.Restriction.HeroSellCount)
                {
                    break;
                }                
            }

            // m_splitheroList is reused on every call, so it is cleared first to avoid sending the
            // previous batch again.
            NSession.Instance().StartCoroutine(NSession.Instance().Process_CardListSell(m_splitheroList));
        }
        else
        {
           
            NSession.Instance().StartCoroutine(NSession.Instance().Process_CardListSell(m_SelectedHeroList));
        }
    }
    /// <summary>
    ///   <para>캐릭터 등급 선택 </para>
    /// </summary>
    public void OnClick_SelectGrade()
    {
        if (NHeroManager.Instance() != null)
        {
            NHeroManager.Instance().PushDialog("bundle/gui/hero/NHeroGradeDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        }
    }

    public bool IsEmptySelect()
    {
        return m_SelectedHeroList.Count == 0;
    }
}
