/*
 * Match list dialog whose UpdateGui does nothing; closing destroys the dialog's own game object.
 */
using UnityEngine;

public class NInvadeMatchListDlg : MonoBehaviour
{
    public UIScrollView mScrollView;
    public UIGrid mGrid;
    public string mChildPrefabPath;

    public void UpdateGui()
    {
    	                	
    }

	public void OnClick_Close()
	{
		if (gameObject)
		{
			Destroy(gameObject);
		}
	}
  
}
