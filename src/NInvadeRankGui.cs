/*
 * Rank list panel whose UpdateGui empties the grid, points the row prefab's drag handler at the
 * scroll view and resets the layout; it creates no rows from rank data.
 */
using UnityEngine;

public class NInvadeRankGui : MonoBehaviour 
{	
	public UISprite mRankingIcon;
	public UILabel mRakingLabel;

	[HideInInspector] public UIToggle mLastSelectToggle = null;
	public UIScrollView mScrollView;
	public UIGrid mGrid;
	public GameObject mChildPrefab;

	
	void OnEnable()
	{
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
		// Children are detached because Destroy only takes effect at the end of the frame.
		mGrid.transform.DetachChildren();		
			
		// 스크롤바 설정 
		UIDragScrollView dragScrollView = mChildPrefab.GetComponent<UIDragScrollView>();		
		if (dragScrollView)
		{
			dragScrollView.scrollView = mScrollView;
		}
         
		mGrid.Reposition();
		mScrollView.ResetPosition();
		
	}
}
