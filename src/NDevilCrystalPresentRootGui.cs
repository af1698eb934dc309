/*
 * Shows the devil crystal equipped on the card chosen in the session. The singleton is set in
 * Awake and cleared in OnDestroy, and the display is filled once in Start.
 */
using UnityEngine;

public class NDevilCrystalPresentRootGui : NSceneRootGuiBase
{
	public static NDevilCrystalPresentRootGui sm_Instance = null;

	public NUpdateItemInfo m_ItemInfo = null;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		UpdateGui();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	private void UpdateGui()
	{
		// The crystal stays null when there is no session, no matching card or nothing in the
		// DevilCrystal slot, and that null is passed to the item info as well.
		NItemInstance devilCrystal = null;
		// 장착된 카드정보...
		if (NSession.sm_Session != null)
		{
			NCardInstance cardInst = null;
			if (NSession.sm_Session != null)
			{
				// The card is found in the troop inventory by the guid of the card the session has
				// selected.
				cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
			}

			if (cardInst != null)
			{
				devilCrystal = cardInst.GetEquipItem(NItemType.DevilCrystal);
			}
		}

		if (m_ItemInfo != null)
		{
			m_ItemInfo.Item_Inst = devilCrystal;
		}
	}
}
