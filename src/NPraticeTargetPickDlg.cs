/*
 * Lets the player pick enemy heroes for practice and tune enemy grade and level and the hero's
 * level and enhance. Game time is paused at 0 while the dialog is open, and OnClick_Close sets it
 * again. Start fills the slot widgets from the manager's current enemy deck by slot position.
 * UpdateGuiCo lists every shown card of the chosen grade, adding one per frame. Picked cards go
 * into the first free slot through SetEnemyTroops. OnClick_SpawnEnemy turns the filled slots into
 * new card instances and starts the enemy spawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPraticeTargetPickDlg : NAddScrollViewItem {

	public static NPraticeTargetPickDlg sm_Instance = null;

	public UILabel		m_txHeroLevel;
	public UILabel		m_txHeroEnhance;
	public UILabel		m_txEnemyGrade;
	public UILabel		m_txEnemyLevel;
	public UILabel		m_txEnemyEnhance;
	public UILabel		m_txEnemyTranscendence;

	/// <summary>
	/// Slot widgets. Index i matches deck slot position i+1.
	/// </summary>
	public NUpdateCardInstInfo[] m_SpawnTarget;

	/// <summary>
	/// The setters keep grade within 1–6 and level within 1–30.
	/// </summary>
	private int	m_EnemyGrade	= 5;
	private int	m_EnemyLevel	= 30;



	public NPraticeTargetPickDlg ()
	{
	}


	void Awake ()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();


		NSession.TimeScale = 0f;




		// Falls back to troop 1 when no troop inventory exists.
		NTroopsNo select_troops_no = NTroopsNo.TroopsNo_1;
		if(NCardTroopInven.sm_Instance != null)
		{
			select_troops_no = NCardTroopInven.sm_Instance.SelectedTroopsNo;
		}


		if(NPracticeManager.sm_Instance != null
			&& m_SpawnTarget != null)
		{
			foreach(NCardInstance card_inst in NPracticeManager.sm_Instance.EnemyDeckList)
			{
				if(card_inst == null) continue;
				int deckSlotPos 	= card_inst.GetDeckSlotPos(TroopType.Troop_Base, select_troops_no);
				// Slot positions are 1-based, so slot 0 becomes -1 and is skipped, and slot 3
				// fills m_SpawnTarget[2].
				int troopsIndex 	= deckSlotPos - 1;

				if(troopsIndex >= 0 && troopsIndex < m_SpawnTarget.Length)
				{
					if(m_SpawnTarget[troopsIndex] != null)
					{
						m_SpawnTarget[troopsIndex].Card_Inst = card_inst;
					}
				}
			}
		}



		UpdateGui();
	}
	
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}

	public override void OnClick_Close()
	{
		// While the tactical system is open, the time scale is left as it is.
		if(NTacticalSystemGui.sm_Instance != null
			&& NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
		{
		}
		else if(NGameManager.sm_GameManager != null)
			NSession.TimeScale = NConstantsCS.GameSetting.Acceleration;
		else
			NSession.TimeScale = NConstantsCS.GameSetting.DefAcceleration;

		base.OnClick_Close();
	}

	void Update ()
	{	
	}




	public void UpdateGui()
	{
		m_txEnemyGrade.text = m_EnemyGrade.ToString();
		m_txEnemyLevel.text = m_EnemyLevel.ToString();
			
		if(NSession.sm_Session != null)
		{
			if(m_txHeroLevel != null)
			{
				m_txHeroLevel.text = NSession.sm_Session.m_SelectCardLevel.ToString();
			}

			if(m_txHeroEnhance != null)
			{
				m_txHeroEnhance.text = NSession.sm_Session.m_SelectCardEnhance.ToString();
			}
		}

		// The card list is rebuilt in a coroutine after the labels are set.
		StartCoroutine(UpdateGuiCo());
	}

	IEnumerator UpdateGuiCo ()
	{
		// This blocking popup stays up until ResetPosition has run.
		NPopupMessageBox.OpenPopupMessageBox("영웅을 수집중입니다.",true);
		
		yield return null;
		
		UnActiveChild();

		Dictionary<int,NCardData> Cards = NDataManager.sm_Instance.DATA_CARD_MAP;
		
		ClearScrollView();
		foreach( KeyValuePair<int, NCardData> data in Cards)
		{
			// Only shown cards whose initial grade equals m_EnemyGrade are listed. At grade 5,
			// only cards with m_InitGrade 5 appear.
			if(data.Value.m_InitGrade != m_EnemyGrade) continue;

			if( !data.Value.m_bShow) continue;
			
			GameObject addObject = AddItemSelf();
						
			if(addObject)
			{
				NUpdateCardInstInfo updateItem = addObject.GetComponent<NUpdateCardInstInfo>();
				if( updateItem != null )
				{
					updateItem.Card_Data = data.Value;
				}
			}
			
			// Adds one item per frame, so ten matching cards take ten frames.
			yield return null;
		}
		
		ResetPosition();
	
		NPopupMessageBox.ClosePopupMessageBox();
		
		yield return null;
	}


	public void SetEnemyTroops( NCardData CardData )
	{
		// A card is rejected if any slot already holds its m_CardGroup. Otherwise it takes the
		// first empty slot. When every slot is full, nothing changes.
		if(m_SpawnTarget != null)
		{	
			for(int i = 0; i < m_SpawnTarget.Length; ++i)
			{
				if(m_SpawnTarget[i] == null) continue;

				if(m_SpawnTarget[i].Card_Data != null
					&& m_SpawnTarget[i].Card_Data.m_CardGroup == CardData.m_CardGroup)
				{
					return ;
				}
			}


			for(int i = 0; i < m_SpawnTarget.Length; ++i)
			{
				if(m_SpawnTarget[i] == null) continue;

				if(m_SpawnTarget[i].Card_Data == null)
				{
					m_SpawnTarget[i].Card_Data = CardData;
					break;
				}
			}
		}
	}

	public void PopEnemyCard(NUpdateCardInstInfo card)
	{
		for(int i = 0; i < m_SpawnTarget.Length; ++i)
		{
			if(m_SpawnTarget[i] == card)
			{
				// Both fields are cleared so the slot counts as empty for SetEnemyTroops.
				m_SpawnTarget[i].Card_Inst		= null;
				m_SpawnTarget[i].Card_Data		= null;
			}
		}
	}

	public void OnClick_SpawnEnemy()
	{
		if(NSceneGameRootGui.sm_Instance != null
			&& NSceneGameRootGui.sm_Instance.m_TgTactical != null
			&& NSceneGameRootGui.sm_Instance.m_TgTactical.value == true)
		{
			NSceneGameRootGui.sm_Instance.m_TgTactical.value = false;
		}


		if(NPracticeManager.sm_Instance != null)
		{
			// The deck is rebuilt from scratch. Each card keeps its slot index, so a card in
			// m_SpawnTarget[2] gets position 3 even when earlier slots are empty.
			NPracticeManager.sm_Instance.EnemyDeckList.Clear();
			if(m_SpawnTarget != null)
			{
				for(int i = 0; i < m_SpawnTarget.Length; ++i)
				{
					NUpdateCardInstInfo item = m_SpawnTarget[i];

					if(item == null || item.Card_Data == null) continue;

					NCardInstance	CreateCard	= new NCardInstance(item.Card_Data);
					// Sequence is a random int in 0–0x7ffe plus the current frame count.
					CreateCard.Card_Seq	= (ulong)(Random.Range(0, 0x7fff) + Time.frameCount);
					// Experience is derived from the chosen enemy level and grade.
					CreateCard.m_CardExp	= NDataManager.GetCardLevelExp(m_EnemyLevel, m_EnemyGrade);

					CreateCard.SetDeckSlotPos(TroopType.Troop_Base,
						NCardTroopInven.sm_Instance.SelectedTroopsNo,
						(byte)(i+1));

					NPracticeManager.sm_Instance.EnemyDeckList.Add(CreateCard);
				}
			}
		}

		// With no slot filled, a notice is shown and nothing is spawned.
		if(NPracticeManager.sm_Instance.EnemyDeckList.Count > 0)
		{
			NPracticeManager.sm_Instance.StartCoroutine(NPracticeManager.sm_Instance.SpawnEnemyCo(0f));
		}
		else
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
				"영웅을 배치해 주세요.",
				null);
		}
		


		// The dialog closes in both cases, which restores time through OnClick_Close.
		OnClick_Close();
	}

	public void SetEnemyLevel(int plus)
	{
		if(plus > 0)
		{
			// A positive argument raises the value and anything else lowers it, within 1–30.
			if(m_EnemyLevel < 30)
			{
				m_EnemyLevel += 1;
			}
		}
		else
		{
			if(m_EnemyLevel > 1)
			{
				m_EnemyLevel -= 1;
			}
		}

		m_txEnemyLevel.text = m_EnemyLevel.ToString();
	}

	public void SetEnemyGrade(int value)
	{
		if(value > 0)
		{
			if(m_EnemyGrade < 6)
			{
				m_EnemyGrade += 1;
			}
		}
		else
		{
			if(m_EnemyGrade > 1)
			{
				m_EnemyGrade -= 1;
			}
		}

		m_txEnemyGrade.text = m_EnemyGrade.ToString();
		
		// Changing the grade rebuilds the list for the new grade.
		StartCoroutine(UpdateGuiCo());
	}

	public void SeHeroLevel(int plus)
	{
		// Hero level lives on the session, within 1–30, and nothing happens without a session.
		if(NSession.sm_Session == null) return ;

		if(plus > 0)
		{
			if(NSession.sm_Session.m_SelectCardLevel < 30)
			{
				NSession.sm_Session.m_SelectCardLevel += 1;
			}
		}
		else
		{
			if(NSession.sm_Session.m_SelectCardLevel > 1)
			{
				NSession.sm_Session.m_SelectCardLevel -= 1;
			}
		}

		m_txHeroLevel.text = NSession.sm_Session.m_SelectCardLevel.ToString();
	}

	public void SetHeroEnhance(int value)
	{
		if(NSession.sm_Session == null) return ;

		if(value > 0)
		{
			// Enhance stays within 0–5.
			if(NSession.sm_Session.m_SelectCardEnhance < 5)
			{
				NSession.sm_Session.m_SelectCardEnhance += 1;
			}
		}
		else
		{
			if(NSession.sm_Session.m_SelectCardEnhance > 0)
			{
				NSession.sm_Session.m_SelectCardEnhance -= 1;
			}
		}
		
		m_txHeroEnhance.text = NSession.sm_Session.m_SelectCardEnhance.ToString();
	}
}
