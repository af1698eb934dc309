/*
 * Guides the player from the hero deck to a hero's skill enhancement menu. When element 0 begins,
 * it picks a skill material from the item inventory, maps its type to an attribute and picks a
 * base-troop hero of that attribute. If no material or hero is found, it finishes the tutorial.
 * Update then finds that hero's card widget, scrolls the deck list toward it and parks the guide
 * button on it. It also jumps ahead when the detail view or skill tab is already open.
 */
using UnityEngine;

/// <summary>
/// 스킬 강화까지 튜토리얼 영웅창의 진입 부분
/// 튜토리얼 인터페이스를 가지면 각 기능의 튜토 element 실행이 쉬워진다.
/// </summary>
public class NTutoEle_ToSkillEnhance : NTutoElementGui
{
	/// <summary>
	/// Widget in the hero deck list for m_AttCardInst; found by Update in element 0 and clicked by
	/// DoNextTutoElement in element 0.
	/// </summary>
	private NUpdateCardInstInfo m_CardInstInfo = null;
	private NItemInstance m_SkillEnhanceItemInst = null;
	/// <summary>
	/// Hero chosen when element 0 begins; while it is null, Update's widget search stays idle.
	/// </summary>
	private NCardInstance m_AttCardInst = null;
	/// <summary>
	/// Taken from the guide button object when element 3 begins.
	/// </summary>
	private NSkillInvenGui m_SkillInvenGui = null;

	#region Custom MonoBehaviour

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		switch(m_TutoStepGui.TutoElementIndex)
		{
		case 0:
			// DeckDlg가 처리된 다음에
			if(m_CardInstInfo == null && m_AttCardInst != null)
			{
				// DeckDlg에 Card를 find 한다.
				if(NHeroDeckInvenGui.sm_Instance != null)
				{
					// The search repeats each frame until a widget is found.
					m_CardInstInfo = NHeroDeckInvenGui.sm_Instance.FindCharCardGui(m_AttCardInst);
				}
				// 찾았으면 버튼먼저 설정
				if(m_CardInstInfo != null && m_BtnNextObj != null)
				{
					NUpdateCardInstInfo instInfo = m_BtnNextObj.GetComponent<NUpdateCardInstInfo>();
					if(instInfo != null)
					{
						// Gives the guide button's own card info the same card, so the button
						// shows that hero.
						instInfo.Card_Inst = m_CardInstInfo.Card_Inst;
					}
				}
			}

			// 스크롤
			if(m_CardInstInfo != null && NHeroDeckInvenGui.sm_Instance != null && NHeroDeckInvenGui.sm_Instance.mScrollView != null)
			{
				UIWidget widgetInstInfo = m_CardInstInfo.GetComponent<UIWidget>();
				if(widgetInstInfo != null)
				{
					// 스크롤을 대충 맞춰준다. 버튼의 크기는 고려하지 않았다.
					if(Mathf.Abs(m_CardInstInfo.transform.localPosition.y) < Mathf.Abs(widgetInstInfo.localSize.y))
					{
						// If the card lies within one widget height of the list top, the bar goes
						// to the top.
						NHeroDeckInvenGui.sm_Instance.mScrollView.verticalScrollBar.value = 0f;
					}
					else
					{
						// Both the card offset and its height become fractions of the scroll
						// bounds, and the bar is set one card height above the card. Example: y =
						// -500, height 100, bounds 1000 gives 0.5 - 0.1 = 0.4.
						float abpos = Mathf.Abs(m_CardInstInfo.transform.localPosition.y) / NHeroDeckInvenGui.sm_Instance.mScrollView.bounds.size.y;
						float absize = Mathf.Abs(widgetInstInfo.localSize.y) / NHeroDeckInvenGui.sm_Instance.mScrollView.bounds.size.y;
						NHeroDeckInvenGui.sm_Instance.mScrollView.verticalScrollBar.value = abpos - absize;
					}
				}
			}

			if(m_CardInstInfo != null && m_BtnNextObj != null)
			{
				// 버튼을 요 카드인포 로 이동한다.
				m_BtnNextObj.transform.position = m_CardInstInfo.transform.position;
			}

			// 다음 단계 어디로 넘어갈지
			if(NSceneHeroRootGui.sm_Instance != null && NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
			{
				// Once the hero detail view is open, element 1 is entered without a click.
				m_TutoStepGui.SetTutoElement(1);
			}
			break;

		case 1:
			if(NSceneHeroRootGui.sm_Instance != null && m_BtnNextObj != null)
			{
				NSceneHeroV3RootGui herodlg = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
				NHeroDetailMenuGui detailmenu = herodlg.CurHeroDetailMenuGui;
				if(detailmenu != null && detailmenu.m_TgMenuList != null && detailmenu.m_TgMenuList.Length > 2)
				{
					// Detail menu toggle 2 is the one that DoNextTutoElement switches on in
					// element 1.
					m_BtnNextObj.transform.position = detailmenu.m_TgMenuList[2].transform.position;
				}
			}
			break;

		case 2:
			// 이미 스킬창을 열었으면
			if(NRtHeroManager.sm_RtInstance != null && NRtHeroManager.sm_RtInstance.m_SelectedDetailMenuIndex == 2)
			{
				// The skill tab, index 2, is already selected, so the tab click is skipped.
				m_TutoStepGui.SetTutoElement(3);
			}
			break;
		}
	}

	#endregion

	#region Implement NTutoElementGui

	// 다음 튜토 element 시작 호출
	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch(m_TutoStepGui.TutoElementIndex)
	    {
		case 0:

			// 강화 스킬 찾기
			for(int i = 38; i < 44; ++i)
			{
				// Item types 38 through 43 are tried in order, and the first one the inventory
				// holds is kept.
				m_SkillEnhanceItemInst = NItemInven.sm_Instance.FindItemInstByType((NItemType)i);
				if(m_SkillEnhanceItemInst != null)
					break;
			}

			// 강화 스킬 없으면
			if(m_SkillEnhanceItemInst == null)
			{
				if(NTutorialManagerGui.sm_Instance != null)
				{
					// 이미 튜토리얼 건너뜀.
					NTutorialManagerGui.sm_Instance.TryFinishTutorial();
				}
				return;
			}

			// A material type outside the six cases leaves att as None.
			NAttribute att = NAttribute.None;
			switch(m_SkillEnhanceItemInst.ItemData.m_ItemType)
			{
			case NItemType.MatSkillWater:		att = NAttribute.Water;		break;
			case NItemType.MatSkillFire:		att = NAttribute.Fire;		break;
			case NItemType.MatSkillWind:		att = NAttribute.Wind;		break;
			case NItemType.MatSkillEarth:		att = NAttribute.Earth;		break;
			case NItemType.MatSkillDark:		att = NAttribute.Dark;		break;
			case NItemType.MatSkillLight:		att = NAttribute.Light;		break;
			}

			// Searches the selected base troop for a hero with the material's attribute.
			NCardInstance[] insts = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);
			for(int i = 0; i < insts.Length; ++i)
			{
				if(insts[i] != null && insts[i].CardData.m_Attribute == att)
				{
					m_AttCardInst = insts[i];
					break;
				}
			}
			// 그 속성 캐릭터 없으면 첫번째
			if(m_AttCardInst == null && 0 < insts.Length)
			{
				// Falls back to the first slot, which may itself be empty.
				m_AttCardInst = insts[0];
			}

			// 캐릭터 없으면 다른 전투 덱 찾기
			if(m_AttCardInst == null)
			{
				if(m_AttCardInst == null)
				{
					// Last try is slot 0 of TroopType.None; if that is empty too, the tutorial is
					// finished.
					m_AttCardInst = NCardTroopInven.sm_Instance.TroopDic.GetCardInstAt(TroopType.None, 0);
				}
				if(m_AttCardInst == null)
				{
					if(NTutorialManagerGui.sm_Instance != null)
					{
						NTutorialManagerGui.sm_Instance.TryFinishTutorial();
					}
					return;
				}
			}
			break;

		case 1:
			// 이미 스킬창을 열었으면
			if(NRtHeroManager.sm_RtInstance != null && NRtHeroManager.sm_RtInstance.m_SelectedDetailMenuIndex == 2)
			{
				m_TutoStepGui.SetTutoElement(3);
			}
			break;

		case 2:
			
			break;

		case 3:
			if(m_BtnNextObj != null)
			{
				m_SkillInvenGui = m_BtnNextObj.GetComponent<NSkillInvenGui>();
			}
			if(m_SkillInvenGui != null)
			{
				// Binds the skill inventory to the hero manager's detail player and refreshes it
				// before the skill click.
				m_SkillInvenGui.Player = NRtHeroManager.sm_RtInstance.PlayerDetail;
				m_SkillInvenGui.UpdateSkillInvenGui();
			}
			break;

		case 4:
			
			break;
		}
	}

	// 현재 튜토 element 끝낼 때 호출
	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}

	public override void OnFinishTutorial()
	{
		// 임시조치2
		if(NHeroManager.sm_Instance != null)
		{
			NHeroManager.sm_Instance.ChangeToPreStage();
		}
	}

	public override void OnFinishTalk()
	{
	}

	// 다음 튜토 element 넘어가기
	public override bool DoNextTutoElement()
	{
		switch(m_TutoStepGui.TutoElementIndex)
	    {
		case 0:
			// 컷신이 플레이 상태면 기다림.
			if(NHeroManager.sm_Instance != null && NHeroManager.sm_Instance.m_PresentCutScene != null &&
				NHeroManager.sm_Instance.m_PresentCutScene.IsPlaying == true)
			{
				// While a cutscene is playing, false is returned and the click is held back.
				return false;
			}

			// 강화창 진입
			if(m_CardInstInfo != null)
			{
				m_CardInstInfo.OnClick_Pic();
			}
			else
			{
				return false;
			}
		     break;

		case 1:
			// 강화창 진입
			NSceneHeroV3RootGui herodlg = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
			if(herodlg != null)
			{
				NHeroDetailMenuGui detailmenu = herodlg.CurHeroDetailMenuGui;
				if(detailmenu != null)
				{
					// Turning on toggle 2 opens the skill tab that element 2 waits for.
					detailmenu.m_TgMenuList[2].value = true;
				}
			}
		     break;

		case 2:
		     
		     break;

		case 3:
			// 강화 스캐줄 선택
		     if(m_SkillInvenGui != null)
		     {
	             // Selects the skill at index 1 in the skill inventory.
	             m_SkillInvenGui.OnClick_Skill(1);
		     }
		     break;

		case 4:
		     
		     break;
		}

		return true;
	}

	#endregion
}
