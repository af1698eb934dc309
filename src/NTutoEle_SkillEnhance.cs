/*
 * Drives a skill-enhancement tutorial step by element index. Begin for element 0 points the
 * highlighted Next button's NUpdateItemInfo at a DevilCrystal item from the item inventory. Update
 * then moves that button onto the inventory panel entry with the same GUID each frame. Advancing
 * from element 0 opens that entry's detail view, element 1 closes the item info panel, and element
 * 2 either shows the tutorial reward dialog or starts the clear coroutine. Update and DoNext for
 * element 0 read m_UpdateItemInfo.Item_Inst, so Begin must run first. Finishing the tutorial
 * switches to the lobby.
 */
using UnityEngine;

public class NTutoEle_SkillEnhance : NTutoElementGui
{
	// Private Member Variabls.
	private	NUpdateItemInfo	m_UpdateItemInfo;
	private NItemInstance m_ItemInst;
	// Public Member Functions.
	public NTutoEle_SkillEnhance()
	{

	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		// The lookup repeats every frame so the button follows the entry's current position; if
		// either object is missing, the button stays where it is.
		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0:
		{
				// 합성제단(아이템 상세정보 다이얼로그)
			NUpdateItemInfo UpdateItemInfo = null;

			if ( m_UpdateItemInfo != null && NPanelItemInvenGui.sm_Instance != null )
				UpdateItemInfo = NPanelItemInvenGui.sm_Instance.FindItemInfo( m_UpdateItemInfo.Item_Inst.m_ItemGuid );

			// 2015.03.16 합성제단 오류 검사
			if( m_UpdateItemInfo != null && UpdateItemInfo != null )
				m_UpdateItemInfo.gameObject.transform.position = UpdateItemInfo.gameObject.transform.position;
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
			if (m_BtnNextObj != null)
			{
				m_UpdateItemInfo = m_BtnNextObj.GetComponent<NUpdateItemInfo>();
			}

			if (NItemInven.sm_Instance != null)
			{
				// If no DevilCrystal item exists, m_ItemInst stays null and the button keeps
				// whatever Item_Inst it already had.
				m_ItemInst = NItemInven.sm_Instance.FindItemInstByType(NItemType.DevilCrystal);
			}

			// 2015.03.16 합성제단 오류 검사
			if (m_UpdateItemInfo != null && m_ItemInst != null)
			{
				m_UpdateItemInfo.Item_Inst = m_ItemInst;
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
		if (NSkillEnhanceManager.sm_Instance != null)
		{
			NSkillEnhanceManager.sm_Instance.ChangeToLobby();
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
			// 합성제단(아이템 강화 다이얼로그)
			NUpdateItemInfo UpdateItemInfo = null;

			if ( m_UpdateItemInfo != null && NPanelItemInvenGui.sm_Instance != null )
				UpdateItemInfo = NPanelItemInvenGui.sm_Instance.FindItemInfo( m_UpdateItemInfo.Item_Inst.m_ItemGuid );

			// The detail view opens only when the panel has an entry with that GUID, but the
			// method still returns true when it doesn't.
			if( UpdateItemInfo != null )
				UpdateItemInfo.OnClick_ItemDetail() ;
		}
		break;
		case 1:
		{
			if (NPanelItemInfoBaseGui.sm_Instance != null)
			{
				NPanelItemInfoBaseGui.sm_Instance.OnClick_Close();
			}				
		}
		break;
		case 2:
		{
			// When a reward is configured, the reward dialog takes over; otherwise the clear
			// request goes through a session coroutine, which is skipped when the tutorial index
			// is 0.
			if (NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null)
			{
				NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
			}
			else
			{
				int nTutoIndex = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
				if (nTutoIndex != 0)
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(nTutoIndex));
				}
			}
		}
		break;
		}

		// Returns true for every element index, including indices with no case.
		return true;
	}
}
