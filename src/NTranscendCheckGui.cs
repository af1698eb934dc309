/*
 * Dialog that shows, as toggles, which troops a hero card belongs to, with actions to release the
 * card from use or open its detail view. InitGui must store the card before Start runs. Start
 * turns every toggle off and then calls UpdateGui, which reads only the stored m_CardInst and
 * ignores its argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class NTranscendCheckGui : NGuiBase 
{
	public static NTranscendCheckGui sm_Instance;

	public GameObject							m_wgtInfoBase = null;	// 카드의 기본 소속정보 표시할 GUI의 부모.
	[HideInInspector]
	protected NUpdateCardInstInfo				m_SelectCardInfo;		// 기본소속정보 표시용 ListItem.

	[HideInInspector]
	protected NCardInstance						m_CardInst = null;

	public List<UIToggle>						m_tgBase;
	public UIToggle								m_tgPvp;
	public UIToggle								m_tgRaid;
	public UIToggle								m_tgInvade;
	public UIToggle								m_tgRoadTrial;

	public void Awake()
	{
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();

		if (m_wgtInfoBase != null)
		{
			// Loads the small hero card info prefab under m_wgtInfoBase; its NUpdateCardInstInfo
			// shows the stored card.
			GameObject hero_info = NManagerBase.sm_BaseInstance.PushDialog ("bundle/gui/hero/pfHeroCardInfoGuiSmall.prefab", m_wgtInfoBase, GameLoad.CachingType.Mortality_LoadStep);
			if (hero_info != null)
			{
				m_SelectCardInfo = hero_info.GetComponent<NUpdateCardInstInfo>();
			}
		}

		if(m_tgBase != null)
		{
			for(int i = 0; i < m_tgBase.Count; ++i)
				m_tgBase[i].value = false;
		}

		if(m_tgPvp != null)
			m_tgPvp.value = false;
		if(m_tgRaid != null)
			m_tgRaid.value = false;
		if(m_tgInvade != null)
			m_tgInvade.value = false;
		if(m_tgRoadTrial != null)
			m_tgRoadTrial.value = false;

		if(m_SelectCardInfo != null)
		{
			Debug.Log("Error");
		}

		UpdateGui(m_CardInst);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void InitGui(NCardInstance cardInst)
	{
		m_CardInst = cardInst;
	}
	
	public void UpdateGui(NCardInstance cardInst)
	{
		if(m_CardInst != null)
		{
			if(m_SelectCardInfo != null)
			{
				m_SelectCardInfo.Card_Inst = m_CardInst;
			}

			// Base troop numbers 1 to 4 map to m_tgBase entries 0 to 3, so a card in base troop 2
			// turns on m_tgBase[1]. Toggles are only switched on here; the reset in Start is what
			// clears them.
			for (int i = 1; i < 5; ++i)
			{
				if (m_CardInst.GetTroopNo(TroopType.Troop_Base, (NTroopsNo)i) > 0)
				{
					if(m_tgBase != null && m_tgBase.Count > i-1)
					{
						m_tgBase[i-1].value = true;
					}
				}
			}

			if (m_CardInst.BaseInfo.GetTroopNo(TroopType.Troop_Pvp) > 0)
			{
				if(m_tgPvp != null)
				{
					m_tgPvp.value = true;
				}
			}

			if (m_CardInst.BaseInfo.GetTroopNo(TroopType.Troop_Raid) > 0)
			{
				if(m_tgRaid != null)
				{
					m_tgRaid.value = true;
				}
			}

			if (m_CardInst.BaseInfo.GetTroopNo(TroopType.Troop_Invade) > 0)
			{
				if(m_tgInvade != null)
				{
					m_tgInvade.value = true;
				}
			}
			if (m_CardInst.BaseInfo.GetTroopNo(TroopType.Troop_RoadTrial) > 0)
			{
				if(m_tgRoadTrial != null)
				{
					m_tgRoadTrial.value = true;
				}
			}
		}
    }

	public void OnClick_StateClear()
	{
		// 0이상의 정보가 설정 됐으면.
		if (m_CardInst != null)
		{
			// Asks the session to unlock the card for use by its guid; the dialog closes whether
			// or not a card is set.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_UnLockForUse(m_CardInst.CardGuid, true));
		}

		OnClick_Close();
	}

	public void OnClick_HeroDetail()
	{
		if (m_CardInst != null && m_CardInst.BaseInfo != null)
		{
			// Inside the hero scene, the detail view opens directly and this dialog closes.
			// Elsewhere, the scene changes to the hero scene with the card's sequence number
			// selected, and the dialog is not closed here.
			if(NSceneHeroRootGui.sm_Instance != null)
			{	

				NSession.sm_Session.SelectCardGuid = m_CardInst.BaseInfo.card_seq.ToString();
				if (NRtHeroManager.sm_RtInstance != null)
				{
					NRtHeroManager.sm_RtInstance.ChangeToDetail();
				}

				OnClick_Close();
			}
			else
			{
				NSession.sm_Session.SelectCardGuid = m_CardInst.BaseInfo.card_seq.ToString();
				if(NManagerBase.sm_BaseInstance)
					NManagerBase.sm_BaseInstance.ChangeToHero();
			}
		}
	}
	private void Update()
	{
	}
}
