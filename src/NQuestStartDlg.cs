/*
 * Shows the dialog for an unlocked quest: its picture, description, stage rewards and the heroes
 * it needs. From this dialog the player can pick a troop and start the quest game. Assigning
 * QuestInst fills the dialog, and sm_Instance stays set while the dialog is alive, which
 * NQuestInfoGui uses to block a second dialog. The troop choice is read from NCardTroopInven on
 * enable and changed by the deck toggles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class NQuestStartDlg : NGuiBase {
	/// <summary>
	/// This field is non-null only while the dialog exists.
	/// </summary>
	public static NQuestStartDlg sm_Instance = null;	

	public UIToggle[] m_TogglesDeckSelect;
	public GameObject[] m_CampDecks;

	public UILabel m_EntryDeckCount;

	public UISprite m_QuestPic;
	public UILabel m_QuestDesc;
	public UILabel m_QuestNeedStamina;
	
	public UIScrollView m_NecessaryHeroScroll;
	public UIGrid m_NecessaryHeroGrid;
	public GameObject m_HeroPrefab;

	public NStageRewadFrame m_StageRewardFrame;

	protected NUpdateCardInstInfo[] m_CardInfos = null;
	
	protected NQuestInstance m_QuestInst = null;
	public NQuestInstance QuestInst
	{
		get { return m_QuestInst; }
		set
		{
			m_QuestInst = value;
			UpdateQuestStartDlg();
		}
	}
	
	protected NTroopsNo m_SelectTroop = NTroopsNo.TroopsNo_1;
	/// <summary>
	/// These defaults are replaced in OnEnable when the troop inventory exists.
	/// </summary>
	protected NFormationType m_SelectTroopCamp = NFormationType.FormationType_32;

	void Awake()
	{
		sm_Instance = this;
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	
	void OnEnable()
	{
		if(NCardTroopInven.sm_Instance != null)
		{
			m_SelectTroop = NCardTroopInven.sm_Instance.SelectedTroopsNo;
			// Takes the camp formation of the base troop type for the selected troop.
			m_SelectTroopCamp = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
		}
	}
	
	private void UpdateQuestStartDlg()
	{
		// With no instance or no definition, the dialog keeps whatever it showed before.
		if(m_QuestInst == null || m_QuestInst.QuestData == null)
		{
			return;
		}
		
		if(m_QuestPic != null)
		{
			m_QuestPic.spriteName = m_QuestInst.QuestData.m_SpriteName;
			m_QuestPic.atlas = m_QuestInst.QuestData.GetAtlas();
		}
		
		if(m_QuestDesc != null)
		{
			m_QuestDesc.text = m_QuestInst.QuestData.GetDescNs();
		}

		if(m_StageRewardFrame != null)
		{
			m_StageRewardFrame.m_StageData = m_QuestInst.QuestData.m_StageData;
			m_StageRewardFrame.StartUpdateGui();
		}
		
		if(m_NecessaryHeroScroll != null && m_NecessaryHeroGrid != null && m_HeroPrefab != null)
		{
			// Old hero entries are removed first, so assigning a new quest does not stack rows.
			NGUITools.DestroyChildren(m_NecessaryHeroGrid.transform);
			List<NCardData> heroList = new List<NCardData>();
			if(m_QuestInst.QuestData.m_NeedCardGroupList != null)
			{
				NCardData[] tempCards = null;
				if(NDataManager.sm_Instance != null && NDataManager.sm_Instance.DATA_CARD_MAP != null)
				{
					// Card definitions are copied into an array once and then searched again for
					// each needed group.
					tempCards = NDataManager.sm_Instance.DATA_CARD_MAP.Values.ToArray();
				}
				if(tempCards != null)
				{
					foreach(int group in m_QuestInst.QuestData.m_NeedCardGroupList)
					{	
						NCardData[] findHeros = System.Array.FindAll(tempCards, (NCardData s) => {return s.m_CardGroup == group;});
						if(findHeros != null)
						{
							NCardData topGradeCard = null;
							// Keeps the card with the highest m_InitGrade in the group; with
							// grades 2, 4 and 4, the first card with grade 4 wins because only a
							// strictly higher grade replaces it.
							foreach(NCardData findOne in findHeros)
							{
								if(findOne == null)
								{
									continue;
								}
								
								if(topGradeCard == null)
								{									
									topGradeCard = findOne;
								}
								else if(topGradeCard.m_InitGrade < findOne.m_InitGrade)
								{
									topGradeCard = findOne;
								}
							}
							// A group listed twice would pick the same card, so it is added only
							// once.
							if(topGradeCard != null && !heroList.Contains(topGradeCard))
							{
								heroList.Add(topGradeCard);
							}
						}
					}
				}
			}
			foreach(NCardData cardData in heroList)
			{
				if(cardData == null)
				{
					continue;
				}
				
				GameObject obj = NGuiBase.AddChild(m_NecessaryHeroGrid.gameObject, m_HeroPrefab);
				NUpdateCardInstInfo infoHero = obj.GetComponent<NUpdateCardInstInfo>();
				if(infoHero != null)
				{
					infoHero.Card_Data = cardData;
				}
			}
			if(m_NecessaryHeroGrid != null)
			{
				// The grid is laid out after all children are added, then the scroll view returns
				// to its start.
				m_NecessaryHeroGrid.Reposition();
			}
			if(m_NecessaryHeroScroll != null)
			{
				m_NecessaryHeroScroll.ResetPosition();
			}			
		}
	}
	
	public void OnClick_QuestStart()
	{
		// The dialog closes first, so it closes even when no stage data is found below.
		OnClick_Close();
		
		if(m_QuestInst == null || m_QuestInst.QuestData == null || m_QuestInst.QuestData.m_StageData == null)
		{
			return;
		}
		
		// Earlier try data is cleared before the start request is sent.
		NStageInstance.sm_Instance.TryGameData.Clear();
		NStageInstance.sm_Instance.SendStartQuestGame();	

	}


	public void OnChange_Troop(int TroopNo)
	{
		// Turns the troop number, counted from 1, into a toggle index: troop 2 gives index 1, and
		// troop 0 gives Clamp(-1,0,0), which is 0.
		int switchCamp = Mathf.Clamp (TroopNo-1,0, TroopNo);
		// Only the toggle that is switched on changes the selection, so the toggle turning off is
		// ignored.
		if( switchCamp < m_TogglesDeckSelect.Length && m_TogglesDeckSelect[switchCamp] != null && m_TogglesDeckSelect[switchCamp].value == true )
		{
			m_SelectTroop = (NTroopsNo)TroopNo;
			if(NCardTroopInven.sm_Instance != null)
			{
				m_SelectTroopCamp = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
			}
		}
	}

	public void OnClick_ChangeHero()
	{
		if(NQuestManager.sm_Instance)
		{
			NQuestManager.sm_Instance.ChangeToHero();
		}
	}
}
