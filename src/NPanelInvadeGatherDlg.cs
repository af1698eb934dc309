/*
 * Converts stored gold ore into gold, gold bars and mithril. The three requested amounts live in
 * m_ToGold, m_ToGoldBar and m_ToMithril. Step buttons move them by the UPDATE_* constants, and the
 * input fields replace them. Every change redraws the panel through UpdateInvadeGatherDlg, which
 * prices the request in ore, shows what would be left and enables the refine button only when the
 * ore covers it. OnClick_Generate checks again, showing a message for each failure, and then
 * starts the session coroutine with the three amounts.
 */
using UnityEngine;
using System;

public class NPanelInvadeGatherDlg : NGuiBase
{
	public UILabel m_TxMiningCount;				// 채굴량
	public UILabel m_TxGoldOreCount;			// 금 광석
	public UILabel m_TxNeedGoldOreCount;		// 필요한 금 광석
	public UILabel m_TxGather;					// 회수 횟수
	/// <summary>
	/// Enabled or disabled by UpdateInvadeGatherDlg depending on whether the ore covers the
	/// request.
	/// </summary>
	public UIButton m_BtnGather;				// 정련
	
	public UILabel m_TxToGold;				// 바꿀 금 개수
	public UILabel m_TxToGoldBar;			// 바꿀 금괴 개수
	public UILabel m_TxToMithril;			// 바꿀 미스릴 개수
	
	public UIInput m_IpGold;				// 바꿀 금 개수
	public UIInput m_IpGoldBar;				// 바꿀 금괴 개수
	public UIInput m_IpMithril;				// 바꿀 미스릴 개수
	public UILabel m_TxGoldNeedGoldOre;		// 필요한 금 교환가격
	public UILabel m_TxGoldBarNeedGoldOre;	// 필요한 금괴 교환가격
	public UILabel m_TxMithrilNeedGoldOre;	// 필요한 미스릴 교환가격
	public UILabel m_TxGoldExchange;		// 필요한 금 교환가격
	public UILabel m_TxGoldBarExchange;		// 필요한 금괴 교환가격
	public UILabel m_TxMithrilExchange;		// 필요한 미스릴 교환가격
	
	/// <summary>
	/// The down buttons clamp these at zero, but the input handlers store whatever number is typed,
	/// so OnClick_Generate must reject negatives.
	/// </summary>
	protected long m_ToGold = 0;			// 바꿀 금 개수
	protected long m_ToGoldBar = 0;			// 바꿀 금괴 개수
	protected long m_ToMithril = 0;			// 바꿀 미스릴 개수

	protected override void Start()
	{
		base.Start();
		UpdateInvadeGatherDlg();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	private void UpdateInvadeGatherDlg()
	{
		// Step size for each resource, also shown as the unit in the exchange labels.
		int nUpdateGold = (int)NConstantsCS.InvadeDefine.UPDATE_GOLD;
		int nUpdateGoldBar = (int)NConstantsCS.InvadeDefine.UPDATE_GOLD_BAR;
		int nUpdateMithril = (int)NConstantsCS.InvadeDefine.UPDATE_MITHRIL;

		if(m_TxToGold != null) m_TxToGold.text = m_ToGold.ToString();
		if(m_TxToGoldBar != null) m_TxToGoldBar.text = m_ToGoldBar.ToString();
		if(m_TxToMithril != null) m_TxToMithril.text = m_ToMithril.ToString();
		
		// Writes the amounts back into the inputs so typed values and stepped values stay matched.
		if(m_IpGold != null) m_IpGold.value = m_ToGold.ToString();
		if(m_IpGoldBar != null) m_IpGoldBar.value = m_ToGoldBar.ToString();
		if(m_IpMithril != null) m_IpMithril.value = m_ToMithril.ToString();
		
		// 필요페이지당 양
		int nGoldNeedPage = (int)(nUpdateGold * NConstantsCS.InvadeDefine.GOLD_EXCHANGE);
		// Ore cost of one step of each resource: step size times exchange rate, truncated to int.
		int nGoldBarNeedPage = (int)(nUpdateGoldBar * NConstantsCS.InvadeDefine.GOLD_BAR_EXCHANGE);
		int nMithrilNeedPage = (int)(nUpdateMithril * NConstantsCS.InvadeDefine.MITHRIL_EXCHANGE);
		
		if(m_TxGoldNeedGoldOre != null) m_TxGoldNeedGoldOre.text = string.Format("{0}", nGoldNeedPage);
		if(m_TxGoldBarNeedGoldOre != null) m_TxGoldBarNeedGoldOre.text = string.Format("{0}", nGoldBarNeedPage);
		if(m_TxMithrilNeedGoldOre != null) m_TxMithrilNeedGoldOre.text = string.Format("{0}", nMithrilNeedPage);
		
		// 금광석 1당 가격
		if(m_TxGoldExchange != null) m_TxGoldExchange.text = string.Format("{0} {1}", NUtil.GetMoneyString(nUpdateGold.ToString()), NUtil.Localize("Item_NS_Gold"));
		if(m_TxGoldBarExchange != null) m_TxGoldBarExchange.text = string.Format("{0} {1}", NUtil.Localize("Item_NS_GoldBar"), nUpdateGoldBar);
		if(m_TxMithrilExchange != null) m_TxMithrilExchange.text = string.Format("{0} {1}", NUtil.Localize("Item_NS_Mithril"), nUpdateMithril);

		// The counts, the cost and the button state all depend on the inventory, so they stay as
		// they were until it exists.
		if(NInvadeInven.sm_Instance != null)
		{
			// 남은회수_채굴량
			if(m_TxMiningCount != null) m_TxMiningCount.text = string.Format("{0}/{1}", NInvadeInven.sm_Instance.m_MiningCount, NConstantsCS.InvadeDefine.MAX_MINING_PER_DAY);
			
			// "한번에 회수할 수 있는 채굴량은 하루 {0}회 입니다."
			if(m_TxGather != null) m_TxGather.text = string.Format(NUtil.Localize("Label_Invade_Mine_Gather"), NInvadeInven.sm_Instance.m_MiningCount, NConstantsCS.InvadeDefine.MAX_MINING_PER_DAY);
				
			// Total ore the request costs, with each amount weighted by its exchange rate. For
			// example, if GOLD_EXCHANGE were 2 and GOLD_BAR_EXCHANGE 50, then 100 gold and 1 bar
			// would need 250 ore. The result is cast to long, which drops any fraction.
			long nNeedPage = (long)(m_ToGold * NConstantsCS.InvadeDefine.GOLD_EXCHANGE + m_ToGoldBar * NConstantsCS.InvadeDefine.GOLD_BAR_EXCHANGE + m_ToMithril * NConstantsCS.InvadeDefine.MITHRIL_EXCHANGE);
			
			// 필요한 금광석
			if(m_TxNeedGoldOreCount != null)
			{
				m_TxNeedGoldOreCount.text = nNeedPage.ToString();
				if(NInvadeInven.sm_Instance.m_Gold_Ore > nNeedPage)
				{
					m_TxNeedGoldOreCount.color = Color.white;
				}
				else
				{
					m_TxNeedGoldOreCount.color = Color.red;
				}
			}

			// Ore that would remain after refining. It goes negative when the request is larger
			// than the stock, and is then drawn in red below.
			int nLeftPage = (int)NInvadeInven.sm_Instance.m_Gold_Ore - (int)nNeedPage;
			if(m_TxGoldOreCount != null) m_TxGoldOreCount.text = string.Format("{0}", nLeftPage);
			
			// The refine button is enabled when the ore equals or exceeds the request.
			if(NInvadeInven.sm_Instance.m_Gold_Ore >= nNeedPage)
			{
				if(m_TxGoldOreCount != null) m_TxGoldOreCount.color = Color.white;
				if(m_BtnGather != null)
				{
					m_BtnGather.enabled = true;
					m_BtnGather.SetState(UIButtonColor.State.Normal, true);
				}
			}
			else				
			{
				if(m_TxGoldOreCount != null) m_TxGoldOreCount.color = Color.red;
				if(m_BtnGather != null)
				{
					m_BtnGather.enabled = false;
					m_BtnGather.SetState(UIButtonColor.State.Disabled, true);
				}
			}
		}
	}
	#region Button
	public void OnClick_Gold_Up()
	{
		if(NInvadeInven.sm_Instance == null) return;
		
	    // Up steps have no upper limit. Affordability is shown through the red labels and the
	    // disabled button, not enforced here.
	    long to_gold = m_ToGold + NConstantsCS.InvadeDefine.UPDATE_GOLD;

		m_ToGold = to_gold;
		UpdateInvadeGatherDlg();
	}
	
	public void OnClick_Gold_Dn()
	{
		if(NInvadeInven.sm_Instance == null) return;

		long to_gold = m_ToGold - NConstantsCS.InvadeDefine.UPDATE_GOLD;
		// Clamped at zero so stepping down never gives a negative amount.
		if(to_gold < 0)
		{
			to_gold = 0;
		}

		m_ToGold = to_gold;
		UpdateInvadeGatherDlg();
	}
	
	public void OnClick_GoldBar_Up()
	{
		if(NInvadeInven.sm_Instance == null) return;

		long to_gold_bar = m_ToGoldBar + NConstantsCS.InvadeDefine.UPDATE_GOLD_BAR;

		m_ToGoldBar = to_gold_bar;
		UpdateInvadeGatherDlg();
	}
	
	public void OnClick_GoldBar_Dn()
	{
		if(NInvadeInven.sm_Instance == null) return;

		long to_gold_bar = m_ToGoldBar - NConstantsCS.InvadeDefine.UPDATE_GOLD_BAR;
		if(to_gold_bar < 0)
		{
			to_gold_bar = 0;
		}

		m_ToGoldBar = to_gold_bar;
		UpdateInvadeGatherDlg();
	}
	
	public void OnClick_Mithril_Up()
	{
		if(NInvadeInven.sm_Instance == null) return;

		long to_mithril = m_ToMithril + NConstantsCS.InvadeDefine.UPDATE_MITHRIL;

		m_ToMithril = to_mithril;
		UpdateInvadeGatherDlg();
	}
	
	public void OnClick_Mithril_Dn()
	{
		if(NInvadeInven.sm_Instance == null) return;

		long to_mithril = m_ToMithril - NConstantsCS.InvadeDefine.UPDATE_MITHRIL;
		if(to_mithril < 0)
		{
			to_mithril = 0;
		}

		m_ToMithril = to_mithril;
		UpdateInvadeGatherDlg();
	}

	public void OnChange_Gold(UILabel txLabel)
	{
		// An empty field is ignored, so the last amount stays. Int64.Parse accepts a leading minus
		// sign and throws FormatException on any non-integer text.
		if(string.IsNullOrEmpty(txLabel.text))
			return ;
		
		m_ToGold = Int64.Parse(txLabel.text);
		UpdateInvadeGatherDlg();
	}
	
	public void OnChange_GoldBar(UILabel txLabel)
	{
		if(string.IsNullOrEmpty(txLabel.text))
			return ;
		
		m_ToGoldBar = Int64.Parse(txLabel.text);
		UpdateInvadeGatherDlg();
	}
	
	public void OnChange_Mithril(UILabel txLabel)
	{
		if(string.IsNullOrEmpty(txLabel.text))
			return ;
		
		m_ToMithril = Int64.Parse(txLabel.text);
		UpdateInvadeGatherDlg();
	}
	
	// "정련" 버튼
	public void OnClick_Generate()
	{
		// 현재 시즌의 정산 중에는 정련이 불가능함, 메시지 창 출력
		if(NInvadeInven.sm_Instance.IsSeasonCalculate())
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Invade_Mine_Season_NotGather"), null);
			return ;
		}

		long nNeedPage = (long)(m_ToGold * NConstantsCS.InvadeDefine.GOLD_EXCHANGE + m_ToGoldBar * NConstantsCS.InvadeDefine.GOLD_BAR_EXCHANGE + m_ToMithril * NConstantsCS.InvadeDefine.MITHRIL_EXCHANGE);
		// The checks run in a fixed order: positive total, no negative amount, enough ore, daily
		// uses left. The first one that fails shows its message and stops. Negatives have to be
		// caught here because the amounts are cast to uint when sent.
		if(nNeedPage <= 0 || m_ToGold < 0 || m_ToGoldBar < 0 || m_ToMithril < 0)
		{
			// "[b]{0}[-]개 이상부터 정련 할 수 있습니다."
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Invade_Mine_NotGather"), null);
			
			return ;
		}
		
		// "금광석이 부족합니다."
		if(NInvadeInven.sm_Instance.m_Gold_Ore < nNeedPage)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Invade_Mine_NotEnoughGoldOre"), null);
			
			return ;
		}
		
		if(NInvadeInven.sm_Instance.m_MiningCount <= 0)
		{
			// "금일 정련 횟수를 모두 사용하셨습니다."
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Invade_Mine_TodayGatherAllUse"), null);
			return ;
		}

		if(NSession.sm_Session != null)
		{
			// The amounts are sent as uint, and the checks above keep them non-negative. The
			// panel's own amounts are not reset here.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeResourceExtraction((uint)m_ToGold, (uint)m_ToGoldBar, (uint)m_ToMithril));
		}
	}
	#endregion
}
