/*
 * Drives the guild gate management panel: one gate's enhancement view, where selected cards are
 * shown as projected gate experience, and its troop view, which lays out the guild troop cards for
 * the gate's formation. Gate level, HP, experience, formation and troop cards are read from the
 * castle instance held by NGuildInven and drawn into the labels, sliders and card slots. Switching
 * modes toggles the two frames, sets up the matching inventory or troop list, and then redraws
 * everything. Sending engineers goes through a confirmation box and a session coroutine. The
 * server's reply comes back through OnGuildCastleEngineerSend, which clears the slots and stores
 * the new gate experience and HP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPanelGuildGateManagementDlg : NGuiBase
{
	public static NPanelGuildGateManagementDlg sm_Instance = null;
	
	public UnityEngine.GameObject m_GuildCampPrefab;		//길드 성채 진영 팝업창 연결해줄 프리팹//
	
	public enum NGuildGateMode : int
	{
		GateEnhance = 0,
		GateTroop
	}
	protected NGuildGateMode m_GuildGateMode = NGuildGateMode.GateEnhance;
	/// <summary>
	/// Assigning this property runs the full mode switch, not just a field store.
	/// </summary>
	public NGuildGateMode GuildGateMode { get { return m_GuildGateMode; } set { SetGuildGateMode (value); } }

	protected NGuildGate m_GuildGate = NGuildGate.GateDoor;
	/// <summary>
	/// Only the field is set here; the caller must call UpdateGuildGateManagementDlg afterwards for
	/// labels, formation and HP to match the new gate.
	/// </summary>
	public NGuildGate GuildGate { get { return m_GuildGate; } set { m_GuildGate = value; } }
	
	public UILabel m_TxGateName = null;
	
	public UnityEngine.GameObject m_GateEnhanceFrame = null;		// 성채 강화 프레임
	public UnityEngine.GameObject m_GateTroopFrame = null;		// 성채 부대 편성 프레임

	public UIToggle[] m_TgList = null;
	
	/// <summary>
	/// Indexed by formation: element i belongs to the formation whose enum value is i + 1, and only
	/// that one is active.
	/// </summary>
	public UnityEngine.GameObject[] m_TroopList = null;			//부대를 구성할 Game Object
	public UILabel m_TxBattlePower = null;
	public UILabel m_TxFormationLevel = null;
	public UILabel m_TxFormation = null;						// 진법 Text
	
	/// <summary>
	/// Enhancement slots holding the cards picked as gate material. An empty slot has a null
	/// Card_Inst.
	/// </summary>
	public NUpdateCardInstInfo[]	m_CardInstInfoList = null;
	
	public UILabel	m_TxGateHp = null;
	public UILabel m_TxGateLevel = null;
	public UILabel m_TxGateAddPointPer = null;
	public UILabel m_TxGateCurPointPer = null;
	public UISlider m_Slider_GatePoint = null;
	public UISlider m_Slider_GateEnhance = null;

	/// <summary>
	/// Troop-in widgets created by UpdateGuildTroopIn, kept so ClearGuildTroopIn can destroy them.
	/// </summary>
	List<UnityEngine.GameObject> m_GuildTroopInList = null; 

	protected virtual void Awake( )
	{
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start( )
	{
		base.Start( );
		
		// Asks the server for the guild troop formation when the panel first opens.
		if(NGuildInven.sm_Instance != null)
			NGuildInven.sm_Instance.Request_MyGuildTroopFormationInfo();
	}

	protected override void OnDestroy( )
	{
		base.OnDestroy( );
		sm_Instance = null;
	}
	
	public void OnToggle_GateEnhance()
	{
		// The toggle handler fires on both check and uncheck, so the mode changes only when this
		// toggle is the one turning on.
		if (m_TgList != null && 0 < m_TgList.Length && m_TgList[0] != null)
		{
			if (m_TgList[0].value == true)
			{
				SetGuildGateMode(NGuildGateMode.GateEnhance);
			}
		}
	}

	public void OnToggle_GateTroop()
	{
		if (m_TgList != null && 1 < m_TgList.Length && m_TgList[1] != null)
		{
			if (m_TgList[1].value == true)
			{
				SetGuildGateMode(NGuildGateMode.GateTroop);
			}
		}
	}
	public void OnClick_GuildCastleEngineerSend()
	{
		// The list is built here only to see whether any slot holds a card; the real send list is
		// rebuilt after confirmation.
		List<ulong> listSeq = new List<ulong>();

		if( m_CardInstInfoList != null )
		{
			for( int i = 0; i < m_CardInstInfoList.Length; ++i )
			{
				if( m_CardInstInfoList[i] != null && m_CardInstInfoList[i].Card_Inst != null )
				{
					listSeq.Add( m_CardInstInfoList[i].Card_Inst.Card_Seq );
				}
			}
		}
		
		if (listSeq.Count == 0)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "선택한 공병이 없습니다.");
			return;
		}
		
		NMessageBoxYesNo.OpenMessageBoxYesNo("공병을 보내시겠습니까?", new NEventDelegate(this, "SendGuildCastleEngineerSend"));
	}

	public void SendGuildCastleEngineerSend()
	{
		// Built again at confirm time, so it matches the slots at that moment, not when the button
		// was clicked.
		List<ulong> listSeq = new List<ulong>();
		
		if( m_CardInstInfoList != null )
		{
			for( int i = 0; i < m_CardInstInfoList.Length; ++i )
			{
				if( m_CardInstInfoList[i] != null && m_CardInstInfoList[i].Card_Inst != null )
				{
					listSeq.Add( m_CardInstInfoList[i].Card_Inst.Card_Seq );
				}
			}
		}
		
		if(NSession.sm_Session)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildCastleEngineerSend(m_GuildGate, listSeq));

	}
	
	void SetGuildGateMode(NGuildGateMode guildGateMode)
	{
		switch (guildGateMode)
		{
		case NGuildGateMode.GateEnhance:
			{
				if (m_GateEnhanceFrame != null)
				{
					m_GateEnhanceFrame.SetActive( true );
				}
				
				if (m_GateTroopFrame != null)
				{
					m_GateTroopFrame.SetActive( false );
				}
				
				// Filters the hero inventory down to cards that can be used as material: master,
				// dispatched, in training, timed, in a troop and locked cards are excluded.
				if(NHeroDeckInvenGui.sm_Instance)
				{
					NHeroDeckInvenGui.sm_Instance.SetPoupList(GameSort.SortTool.CardInvenMaterial);
					NHeroDeckInvenGui.sm_Instance.SetExceptMasterCard( true );
					NHeroDeckInvenGui.sm_Instance.SetExceptSendGuild( true );
					NHeroDeckInvenGui.sm_Instance.SetExceptSendTraining( true );
					NHeroDeckInvenGui.sm_Instance.SetGroupCheck(false);
					NHeroDeckInvenGui.sm_Instance.SetExceptPeriod(true);
					NHeroDeckInvenGui.sm_Instance.SetExceptionTroop(true);
					NHeroDeckInvenGui.sm_Instance.SetExceptLockCard(true);
					NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInven();
				}
			}
			break;
			
		case NGuildGateMode.GateTroop:
			{
				if (m_GateEnhanceFrame != null)
				{
					m_GateEnhanceFrame.SetActive( false );
				}
				
				if (m_GateTroopFrame != null)
				{
					m_GateTroopFrame.SetActive( true );
				}
				
				// Refreshes the send-troop list right away only when Request_GuildCardList returns
				// false.
				if(NGuildInven.sm_Instance && !NGuildInven.sm_Instance.Request_GuildCardList() && NGuildSendTroopListGui.sm_Instance)
					NGuildSendTroopListGui.sm_Instance.UpdateGuildSendTroopListGui();
			}
			break;
		}

		// Runs before m_GuildGateMode is set, so the property still reports the old mode during
		// this redraw.
		UpdateGuildGateManagementDlg();

		m_GuildGateMode = guildGateMode;
	}

	void ShowFormation(NFormationType formationType)
	{
		if (m_TroopList == null)
		{
			return;
		}
		
		for (int i = 0; i < m_TroopList.Length; ++i)
		{
			if ((int)formationType == i + 1)
			{
				m_TroopList[i].SetActive(true);
			}
			else
			{
				m_TroopList[i].SetActive(false);
			}
		}
	}

	public void UpdateGuildGateManagementDlg()
	{
		if (m_TxGateName != null)
		{
			m_TxGateName.text = NUtil.Localize(m_GuildGate.ToString()) + " 관리";
		}

		// FormationType_32 is the fallback when there is no guild, no castle, or the gate has no
		// formation (FormationType_00).
		NFormationType nFormation = NFormationType.FormationType_32;
		NGuildCastleInstance guildCastleInst = null;
		if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null)
		{
			guildCastleInst = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst;
			if (guildCastleInst != null)
			{
				// The formation is read for m_GuildGate, the same gate the troop cards, HP and
				// level below use.
				nFormation = guildCastleInst.GetDeckCampType(m_GuildGate);
				if( nFormation == NFormationType.FormationType_00 ) nFormation = NFormationType.FormationType_32;
				ShowFormation(nFormation);
				if (nFormation != NFormationType.FormationType_00 && m_TxFormationLevel != null)
					m_TxFormationLevel.text = string.Format("Lv.{0}", guildCastleInst.GetDeckCampLevel(nFormation));
			}
		}
		
		if (m_TroopList != null)
		{
			NCardInstance[] aCardInst = null;
			
			NUpdateCardInstInfo[] aUpdateCardInstInfo = null;
			
			if (guildCastleInst != null)
			{
				aCardInst = guildCastleInst.TroopDic.GetDeckCardArray(TroopType.Troop_Guild, (NTroopsNo)m_GuildGate);
			}
			
			// This turns the formation into an index into m_TroopList. It is relative to
			// FormationType_00, so the value one above FormationType_00 maps to index 0.
			int iIndex = ((int)nFormation - (int)NFormationType.FormationType_00) - 1;
			if (iIndex >= 0 && iIndex < m_TroopList.Length && m_TroopList[iIndex] != null)
			{
				aUpdateCardInstInfo = m_TroopList[iIndex].GetComponentsInChildren<NUpdateCardInstInfo>();
			}
			
			if (aUpdateCardInstInfo != null && aCardInst != null)
			{
				for (int i = 0; i < aUpdateCardInstInfo.Length; ++i)
				{
					if (aUpdateCardInstInfo[i] != null)
					{
						// Clears every slot first, so slots with no matching card come out empty
						// instead of keeping a previous card.
						aUpdateCardInstInfo[i].InitCardInfo();
					}
				}
				
				for (int j = 0; j < aCardInst.Length; ++j)
				{
					if (aCardInst[j] == null)
					{
						continue;
					}
					
					int iDeckSlotPos = aCardInst[j].GetDeckSlotPos(TroopType.Troop_Guild);
					// Deck slot positions are 1-based. Position 1 fills child slot 0, and
					// positions of 0 or past the slot count are dropped.
					int iSlot = iDeckSlotPos - 1;
					if (iSlot >= 0 && iSlot < aUpdateCardInstInfo.Length)
					{
						aUpdateCardInstInfo[iSlot].Card_Inst = aCardInst[j];
					}
				}
			}
			
			if (m_TxBattlePower != null)
			{
				// Runs even when no castle instance exists, in which case aCardInst is null.
				m_TxBattlePower.text = NCardManager.GetTotalDeckBattleAbility(aCardInst,null,true).ToString();
			}
		}

		if (m_TxFormation != null)
		{
			m_TxFormation.text = NUtil.Localize(nFormation.ToString());
		}
		
		if (m_TxGateHp != null)
		{
			if(guildCastleInst != null)
				m_TxGateHp.text = string.Format("HP: {0}", guildCastleInst.GetGateHPMax(m_GuildGate));
			else
				m_TxGateHp.text = string.Format("HP: {0}", 0);
		}

		if (m_TxGateLevel != null)
		{
			if(guildCastleInst != null)
				m_TxGateLevel.text = string.Format("Lv.{0}", guildCastleInst.GetGateLevel(m_GuildGate));
			else
				m_TxGateLevel.text = string.Format("Lv.{0}", 1);
		}
		
		if (m_Slider_GatePoint != null)
		{
			// Reset here, then set again by UpdateGateEnhance below.
			m_Slider_GatePoint.value = 0f;
		}


		UpdateGateEnhance();
	}

	void UpdateGateEnhance()
	{

		uint gatePoint = 0;
		int gateLevel = 1;

		if(NGuildInven.sm_Instance != null)
		{
			if(NGuildInven.sm_Instance.MyGuildInst != null)
			{
				if(NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst != null)
				{
					gatePoint = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetGatePoint(m_GuildGate);
					gateLevel = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetGateLevel(m_GuildGate);

					// Turns the stored gate experience into progress within the current level by
					// subtracting the current level's threshold, when it has been reached.
					if (gatePoint >= NDataManager.GetGuildGateLevelExp(gateLevel))
					{
						gatePoint -= NDataManager.GetGuildGateLevelExp(gateLevel);
					}

					if (m_TxGateHp != null)
					{
						m_TxGateHp.text = string.Format("HP: {0}", NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetGateHPMax(m_GuildGate));
					}
					
					if (m_TxGateLevel != null)
					{
						m_TxGateLevel.text = string.Format("Lv.{0}", NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetGateLevel(m_GuildGate));
					}

					if (m_TxGateHp != null)
					{
						m_TxGateHp.text = string.Format("HP: {0}", NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetGateHPMax(m_GuildGate));
					}
				}
			}
		}

		int countEnhancePoint = 0;
		// The experience span of the current level. Example: thresholds 100 and 250 with stored
		// experience 160 give progress 60 out of 150, so the point slider shows 0.4.
		uint maxGatePoint = NDataManager.GetGuildGateLevelExp(gateLevel + 1) - NDataManager.GetGuildGateLevelExp(gateLevel);

		if (m_CardInstInfoList != null)
		{
			for (int i = 0; i < m_CardInstInfoList.Length; ++i)
			{
				if (m_CardInstInfoList[i] != null && m_CardInstInfoList[i].Card_Inst != null)
				{
					// Each card's points come from its grade and its card data's enhance factor.
					// The results are summed as ints.
					countEnhancePoint += (int)NCardData.EnhancePoint((ushort)m_CardInstInfoList[i].Card_Inst.GetCardGrade(), m_CardInstInfoList[i].Card_Data.m_EnhanceAmp);
				}
			}
		}


		if (maxGatePoint > 0)
		{
			if (m_Slider_GatePoint != null)
			{
				m_Slider_GatePoint.value = gatePoint / (float)maxGatePoint;
			}
			
			if (m_Slider_GateEnhance != null)
			{
				// Projected fill after adding the cards. Continuing the example, 30 card points
				// give (60 + 30) / 150 = 0.6, and the add label reads +20%.
				m_Slider_GateEnhance.value = (gatePoint + countEnhancePoint) / (float)maxGatePoint;
			}
			
			if (m_TxGateAddPointPer != null)
			{
				m_TxGateAddPointPer.text = "+" + NUtil.RoundToStr(countEnhancePoint / (float)maxGatePoint * 100f, 2) + "%";
			}
			
			if (m_TxGateCurPointPer != null)
			{
				// Shows no current percentage when progress within the level is zero.
				if (gatePoint > 0)
				{
					m_TxGateCurPointPer.text = NUtil.RoundToStr(gatePoint / (float)maxGatePoint * 100.0f, 2) + "%";
				}
				else
				{
					m_TxGateCurPointPer.text = string.Empty;
				}
			}
		}
		else
		{
			
			// Reached when the next level's threshold is no higher than this one's. Both bars are
			// shown full and the percentages are left blank.
			if (m_Slider_GatePoint != null)
			{
				m_Slider_GatePoint.value = 1.0f;
			}
			
			if (m_Slider_GateEnhance != null)
			{
				m_Slider_GateEnhance.value = 1.0f;
			}
			
			if (m_TxGateAddPointPer != null)
			{
				m_TxGateAddPointPer.text = string.Empty;
			}
			
			if (m_TxGateCurPointPer != null)
			{
				m_TxGateCurPointPer.text = string.Empty;
			}
		}
	}
	
	public bool AddSelectCardEnhance(NCardInstance cardInst)
	{
		if (m_CardInstInfoList == null)
		{
			return false;
		}
		
		for (int i = 0; i < m_CardInstInfoList.Length; ++i)
		{		
			if (m_CardInstInfoList[i].Card_Inst == null)
			{
				m_CardInstInfoList[i].Card_Inst = cardInst;
				m_CardInstInfoList[i].SetSelected(true);
				
				UpdateGateEnhance();
				
				return true;
			}
		}
		
		return false;
	}
	
	public bool RemoveSelectCardEnhance(NCardInstance cardInst)
	{
		if (m_CardInstInfoList == null)
		{
			return false;
		}
		
		for (int i = 0; i < m_CardInstInfoList.Length; ++i)
		{	
			if (m_CardInstInfoList[i].Card_Inst == cardInst)
			{
				m_CardInstInfoList[i].SetSelected(false);
				m_CardInstInfoList[i].Card_Inst = null;
				m_CardInstInfoList[i].InitCardInfo();
				
				UpdateGateEnhance();
				
				return true;
			}
		}
		
		return false;
	}

	public void ClearGuildTroopIn()
	{
		if(m_GuildTroopInList != null)
		{
			for(int i = 0; i < m_GuildTroopInList.Count; ++i)
				UnityEngine.Object.Destroy(m_GuildTroopInList[i]);
		
			m_GuildTroopInList.Clear();
		}
	}

	public void UpdateGuildTroopIn()
	{
		UnityEngine.GameObject prefabGuildTroopIn = AssetLoader.LoadAsset<UnityEngine.GameObject>("bundle/gui/guild/NGuildTroopInGuiPrefab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
		
		if (prefabGuildTroopIn == null)
		{
			return;
		}
		
		if (m_TroopList == null)
		{
			return;
		}

		
		UnityEngine.GameObject goTroop = null;
		for (int i = 0; i < m_TroopList.Length; ++i)
		{
			if(m_TroopList[i] == null)
				continue;

			if(m_TroopList[i].active)
			{
				goTroop = m_TroopList[i];
				break;
			}
		}

		if(goTroop == null)
			return;
	
		for(int i = 0; i < goTroop.transform.childCount; ++i)
		{	
			UnityEngine.GameObject goFormation = goTroop.transform.GetChild(i).gameObject;
			if(goFormation == null)
				continue;

			UnityEngine.GameObject goTroopIn = AddChild(goFormation, prefabGuildTroopIn, false);
			if( goTroopIn != null )
			{
				if(m_GuildTroopInList == null)
					m_GuildTroopInList = new List<UnityEngine.GameObject>();

				m_GuildTroopInList.Add(goTroopIn);

				NGuildTroopInGui guildTroopInGui = goTroopIn.GetComponent<NGuildTroopInGui>();
				if(guildTroopInGui != null)
					guildTroopInGui.InitTroopIn((byte)(i+1));
			}
		}
	}

	public void OnGuildCastleEngineerSend(NGuildGate guildGate, WebPacket.GuildCastleEngineerSend.Response recvData)
	{
		if( m_CardInstInfoList != null )
		{
			for( int i = 0; i < m_CardInstInfoList.Length; ++ i )
			{
				if( m_CardInstInfoList[i] != null )
				{
					m_CardInstInfoList[i].Card_Inst = null;
					m_CardInstInfoList[i].InitCardInfo();
				}
			}
		}

		if(NGuildInven.sm_Instance != null)
		{
			if(NGuildInven.sm_Instance.MyGuildInst != null)
			{
				if(NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst != null)
				{
					NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.SetGatePoint(guildGate, recvData.po_gate_exp);
					NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.SetGateHp(guildGate, recvData.po_gate_max_hp);
				}
			}
		}
		
		UpdateGateEnhance();
	}
	
	public void OnClick_OpenCampSelectDlg()
	{
		if( NGuildManager.sm_Instance != null && m_GuildCampPrefab != null)
		{
			NGuildManager.sm_Instance.PushDialog(m_GuildCampPrefab);
		}
	}

}
