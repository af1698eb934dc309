/*
 * Guides the player from the hero deck inventory to the devil crystal button in the hero detail
 * menu over four elements. Begin for element 0 picks the first card of the selected base troop
 * deck, or the first card with TroopType.None, and ends the tutorial if neither exists. During
 * element 0, Update finds that card's GUI, scrolls the inventory to it, parks the Next button on
 * it, and moves to element 1 once the detail view opens. Element 1 points at the third detail tab,
 * element 2 waits for that tab to be selected, and element 3 points at the devil crystal button.
 * Finishing the tutorial returns the hero manager to its previous stage.
 */
using UnityEngine;

public class NTutoEle_ToDevil : NTutoElementGui
{
	// Private Member Variabls.
	private	NUpdateCardInstInfo	m_CardInstInfo;
	/// <summary>
	/// Card chosen in BeginTutoElement and reused by Update to find its GUI.
	/// </summary>
	private NCardInstance m_AttCardInst;

	// Public Member Functions.
	public NTutoEle_ToDevil()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0:
		{
			if (m_CardInstInfo == null && m_AttCardInst != null)
			{
				if (NHeroDeckInvenGui.sm_Instance != null)
				{
					m_CardInstInfo = NHeroDeckInvenGui.sm_Instance.FindCharCardGui(m_AttCardInst);
				}

				if (m_CardInstInfo != null && m_BtnNextObj != null)
				{
					// The button's own NUpdateCardInstInfo receives the same card, so it matches
					// the card it sits on.
					NUpdateCardInstInfo	buttonCardInstInfo = m_BtnNextObj.GetComponent<NUpdateCardInstInfo>();
					if (buttonCardInstInfo != null)
					{
						buttonCardInstInfo.Card_Inst = m_CardInstInfo.Card_Inst;
					}
				}
			}

			// 스크롤 하이라이트 위치 조정 -> Y 2번 체크 후, 스크롤 테이블 자동 이동 처리
			if (m_CardInstInfo != null && NHeroDeckInvenGui.sm_Instance != null && NHeroDeckInvenGui.sm_Instance.mScrollView != null)
			{
				UIWidget feedInstWidget = m_CardInstInfo.GetComponent<UIWidget>();
				if( feedInstWidget != null )
				{
					// If the card lies less than one card height from the table origin on Y, the
					// scroll bar goes to the top. Otherwise the value is (|y| - height) / bounds
					// height; for example, y = -500, height 100 and bounds 1000 give 0.5 - 0.1 =
					// 0.4.
					if( Mathf.Abs ( m_CardInstInfo.transform.localPosition.y ) < Mathf.Abs( feedInstWidget.localSize.y ) )
					{
						NHeroDeckInvenGui.sm_Instance.mScrollView.verticalScrollBar.value = 0 ;
					}
					else
					{
						float fY = Mathf.Abs( m_CardInstInfo.transform.localPosition.y ) / NHeroDeckInvenGui.sm_Instance.mScrollView.bounds.size.y ;
						float fS = Mathf.Abs( feedInstWidget.localSize.y ) / NHeroDeckInvenGui.sm_Instance.mScrollView.bounds.size.y ;

						NHeroDeckInvenGui.sm_Instance.mScrollView.verticalScrollBar.value = fY - fS ;	
					}
				}
			}

			if (m_CardInstInfo != null && m_BtnNextObj != null)
			{
				m_BtnNextObj.transform.position = m_CardInstInfo.transform.position;
			}

			// Once the detail view is open, the step moves to element 1 without waiting for a
			// click, whoever opened it.
			if (NSceneHeroRootGui.sm_Instance != null && NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
			{
				m_TutoStepGui.SetTutoElement(1);
			}
		}
		break;
		case 1:
		{
			if (NSceneHeroRootGui.sm_Instance != null && m_BtnNextObj != null)
			{
				NSceneHeroV3RootGui rootGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
				NHeroDetailMenuGui heroDetailMenuGui = rootGui.CurHeroDetailMenuGui;
				// Index 2 is the third toggle; the length check keeps it in range.
				if (heroDetailMenuGui != null && heroDetailMenuGui.m_TgMenuList != null && heroDetailMenuGui.m_TgMenuList.Length > 2)
				{
					m_BtnNextObj.transform.position = heroDetailMenuGui.m_TgMenuList[2].transform.position;
				}
			}
		}
		break;
		case 2:
		{
			// Element 2 has no button action; it advances when the hero manager reports detail
			// menu index 2 as selected.
			if (NRtHeroManager.sm_RtInstance != null && NRtHeroManager.sm_RtInstance.m_SelectedDetailMenuIndex == 2)
			{
				m_TutoStepGui.SetTutoElement(3);
			}
		}
		break;
		case 3:
		{
			if (NSceneHeroRootGui.sm_Instance != null && m_BtnNextObj != null)
			{
				NSceneHeroV3RootGui rootGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
				NHeroDetailMenuGui heroDetailMenuGui = rootGui.CurHeroDetailMenuGui;
				if (heroDetailMenuGui != null && heroDetailMenuGui.m_BtnDevil != null)
				{
					m_BtnNextObj.transform.position = heroDetailMenuGui.m_BtnDevil.transform.position;
				}
			}
		}
		break;
		}
	}

	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0:
		{
			NCardInstance[] DeckArray = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);

			// A card already chosen by an earlier begin is kept, and an empty deck skips to the
			// fallback.
			if (m_AttCardInst == null && 0 < DeckArray.Length)
			{
				m_AttCardInst = DeckArray[0];
			}

			if (m_AttCardInst == null)
			{
				if (m_AttCardInst == null)
				{
					// Fallback: the first card stored under TroopType.None.
					m_AttCardInst = NCardTroopInven.sm_Instance.TroopDic.GetCardInstAt(TroopType.None, 0);
				}

				if (m_AttCardInst == null)
				{
					// 강제 종료다.
					if (NTutorialManagerGui.sm_Instance != null)
					{
						// With no card at all, the tutorial is finished and Begin returns before
						// reaching the break.
						NTutorialManagerGui.sm_Instance.TryFinishTutorial();
					}
					return;
				}
			}

		}
		break;
		case 1:
		{
			// If the third tab is already selected when element 1 begins, the step jumps straight
			// to element 3.
			if (NRtHeroManager.sm_RtInstance != null && NRtHeroManager.sm_RtInstance.m_SelectedDetailMenuIndex == 2)
			{
				m_TutoStepGui.SetTutoElement(3);
			}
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
		if (NHeroManager.sm_Instance != null)
		{
			NHeroManager.sm_Instance.ChangeToPreStage();
		}
	}

	public override void OnFinishTalk()
	{

	}

	public override bool DoNextTutoElement()
	{
		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0:
		{
			// Advancing is refused while the hero manager's present cut scene is playing, and also
			// while the card GUI has not been found.
			if (NHeroManager.sm_Instance != null && NHeroManager.sm_Instance.m_PresentCutScene != null && NHeroManager.sm_Instance.m_PresentCutScene.IsPlaying)
			{
				return false;
			}

			if( m_CardInstInfo != null )
				m_CardInstInfo.OnClick_Pic();
			else
				return false ;

		}
		break;
		case 1:
		{
			NSceneHeroV3RootGui rootGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
			if (rootGui != null)
			{
				NHeroDetailMenuGui heroDetailMenuGui = rootGui.CurHeroDetailMenuGui;
				if (heroDetailMenuGui != null)
				{
					// Turning this toggle on selects the third tab; element 2 then waits until
					// m_SelectedDetailMenuIndex reads 2.
					heroDetailMenuGui.m_TgMenuList[2].value = true;
				}
			}
		}
		break;
		case 3:
		{
			NSceneHeroV3RootGui rootGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
			if (rootGui != null)
			{
				NHeroDetailMenuGui heroDetailMenuGui = rootGui.CurHeroDetailMenuGui;
				if (heroDetailMenuGui != null)
				{
					// Returns false only when the root exists but has no current detail menu; a
					// missing or non-V3 root still returns true.
					heroDetailMenuGui.OnClick_DevilCrystal();
				}
				else
				{
					return false;
				}
			}
		}
		break;
		}

		return true;
	}
}
