/*
 * Root GUI of the friend scene. It switches the menu frames and the received/sent request panels,
 * routes list redraws to the right NFriendListBaseGui and shows the received-request new marks.
 * Redraw and update calls find a panel in m_FriendListGuis by the integer value of FriendListType,
 * while the toggle handlers use fixed slots 0 to 3. Each frame it calls
 * NFriendInven.UpdateDirtyNotify, so lists turn dirty again over time and a later tab switch
 * fetches fresh data.
 */
using UnityEngine;
using System;

public class NSceneFriendRootGui : NSceneRootGuiBase 
{
	public static NSceneFriendRootGui sm_Instance;
	public UIToggle[] m_TgMenuList;
	public UIToggle[] m_TgReqList;
	public UIWidget[] m_FriendFrameList;
	public NFriendListBaseGui[] m_FriendListGuis;
	public GameObject m_FriendRecvNewmark;
	public GameObject m_FriendRecvTabNewmark;

    // NguiNew
    public UIInput m_InputSearch;

    // Use this for initialization
    protected override void Awake()
	{
		// Assigned before base.Awake, so anything that base call reaches can already find this
		// instance.
		sm_Instance = this;
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		
		// All frames start hidden; a menu toggle shows its frame.
		foreach(var frame in m_FriendFrameList)
		{
			if(frame)
				frame.gameObject.SetActive(false);
		}

        // NguiNew
		if(NFriendInven.sm_Instance != null)
        {
            // The recommendation list is marked dirty so that opening that tab in this scene asks
            // the server again.
            NFriendInven.sm_Instance.SetDirty(FriendListType.Recommend, true);
                    
            bool bNewmark = NFriendInven.sm_Instance.m_RelationRecv != DateTime.MinValue;
            if(m_FriendRecvNewmark)
                m_FriendRecvNewmark.SetActive(bNewmark);

			if(m_FriendRecvTabNewmark)
				m_FriendRecvTabNewmark.SetActive(bNewmark);
        }
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

    // NguiNew 갱신 검사에 사용.
    void Update()
    {
        if (NFriendInven.sm_Instance != null)
        {
            // Drives the ten-second re-dirty timer only while this scene exists.
            NFriendInven.sm_Instance.UpdateDirtyNotify();
        }
    }
    
    public void OnClick_PrepStage()
	{
		if(NFriendManager.sm_Instance)
			NFriendManager.sm_Instance.ChangeToPreSceneStage();
	}

    public void OnClick_FriendSearch()
    {
        string strNickName = string.Empty;
        if (m_InputSearch != null)
        {
            strNickName = m_InputSearch.value;
        }

        // An empty or missing input shows an error and sends nothing.
        if (string.IsNullOrEmpty(strNickName))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_NickName_Err1"), null, string.Empty);
            return;
        }

        if (NSession.sm_Session != null)
		    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendSearch(strNickName));
    }

	public void UpdaeFriendList(FriendListType friendType)
	{
		// The type's integer value is the panel slot; types past the array end are skipped, but
		// the new mark below is still updated.
		int idx = (int)friendType;

		if(idx < m_FriendListGuis.Length)
		{
			if(m_FriendListGuis[idx] != null)
			{
				m_FriendListGuis[idx].UpdateGui();
			}
		}

        // Received requests drive the new marks, so they are updated after every redraw of that
        // list.
        if (friendType == FriendListType.RequestRecv)
            UpdateNewmark();
	}

	public void UpdaeFriendInfo(FriendListType friendType, NFriendInstance friendInfo)
	{
		int idx = (int)friendType;

		if(idx < m_FriendListGuis.Length)
		{
			if(m_FriendListGuis[idx] != null)
			{
				m_FriendListGuis[idx].UpdaeFriendInfo(friendInfo);
			}
		}
	}
	
	public void ResetLastUpdateTime(FriendListType friendType)
	{
		int idx = (int)friendType;

		if(idx < m_FriendListGuis.Length)
		{
			if(m_FriendListGuis[idx] != null)
			{
                m_FriendListGuis[idx].ResetLastUpdateTime();
            }
		}
	}
	
	public void UpdateAllSendHonor()
	{
		// Slot 0 is the panel used for sending honor to all.
		int idx = 0;
		if(idx < m_FriendListGuis.Length)
		{
			if(m_FriendListGuis[idx] != null)
			{
				m_FriendListGuis[idx].UpdateAllSendHonor();
			}
		}
	}

	public void OnToggle_FriendMenu(int menuNo)
	{
		if(m_FriendFrameList != null && m_TgMenuList != null)
		{
			// menuNo is 1-based. Example: menuNo 2 gives slot 1, and menuNo 0 gives Clamp(-1, 0,
			// 0), which is slot 0.
			int idx = Mathf.Clamp(menuNo - 1, 0, menuNo);

			if(idx < m_TgMenuList.Length && m_TgMenuList[idx] != null)
			{
				if(idx < m_FriendFrameList.Length)
				{
					if(m_FriendFrameList[idx] != null)
					{
						// A toggle group fires for both the toggle turning on and the one turning
						// off: the on toggle shows its frame and refreshes, the off one only
						// hides.
						if(m_TgMenuList[idx].value)
						{
							m_FriendFrameList[idx].gameObject.SetActive(true);
							// Menu slot 0 refreshes panel slot 0; any other menu refreshes panel
							// slot 3.
							if(idx == 0)
							{
								int idx2 = 0;
								if(idx2 < m_FriendListGuis.Length)
								{
									m_FriendListGuis[idx2].Refresh_SendPacket();
								}
							}
							else	// Recommend
							{
								int idx2 = 3;
								if(idx2 < m_FriendListGuis.Length)
								{
									m_FriendListGuis[idx2].Refresh_SendPacket();
								}
							}
						}
						else
						{
							m_FriendFrameList[idx].gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}
	
	public void OnToggle_ReqMenu(int menuNo)
	{
		if(m_TgReqList != null)
		{
			int idx = Mathf.Clamp(menuNo - 1, 0, menuNo);

			if(idx < m_TgReqList.Length && m_TgReqList[idx] != null)
			{
				// Only the toggle turning on acts. Slot 0 shows panel 1 and hides panel 2; any
				// other slot does the reverse, and the shown panel refreshes.
				if(m_TgReqList[idx].value)
				{
					if(idx == 0)
					{
						int idx1 = 1;
						if(idx1 < m_FriendListGuis.Length)
						{
							m_FriendListGuis[idx1].gameObject.SetActive(true);
							m_FriendListGuis[idx1].Refresh_SendPacket();
						}

						int idx2 = 2;
						if(idx2 < m_FriendListGuis.Length)
						{
							m_FriendListGuis[idx2].gameObject.SetActive(false);
						}
					}
					else
					{
						int idx1 = 1;
						if(idx1 < m_FriendListGuis.Length)
						{
							m_FriendListGuis[idx1].gameObject.SetActive(false);
						}

						int idx2 = 2;
						if(idx2 < m_FriendListGuis.Length)
						{
							m_FriendListGuis[idx2].gameObject.SetActive(true);
							m_FriendListGuis[idx2].Refresh_SendPacket();
						}
					}
				}
			}
		}
	}

    private void UpdateNewmark()
    {
        if (NFriendInven.sm_Instance != null)
        {
            // The marks stay visible while at least one received request is cached.
            bool _b = NFriendInven.sm_Instance.m_RequestRecvFriendDictionary != null && NFriendInven.sm_Instance.m_RequestRecvFriendDictionary.Count > 0;
            m_FriendRecvNewmark.SetActive(_b);
            m_FriendRecvTabNewmark.SetActive(_b);
        }
    }
}
