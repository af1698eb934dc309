/*
 * Lists the defence tools available to one troop, shows the stats of the one the player picks, and
 * offers equip, unequip and upgrade actions for it. Start localizes the button captions and hides
 * the detail area. It then adds one list entry per owned weapon that has matching tool data; if no
 * weapons are owned, it adds one entry per tool whose card starts at grade 1. SetSelectDefenceTool
 * is the central refresh: it stores the selection, sets the troop buttons, and rebuilds the
 * player's card instance and abilities. It also recreates the card info child that UpdateGui and
 * UpdateWeaponEnchant later read. Equip and unequip requests run as NSession coroutines, and the
 * upgrade buttons push separate dialogs.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPanelInvadeDefenceToolDlg : NAddScrollViewItem {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the most recently awakened panel, or
	/// null once that panel is destroyed.
	/// </summary>
	public static NPanelInvadeDefenceToolDlg sm_Instance = null;

	/// <summary>
	/// SetSelectDefenceTool returns without doing anything while this, its m_Ability, or
	/// m_SelectAbilityInfo is null, so all three must be assigned before any selection.
	/// </summary>
	public NPlayer 			m_SelectPlayer = null;
	public NUpdateAbilityInfo m_SelectAbilityInfo = null;

	/// <summary>
	/// ShowSelectTool always sets this object and m_NoneSelectToolObj to opposite active states.
	/// </summary>
	public GameObject m_SelectToolObj = null;
	public GameObject m_NoneSelectToolObj = null;

	public UILabel m_TxCaption				= null;
	public UILabel m_TxTroopPosition		= null;
	public UILabel m_TxEvolve				= null;
	public UILabel m_TxEnhance				= null;

	public UILabel m_TxBtnLevelUp			= null;
	public UILabel m_TxBtnEnchant			= null;
	public UILabel m_TxBtnEvolve			= null;
	
	public GameObject m_HeroCardInfoGuiPrefab	= null;
	public GameObject m_HeroCardInfoGuiParent	= null;
	/// <summary>
	/// Created only by SetSelectDefenceTool, and only when both the parent and the prefab are set.
	/// UpdateGui and UpdateWeaponEnchant call GetComponent on it directly, so they rely on an
	/// earlier selection having created it.
	/// </summary>
	protected GameObject m_HeroCardInfoGuiObj	= null;
	
	protected NDefenceToolInstance	m_SelectDefenceToolInstance = null;
	public NDefenceToolInstance SelectDefenceToolInstance
	{
		get { return m_SelectDefenceToolInstance; }
	}
	
	/// <summary>
	/// The troop number used for the caption and for every deck slot lookup. The setter refreshes
	/// nothing, so assign it before Start and before a selection for the caption and buttons to
	/// match.
	/// </summary>
	protected NTroopsNo	m_SelectTroopsNo;
	public NTroopsNo SelectTroopsNo
	{
		get { return m_SelectTroopsNo; }
		set { m_SelectTroopsNo = value; }
	}
	
	
	public GameObject m_BtnTroopIn1		= null;
	public GameObject m_BtnTroopIn2		= null;
	public GameObject m_BtnTroopOut1	= null;
	public GameObject m_BtnTroopOut2	= null;
	
	public GameObject m_BtnLevelUp		= null;
	public GameObject m_BtnEnchant		= null;
	public GameObject m_BtnEvolve		= null;
	
	/// <summary>
	/// Holds the list entries in creation order. UpdateWeaponEnchant walks it to push the current
	/// selection into entries with the same tool index.
	/// </summary>
	private List<NInvadeDefenceToolObjGui>	m_InvadeDefenceGuiList = null;


	// Use this for initialization
	protected virtual void Awake() {
		// The list must exist before Start, because UpdateInvadeDefenceToolDlg clears it first.
		sm_Instance = this;
		m_InvadeDefenceGuiList = new List<NInvadeDefenceToolObjGui>();
	}
	
	protected override void Start () {
		base.Start();

		if (m_TxBtnLevelUp != null)
		{
			m_TxBtnLevelUp.text = NUtil.Localize("Tag_Invade_Defence_LevelUp");
		}

		if (m_TxBtnEnchant != null)
		{
			m_TxBtnEnchant.text = NUtil.Localize("Tag_Invade_Defence_Enchant");
		}

		if (m_TxBtnEvolve != null)
		{
			m_TxBtnEvolve.text = NUtil.Localize("Tag_Invade_Defence_Evolve");
		}

		// The detail area stays hidden until SetSelectDefenceTool succeeds.
		ShowSelectTool(false);
		
		UpdateInvadeDefenceToolDlg();
	}
	
	protected override void OnDestroy() {		
		base.OnDestroy();			
		
		sm_Instance = null;
	}
	
	private void ShowSelectTool(bool show)
	{
		if(m_SelectToolObj != null)
		{
			m_SelectToolObj.SetActive(show);
		}
		
		if(m_NoneSelectToolObj != null)
		{
			m_NoneSelectToolObj.SetActive(!show);
		}
	}

	/// <summary>
	/// Shows at most one upgrade button, following a fixed order: level up until level 30, then
	/// enhance until 5, then evolve until transcendence 5. For example, level 30, enhance 5 and
	/// transcendence 2 show only Evolve, while level 30, enhance 5 and transcendence 5 show none.
	/// </summary>
	private void UpdateButton(NCardInstance cardInst)
	{
		if(m_TxEnhance != null)
		{
			// Both progress labels use a fixed maximum of 5, the same bound the button checks
			// below use.
			m_TxEnhance.text = string.Format("{0}/{1}", cardInst.GetCardEnhance(), 5);
		}
		
		if(m_TxEvolve != null)
		{
			m_TxEvolve.text = string.Format("{0}/{1}", cardInst.m_CardTranscendence, 5);
		}

		if (cardInst.Level < 30) {
			if(m_BtnLevelUp != null)
			{
				m_BtnLevelUp.SetActive(true);
			}

			if(m_BtnEnchant != null)
			{
				m_BtnEnchant.SetActive(false);
			}
			
			if(m_BtnEvolve != null)
			{
				m_BtnEvolve.SetActive(false);
			}
		}
		else if (cardInst.GetCardEnhance() < 5) {

			if(m_BtnLevelUp != null)
			{
				m_BtnLevelUp.SetActive(false);
			}
			
			if(m_BtnEnchant != null)
			{
				m_BtnEnchant.SetActive(true);
			}
			
			if(m_BtnEvolve != null)
			{
				m_BtnEvolve.SetActive(false);
			}
		}
		else {
			
			if(m_BtnLevelUp != null)
			{
				m_BtnLevelUp.SetActive(false);
			}
			
			if(m_BtnEnchant != null)
			{
				m_BtnEnchant.SetActive(false);
			}

			if (cardInst.m_CardTranscendence < 5) {

				if(m_BtnEvolve != null)
				{
					m_BtnEvolve.SetActive(true);
				}
			}
			else{
				if(m_BtnEvolve != null)
				{
					m_BtnEvolve.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Returns early when NDataManager is missing. Otherwise it rebuilds m_InvadeDefenceGuiList
	/// from the items added through AddItemSelf.
	/// </summary>
	private void UpdateInvadeDefenceToolDlg() 
	{
		if (NDataManager.sm_Instance == null)
		{
			return;
		}

		m_InvadeDefenceGuiList.Clear ();

		// The owned-weapon branch runs only when the inventory list is non-null and non-empty.
		// Everything else falls through to the grade-1 catalogue branch below.
		if (NInvadeInven.sm_Instance.WeaponList != null && NInvadeInven.sm_Instance.WeaponList.Count > 0 )
		{

			foreach (NetInvadeWeapon netInvadeWeapon in NInvadeInven.sm_Instance.WeaponList)
			{
				if (netInvadeWeapon == null)
				{
					continue;
				}

				// Scans the whole data map for each weapon. A weapon whose index matches no entry
				// with card data produces no list item.
				foreach (KeyValuePair<int, NInvadeDefenceToolData> pair in NDataManager.sm_Instance.InvadeDefenceToolDataMap)
				{
					if (pair.Value == null)
					{
						continue;
					}

					NInvadeDefenceToolData invadeDefenceToolData = pair.Value;

					if (invadeDefenceToolData.CardData == null)
					{
						continue;
					}

					if (invadeDefenceToolData.m_Index != netInvadeWeapon.weapon_idx)
					{
						continue;
					}

					GameObject objectInstance = AddItemSelf ();
					if (objectInstance != null) 
					{
						NInvadeDefenceToolObjGui invadeDefenceToolObjGui = objectInstance.GetComponent<NInvadeDefenceToolObjGui>();
						if (invadeDefenceToolObjGui != null) {
							NDefenceToolInstance defenceToolInstance = new NDefenceToolInstance();
							
							defenceToolInstance.InvadeDefenceToolData = invadeDefenceToolData;

							invadeDefenceToolObjGui.DefenceToolInstance = defenceToolInstance;

							m_InvadeDefenceGuiList.Add(invadeDefenceToolObjGui);
						}
					}
					// Stops after the first matching entry, so each owned weapon yields at most
					// one item. This holds even when AddItemSelf returned null, and duplicate
					// weapon records still give duplicate items.
					break;
				}
			}
		}
		else 
		{
			foreach (KeyValuePair<int, NInvadeDefenceToolData> pair in NDataManager.sm_Instance.InvadeDefenceToolDataMap)
			{
				if (pair.Value == null)
				{
					continue;
				}
				
				NInvadeDefenceToolData invadeDefenceToolData = pair.Value;
				
				// Only tools whose card starts at grade 1 are listed here, so each tool appears
				// once in its base form.
				if (invadeDefenceToolData.CardData == null || invadeDefenceToolData.CardData.m_InitGrade != 1)
				{
					continue;
				}
				
				GameObject objectInstance = AddItemSelf ();
				if (objectInstance != null) 
				{
					NInvadeDefenceToolObjGui invadeDefenceToolObjGui = objectInstance.GetComponent<NInvadeDefenceToolObjGui>();
					if (invadeDefenceToolObjGui != null) {
						NDefenceToolInstance defenceToolInstance = new NDefenceToolInstance();
						
						defenceToolInstance.InvadeDefenceToolData = invadeDefenceToolData;
						
						invadeDefenceToolObjGui.DefenceToolInstance = defenceToolInstance;
						
						m_InvadeDefenceGuiList.Add(invadeDefenceToolObjGui);
					}
				}
				
			}
		}

		if(m_TxCaption != null)
		{
			// The localized format receives the troop number as an int, so the format string is
			// expected to contain {0}.
			m_TxCaption.text = string.Format(NUtil.Localize("Tag_Invade_Defence_Name") , (int)m_SelectTroopsNo);
		}

		ResetPosition();
	}


	/// <summary>
	/// Does nothing without a selection. It builds a new instance straight from the base card data,
	/// with no level, enhance or evolve applied here, and pushes it to the info child and the
	/// upgrade buttons.
	/// </summary>
	public void UpdateGui()
	{
		if (m_SelectDefenceToolInstance == null){
			return;
		}
		
		NCardInstance cardInst = new NCardInstance (m_SelectDefenceToolInstance.InvadeDefenceToolData.CardData );
		
		if (cardInst != null)
			{
			
			NUpdateCardInstInfo updateCardInstInfo = m_HeroCardInfoGuiObj.GetComponent<NUpdateCardInstInfo> ();
			if(updateCardInstInfo != null)
			{
				updateCardInstInfo.Card_Inst = cardInst;
			}
			
			UpdateButton(cardInst);
		}
	}

	/// <summary>
	/// Applies upgrade results to the display: level, enhance and evolve are set on a card built
	/// for grade evolve + 1. The method then ends by calling SetSelectDefenceTool, which rebuilds
	/// the card from inventory data and recreates the info child. The final display therefore
	/// follows the inventory state at that moment.
	/// </summary>
	public void UpdateWeaponEnchant(int lv, int enchant, int evolve)
	{
		if (m_SelectDefenceToolInstance == null){
			return;
		}

		// The card data grade is evolve + 1, the same mapping SetSelectDefenceTool uses; for
		// example, evolve 2 looks up grade 3.
		NCardData cardData = NInvadeInven.sm_Instance.FindCardData(m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index, (evolve + 1));

		NCardInstance cardInst = new NCardInstance (cardData);
		
		if (cardInst != null)
		{
			cardInst.Level = lv;
			cardInst.SetEnchance(enchant);
			cardInst.m_CardTranscendence = (byte)evolve;

			if(m_HeroCardInfoGuiParent != null && m_HeroCardInfoGuiPrefab != null)
			{
				
				NUpdateCardInstInfo updateCardInstInfo = m_HeroCardInfoGuiObj.GetComponent<NUpdateCardInstInfo> ();
				if(updateCardInstInfo != null)
				{
					updateCardInstInfo.Card_Inst = cardInst;
				}
				
			}

			UpdateButton(cardInst);
		}


		// Every list entry with the same tool index gets the selected instance object itself, so
		// the entries and the panel share one reference.
		foreach (NInvadeDefenceToolObjGui invadeDefenceToolObjGui in m_InvadeDefenceGuiList)
		{
			if (invadeDefenceToolObjGui.DefenceToolInstance.InvadeDefenceToolData.m_Index != m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index)
			{
				continue;
			}

			invadeDefenceToolObjGui.DefenceToolInstance = m_SelectDefenceToolInstance;
		}

		if(m_SelectDefenceToolInstance != null)
		{
			SetSelectDefenceTool(m_SelectDefenceToolInstance);
		}
	}


	/// <summary>
	/// A slot of 1 or 2 is shown as position 4 or 5 (3 + slot), matching the numbers the TroopIn
	/// confirmation dialogs display. Slot 0 shows the not-equipped text.
	/// </summary>
	private void SetTroopPosition(byte troopSlot)
	{
		if (m_TxTroopPosition != null) 
		{
			if(troopSlot > 0)
			{
				
				m_TxTroopPosition.text = string.Format(  NUtil.Localize("Tag_Invade_Defence_Equip"), (3 + troopSlot) );
			}
			else
			{
				m_TxTroopPosition.text = NUtil.Localize("Tag_Invade_Defence_NotEquip");
			}
		}
	}

	/// <summary>
	/// Turns all four troop buttons off, then turns on exactly two of them. The slot is looked up
	/// by card group, not by weapon index, so any tool of the same group in this troop decides the
	/// result. Slot 1 gives Out1 and In2, slot 2 gives In1 and Out2, and anything else gives both
	/// In buttons.
	/// </summary>
	private void UpdateButton()
	{
		m_BtnTroopIn1.SetActive (false);
		m_BtnTroopIn2.SetActive (false);
		m_BtnTroopOut1.SetActive (false);
		m_BtnTroopOut2.SetActive (false);

		// With no usable selection or inventory, both In buttons are shown.
		if (m_SelectDefenceToolInstance == null ||
		    m_SelectDefenceToolInstance.InvadeDefenceToolData == null || 
		    NInvadeInven.sm_Instance == null)
		{
			m_BtnTroopIn1.SetActive (true);
			m_BtnTroopIn2.SetActive (true);
			return;
		}

		int weaponIndex = m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index;
		int groupId = m_SelectDefenceToolInstance.InvadeDefenceToolData.CardGroup;

		byte troopSlot = NInvadeInven.sm_Instance.GetDefenceToolDeckSlotByGroup(groupId, m_SelectTroopsNo);
		if (troopSlot == 1) 
		{
			m_BtnTroopOut1.SetActive (true);
			m_BtnTroopIn2.SetActive (true);
		} 
		else if (troopSlot == 2) 
		{
			m_BtnTroopIn1.SetActive (true);
			m_BtnTroopOut2.SetActive (true);
		}
		else 
		{
			m_BtnTroopIn1.SetActive (true);
			m_BtnTroopIn2.SetActive (true);
		}
	}

	/// <summary>
	/// Any missing argument or dependency returns before the selection changes, leaving the
	/// previous display untouched.
	/// </summary>
	public void SetSelectDefenceTool(NDefenceToolInstance defenceToolInstance)
	{
		if (defenceToolInstance == null || 
		    defenceToolInstance.InvadeDefenceToolData == null || 
		    m_SelectPlayer == null ||
		    m_SelectPlayer.m_Ability == null ||
		    m_SelectAbilityInfo == null ||
		    NInvadeInven.sm_Instance == null)
		{
			return;
		}

		m_SelectDefenceToolInstance = defenceToolInstance;

		UpdateButton ();

		if(m_TxCaption != null)
		{
			m_TxCaption.text = string.Format(NUtil.Localize("Tag_Invade_Defence_Name") , (int)m_SelectTroopsNo);
		}

		// Unlike the group lookup in UpdateButton(), this lookup uses the tool's own index, so the
		// position text and stats describe this exact tool.
		byte troopSlot = NInvadeInven.sm_Instance.GetDefenceToolDeckSlot(defenceToolInstance.InvadeDefenceToolData.m_Index, m_SelectTroopsNo);

		SetTroopPosition (troopSlot);

		ShowSelectTool (true);

		// 방어도구 능력치 설정 
		NCardInstance cardInst = null;
		// An equipped tool takes level, enhance and transcendence from the deck's card for that
		// slot. An unequipped one takes them from the owned weapon record. Both pick card data at
		// grade transcendence + 1.
		if (troopSlot > 0) 
		{
			NCardInstance invadeCard = NInvadeInven.sm_Instance.CreateDefenceToolCardInstance(m_SelectTroopsNo, troopSlot);
			if(invadeCard != null)
			{
				NCardData cardData = NInvadeInven.sm_Instance.FindCardData(defenceToolInstance.InvadeDefenceToolData.m_Index, (invadeCard.m_CardTranscendence + 1));
				if(cardData != null)
				{
					cardInst = new NCardInstance(cardData);
					m_SelectPlayer.CardInst = cardInst;
				}
			
				// If no card data was found, these values are written onto whatever CardInst the
				// player already held, and cardInst stays null.
				m_SelectPlayer.CardInst.Level = invadeCard.Level;
				m_SelectPlayer.CardInst.SetEnchance(invadeCard.GetCardEnhance());
				m_SelectPlayer.CardInst.m_CardTranscendence = invadeCard.m_CardTranscendence;
			}
		} 
		else 
		{
		    NetInvadeWeapon netInvadeWeapon = NInvadeInven.sm_Instance.FindInvadeWeapon((uint)defenceToolInstance.InvadeDefenceToolData.m_Index);
			if(netInvadeWeapon != null)
			{	
				NCardData cardData = NInvadeInven.sm_Instance.FindCardData(defenceToolInstance.InvadeDefenceToolData.m_Index, (netInvadeWeapon.evolve + 1));
				if(cardData != null)
				{	
					cardInst = new NCardInstance(cardData);
					m_SelectPlayer.CardInst = cardInst;
				}		
				
				m_SelectPlayer.CardInst.Level = netInvadeWeapon.lv;
				m_SelectPlayer.CardInst.SetEnchance(netInvadeWeapon.enhance);
				m_SelectPlayer.CardInst.m_CardTranscendence = netInvadeWeapon.evolve;
			}
		}

		// Abilities are rebuilt from the player's current CardInst even when neither branch
		// replaced it.
		m_SelectPlayer.m_Ability.BuildAbility (m_SelectPlayer.CardInst);

		if (m_SelectAbilityInfo != null) {
			m_SelectAbilityInfo.Ability = m_SelectPlayer.m_Ability;
		}

		// The info child is destroyed and recreated on every selection, so references to an older
		// child become invalid.
		if(m_HeroCardInfoGuiParent != null && m_HeroCardInfoGuiPrefab != null)
		{
			// Destory!
			if(m_HeroCardInfoGuiObj != null)
			{
				GameObject.Destroy(m_HeroCardInfoGuiObj);
				m_HeroCardInfoGuiObj = null;
			}
			
			m_HeroCardInfoGuiObj = AddChild(m_HeroCardInfoGuiParent, m_HeroCardInfoGuiPrefab);
			
			NUpdateCardInstInfo updateCardInstInfo = m_HeroCardInfoGuiObj.GetComponent<NUpdateCardInstInfo> ();
			if(updateCardInstInfo != null && cardInst != null)
			{
				updateCardInstInfo.Card_Inst = cardInst;
			}
		}


		// The upgrade buttons are refreshed only when a new card instance was built above.
		if (cardInst != null)
		{
			UpdateButton(cardInst);
		}
	}
	
	
	
	/// <summary>
	/// The dialog shows position 4, while the callback ProcTroopIn1 sends slot 1. The callback is
	/// bound by method name through NEventDelegate, so renaming ProcTroopIn1 breaks the link.
	/// </summary>
	public void OnClick_TroopIn1()
	{
		int tarSlot = 4;
		NMessageBoxYesNo.OpenMessageBoxYesNo( string.Format( NUtil.Localize("Message_Invade_Arrange"), tarSlot.ToString()), new NEventDelegate(this, "ProcTroopIn1") );
	}
	
	public void OnClick_TroopIn2()
	{
		int tarSlot = 5;
		NMessageBoxYesNo.OpenMessageBoxYesNo( string.Format( NUtil.Localize("Message_Invade_Arrange"), tarSlot.ToString()), new NEventDelegate(this, "ProcTroopIn2") );
	}

	/// <summary>
	/// Refuses with a notice when no tool of this group is placed and the troop is TroopsNo_1.
	/// Otherwise it requests slot 0 for the selected weapon in the current troop. OnClick_TroopOut2
	/// sends the same request and differs only in which troop number triggers the notice.
	/// </summary>
	public void OnClick_TroopOut1()
	{
		if (m_SelectDefenceToolInstance == null || 
		    m_SelectDefenceToolInstance.InvadeDefenceToolData == null || 
		    NInvadeInven.sm_Instance == null)
		{
			return;
		}
		
		int weaponIndex = m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index;
		int groupId = m_SelectDefenceToolInstance.InvadeDefenceToolData.CardGroup;

		byte curSlot = NInvadeInven.sm_Instance.GetDefenceToolDeckSlotByGroup(groupId, m_SelectTroopsNo);
		if (curSlot == 0 && m_SelectTroopsNo == NTroopsNo.TroopsNo_1) 
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Tag_Invade_Already_Defence_Out"), null);
			return;
		}

		if (NSession.sm_Session)
		{	
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_InvadeWeaponTroopChange( weaponIndex, m_SelectTroopsNo, 0));
		}
	}

	public void OnClick_TroopOut2()
	{
		if (m_SelectDefenceToolInstance == null || 
		    m_SelectDefenceToolInstance.InvadeDefenceToolData == null || 
		    NInvadeInven.sm_Instance == null)
		{
			return;
		}

		int weaponIndex = m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index;
		int groupId = m_SelectDefenceToolInstance.InvadeDefenceToolData.CardGroup;
		
		byte curSlot = NInvadeInven.sm_Instance.GetDefenceToolDeckSlotByGroup(groupId, m_SelectTroopsNo);
		if (curSlot == 0 && m_SelectTroopsNo == NTroopsNo.TroopsNo_2) 
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Tag_Invade_Already_Defence_Out"), null);
			return;
		}

		if (NSession.sm_Session)
		{	
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_InvadeWeaponTroopChange( weaponIndex, m_SelectTroopsNo, 0));
		}
	}


	/// <summary>
	/// On the success path OnClick_Close runs twice, once inside SendTroopIn and once here. When
	/// SendTroopIn refuses, only this call closes the panel.
	/// </summary>
	public void ProcTroopIn1()
	{
		SendTroopIn (1);
		OnClick_Close();
	}
	
	public void ProcTroopIn2()
	{
		SendTroopIn (2);
		OnClick_Close();
	}
	
	/// <summary>
	/// Refuses when a tool of the same group already occupies the target slot, or when this owned
	/// weapon already sits in any slot of the troop. For example, a tool in slot 1 asked to move to
	/// slot 2 passes the first check (1 ≠ 2) but fails the second, so it must be taken out first.
	/// </summary>
	private void SendTroopIn(byte tarSlot)
	{
		if (m_SelectDefenceToolInstance == null  || NInvadeInven.sm_Instance == null)
		{
			return;
		}
		
		int weaponIndex = m_SelectDefenceToolInstance.InvadeDefenceToolData.m_Index;
		int groupId = m_SelectDefenceToolInstance.InvadeDefenceToolData.CardGroup;

		byte curSlot = NInvadeInven.sm_Instance.GetDefenceToolDeckSlotByGroup(groupId, m_SelectTroopsNo);
		if (curSlot == tarSlot) 
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Tag_Invade_Already_Defence_Tool"), null);
			return;
		}

		NetInvadeWeapon netInvadeWeapon = NInvadeInven.sm_Instance.FindInvadeWeapon((uint)weaponIndex);
		if(netInvadeWeapon != null)
		{
			byte troopSlot = NInvadeInven.sm_Instance.GetDefenceToolDeckSlot(weaponIndex, m_SelectTroopsNo); 
			if(troopSlot > 0)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Tag_Invade_Already_Defence_Tool"), null);
				return;
			}
		}
		

		if (NSession.sm_Session)
		{
			// The move itself is sent as a session coroutine with the weapon index, troop and
			// target slot. Nothing here waits for its result.
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_InvadeWeaponTroopChange( weaponIndex, m_SelectTroopsNo, tarSlot ) );
		}

		OnClick_Close();
	}

	/// <summary>
	/// Opens the enchant dialog in mode 0. OnClick_Enhance uses mode 1 with the same prefab.
	/// </summary>
	public void OnClick_LevelUp()
	{
		if (m_SelectDefenceToolInstance == null  || NInvadeInven.sm_Instance == null)
		{
			return;
		}

		if (NInvadeManager.sm_Instance != null)
		{
			GameObject obj = NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeDefenceEnchantDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
			if (obj != null)
			{
				NPanelInvadeDefenceEnchantDlg panelAttDefEnchantDlg = obj.GetComponent<NPanelInvadeDefenceEnchantDlg>();
				if (panelAttDefEnchantDlg != null)
				{
					panelAttDefEnchantDlg.SetSelectDefenceTool(0, m_SelectDefenceToolInstance);
				}
			}
		}
	}

	public void OnClick_Enhance()
	{
		if (m_SelectDefenceToolInstance == null  || NInvadeInven.sm_Instance == null)
		{
			return;
		}
		
		if (NInvadeManager.sm_Instance != null)
		{
			GameObject obj = NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeDefenceEnchantDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
			if (obj != null)
			{
				NPanelInvadeDefenceEnchantDlg panelAttDefEnchantDlg = obj.GetComponent<NPanelInvadeDefenceEnchantDlg>();
				if (panelAttDefEnchantDlg != null)
				{
					panelAttDefEnchantDlg.SetSelectDefenceTool(1, m_SelectDefenceToolInstance);
				}
			}
		}
	}

	public void OnClick_Evolve()
	{
		if (m_SelectDefenceToolInstance == null  || NInvadeInven.sm_Instance == null)
		{
			return;
		}
		
		if (NInvadeManager.sm_Instance != null)
		{
			// Loads a different prefab but still looks up NPanelInvadeDefenceEnchantDlg and passes
			// mode 2, so that prefab must carry this component for the selection to arrive.
			GameObject obj = NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeDefenceEvolveDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
			if (obj != null)
			{
				NPanelInvadeDefenceEnchantDlg panelAttDefEnchantDlg = obj.GetComponent<NPanelInvadeDefenceEnchantDlg>();
				if (panelAttDefEnchantDlg != null)
				{
					panelAttDefEnchantDlg.SetSelectDefenceTool(2, m_SelectDefenceToolInstance);
				}
			}
		}
	}

}
