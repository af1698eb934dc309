/*
 * Fills a scrollable grid with one row per battle log entry held by the invade inventory and hands
 * each entry to the row's NInvadeObjectBaseGui. Start consumes the log latch, ignoring its result,
 * then rebuilds.
 */
using UnityEngine;



public class NInvadeLogGui : MonoBehaviour 
{
	public UIScrollView mScrollView;
	public UIGrid mGrid;
	public GameObject mChildPrefab;
	

	void Start()
	{
		if (NInvadeInven.sm_Instance != null)
		{
			NInvadeInven.sm_Instance.PacketInvadeBattleLogList();
		}

		UpdateGui();
	}



	public void UpdateGui()
	{
		if (gameObject.activeSelf == false)
			return;		
		
		if (mGrid == null || mScrollView == null || mChildPrefab == null)
		{
			return;
		}
				
		for (int i = 0; i < mGrid.transform.childCount; i++)
		{
			Destroy(mGrid.transform.GetChild(i).gameObject);
		}
		// Destroy takes effect only at the end of the frame, so children are detached now to keep
		// Reposition from laying out the rows being removed.
		mGrid.transform.DetachChildren();		
			
		// 스크롤바 설정 
		UIDragScrollView dragScrollView = mChildPrefab.GetComponent<UIDragScrollView>();		
		if (dragScrollView)
		{
			dragScrollView.scrollView = mScrollView;
		}

		
		if (NInvadeInven.sm_Instance != null)
		foreach( NInvadeBattleLogInfo itemValue in NInvadeInven.sm_Instance.ListBattleLog )
        {
            GameObject newChild = NGuiBase.AddChild(mGrid.gameObject, mChildPrefab, false);
            if( newChild == null )
            {
                continue;
            }

            NInvadeObjectBaseGui comp = newChild.GetComponent<NInvadeObjectBaseGui>();
            if( comp != null )
            {
                comp.INVADE_LOGINFO = itemValue;    
            }
            
        }
         
		mGrid.Reposition();
		mScrollView.ResetPosition();
	}
}
