/*
 * Guides the user through placing a card of group m_CardGroup into the base troop at deck slot
 * m_DeckSlot. The current element comes from m_TutoStepGui.TutoElementIndex. Update runs each
 * frame and keeps m_BtnNextObj over the widget the user should press, caching the card widget and
 * the troop slot widget once they are found. DoNextTutoElement makes that press for the current
 * element and returns false when its target widget is missing. Element 0 jumps to the last element
 * if troop 1 already holds the card. Element 3 advances by itself once the card shows up in the
 * deck, and element 4 closes out the tutorial.
 */
using UnityEngine;

/// <summary>
/// tuto_DeckIn_20 [DeckIn_20]
/// </summary>
public class NTutoEle_DeckIn20 : NTutoElementGui
{
	/// <summary>
	/// Deck slot index passed to FindHeroTroopInGui in element 2 to find the troop slot widget to
	/// point at.
	/// </summary>
	public int m_DeckSlot;
	/// <summary>
	/// Card group to look for: compared with each deck card's m_CardGroup and used to find the
	/// inventory card widget.
	/// </summary>
	public int m_CardGroup;

	/// <summary>
	/// Troop slot widget for m_DeckSlot, found lazily by Update in element 2 and then reused by
	/// BeginTutoElement and DoNextTutoElement.
	/// </summary>
	NHeroTroopInGui				m_HeroTroopInGui;
	/// <summary>
	/// Inventory card widget for m_CardGroup, found once in element 0; its Card_Inst is copied to
	/// the button so the button shows the same card.
	/// </summary>
	NUpdateCardInstInfo			m_CardInstInfo;

	#region Start&Update
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();

		switch( m_TutoStepGui.TutoElementIndex )
		{
		case 0:
			// Only troop 1 of the base troop is checked; any non-null card there with the target
			// group means the placement is already done.
			if( NCardTroopInven.sm_Instance != null )
			{
				bool bFind = false;
				NCardInstance[] cardInstArray = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NTroopsNo.TroopsNo_1);
				if( cardInstArray != null )
				{
					foreach( NCardInstance cardInstance in cardInstArray )
					{
						if( cardInstance == null )
							continue;

						if( cardInstance.m_CardData.m_CardGroup == this.m_CardGroup )
						{
							bFind = true;
							break;
						}
					}
				}
				if( bFind == true )
				{
					// Jumps to the final element in m_TutoElementList, skipping the placement
					// elements; the return ends this frame's work after the change.
					m_TutoStepGui.SetTutoElement(m_TutoStepGui.m_TutoElementList.Length - 1);
					return;
				}
			}

			// The lookup repeats only until a widget is found; later frames reuse the cached
			// m_CardInstInfo.
			if( m_CardInstInfo == null && NHeroDeckInvenGui.sm_Instance != null )
			{
				m_CardInstInfo = NHeroDeckInvenGui.sm_Instance.FindCharCardGuiByGroup(m_CardGroup);
				if( m_CardInstInfo != null && m_BtnNextObj != null )
				{
					NUpdateCardInstInfo cardInstInfo = m_BtnNextObj.GetComponent<NUpdateCardInstInfo>();
					if( cardInstInfo != null )
					{
						cardInstInfo.Card_Inst = m_CardInstInfo.Card_Inst;
					}
				}
			}
			if( m_CardInstInfo != null && m_BtnNextObj != null )
			{
				// Set every frame so the button stays over the card widget even if that widget
				// moves.
				m_BtnNextObj.transform.position = m_CardInstInfo.transform.position;
			}
			break;
		// 편성할 지령을 선택해 주세요. 
		case 1:
			if( NHeroDetailInfoGui.sm_Instance != null && NHeroDetailInfoGui.sm_Instance.m_EditFrameObj != null && m_BtnNextObj != null )
			{
				m_BtnNextObj.transform.position = NHeroDetailInfoGui.sm_Instance.m_EditFrameObj.transform.position;
			}
			break;
		// 편성을 클릭하세요.
		case 2:
			if( m_HeroTroopInGui == null && NHeroDeckInfoGui.sm_Instance != null )
			{
				m_HeroTroopInGui = NHeroDeckInfoGui.sm_Instance.FindHeroTroopInGui( m_DeckSlot );
			}
			if( m_HeroTroopInGui != null && m_BtnNextObj )
			{
				m_BtnNextObj.transform.position = m_HeroTroopInGui.transform.position;
			}
			break;

		// 편성을 완료하였습니다.
		case 3:
			// Unlike element 0, no troop number is passed here, and a matching card in any
			// returned slot advances the element.
			NCardInstance[] cardInstArray2 = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base);
			if( cardInstArray2 != null )
			{
				foreach( NCardInstance cardInstance in cardInstArray2 )
				{
					if( cardInstance == null )
						continue;

					if( cardInstance.CardData.m_CardGroup == this.m_CardGroup )
					{
						m_TutoStepGui.OnClick_NextTutoElement();
					}
				}
			}
			break;
		}
	}
	#endregion

	#region DisableProperty
	public override void BeginTutoElement( NTutoStepGui prentTutoStepGui )
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch( m_TutoStepGui.TutoElementIndex )
		{
		case 0:
			break;
		// 편성할 지령을 선택해 주세요.
		case 1:
			break;
		// 편성을 클릭하세요. BtnNextObj
		case 2:
			// On entering element 2 the troop-in press is made at once if the slot widget is
			// already cached; otherwise the method returns without pressing.
			if( m_HeroTroopInGui != null )
			{
				m_HeroTroopInGui.OnClick_TroopIn();
			}
			else if( m_HeroTroopInGui == null )
			{
				return;
			}
			break;
		case 3:
			break;
		// 창을 닫아주세요.
		case 4:
			// Element 4 closes the NAdventureSchoolDlgGui dialog as soon as it begins.
			if( NAdventureSchoolDlgGui.sm_Instance != null )
			{
				NAdventureSchoolDlgGui.sm_Instance.OnClick_Close();
			}
			break;
		}
	}
	
	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}
	public override void OnFinishTutorial()
	{
		// When the whole tutorial finishes, the hero manager changes back to its previous stage.
		if( NHeroManager.sm_Instance != null )
		{
			NHeroManager.sm_Instance.ChangeToPreStage();
		}
	}
	public override void OnFinishTalk()
	{
	}
	public override bool DoNextTutoElement()
	{
		switch( m_TutoStepGui.TutoElementIndex )
		{
		case 0:
			// Element 0 returns false while a present cut scene is playing and while the card
			// widget is still unfound; otherwise it clicks the card picture.
			if( NRtHeroManager.sm_RtInstance != null && NRtHeroManager.sm_RtInstance.m_PresentCutScene != null )
			{
				if( NRtHeroManager.sm_RtInstance.m_PresentCutScene.IsPlaying )
				{
					return false;
				}
			}
			if( m_CardInstInfo != null )
				m_CardInstInfo.OnClick_Pic();
			else
				return false;
			break;
		// 편성할 지령을 선택해 주세요.
		case 1:
			if( NHeroDetailInfoGui.sm_Instance != null )
			{
				NHeroDetailInfoGui.sm_Instance.OnClick_TroopIn();
			}
			break;
		// 편성을 클릭하세요.
		case 2:
			if( m_HeroTroopInGui != null )
			{
				m_HeroTroopInGui.OnClick_TroopIn();
			}
			else
			{
				return false;
			}
			break;

		// 편성을 완료하였습니다.
		case 3:
			break;
		case 4:
			if( NSceneHeroRootGui.sm_Instance != null )
			{
				NSceneHeroRootGui.sm_Instance.gameObject.SetActive(false);
			}

			// A tutorial with a reward shows the reward dialog; otherwise a nonzero m_TutoIndex
			// starts the clear request as a session coroutine, and index 0 sends nothing.
			if( NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null )
			{
				NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
			}
			else
			{
				int nTutorialIdx = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
				if( nTutorialIdx != 0 )
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(nTutorialIdx));
				}
			}
			break;
		}

		return true;
	}
	#endregion
}
