/*
 * Server picker list: Awake registers the instance in sm_ServerSelect and Start hides the object.
 * InitServerList adds one toggle row per entry in the session's server list, and
 * UpdateSelectServer switches on the row for the session's selected server.
 */
using UnityEngine;
using System.Collections.Generic;

public class NServerSelectGui : MonoBehaviour 
{
	public static NServerSelectGui sm_ServerSelect = null;

	public UIScrollView mScrollView;
	public UIGrid		mGrid;
	public GameObject	mChildPrefab;

	private void Awake()
	{
		sm_ServerSelect = this;
	}

	protected void Start()
	{
		gameObject.SetActive(false);
	}

	protected void OnDestroy()
	{
		sm_ServerSelect = null;
	}

	public void InitServerList()
	{
		if(null == NSession.sm_Session)
			return;

		if(null == mGrid || null == mScrollView || null == mChildPrefab)
			return;

		// Rows are labeled with the key's enum name; the dictionary's string values are not read
		// here.
		Dictionary<NSession.ServerList, string> serverList = NSession.sm_Session.GetServerList();


		foreach (KeyValuePair<NSession.ServerList, string> kvPair in serverList )
		{
			GameObject TempGameObject = NGuiBase.AddChild(mGrid.gameObject, mChildPrefab, false);
			if(null != TempGameObject)
			{
				NGameServerInfo serverInfo = TempGameObject.GetComponent<NGameServerInfo>();
				if(null != serverInfo )
				{
					serverInfo.m_SelectServer = kvPair.Key;	
					serverInfo.m_serverName.text = kvPair.Key.ToString();
					// All rows share toggle group 10, so turning one on turns the others off.
					serverInfo.m_Toggle.group = 10;
				}
			}
		}

		// Refreshed after all rows are added, so the layout and scroll position match the new
		// children.
		mGrid.Reposition();
		mScrollView.ResetPosition();
		
		UpdateSelectServer();
	}

	public void UpdateSelectServer()
	{
		if(null == NSession.sm_Session)
			return;

		if(null != mGrid )
		{
			for(int n = 0; n < mGrid.transform.childCount; ++n )
			{
				GameObject curObject = mGrid.transform.GetChild(n).gameObject;
				if(null != curObject)
				{
					NGameServerInfo serverInfo = curObject.GetComponent<NGameServerInfo>();
					if( null != serverInfo)
					{
						if(serverInfo.m_SelectServer == NSession.sm_Session.selecteServer )
						{
							serverInfo.m_Toggle.value = true;
							// Stops at the first matching row.
							break;
						}
					}

				}
			}
		}
	}
}
