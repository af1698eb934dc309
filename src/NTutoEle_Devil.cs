/*
 * Guides the user through opening a DevilCrystal item from the item inventory panel and then
 * closing its detail window. On entering element 0, BeginTutoElement looks up the item instance by
 * type and hands it to the NUpdateItemInfo on m_BtnNextObj. Update then finds the matching
 * inventory widget by item GUID, scrolls the panel's horizontal bar toward it and keeps the button
 * on top of it. DoNextTutoElement opens the item detail in element 0, closes the item info window
 * in element 1 and closes out the tutorial in element 2.
 */
using UnityEngine;

/// <summary>
/// tuto_Devil [Devil]
/// </summary>
public class NTutoEle_Devil : NTutoElementGui
{
	/// <summary>
	/// Item widget on m_BtnNextObj; set in BeginTutoElement, it carries the item whose GUID is
	/// searched for.
	/// </summary>
	NUpdateItemInfo		m_UpdateItemInfo;
	NItemInstance		m_ItemInst;
	/// <summary>
	/// Matching widget in the inventory panel, found once in Update and then cached.
	/// </summary>
	NUpdateItemInfo		m_InvenItem;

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
		//마왕의 결정을 클릭하여 인벤토리에 추가합니다.
		case 0:
		{
			// The search needs m_UpdateItemInfo, so it can only succeed after BeginTutoElement has
			// run for element 0.
			if( m_InvenItem == null && m_UpdateItemInfo != null && NPanelItemInvenGui.sm_Instance != null )
			{
				m_InvenItem = NPanelItemInvenGui.sm_Instance.FindItemInfo(m_UpdateItemInfo.Item_Inst.m_ItemGuid);
			}

			if( m_InvenItem != null && NPanelItemInvenGui.sm_Instance != null && NPanelItemInvenGui.sm_Instance.mScrollView != null )
			{
				// Scroll value is the widget's x offset divided by the scroll view's width, with
				// 120 subtracted once the offset reaches 120; for x = 300 and width 900 this gives
				// 180 / 900 = 0.2, and x = 100 gives 100 / 900 ≈ 0.11.
				if( Mathf.Abs ( m_InvenItem.transform.localPosition.x ) < 120.0f )
				{
					NPanelItemInvenGui.sm_Instance.mScrollView.horizontalScrollBar.value = Mathf.Abs ( m_InvenItem.transform.localPosition.x ) / NPanelItemInvenGui.sm_Instance.mScrollView.bounds.size.x;
				}
				else
				{
					NPanelItemInvenGui.sm_Instance.mScrollView.horizontalScrollBar.value = Mathf.Abs ( m_InvenItem.transform.localPosition.x - 120.0f ) / NPanelItemInvenGui.sm_Instance.mScrollView.bounds.size.x;
				}
			}

			if( m_UpdateItemInfo != null && m_InvenItem != null )
			{
				// Moves the button onto the inventory widget every frame once it has been found.
				m_UpdateItemInfo.transform.position = m_InvenItem.transform.position;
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
		//마왕의 결정을 클릭하여 인벤토리에 추가합니다.
		case 0:
		{
			if( m_BtnNextObj != null )
			{
				m_UpdateItemInfo = m_BtnNextObj.GetComponent<NUpdateItemInfo>();
			}

			if( NItemInven.sm_Instance != null )
			{
				// DevilCrystal item instance from the item inventory; stays null when no inventory
				// instance exists.
				m_ItemInst = NItemInven.sm_Instance.FindItemInstByType(NItemType.DevilCrystal);
			}

			if( m_UpdateItemInfo != null && m_ItemInst != null )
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
		// When the tutorial finishes, the crystal manager changes back to the lobby.
		if( NDevilCrystalManager.sm_Instance != null )
		{
			NDevilCrystalManager.sm_Instance.ChangeToLobby();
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
		{
			NUpdateItemInfo upInfo = null;
			// The widget is looked up fresh here rather than taken from m_InvenItem; if none is
			// found nothing opens, but true is still returned.
			if( m_UpdateItemInfo != null && NPanelItemInvenGui.sm_Instance != null )
			{
				upInfo = NPanelItemInvenGui.sm_Instance.FindItemInfo(m_UpdateItemInfo.Item_Inst.m_ItemGuid);
			}

			if( upInfo != null )
			{
				upInfo.OnClick_ItemDetail();
			}
		}
			break;
		//마왕의 결정 창을 닫으세요.
		case 1:
			if( NPanelItemInfoBaseGui.sm_Instance != null )
			{
				NPanelItemInfoBaseGui.sm_Instance.OnClick_Close();
			}
			break;
		case 2:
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
