/*
 * Drives the hero-draw tutorial as a series of element indexes read from m_TutoStepGui.
 * BeginTutoElement prepares each element. Update polls every frame to move the guide button
 * m_BtnNextObj onto the live lobby, post box or choice widgets. DoNextTutoElement performs the
 * click that the guide stands for. Element 6 keeps the post entry of type AttendChoiceCardLottery
 * for the later take click. Element 8 mirrors the hero choice grid into m_HeroCardList, and
 * element 9 answers the yes/no box.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 영웅 뽑기 튜토리얼
/// </summary>
public class NTutoEle_ToSchool : NTutoElementGui
{
	public GameObject m_HeroCardInfoGuiPrefab = null;	// 영웅 정보창 프리팹
	public UIScrollView m_ScrollView = null;
	public UIGrid m_Grid = null;
	public NSkillInvenGui m_SkillInvenGui = null;
	public NPlayer m_Player = null;
	/// <summary>
	/// Shown and given the player's card when a mirrored card becomes selected in element 8; hidden
	/// again when element 8 begins.
	/// </summary>
	public NUpdateCardInstInfo m_SelectCardInfo = null;

	protected UISprite m_BtnPost = null;
	protected NPostObjectGui m_PostObjectGui = null;
	/// <summary>
	/// Copies made from m_HeroCardInfoGuiPrefab under m_Grid, one per distinct Card_Data in the
	/// choice grid. It stays null until element 8 first begins, so Update's copy step is idle
	/// before then.
	/// </summary>
	protected List<NUpdateCardInstInfo> m_HeroCardList = null;
	/// <summary>
	/// Set after the first pass of the element 8 copy, so the grid reposition, the scroll reset and
	/// the hiding of the original scroll view run once.
	/// </summary>
	protected bool m_InitChooseList = false;
	/// <summary>
	/// Limits the element 6 sort and search to one run per entry into element 6; BeginTutoElement
	/// clears it.
	/// </summary>
	protected bool m_InitPostSort = false;
	/// <summary>
	/// Seconds accumulated while in element 9; reset to zero each time element 9 begins.
	/// </summary>
	protected float m_ProcTime = 0f;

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
		case 1:
			if(m_BtnNextObj != null && NSceneLobbyRootGui.sm_Instance != null && NSceneLobbyRootGui.sm_Instance.m_BtnSchool != null)
			{
				// Re-applied every frame so the guide follows the school button wherever it is
				// drawn.
				m_BtnNextObj.transform.position = NSceneLobbyRootGui.sm_Instance.m_BtnSchool.transform.position;
			}
			break;

		case 6:
			if(!m_InitPostSort && NPostBoxGui.sm_NPostBoxGui != null)
			{
			}

			// 영웅 뽑기 보상 수령 버튼 위치 복사
			if(m_BtnPost == null && !m_InitPostSort &&
				NPostBoxGui.sm_NPostBoxGui != null && NPostBoxGui.sm_NPostBoxGui.m_InitPost &&
				NPostInven.sm_Instance != null && !NPostInven.sm_Instance.PostDirty)
			{
				// This runs only once the post box has loaded and the inventory is no longer
				// dirty, so the sort and the search see the final list. After the first pass,
				// this whole block is skipped.
				m_InitPostSort = true;
				// The sort is requested before the grid's children are read, so the scan that
				// follows sees the sorted grid.
				NPostBoxGui.sm_NPostBoxGui.Tutorial_Sort(NItemType.AttendChoiceCardLottery);

				NPostObjectGui[] items = NPostBoxGui.sm_NPostBoxGui.m_Grid.GetComponentsInChildren<NPostObjectGui>();
				if(items != null)
				{
					for(int i = 0; i < items.Length; ++i)
					{
						if(items[i].GetPostItemType() == NItemType.AttendChoiceCardLottery)
						{
							m_PostObjectGui = items[i];
							m_BtnPost = items[i].m_btnTake.gameObject.GetComponent<UISprite>();
							// Only the first matching entry is kept.
							break;
						}
					}

					// 튜토 스킵
					if(m_PostObjectGui == null)
					{
						// With no lottery entry, the current tutorial index goes to the skip
						// coroutine and this frame ends. m_InitPostSort stays true, so the search
						// is not retried.
						List<uint> indexs = new List<uint>();
						indexs.Add((uint)NTutorialManagerGui.sm_Instance.TutoIndex);
						NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialSkip(indexs));
						return;
					}
				}
			}
			if(m_BtnPost != null && m_BtnNextObj != null)
			{
				m_BtnNextObj.transform.position = m_BtnPost.transform.position;
			}

			if(NPostHeroChoiceGui.sm_Instance != null)
			{
				// Once a hero choice popup instance exists, the element advances without waiting
				// for another click.
				OnClick_NextTutoElement();
			}
			break;

		case 8:
			// 정보 리스트 복사하기
			if(m_HeroCardList != null && m_Grid != null &&
				NPostHeroChoiceGui.sm_Instance != null && NPostHeroChoiceGui.sm_Instance.mGrid.transform.childCount > 0 &&
				m_HeroCardInfoGuiPrefab != null)
			{
				// Copies are matched to grid cards by Card_Data reference. Example: the grid holds
				// cards A and B and the list holds a copy of A. A's copy only has its selection
				// synced, while B gets a new copy appended.
				for(int i = 0; i < NPostHeroChoiceGui.sm_Instance.mGrid.transform.childCount; ++i)
				{
					NUpdateCardInstInfo information = NPostHeroChoiceGui.sm_Instance.mGrid.transform.GetChild(i).GetComponent<NUpdateCardInstInfo>();
					if(information == null)
						continue;

					// 이미 있는지 찾아보기
					NUpdateCardInstInfo findInstInfo = null;
					for(int k = 0; k < m_HeroCardList.Count; ++k)
					{
						if(m_HeroCardList[k].Card_Data == information.Card_Data)
						{
							findInstInfo = m_HeroCardList[k];
							break;
						}
					}

					// 이미 있으면 업데이트만 하고
					if(findInstInfo != null)
					{
						findInstInfo.SetSelected(information.Selected);
						// 바로 아래 선택된 상태이면 강제로 스킬창을 갱신한다.
						if(information.Selected == true && m_Player != null && m_SkillInvenGui != null)
						{
							// Builds a player without a model from the selected card, so the skill
							// window lists that hero's skills.
							m_Player.BuildPlayerNoModel(new NCardInstance(information.Card_Data));
							m_SkillInvenGui.Player = m_Player;
							m_SkillInvenGui.UpdateSkillInvenGui();
							// 스킬창 갱신이 오래걸리므로 여기서 직접 한다.
							if(m_SelectCardInfo != null)
							{
								m_SelectCardInfo.gameObject.SetActive(true);
								m_SelectCardInfo.Card_Inst = m_Player.CardInst;
							}
						}
					}
					// 없으면 새로 생성한다
					else
					{
						GameObject obj = NGuiBase.AddChild(m_Grid.gameObject, m_HeroCardInfoGuiPrefab, false);
						findInstInfo = obj.GetComponent<NUpdateCardInstInfo>();
						if(findInstInfo != null)
						{
							findInstInfo.IsPostCheck = true;
							findInstInfo.Card_Inst = information.Card_Inst;
							findInstInfo.SetSelected(information.Selected);
							// The copy takes the original's selection and world position and is
							// flagged IsPostCheck.
							findInstInfo.transform.position = information.transform.position;
							m_HeroCardList.Add(findInstInfo);
						}
						UIDragScrollView dsv = findInstInfo.GetComponent<UIDragScrollView>();
						if(dsv != null)
						{
							// Hooks the copy to m_ScrollView so drags on it scroll the tutorial
							// list.
							dsv.scrollView = m_ScrollView;
						}
					}
				}

				// 최초에 정리
				if(m_InitChooseList == false)
				{
					if(m_Grid != null)
					{
						m_Grid.Reposition();
					}
					if(m_ScrollView != null)
					{
						m_ScrollView.ResetPosition();
					}
					if(NPostHeroChoiceGui.sm_Instance.mScrollView != null)
					{
						// Hiding the original scroll view leaves the copies as the visible list.
						// Selection is still read below from the original popup's m_SelectCard.
						NPostHeroChoiceGui.sm_Instance.mScrollView.gameObject.SetActive(false);
					}
				}

				m_InitChooseList = true;
			}

			// 카드 선택됐으면 버튼 활성화
			if(m_BtnNextObj != null && NPostHeroChoiceGui.sm_Instance != null &&
				NPostHeroChoiceGui.sm_Instance.m_SelectCard != null && NPostHeroChoiceGui.sm_Instance.m_SelectCard.Card_Data != null)
			{
				// The guide button is hidden when element 8 begins and is shown once the popup
				// reports a selected card with data.
				if(m_BtnNextObj.active == false)
				{
					m_BtnNextObj.SetActive(true);
				}
			}
			break;

		case 9:
			m_ProcTime += Time.deltaTime;
		
			if(m_BtnNextObj != null)
			{
				if(m_BtnNextObj.activeSelf == false)
				{
					// Example: with 0.016 s frames, the total passes 0.3 s on about the 19th
					// frame, and the button appears then.
					if(m_ProcTime > 0.3f)
					{
						m_BtnNextObj.SetActive(true);
					}
				}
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
			// 오늘 포인트 받지 않았으면 포인트 받아주기
			if(NUserInstance.sm_Instance)
			{
				NUserInstance.AttendenceInstance attandence = NUserInstance.sm_Instance.FindAttendence(0);
				// If today's attendance reward is still unclaimed, it is registered and the
				// tutorial is asked to finish instead of running.
				if(attandence.net.TodayRewarded == false)
				{
					// 오늘 포인트 받아주자.
					if(NRtLobbyManager.sm_RtInstance)
					{
						NRtLobbyManager.sm_RtInstance.RegistAttendence(true);
					}

					// 튜토리얼 스킵
					NTutorialManagerGui.sm_Instance.TryFinishTutorial();

					return;
				}
			}

			// 정식 서버는 튜토리얼이 진행중일 때 우편함을 열어두기 때문에 튜토리얼 진행 단계를 스킵해준다.
			if(NPopupManager.sm_Instance != null && 
                NPopupManager.sm_Instance.FindPopInfo("bundle/gui/post/NPostBoxPrefab.prefab", NSceneStage.SceneStage_Lobby) != null &&
                NPostInven.sm_Instance != null && NPostInven.sm_Instance.m_PostInstanace != null)
			{
				// When the post box popup is already listed for the lobby and post data exists,
				// the flow jumps straight to element 8.
				m_TutoStepGui.SetTutoElement(8);
			}
			break;

	    case 1:
		
			break;

		case 2:
			
			break;

		case 3:
			
			break;

		case 4:
			
			break;

		case 5:
			
			break;

		case 6:
			// Cleared so that Update repeats the post sort and search each time element 6 is
			// entered.
			m_InitPostSort = false;
			break;

		case 7:
			
			break;

		case 8:
			if(m_SelectCardInfo != null)
			{
				m_SelectCardInfo.gameObject.SetActive(false);
			}
			// Copies left from an earlier pass are destroyed and the list is emptied. On first
			// entry the list is created, which also lets Update's copy step run.
			if(m_HeroCardList != null)
			{
				// 하나씩 워낙 프로세스가 많아서
				for(int i = 0; i < m_HeroCardList.Count; ++i)
				{
					if(m_HeroCardList[i] != null)
					{
						GameObject.Destroy(m_HeroCardList[i].gameObject);
					}
				}
				m_HeroCardList.Clear();
			}
			else
			{
				m_HeroCardList = new List<NUpdateCardInstInfo>();
			}

			if(m_BtnNextObj != null)
			{
				// Hidden until a card is selected; Update shows it again.
				m_BtnNextObj.SetActive(false);
			}
			break;

		case 9:
			if(m_BtnNextObj != null)
			{
				m_BtnNextObj.SetActive(false);
			}
			m_ProcTime = 0f;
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
		// 임시조치
		if(NPostBoxGui.sm_NPostBoxGui != null)
		{
			// Closes the post box if one is open, then sets m_ContinueTuto on the user instance.
			NPostBoxGui.sm_NPostBoxGui.OnClick_Close();
		}

		if(NUserInstance.sm_Instance != null)
		{
			NUserInstance.sm_Instance.m_ContinueTuto = true;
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
		     
		     break;

		case 1:
			if(NSceneLobbyRootGui.sm_Instance)
			{
				NSceneLobbyRootGui.sm_Instance.OnClick_AdvSchoolDlg();
			}
		     break;

		case 2:
		     
		     break;

		case 3:
			
		     break;

		case 4:
		     
		     break;

		case 5:
			if(NAdventureSchoolDlgGui.sm_Instance != null && NAdventureSchoolDlgGui.sm_Instance.m_DetailView != null)
			{
				NAdventureSchoolDlgGui.sm_Instance.m_DetailView.OnClick_ShortCut();
			}
		     break;

		case 6:
			// Without a stored lottery entry nothing is clicked, and false is returned instead of
			// true.
			if(m_PostObjectGui != null)
			{
				m_PostObjectGui.OnClick_Take();
			}
			else
			{
				return false;
			}
		     break;

		case 7:
		     break;

		case 8:
			// 튜토리얼 카드들 파괴
			if(m_HeroCardList != null)
			{
				// 하나씩 워낙 프로세스가 많아서
				for(int i = 0; i < m_HeroCardList.Count; ++i)
				{
					// The copies are destroyed before the real popup's select is triggered.
					if(m_HeroCardList[i] != null)
					{
						GameObject.Destroy(m_HeroCardList[i].gameObject);
					}
				}
				m_HeroCardList.Clear();
			}
			// 선택!
			if(NPostHeroChoiceGui.sm_Instance != null)
			{
				NPostHeroChoiceGui.sm_Instance.OnClick_Select();
			}
		     break;

		case 9:
			if(NMessageBoxYesNo.sm_Instance != null)
			{
				NMessageBoxYesNo.sm_Instance.OnClick_Yes();
			}
		     break;
		}

		return true;
	}

	// 이전 튜토 element 돌아가기
	public override bool DoPreTutoElement()
	{
		switch(m_TutoStepGui.TutoElementIndex)
		{
		case 9:
			if(NMessageBoxYesNo.sm_Instance != null)
			{
				// Going back from element 9 answers the message box with no.
				NMessageBoxYesNo.sm_Instance.OnClick_No();
			}
			break;
		}

		return true;
	}

	#endregion
}
