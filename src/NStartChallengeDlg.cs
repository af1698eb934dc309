/*
 * Start dialog for a challenge match. Awake reads the PvP formation of troop 1, using
 * FormationType_32 when there is no inventory, and fills the view. UpdateGui shows one camp deck
 * object, labels the camp with its level, and places each deck card by its slot position.
 * Formation buttons ask the session to change the formation.
 */
using UnityEngine;

public class NStartChallengeDlg : NGuiBase
{
	#region Constants
	#endregion

	#region Member Variables
	public static NStartChallengeDlg sm_Instance;
	public UILabel m_lbCampName;
	public GameObject[] m_CampDecks;
	#endregion

	#region Init Functions
	public void Awake()
	{
		sm_Instance = this;
		NFormationType formation = NFormationType.FormationType_32;
		if(NCardTroopInven.sm_Instance!=null) formation = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);

		UpdateGui(formation);
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	#endregion

	#region Update
	#endregion

	#region ETC Methods
	public void OnClick_ChallengeDeckEdit()
	{
		if(NChallengeManager.sm_Instance)
			NChallengeManager.sm_Instance.ChangeToChallengeDeck();
	}

	public void OnClick_StartChallengeGame()
	{
		NStageInstance.sm_Instance.SendStartPvpGame();
	}

	public void UpdateGui(NFormationType formation)
	{
		int curCampIndex = 0;
		// Formations from FormationType_22 to FormationType_33 map to their enum value minus 1,
		// clamped to 0..3; any other formation uses index 0. For example, a value of 3 selects
		// deck object 2.
		if((int)formation>=(int)NFormationType.FormationType_22 && (int)formation<=(int)NFormationType.FormationType_33)
			curCampIndex = Mathf.Clamp((int)formation-1,0,3); // 편대진영(22,32,23,33) + 방어진영(11,12,21,31)

		int campLevel = NUserInstance.sm_Instance.GetCampTypeLevel(formation);
		// A level of 0 or below is shown as Lv.1.
		if(campLevel<=0) campLevel = 1;
		
		if(m_lbCampName!=null) m_lbCampName.text = string.Format("{0} Lv.{1}", NConstants.GetCampName(formation), campLevel);

		NUpdateCardInstInfo[] UpdateCardInfo = null;
		if(m_CampDecks!=null)
		{
			for(int i=0; i<m_CampDecks.Length; i++)
			{
				if(m_CampDecks[i]==null) continue;
				bool isActive = (i==curCampIndex);

				m_CampDecks[i].SetActive(isActive);
				if(isActive) UpdateCardInfo = m_CampDecks[i].GetComponentsInChildren<NUpdateCardInstInfo>();
			}
		}

		NCardInstance[] deckInsts = null;
		if(NCardTroopInven.sm_Instance!=null && NCardTroopInven.sm_Instance.TroopDic!=null)
			deckInsts = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);

		if(UpdateCardInfo!=null)
		{
			// 카드리셋
			for(int i=0; i<UpdateCardInfo.Length; i++)
			{
				if(UpdateCardInfo[i]==null) continue;
				UpdateCardInfo[i].Card_Inst = null;
				UpdateCardInfo[i].InitCardInfo();
				UpdateCardInfo[i].gameObject.SetActive(false);
			}

			// 카드할당
			if(deckInsts!=null)
			{
				for(int i=0; i<deckInsts.Length; i++)
				{
					if(deckInsts[i]==null) continue;

					// Slot positions are 1-based, so slot 1 maps to view 0; positions past the
					// view count are skipped.
					int findIdx = deckInsts[i].GetDeckSlotPos(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1)-1;
					if(findIdx<0) continue;

					if(findIdx<UpdateCardInfo.Length && UpdateCardInfo[findIdx]!=null)
					{
						UpdateCardInfo[findIdx].gameObject.SetActive(true);
						UpdateCardInfo[findIdx].Card_Inst = deckInsts[i];
					}
				}
			}
		}
	}

	/// <summary>
	/// The formation is index+1, so button 0 means value 1. A change is sent only if it differs
	/// from the current one, lies in the 22 to 33 range, and a session exists.
	/// </summary>
	public void OnClick_ChangeFormation(int index)
	{
		NFormationType curCampFormation = NFormationType.FormationType_32;
		if(NCardTroopInven.sm_Instance!=null) curCampFormation = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);

		NFormationType nextCampFormation = (NFormationType)(index+1);
		if(nextCampFormation!=curCampFormation && (int)nextCampFormation>=(int)NFormationType.FormationType_22 &&
			(int)nextCampFormation<=(int)NFormationType.FormationType_33 && NSession.sm_Session!=null) // 편대진형(22,32,23,33)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsFormationChange(nextCampFormation, TroopType.Troop_Pvp));
		}
	}
	#endregion
}
