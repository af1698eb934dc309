/*
 * A row of toggles marks the current merchant step. A click on the current step opens the price
 * dialog, and a click on any other step shows a notice and re-checks the current toggle.
 * StartMerchant reads m_SuccessCode to move the step up (1) or down (0). It then adds any pending
 * item or card to the scroll grid and inventory, pushes the matching dialog, and clears the
 * pending state. Clicks are ignored while m_SuccessCode is not -1.
 */
using UnityEngine;

public class NPanelMerchantShop : NAddScrollViewItem
{
	[HideInInspector]
	public bool m_CardMerchant;
	public UIToggle[] m_MerchantList;
	public UILabel[] m_PriceList;
	public UISprite[] m_JewelList;
	public UISprite[] m_CoinList;
	public GameObject m_MerchantPriceDlgPreFab;
	[HideInInspector]
	public int m_MerchantStepIdx;
	/// <summary>
	/// While this is above zero, the next OnClick_Routing call only re-checks the current toggle
	/// and returns. This keeps a toggle change made by code from being handled as a fresh
	/// selection.
	/// </summary>
	private int m_SkipCnt;
	private NItemInstance m_ItemInst;
	private NCardInstance m_CardInst;
	public GameObject m_MerchantCardPreFab;
	public GameObject m_MerchantItemPreFab;
	public GameObject m_MerchantUpgradePreFab;
	public GameObject m_MerchantDngradePreFab;
	[HideInInspector]
	public int m_SuccessCode = -1;

	/// <summary>
	/// Holds the live panel from Awake until OnDestroy; it is null otherwise.
	/// </summary>
	public static NPanelMerchantShop sm_Instance = null;

void Awake() {
    sm_Instance = this;
}

// Use this for initialization
protected override void Start() {
    base.Start();

    m_MerchantStepIdx = 0;
    InitMerchantShop();
}

protected override void OnDestroy()
{
	base.OnDestroy();

	sm_Instance = null;
}

public void OnClick_Routing(int idx)
{
	// idx is one-based and step indices are zero-based, so idx 3 gives skipStep 2, which matches
	// step index 2.
	int skipStep = idx - 1;
	if (m_SkipCnt > 0)
	{
		m_SkipCnt--;

		if (m_MerchantList != null && m_MerchantStepIdx < m_MerchantList.Length)
		{
			if (m_MerchantList[m_MerchantStepIdx] != null && m_MerchantList[m_MerchantStepIdx].value == false)
			{
				// The notice key depends on whether the clicked step is above the current step or
				// below it.
				if (m_MerchantStepIdx < skipStep)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("이전단계상인증표")); // 이전 단계 상인 증표가 아니구나
				}
				else
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("상급단계상인증표")); // 상급 단계 상인 증표가 아니구나
				}
				m_MerchantList[m_MerchantStepIdx].value = true;
			}
		}
		return;
	}

	// A result is still pending, so clicks stay ignored until StartMerchant resets the code to -1.
	if (m_SuccessCode != -1)
		return;

	// Only the current step opens the price dialog.
	if (m_MerchantStepIdx == skipStep)
	{
		if (NShopManager.sm_Instance != null && m_MerchantPriceDlgPreFab != null)
		{
			NShopManager.sm_Instance.PushDialog(m_MerchantPriceDlgPreFab);
		}
	}
	else
	{
		if (m_MerchantStepIdx < skipStep)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("이전단계상인증표")); // 이전 단계 상인 증표가 아니구나
		}
		else
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("상급단계상인증표")); // 상급 단계 상인 증표가 아니구나
		}

		if (m_MerchantList != null && m_MerchantStepIdx < m_MerchantList.Length)
		{
			if (m_MerchantList[m_MerchantStepIdx] != null && m_MerchantList[m_MerchantStepIdx].value == false)
			{
				// Moving the check back to the current toggle is counted, so the branch above
				// absorbs the call that follows it.
				m_SkipCnt++;
				m_MerchantList[m_MerchantStepIdx].value = true;
			}
		}
	}

}

void InitMerchantShop()
{
	// Start sets the step to 0, so the first toggle is checked when it exists.
	if (m_MerchantList != null && m_MerchantStepIdx >= 0 && m_MerchantStepIdx < m_MerchantList.Length)
	{
		if (m_MerchantList[m_MerchantStepIdx] != null && m_MerchantList[m_MerchantStepIdx].value == false)
		{
			m_MerchantList[m_MerchantStepIdx].value = true;
		}
	}
}

/// <summary>
/// Steps 0 to 4 cost 20, 25, 40, 55 and 70 jewels. needCoin stays 0, and any other step returns 0
/// for both values.
/// </summary>
public void GetMerchantPrice(int rouletteStep, out int needJewel, out int needCoin)
{
    needJewel = 0;
    needCoin = 0;

    switch (rouletteStep)
    {
	case 0:
		needJewel = 20;
		break;
	case 1:
		needJewel = 25;
		break;
	case 2:
		needJewel = 40;
		break;
	case 3:
		needJewel = 55;
		break;
	case 4:
		needJewel = 70;
		break;
	}
}

public void OnRecvRuneRoulette(WebPacket.RuneRoulett resultObject) {
}

void StartMerchant()
{
	if (m_SuccessCode < 0)
	{
		Debug.Log("StartRuneRoulette::successCode is -1.");
		return;
	}

	if (m_SuccessCode == 1)
	{
		m_MerchantStepIdx++;

		// Clamps to Length. For example, with 5 toggles, going up from step 4 gives 5, which stays
		// 5, and the check below leaves every toggle as it is.
		if (m_MerchantStepIdx > m_MerchantList.Length)
		{
			m_MerchantStepIdx = m_MerchantList.Length;
		}

		if (m_MerchantList != null && m_MerchantStepIdx < m_MerchantList.Length)
		{
			if (m_MerchantList[m_MerchantStepIdx] != null && m_MerchantList[m_MerchantStepIdx].value == false)
			{
				m_MerchantList[m_MerchantStepIdx].value = true;
			}
		}
	} else if (m_SuccessCode == 0) {
		m_MerchantStepIdx--;

		// Going down from step 0 stays at 0.
		if (m_MerchantStepIdx < 0)
		{
			m_MerchantStepIdx = 0;
		}

		if (m_MerchantList != null && m_MerchantStepIdx < m_MerchantList.Length)
		{
			if (m_MerchantList[m_MerchantStepIdx] != null && m_MerchantList[m_MerchantStepIdx].value == false)
			{
				m_MerchantList[m_MerchantStepIdx].value = true;
			}
		}
	}

	// Pending rewards are shown only when the grid exists. They are then added to the item
	// inventory or the troop only while a session is present.
	if (mGrid != null)
	{
		if (m_ItemInst != null)
		{
			if (m_MerchantItemPreFab != null && m_ItemInst.ItemData != null)
			{
				GameObject item = AddItem(m_MerchantItemPreFab, false);
				if (item != null)
				{
					NUpdateItemInfo itemInfo = item.GetComponent<NUpdateItemInfo>();
					if (itemInfo != null)
					{
						itemInfo.Item_Inst = m_ItemInst;
					}
				}
				if (NSession.sm_Session != null)
				{
					NItemInven.sm_Instance.AddItemInst(m_ItemInst);
				}
			}
		}

		if (m_CardInst != null)
		{
			if (m_MerchantCardPreFab != null && m_CardInst.m_CardData != null)
			{
				GameObject card = AddItem(m_MerchantCardPreFab, false);
				if (card != null)
				{
					NUpdateCardInstInfo cardInfo = card.GetComponent<NUpdateCardInstInfo>();
					if (cardInfo != null)
					{
						cardInfo.Card_Inst = m_CardInst;
					}
				}

				if (NSession.sm_Session != null)
				{
					NCardTroopInven.sm_Instance.TroopDic.TroopJoin(m_CardInst);
				}
			}
		}		
	}

	// Code 2 changes no step and opens no dialog.
	switch (m_SuccessCode)
	{
		case 0: // 머츠 한단계 내려감
			{
				if (NShopManager.sm_Instance != null && m_MerchantDngradePreFab != null)
				{
					NShopManager.sm_Instance.PushDialog(m_MerchantDngradePreFab);
				}
			}
			break;
		case 1: // 머치 한단계 올라감
			{
				if (NShopManager.sm_Instance != null && m_MerchantUpgradePreFab != null)
				{
					NShopManager.sm_Instance.PushDialog(m_MerchantUpgradePreFab);
				}
			}
			break;
		case 2: // 머치 스킵.
			break;
	}

	if (mGrid != null)
	{
		// Lays out the rows just added by AddItem.
		mGrid.Reposition();
	}

	// Clearing the code re-enables clicks. Clearing the instances keeps the next call from adding
	// the same rewards again.
	m_SuccessCode = -1;
	m_ItemInst = null;
	m_CardInst = null;
}
}
