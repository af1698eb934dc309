/*
 * Lets the player choose how many mining enhancement levels to buy and previews the result.
 * m_AfterEnchantLevel holds the selected target level. Start sets it one level above the current
 * one, and the plus, minus and max handlers move it. Each change reruns
 * UpdateInvadeGatheEnhanceDlg, which fills the current and next labels, shows the level count and
 * sets the buttons through SetEnchantLevel, and prices the step with GetMiningEnhanceGold. Buying
 * goes through a yes/no box and a gold check, then calls the session coroutine with the number of
 * levels.
 */
using UnityEngine;

public class NPanelInvadeGatheEnhanceDlg : NGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so other code can reach the open dialog and finds
	/// null once the panel is gone.
	/// </summary>
	public static NPanelInvadeGatheEnhanceDlg sm_Instance = null;
	public UILabel m_TxCurMiningLevel;			// 채굴 수준
	public UILabel m_TxCurMiningTime;			// 채굴 시간
	public UILabel m_TxCurMiningCount;			// 시간당 채굴량
	public UILabel m_TxCurGoldOreLevel;			// 금 저장소 수준
	public UILabel m_TxCurGoldOreTag;			// 금 저장소
	public UILabel m_TxCurGoldOreCount;			// 금 보관량
	
	public UILabel m_TxNextMiningLevel;			// 채굴 수준
	public UILabel m_TxNextMiningTime;			// 채굴 시간
	public UILabel m_TxNextMiningCount;			// 시간당 채굴량
	public UILabel m_TxNextGoldOreLevel;		// 금 저장소 수준
	public UILabel m_TxNextGoldOreTag;			// 금 저장소
	public UILabel m_TxNextGoldOreCount;		// 금 보관량
	
	public UILabel m_TxMiningEnhanceGold;		// 강화 비용
	public GameObject m_BtnEnchant;
	public UILabel m_TxEnchantLevel;			// 강화
	/// <summary>
	/// Target level the player has selected. Its distance from NInvadeInven's current level is the
	/// number of levels that will be bought, and it never goes above MAX_MINING_ENHANCE.
	/// </summary>
	private int m_AfterEnchantLevel = 0;
	public GameObject m_BtnEnchantMax;
	public UILabel m_TxEnchantMax;
	
	
	protected void Awake()
	{
		sm_Instance = this;
	}
	
	protected override void Start()
	{
		base.Start();
		// Starts one level above the current one. At the cap it stays equal, so zero levels are
		// selected.
		m_AfterEnchantLevel = NInvadeInven.sm_Instance.m_MineEnhance;
		if(m_AfterEnchantLevel < NConstantsCS.InvadeDefine.MAX_MINING_ENHANCE)
		{
			m_AfterEnchantLevel++;
		}

		if(m_TxEnchantMax != null) m_TxEnchantMax.text = NUtil.Localize("Label_Invade_Mine_Enchant_Max");
		UpdateInvadeGatheEnhanceDlg();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	
	public void UpdateInvadeGatheEnhanceDlg()
	{
		// Every value below reads the inventory, so nothing is drawn until it exists.
		if(NInvadeInven.sm_Instance == null) return;
		
 		// 현재 강화 수준
		string InvadeMineText = NUtil.Localize("Invade_Mine_PoducePerMin");
		
		// 채굴 현재 수준
		if(m_TxCurMiningLevel != null)
			m_TxCurMiningLevel.text = string.Format("Lv.{0}", NInvadeInven.sm_Instance.m_MineEnhance);
		// 채굴 현재 시간
		if(m_TxCurMiningTime != null)
			m_TxCurMiningTime.text = string.Format(InvadeMineText, NConstantsCS.InvadeDefine.MINING_MINUTE);
		// 채굴 시간당 채굴량
		if(m_TxCurMiningCount != null)
			m_TxCurMiningCount.text = Mathf.FloorToInt((float)(NConstantsCS.InvadeDefine.BASE_MINING_COUNT * (1 + NConstantsCS.InvadeDefine.MINING_ENHANCE_FACTOR * NInvadeInven.sm_Instance.m_MineEnhance))).ToString();
		
		// 금 저장소 현재 수준
		if(m_TxCurGoldOreLevel != null)
			m_TxCurGoldOreLevel.text = string.Format("Lv.{0}", NInvadeInven.sm_Instance.m_MineEnhance);
		// 금 저장소 현재 보관량
		if(m_TxCurGoldOreCount != null)
			m_TxCurGoldOreCount.text = string.Format("{0}", NInvadeInven.sm_Instance.GetGoldOreStorageMax());
		
 		// 나_강화 레벨
		if(m_TxEnchantLevel != null)
			m_TxEnchantLevel.text = string.Format("{0}", m_AfterEnchantLevel);
		// Below the cap, a target equal to the current level is pushed back up by one, so the
		// preview keeps at least one level selected. For example, at level 3 a minus click that
		// drops the target from 4 to 3 is turned back into 4 here.
		if(m_AfterEnchantLevel < NConstantsCS.InvadeDefine.MAX_MINING_ENHANCE && m_AfterEnchantLevel == NInvadeInven.sm_Instance.m_MineEnhance)
		{
			m_AfterEnchantLevel = NInvadeInven.sm_Instance.m_MineEnhance;
			m_AfterEnchantLevel++;
		}
		
		// Runs after the adjustment above so the level count and button state match the final
		// target; it also rewrites m_TxEnchantLevel with the level difference.
		SetEnchantLevel(m_AfterEnchantLevel);

		// 나_채굴 수준
		if(m_TxNextMiningLevel != null)
			m_TxNextMiningLevel.text = string.Format("Lv.{0}", m_AfterEnchantLevel);
		// 나_채굴 시간
		if(m_TxNextMiningTime != null)
			m_TxNextMiningTime.text = string.Format(InvadeMineText, NConstantsCS.InvadeDefine.MINING_MINUTE);
		// 나_채굴량
		if(m_TxNextMiningCount != null)
			m_TxNextMiningCount.text = Mathf.FloorToInt((float)(NConstantsCS.InvadeDefine.BASE_MINING_COUNT * (1 + NConstantsCS.InvadeDefine.MINING_ENHANCE_FACTOR * m_AfterEnchantLevel))).ToString();
		
		// 나_금 저장소 수준
		if(m_TxNextGoldOreLevel != null)
			m_TxNextGoldOreLevel.text = string.Format("Lv.{0}", m_AfterEnchantLevel);
		// 나_금 저장소 보관량
		if(m_TxNextGoldOreCount != null)
			m_TxNextGoldOreCount.text = string.Format("{0}", NInvadeInven.sm_Instance.GetNextGoldOreStorageMax(m_AfterEnchantLevel));
		
		// Max금액
		if(NInvadeInven.sm_Instance.m_MineEnhance >= NConstantsCS.InvadeDefine.MAX_MINING_ENHANCE)
		{
			// At the cap there is nothing left to buy, so the cost shows zero instead of a price.
			if(m_TxMiningEnhanceGold != null)
				m_TxMiningEnhanceGold.text = "0";
		}
		else 
		{
			// 나_강화에 금액
			if(m_TxMiningEnhanceGold != null)
			{
				// Summed price of every level between the current level and the target.
				int cost = GetMiningEnhanceGold(m_AfterEnchantLevel);
				// A cost above the player's gold is drawn red with the NGUI color tag as a
				// warning. The button stays usable, and SendPacketMiningEnhance handles the
				// shortfall.
				if(cost > NUserInstance.sm_Instance.Gold)
				{
					m_TxMiningEnhanceGold.text = string.Format("[ff0000]{0}", NUtil.GetMoneyString(cost.ToString()));
				}
				else 
				{
					m_TxMiningEnhanceGold.text = NUtil.GetMoneyString(cost.ToString());
				}
			}
		}
	}

	private int GetEnchantNum()
	{
		// Number of levels in the purchase; zero when the target equals the current level.
		return m_AfterEnchantLevel - NInvadeInven.sm_Instance.m_MineEnhance;
	}
	
	/// <summary>
	/// Level L costs BASE_MINING_ENHANCE_GOLD times L, and the steps are added from the level after
	/// the current one. From level 3 with a target of 5, two steps cost base*4 + base*5 = 9*base.
	/// The int cast is applied to each step before adding.
	/// </summary>
	private int GetMiningEnhanceGold(int miningEnhance)
	{
		int enchantNum = GetEnchantNum();
		int goldAmount = 0;
		for( int nXX = 0; nXX < enchantNum; ++nXX)
		{
			goldAmount += (int)(NConstantsCS.InvadeDefine.BASE_MINING_ENHANCE_GOLD * (NInvadeInven.sm_Instance.m_MineEnhance + 1 + nXX));
		}
		return goldAmount;
	}
	
	public void OnClick_MiningEnhance()
	{
		// At the cap the request is refused with a message. Otherwise the confirm box is given the
		// string "SendPacketMiningEnhance", which must stay in step with that method's name.
		if(NInvadeInven.sm_Instance.m_MineEnhance >= NConstantsCS.InvadeDefine.MAX_MINING_ENHANCE)
		{
			//"채굴 연구"
			//"현재 레벨의 향상도는 최대치입니다."
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Invade_Mine_Study"), NUtil.Localize("Message_Invade_Mine_Max"), null);
			return ;
		}
		
		// "채굴 연구"
		// "레벨을 변경합니다.\n변경하시겠습니까?"
		NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Invade_Mine_Study"), NUtil.Localize("Message_Invade_Mine_Study"), this, "SendPacketMiningEnhance", null);
	}
	
	public void SendPacketMiningEnhance()
	{
		// The gold check comes first. If gold is short, the exchange dialog is opened for ruby to
		// gold at exactly the cost and is given this method's name again as its callback.
		int cost = GetMiningEnhanceGold(NInvadeInven.sm_Instance.m_MineEnhance);
		if(NUserInstance.CheckWealthBalance(WealthType.Gold, cost) == false) {
			NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)cost, this, "SendPacketMiningEnhance", null);
			return;
		}
		
		// The coroutine gets the number of levels to add, not the target level.
		int enchantLevel = GetEnchantNum();
		if(NSession.sm_Session != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeMineEnhance(enchantLevel));
		}
	}
	
	/// <summary>
	/// Switches the enchant UIButton only when its enabled flag actually changes. It then shows
	/// only one of the enchant and max buttons, chosen by whether the current level has reached the
	/// cap.
	/// </summary>
	private void SetStateButton(bool stateNormal)
	{
		if(m_BtnEnchant != null)
		{
			UIButton btn = m_BtnEnchant.GetComponent<UIButton>();
			if(btn != null)
			{
				if(stateNormal)
				{
					if(btn.enabled == false)
					{
						btn.enabled = true;
						btn.SetState(UIButtonColor.State.Normal, true);
					}
				}
				else if(btn.enabled == true)
				{
					btn.enabled = false;
					btn.SetState(UIButtonColor.State.Disabled, true);
				}
			}
		}
		
		// Both are hidden first so that the branch below leaves just one of them visible.
		if(m_BtnEnchant != null) m_BtnEnchant.SetActive(false);
		if(m_BtnEnchantMax != null) m_BtnEnchantMax.SetActive(false);
		if(NInvadeInven.sm_Instance.m_MineEnhance >= NConstantsCS.InvadeDefine.MAX_MINING_ENHANCE)
		{
			if(m_BtnEnchantMax != null) m_BtnEnchantMax.SetActive(true);
		}
		else 
		{
			if(m_BtnEnchant != null) m_BtnEnchant.SetActive(true);
		}
	}

	private void SetEnchantLevel(int level)
	{		
		int setEnchantLevel = level - NInvadeInven.sm_Instance.m_MineEnhance;
		// Clamped so a target below the current level shows zero rather than a negative count.
		if(setEnchantLevel < 0) setEnchantLevel = 0; 
		
		if(m_TxEnchantLevel != null)
			m_TxEnchantLevel.text = string.Format("{0}", setEnchantLevel);
		
		// The enchant button is usable only when at least one level is selected.
		if(NInvadeInven.sm_Instance.m_MineEnhance < level)
		{
			SetStateButton(true);
		}
		else 
		{
			SetStateButton(false);
		}
	}
	
	public void OnClick_EnchantMinus()
	{
		// Never goes below the current level. Below the cap, the update may still raise the target
		// back by one.
		if(m_AfterEnchantLevel <= NInvadeInven.sm_Instance.m_MineEnhance) 
			return;
		m_AfterEnchantLevel--;
		UpdateInvadeGatheEnhanceDlg();
	}

	public void OnClick_EnchantPlus()
	{
		// Stops at MAX_MINING_ENHANCE.
		if(m_AfterEnchantLevel >= NConstantsCS.InvadeDefine.MAX_MINING_ENHANCE) 
			return;
		m_AfterEnchantLevel++;
		UpdateInvadeGatheEnhanceDlg();
	}
	
	public void OnClick_EnchantMax()
	{
		if(NInvadeInven.sm_Instance.m_MineEnhance >= NConstantsCS.InvadeDefine.MAX_MINING_ENHANCE)
		{
			//"채굴 연구"
			//"현재 레벨의 향상도는 최대치입니다."
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Invade_Mine_Study"), NUtil.Localize("Message_Invade_Mine_Max"), null);
			return ;
		}
		
		// Jumps the target straight to the cap, so the price covers every remaining level.
		m_AfterEnchantLevel = (int)NConstantsCS.InvadeDefine.MAX_MINING_ENHANCE;
		UpdateInvadeGatheEnhanceDlg();
	}
}
