/*
 * Manages the children of an NGUI grid inside a scroll view as a reusable pool. Inactive children
 * are reactivated before a new prefab instance is created, and UnActiveChild hides children for
 * reuse instead of destroying them. Newly added items have each UIDragScrollView bound to this
 * scroll view, so dragging an item scrolls the list. The reposition methods lay out the grid and
 * then reset or update the scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NAddScrollViewItem : NGuiBase
{
	public GameObject mChildPrefab = null;
	public UIGrid mGrid = null;
	public UIScrollView mScrollView = null;
	
	public void ClearScrollView()
	{
		if( null == mGrid ) return ;
		for( int i = 0; i < mGrid.transform.childCount; i ++ )
		{
			// Destroy takes effect at the end of the frame, so childCount stays fixed during this
			// loop. DetachChildren then empties the grid at once.
			GameObject.Destroy( mGrid.transform.GetChild( i ).gameObject );
		}
		mGrid.transform.DetachChildren();
	}

	public void UnActiveChild()
	{
		if( null != mGrid ) 
		{
			for( int i = 0; i < mGrid.transform.childCount; i ++ )
			{
				GameObject pObj = mGrid.transform.GetChild( i ).gameObject;
				if( null != pObj && true == pObj.activeSelf )
				{
					pObj.SetActive( false );
				}
			}
		}
	}

	/// <summary>
	/// Activates and returns the first inactive child, or returns null when every child is active.
	/// </summary>
	public GameObject GetUnActiveChild()
	{
		if( null != mGrid ) 
		{
			for( int i = 0; i < mGrid.transform.childCount; i ++ )
			{
				GameObject pObj = mGrid.transform.GetChild( i ).gameObject;
				if( null != pObj && false == pObj.activeSelf )
				{
					pObj.SetActive( true );
					return pObj;
				}
			}
		}
		return null;
	}

	public int GetActiveChildCnt()
	{
		int nRet = 0;
		if( null != mGrid ) 
		{
			for( int i = 0; i < mGrid.transform.childCount; i ++ )
			{
				GameObject pObj = mGrid.transform.GetChild( i ).gameObject;
				if( null != pObj && true == pObj.activeSelf )
				{
					nRet ++;
					continue;
				}
			}
		}
		return nRet;
	}
	
	public IEnumerator ResetPositionCo()
	{
		// Defers ResetPosition to the end of the current frame instead of running it immediately.
		yield return new WaitForEndOfFrame ();
		ResetPosition ();
		yield return null;
	}

	public void ResetPosition()
	{
		if( null != mGrid ) 
		{
			mGrid.repositionNow = true;
			mGrid.Reposition();
		}

		if (null != mScrollView) 
		{
			mScrollView.ResetPosition();
			if (null != mScrollView.panel) 
			{
				mScrollView.panel.Refresh();
			}
		}		
	}

	public void RepositionGrid()
	{
		if( null != mGrid )
		{
			mGrid.Reposition();
		}
	}

	public virtual GameObject AddItemSelf()
	{ 
		return this.AddItem(mChildPrefab); 
	}

	public virtual GameObject AddItem(string prefab_path)
	{ 
		if(string.IsNullOrEmpty(prefab_path))
		{
			return null;
		}
		
		return AddItem(AssetLoader.LoadAsset<GameObject>(prefab_path, true, GameLoad.CachingType.Mortality_LoadStep));
	}

	/// <summary>
	/// Returns null when no item could be added, or when the item has no T component.
	/// </summary>
	public virtual T AddItemSelf<T>() where T: MonoBehaviour
	{
		GameObject obj = this.AddItem(mChildPrefab); 
		if (null == obj)
		{
			return null;
		}
		else
		{
			return obj.GetComponent<T>();
		}
	}

	public virtual T GetItemAt<T>(int at) where T: MonoBehaviour
	{
		// The index counts every child, active or inactive, so it can land on a hidden pooled
		// item.
		if (null != mGrid && at < mGrid.transform.childCount)
		{
			return mGrid.transform.GetChild(at).GetComponent<T>();
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Returns null when there is no grid or no prefab. bAutoReposition lays out the grid at once;
	/// otherwise the caller repositions later.
	/// </summary>
	public virtual GameObject AddItem(GameObject prefab, bool bAutoReposition = false) 
	{ 
		if( null == mGrid ) return null;
		if( null == prefab ) return null;
		GameObject Result = GetUnActiveChild();
		if( null == Result )
		{
			Result = AddChild( mGrid.gameObject, prefab );		
		}

		if (null != Result) {
			UIDragScrollView[] dragmonos = Result.GetComponentsInChildren<UIDragScrollView> ();
			if (null != dragmonos) {
				foreach(UIDragScrollView drag in dragmonos) {
					drag.scrollView = this.mScrollView;
				}
			}
		}
		
		if (bAutoReposition) {
			mGrid.Reposition ();
		}
		
		return Result;
	} 

	public void RePosition(bool now = false)
	{
		if( null != mGrid )
		{
			// now is passed through as the grid's repositionNow flag before the immediate
			// Reposition call.
			mGrid.repositionNow = now;
			mGrid.Reposition();
		}
		
		if (null != mScrollView) 
		{
			mScrollView.UpdatePosition();
		}
	}
}
