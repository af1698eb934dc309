/*
 * Drives the screen where a special card is recomposed from material cards, items and a currency.
 * Assigning SelectCardData starts model loading through NHeroSpecialComposeManager, and
 * SetSelectCard fills the card, item and currency slots from the card's rebirth data, shows its
 * grade, name and attribute, and works out the gold cost. UpdateComposeBtn then enables the
 * compose button, and un-grays the model, only when every slot in use is complete. Pressing
 * compose opens a confirmation box whose callback, SendPacketSpecialCompose, checks gold, gathers
 * the selected card and item sequence numbers from the slots and starts the session's compose
 * coroutine.
 */
using UnityEngine;
using System.Collections.Generic;

public class NSceneHeroSpecialComposeGui : NSceneRootGuiBase
{
	public static NSceneHeroSpecialComposeGui sm_Instance = null;
	public static NSceneHeroSpecialComposeGui Instance() { return sm_Instance; }

	[HideInInspector]
	public NUpdateCardInstInfo m_selectCardInfo;
	[HideInInspector]
	private NCardData m_SelectCardData;
	/// <summary>
	/// The setter always goes through LoadBundleCard. A non-null card starts asset loading, and
	/// null clears the screen through SetSelectCard(null). If no compose manager exists, assigning
	/// changes only the stored value.
	/// </summary>
	public NCardData SelectCardData { 
		get { return m_SelectCardData; }
		set{
			m_SelectCardData = value;
			LoadBundleCard(m_SelectCardData);
		}
	}
	
	public UIGrid m_selectHeroGrade = null;
	public UILabel m_lbComposeGold = null;
	public UIButton m_btnCompose = null;
	public UILabel m_lbSelectName = null;
	public UISprite m_spSelectAtt = null;

	/// <summary>
	/// Slots beyond the entries in the rebirth data are set to CMT_NONE, and both the completion
	/// check and the packet builder skip them.
	/// </summary>
	public List<NUpdateSpecialComposeInfo> m_matCardList = null;	// 재료 카드 리스트
	public List<NUpdateSpecialComposeInfo> m_matItemList = null;	// 재료 아이템 리스트
	public NUpdateSpecialComposeInfo m_WealInfo = null;

	public UIButton m_btnSkillInfo = null;

	[HideInInspector]
	private bool m_bCompleteCheck = false;
	/// <summary>
	/// Built in SetSelectCard from the first goods entry and passed unchanged to the compose
	/// coroutine. It keeps its previous value when a card has no rebirth data.
	/// </summary>
	private List<NetUseMaterial> netUseMaterialList = null;
	

	public GameObject m_objEffect = null;

	
	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		// 주인공 등급 및 이름 등 UI 처리
		if (m_selectHeroGrade != null)
		{
			// Grade, name and attribute stay hidden until SetSelectCard shows them for a selected
			// card.
			m_selectHeroGrade.gameObject.SetActive(false);
		}
		
		if (m_lbSelectName != null)
		{
			m_lbSelectName.gameObject.SetActive(false);
		}
		
		if (m_spSelectAtt != null)
		{
			m_spSelectAtt.gameObject.SetActive(false);
		}

		SetDirectionEffect( false );

		Init();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}
	
	public void Init()
	{
		// 진입 경로 분리 처리
		// - 영웅 스카우트 인벤 ? 마작도감(합성 재료가 되는 특수 카드들 처리)
		if (NSession.sm_Session != null)
		{
			if (NCardTroopInven.sm_Instance) 
			{
				// Entry from the lobby leaves the selection empty. Entry from the book detail maps
				// the session's selected card index to its special rebirth card, and a result of
				// -1 means there is no mapping, so the selection is left untouched.
				switch (NCardTroopInven.sm_Instance.m_TryComposeStage)
				{
				case NSceneStage.SceneStage_Lobby:
					//주인공 인스턴스에서 카드재생성으로 진입
					break;

				case NSceneStage.SceneStage_BooksDetail:
					//도감에서 진입
					if (NDataManager.sm_Instance)
					{
						int searchKey = NDataManager.sm_Instance.GetSpecialRebirthCardIndex( NSession.sm_Session.m_SelectCardDataIndex );
						if( searchKey != -1 ) {
							// Assigned through the property so that model loading starts as well.
							SelectCardData = NDataManager.sm_Instance.FindCardData(searchKey);
						}
					}
					break;
				}
			}
		}
	}

	public void LoadBundleCard( NCardData cardData )
	{
		if( NHeroSpecialComposeManager.sm_Instance != null ) 
		{
			if( cardData != null )
				NHeroSpecialComposeManager.sm_Instance.StartInstanceAssetModelLoading( cardData );
			else
				SetSelectCard( null );
		}
	}

	public void SetSelectCard(NCardData cardData)
	{
		// A null card clears the displayed model first; the rest of the method then resets the
		// slots and labels to their empty state.
		if( cardData == null ) {
			if( NHeroSpecialComposeManager.sm_Instance != null ) 
			{
				if( NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter != null )
					NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter.ClearModel();
			}
		}

		if( m_btnSkillInfo ) m_btnSkillInfo.isEnabled = cardData != null ? true : false;

		NCardSpecialRebirth rebirthData = null;

		if( cardData != null && NHeroSpecialComposeInvenGui.sm_Instance != null ) 
		{
			// A card that is not in the compose inventory is treated as no selection. The
			// recursive null call resets every slot, and the return stops the rest of the setup
			// from running a second time.
			bool found = NHeroSpecialComposeInvenGui.sm_Instance.CheckComposeInst( cardData.m_CardIndex );
			if( found == false ) {
				SetSelectCard( null );
				return;
			}

			if( m_selectCardInfo != null )
				m_selectCardInfo.Card_Data = cardData;

			rebirthData = NHeroSpecialComposeInvenGui.sm_Instance.GetCardRebirthInfo( cardData );

			if( NHeroSpecialComposeManager.sm_Instance != null ) 
			{
				if( NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter != null ) 
				{
					// The model is built grayed out; UpdateComposeBtn at the end recovers the
					// shader only when the materials are already complete.
					NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter.BuildPlayer( new NCardInstance(cardData), false );
					NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter.SetGrayShader();
					if( NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter.m_Ai != null ) {
						NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter.m_Ai.AniState_Stand( 1 );
						NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter.m_Ai.PlayAniState( "idlestand", AI.PlayPriority.High, 0.0f );
						NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter.m_Ai.AniState_Social( NConstants.sm_Instance.Social_Intro );
					}
				}
			}
		}

		// 영웅 인스턴스 받고 재료 정보 GUI 세팅
		// 리버스 카드 : 연산 필요
		// 특수형 카드 : 테이블
		if( m_matCardList != null ) 
		{
			// idx advances only while rebirth entries remain. For example, with 3 slots and 2
			// entries, slots 0 and 1 get those entries and slot 2 becomes CMT_NONE.
			int idx = 0;
			for( int i = 0; i < m_matCardList.Count; ++i ) {
				// Selections left over from a previously chosen card are dropped before the slot
				// is reinitialised.
				m_matCardList[i].m_SelectMaterial.Clear();
				if( rebirthData != null && rebirthData.m_MatCardList != null && idx < rebirthData.m_MatCardList.Count ) {
					m_matCardList[i].Init( rebirthData.m_MatCardList[idx].index, rebirthData.m_MatCardList[idx].count, NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_CARD );
					++idx;
				} else {
					m_matCardList[i].Init( 0, 0, NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE );
				}
			}
		}
		if( m_matItemList != null ) 
		{
			int idx = 0;
			for( int i = 0; i < m_matItemList.Count; ++i ) {
				m_matItemList[i].m_SelectMaterial.Clear();
				if( rebirthData != null && rebirthData.m_MatItemList != null && idx < rebirthData.m_MatItemList.Count ) {
					m_matItemList[i].Init( rebirthData.m_MatItemList[idx].index, rebirthData.m_MatItemList[idx].count, NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_ITEM );
					++idx;
				} else {
					m_matItemList[i].Init( 0, 0, NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE );
				}
			}
		}
		if( m_WealInfo != null ) {
			// The currency slot always uses the first goods entry, so rebirthData needs at least
			// one goods entry; without rebirthData the slot is left empty.
			if( rebirthData != null )
				m_WealInfo.Init( rebirthData.m_MatGoodsList[0].index, rebirthData.m_MatGoodsList[0].count, NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_WEALTH );
			else
				m_WealInfo.Init( 0, 0, NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE );
		}

		// 주인공 등급 및 이름 등 UI 처리
		if (m_selectHeroGrade != null)
		{
			bool active = false;

			int grade = 0;
			if( cardData != null ) {
				grade = cardData.m_InitGrade;
				if( grade > 0 )
					active = true;
			}

			// Children with an index below the grade are shown. For example, grade 3 with 5 star
			// children shows the first 3. The whole grid is hidden when there is no card or the
			// grade is 0.
			for (int i = 0; i < m_selectHeroGrade.transform.childCount; ++i) {
				GameObject obj = m_selectHeroGrade.transform.GetChild(i).gameObject;

				if(i < grade){
					obj.SetActive(true);
				}else{
					obj.SetActive(false);
				}
			}

			m_selectHeroGrade.gameObject.SetActive(active);
			m_selectHeroGrade.Reposition();

			// The name and attribute are updated only inside the grade block, so they stay
			// untouched if no grade grid is assigned.
			if (m_lbSelectName != null)
			{
				bool nameActive = false;
				if( cardData != null ) {
					m_lbSelectName.text = cardData.GetCardNameNS();
					nameActive = true;
				}
				m_lbSelectName.gameObject.SetActive(nameActive);
			}
			
			if (m_spSelectAtt != null)
			{
				bool attActive = false;
				string str = string.Empty;
				if( cardData != null ) {
					// The attribute sprite name is built from the card's attribute value and
					// lowercased to match the atlas names.
					str = string.Format("flag_{0}", cardData.m_Attribute);
					m_spSelectAtt.spriteName = str.ToLower();
					attActive = true;	
				}

				m_spSelectAtt.gameObject.SetActive(attActive);
			}
		}

		if( rebirthData != null ) 
		{
			// Uses the same first goods entry as the currency slot, and needs
			// NItemInven.sm_Instance to exist.
			netUseMaterialList = NItemInven.sm_Instance.GetNetUseMaterials(rebirthData.m_MatGoodsList[0].index, rebirthData.m_MatGoodsList[0].count);
		}

		// 비용 세팅
		int cost = 0;
		// The cost stays 0 when no card is selected.
		if( cardData != null ) 
			cost = NDataManager.GetPriceSpecialCardComposeGold( cardData.m_InitGrade );
		if( m_lbComposeGold != null ) {
			// The "#,###" format turns 0 into an empty string, hence the explicit "0". A cost of
			// 12500 shows as "12,500" with a comma group separator.
			if( cost == 0 ) 
				m_lbComposeGold.text = "0";
			else
				m_lbComposeGold.text = string.Format( "{0:#,###}", cost);
		}

		// 합성 버튼 활성화
		UpdateComposeBtn();
	}

	public void RefreshGui()
	{
		Init();
	}

	// 재료 입력이 완성되었는지 체크
	private bool MatCompleteCheck()
	{
		// With no card selected the result is false. Slots marked CMT_NONE are skipped, while the
		// currency slot is checked whatever its type.
		if( m_SelectCardData != null )
		{
			if( m_matCardList != null )
				foreach( NUpdateSpecialComposeInfo card in m_matCardList ) {
					if( card.m_ComposeType == NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE )
						continue;
					if( card.MatComplete == false ) {
						return false;
					}
				}

			if( m_matItemList != null )
				foreach( NUpdateSpecialComposeInfo item in m_matItemList ) {
					if( item.m_ComposeType == NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE )
						continue;
					if( item.MatComplete == false ) {
						return false;
					}
				}

			if( m_WealInfo != null )
				if( m_WealInfo.MatComplete == false ) {
					return false;
				}

			return true;
		}

		return false;
	}

	// 재료 카드를 올렸을때, 합성 커멘드 버튼을 활성화하는 함수
	public void UpdateComposeBtn()
	{
		bool previousCheck = false;

		if( true == MatCompleteCheck() )
			previousCheck = true;

		// The shader is touched only on a change: complete recovers the model's normal look, and
		// incomplete grays it.
		if( m_bCompleteCheck != previousCheck ) {
			m_bCompleteCheck = previousCheck;

			if( NHeroSpecialComposeManager.sm_Instance != null ) {
				if( NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter != null ) {
					if( m_bCompleteCheck )
						NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter.RecoverShader();
					else 
						NHeroSpecialComposeManager.sm_Instance.m_SelectCharacter.SetGrayShader();
				}
			}
		}

		// The button follows the fresh result on every call, even when the shader was left alone.
		if( m_btnCompose != null )
			m_btnCompose.isEnabled = previousCheck;
	}
	
	/// <summary>
	/// Sets every slot to CMT_NONE without touching the selected card. The completion check then
	/// fails, so the button is disabled.
	/// </summary>
	public void InitMaterial()
	{
		if( m_matCardList != null ) 
			for( int i = 0; i < m_matCardList.Count; ++i ) 
				m_matCardList[i].Init( 0, 0, NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE );

		if( m_matItemList != null ) 
			for( int i = 0; i < m_matItemList.Count; ++i ) 
				m_matItemList[i].Init( 0, 0, NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE );

		if( m_WealInfo != null ) 
			m_WealInfo.Init( 0, 0, NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE );


		UpdateComposeBtn();
	}

	public void SetDirectionEffect(bool bShow)
	{
		if (m_objEffect)
		{
			m_objEffect.SetActive(bShow);
		}
	}

	public void OnClick_PreSceneStage()
	{
		if( NHeroSpecialComposeManager.sm_Instance != null ) 
			NHeroSpecialComposeManager.sm_Instance.ChangeToPreSceneStage();
	}

	public void OnClick_CardCompose()
	{
		if( m_SelectCardData != null )
		{
			// The confirmation box calls SendPacketSpecialCompose by name on this object, so
			// renaming that method breaks the callback.
			if( m_matCardList != null && m_matItemList != null )
				NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_RebornSpecial"), NUtil.Localize("Message_Reborn_Chk"), this,"SendPacketSpecialCompose", null, string.Empty);
		}
	}

	public void SendPacketSpecialCompose()
	{
		if( m_SelectCardData != null )
		{
			if( m_matCardList != null && m_matItemList != null ) 
			{
				// 계산
				int composeCost = NDataManager.GetPriceSpecialCardComposeGold( m_SelectCardData.m_InitGrade );

				// 자원 체크
				if (!NUserInstance.CheckWealthBalance(WealthType.Gold, composeCost))
				{
					// When gold is short, an exchange dialog opens and names this same method as
					// its callback, and sending stops here.
					NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)composeCost, this, "SendPacketSpecialCompose", null, string.Empty);
					return;
				}

				// Sequences from each slot that is in use are flattened in slot order into one
				// list per material kind.
				List<ulong> listCardSeq = new List<ulong>();
				foreach(NUpdateSpecialComposeInfo card in m_matCardList)
				{
					if(card.m_ComposeType == NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE)
						continue;
					if(card.m_SelectMaterial != null)
					{
						for(int i=0; i<card.m_SelectMaterial.Count; ++i)
						{
							listCardSeq.Add(card.m_SelectMaterial[i]);
						}
					}
				}

				List<ulong> listItemSeq = new List<ulong>();
				foreach(NUpdateSpecialComposeInfo item in m_matItemList)
				{
					if(item.m_ComposeType == NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE)
						continue;
					if(item.m_SelectMaterial != null)
					{
						for(int i=0; i<item.m_SelectMaterial.Count; ++i)
						{
							listItemSeq.Add(item.m_SelectMaterial[i]);
						}
					}
				}

				// The card index is cast to uint for the request, and the goods list built in
				// SetSelectCard goes along with it.
				NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_CardSpecialCompose( (uint)m_SelectCardData.m_CardIndex, listCardSeq, listItemSeq, netUseMaterialList) );
			}
		}
	}

	public void OnClick_SkillInfo()
	{
		if( SelectCardData != null ) {
			// Opens the skill info dialog only while a card is selected.
			NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/hero/NUpdateHeroSkillInfoDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
		}
	}
}
