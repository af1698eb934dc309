/*
 * Copies parts of the infinite tower select screen into the tutorial's own widgets and steers the
 * next button. In element 1, Update copies the screen's remaining-time text into m_lbRemainTime
 * every frame. Element 2 copies the selected attribute sprite when it begins. In element 3,
 * m_BtnNextObj is moved onto the first tower entry. DoNextTutoElement switches the tower toggle on
 * in element 2 and closes out the tutorial in element 5.
 */
using UnityEngine;

/// <summary>
/// tuto_Infi_1[Infi_1] 무한의 첨탑 튜토리얼 입니다
/// </summary>
public class NTutoEle_Infi : NTutoElementGui
{
	/// <summary>
	/// Tutorial label kept in step with the select screen's remaining time.
	/// </summary>
	public UILabel m_lbRemainTime;
	/// <summary>
	/// Tutorial sprite given the same sprite name as the screen's selected attribute.
	/// </summary>
	public UISprite m_SelectAttribute;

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
		// 갱신됩니다.
		case 1:
			if( NSceneInfiniteSelectRootGui.sm_Instance != null && m_lbRemainTime != null )
			{
				// Copied each frame so the shown time keeps changing along with the screen's own
				// label.
				m_lbRemainTime.text = NSceneInfiniteSelectRootGui.sm_Instance.m_RemainTime.text;
			}
			break;
		// 이 곳을 클릭해 주세요. 시작하고 싶은 탑
		case 3:
			if( m_BtnNextObj != null && NSceneInfiniteSelectRootGui.sm_Instance != null && 
				NSceneInfiniteSelectRootGui.sm_Instance.TowerEnterObjList != null )
			{
				if( NSceneInfiniteSelectRootGui.sm_Instance.TowerEnterObjList.Count > 0 )
				{
					// Only the first entry of TowerEnterObjList is used; an empty list leaves the
					// button where it is.
					GameObject enterObj = NSceneInfiniteSelectRootGui.sm_Instance.TowerEnterObjList[0].gameObject;
					if( enterObj != null )
					{
						m_BtnNextObj.transform.position = enterObj.transform.position;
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
		case 2:
			if( NSceneInfiniteSelectRootGui.sm_Instance.m_SelectAttribute != null && m_SelectAttribute != null )
			{
				m_SelectAttribute.spriteName = NSceneInfiniteSelectRootGui.sm_Instance.m_SelectAttribute.spriteName;
			}
			break;
		case 3:
			if( NSceneInfiniteSelectRootGui.sm_Instance != null && m_BtnNextObj != null )
			{
				// Begin places the button at GetTutoTowerPosition; from the next frame on, Update
				// moves it onto the first tower entry if the list has one.
				m_BtnNextObj.transform.position = NSceneInfiniteSelectRootGui.sm_Instance.GetTutoTowerPosition();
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
	}
	public override void OnFinishTalk()
	{
	}
	public override bool DoNextTutoElement()
	{
		switch( m_TutoStepGui.TutoElementIndex )
		{
		case 0:
			break;
		case 1:
			break;
		case 2:
			if( NSceneInfiniteSelectRootGui.sm_Instance != null && NSceneInfiniteSelectRootGui.sm_Instance.m_tgSwitchTower != null )
			{
				// Setting the toggle's value to true switches the tower view when element 2
				// advances.
				NSceneInfiniteSelectRootGui.sm_Instance.m_tgSwitchTower.value = true;
			}
			break;
		case 3:
			break;
		case 4:
			break;
		case 5:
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
