/*
 * Shows the posts of the group held in NPostInven.sm_Instance.TryGroup as rows in one of two
 * scrolling grids: one for the letter group and one shared by every other group. Start switches on
 * the tab toggle for that group. OnChange_PostGroup stores a newly chosen group and goes through
 * UpdateGuiBySession, which either waits on a post list request or calls UpdateGui to rebuild the
 * rows at once. Rows are pooled: they come out of a hide transform kept for each grid and are put
 * back there after a take, delete or read. NPostBoxGui.sm_NPostBoxGui holds the live instance from
 * Awake until OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GUI class for post box
/// </summary>
public class NPostBoxGui : NGuiBase
{
	#region Variable
	/// <summary>
	/// Init post complete
	/// </summary>
	[HideInInspector]
	public bool m_InitPost = false;

	/// <summary>
	/// Button list
	/// </summary>
	public UIToggle[] m_PostButtonList = null;
    /// <summary>
    /// New-post markers indexed by group number, so entry i belongs to the POST_GROUP whose value
    /// is i; Start hides them all and UpdateNewMark turns each on or off.
    /// </summary>
    public GameObject[] m_NewPost;

	/// <summary>
	/// Receive button for an all posts
	/// </summary>
	public UIButton m_BtnReceiveAllPost = null;

	/// <summary>
	/// Note pad
	/// </summary>
	public GameObject m_PostFrame = null;

	/// <summary>
	/// Letter object
	/// </summary>
	public GameObject m_PostFrameLetter = null;
	//---------------------------------------------------------------------------------------------
	#region For note pad
	/// <summary>
	/// Drag screen
	/// </summary>
	public UIScrollView m_Scroll = null;

	/// <summary>
	/// Grid
	/// </summary>
	public UIGrid m_Grid = null;
	#endregion

	#region For letter
	/// <summary>
	/// Drag screen
	/// </summary>
	public UIScrollView m_ScrollLetter = null;

	/// <summary>
	/// Letter object position
	/// </summary>
	public UIGrid m_GridLetter = null;
	#endregion
    //---------------------------------------------------------------------------------------------

    /// <summary>
    /// 재사용 가능한 gui object을 보관하는 곳(For note pad)
    /// </summary>
    public Transform m_HideGrid = null;

    /// <summary>
    /// 재사용 가능한 gui object을 보관하는 곳(Letter)
    /// </summary>
    public Transform m_HideGridLetter = null;

	/// <summary>
	/// Prefab
	/// </summary>
	public GameObject m_Prefab = null;

    /// <summary>
    /// Letter prefab
    /// </summary>
    public GameObject m_Letter = null;

	/// <summary>
	/// Set in Awake and reset in OnDestroy, so other code reaches the open post box through it and
	/// finds null when none is open.
	/// </summary>
	public static NPostBoxGui sm_NPostBoxGui = null;

	/// <summary>
	/// 모든 편지를 체크합니다.
	/// </summary>
	bool m_SelectAllPost = false;
    #endregion

    #region Unity function
    /// <summary>
	/// Initialize
	/// </summary>
    void Awake()
    {
        // Registers the instance as soon as the object wakes; the take-all button and letter frame
        // stay hidden until UpdateGui picks the frame and Update_TakeAllBtn decides the button for
        // the current group.
        sm_NPostBoxGui = this;
		if (m_BtnReceiveAllPost != null) {
			m_BtnReceiveAllPost.gameObject.SetActive(false);
		}
		if (m_PostFrameLetter != null) {
			m_PostFrameLetter.SetActive (false);
		}
    }

    /// <summary>
    /// Call method
    /// </summary>
    protected override void Start()
    {
        base.Start();
        
        // Every marker starts hidden; UpdateNewMark, called from UpdateGui, later shows those
        // whose group has posts.
        if( m_NewPost != null)
        {
            foreach( var item in m_NewPost)
            {
                item.gameObject.SetActive(false);
            }
        }
        
        // The group index defaults to 0 when no inventory exists; the toggle at that index is
        // switched on only when the index is inside the toggle array and that entry is set.
        int iGroup = 0;
       
        if( NPostInven.sm_Instance != null)
           iGroup = NPostInven.sm_Instance.TryGroupToInt32;

        if (m_PostButtonList != null && iGroup < m_PostButtonList.Length)
		{
			if (m_PostButtonList[iGroup] != null)
			{
				m_PostButtonList[iGroup].value = true;
			}
		}
       
		//----------------------------------------------------------------------
		// 시도하는 post 리스트 clear
		if (NPostInven.sm_Instance){
			// Clears the guids picked for take or delete, so a newly started box carries no
			// earlier selection into OnClick_DeletePost.
			NPostInven.sm_Instance.ClearTryPostGuidList ();
		}
        //----------------------------------------------------------------------
        if (NUserInstance.sm_Instance)
        {
            // Reports NAccount1st.Post through Account1stDone every time the box starts.
            NUserInstance.sm_Instance.Account1stDone(NAccount1st.Post);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Drops the static reference so callers find null rather than a destroyed box.
        sm_NPostBoxGui = null;
    }


	/// <summary>
	/// Waits one frame, then refreshes only while the inventory's PostMap holds fewer than
	/// NConstantsCS.Restriction.PostMaxCnt entries. It sets PostDirty and then calls
	/// UpdateGuiBySession. Example: with a cap of 100 and 100 posts held, it stops without a
	/// refresh.
	/// </summary>
	public IEnumerator UpdateNextPostList()
	{
		yield return null;
		if (NPostInven.sm_Instance != null) {
			if( NPostInven.sm_Instance.PostMap.Count >= NConstantsCS.Restriction.PostMaxCnt)
			{
				yield break;
			}

			NPostInven.sm_Instance.PostDirty = true;
			UpdateGuiBySession ();
		}
	}
	#endregion

    /// <summary>
    /// The letter group counts as new when any letter has m_IsRead false. Other groups count as new
    /// when GetPostInstance returns a non-empty array. An index at or past POST_GROUP.COUNT, or a
    /// missing inventory, leaves a non-letter marker off. Example: letters read true, then false,
    /// show the letter marker once the second is checked.
    /// </summary>
    public void UpdateNewMark()
    {
        if (m_NewPost == null)
            return;

        for ( int i = 0; i < m_NewPost.Length; ++ i )
        {
            if (m_NewPost[i] == null)
                continue;

            bool bNew = false;
            if( i == (int)POST_GROUP.LETTER)
            {
                List<NPostInstance> list = NPostInven.sm_Instance.GetPostInstanceList(POST_GROUP.LETTER);
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        if (item != null && item.m_IsRead == false)
                        {
                            bNew = true;
                            break;
                        }
                    }
                }
            }
            else
                bNew = NPostInven.sm_Instance && i < (int)POST_GROUP.COUNT && NPostInven.sm_Instance.GetPostInstance((POST_GROUP)i).Length > 0;
            
            m_NewPost[i].SetActive(bNew);
        }
    }

    #region GUI
    /// <summary>
    /// Update GUI Using POST GROUP.
    /// </summary>
    public void UpdateGui()
    {
        // Set before any early return below, so m_InitPost reads true once a rebuild has been
        // tried, even when no list is found.
        m_InitPost = true;

        UpdateNewMark();

		// Receive All Post Button Disable 처리함. //
		Update_TakeAllBtn ();
		//------------------------------------------//
        if ( NPostInven.sm_Instance.TryGroup == POST_GROUP.LETTER )
        {
			if (m_PostFrame != null) 
			{
				m_PostFrame.SetActive (false);
			}
			if( m_PostFrameLetter != null)
			{
				m_PostFrameLetter.SetActive (true);
			}

            if (m_GridLetter == null || m_Letter == null)
                return;

            // Called with the letter pool and grid before GetUnActiveChild takes row objects from
            // that same pool.
            NGuiBase.UnActiveChildAll(m_HideGridLetter, m_GridLetter.transform);

            List<NPostInstance> postInstanceList = null;
            if (NPostInven.sm_Instance)
            {
                postInstanceList = NPostInven.sm_Instance.GetPostInstanceList(NPostInven.sm_Instance.TryGroup);
            }
            if (postInstanceList == null)
            {
                return;
            }

            //-----------------------------------------
            // 날짜순 정렬
            postInstanceList.Sort(
                (NPostInstance a, NPostInstance b) =>
                {
                    // Orders by expiry with the latest first, so expiry ticks 100, 300, 200 become
                    // 300, 200, 100. A pair with a null entry, or with equal expiry, compares as
                    // equal, and List.Sort does not keep equal items in their prior order.
                    if (a != null && b != null)
                    {
                        if (a.m_PostExpireTime.Ticks > b.m_PostExpireTime.Ticks)
                        { // 기간이 오래 남은 순으로 리스트를 보여준다.
                            return -1;//a는 왼쪽, b는 오른쪽으로 정렬
                        }
                        else if (a.m_PostExpireTime.Ticks < b.m_PostExpireTime.Ticks)
                        { // 기간이 짦게 남은 순으로 리스트를 보여준다.
                            return 1;////a와 b의 자릴 바꿈.
                        }
                    }
                    return 0;
                }
            );
            //-----------------------------------------

            NPostObjectGui taketarget = null;
            int postCnt = postInstanceList.Count;
            float fCellHeight = m_Grid.cellHeight;
            float fLastHeight1 = 0.0f;
            for (int i = 0; i < postCnt; ++i)
            {
                NPostInstance instance = postInstanceList[i];
                if (instance == null)
                {
                    continue;
                }

                // Gets a row object from the letter pool with m_Letter as the prefab; a null
                // result, or an object lacking NPostObjectGui, skips that post.
                GameObject obj = NGuiBase.GetUnActiveChild<NPostObjectGui>(m_HideGridLetter, m_Letter);
                if (obj == null)
                {
                    continue;
                }
                NPostObjectGui newLetterGui = obj.GetComponent<NPostObjectGui>();
                if (newLetterGui == null)
                {
                    continue;
                }
                // Clear runs before the row is moved into the grid and filled, so values from its
                // previous post are reset. Update_SetPostInst runs as a coroutine on the row, so
                // its content may fill in after this method returns.
                newLetterGui.Clear();
                obj.transform.parent = m_GridLetter.transform;
                newLetterGui.StartCoroutine(newLetterGui.Update_SetPostInst(instance));
                // Each placed row gets a y equal to the cell heights of the rows placed before it,
                // and skipped posts take no height. Example: with a cell height of 80 and the
                // second entry null, the rows land at 0 and 80.
                obj.transform.localPosition = new Vector3(0.0f, fLastHeight1, 0.0f);
                fLastHeight1 += fCellHeight;

                if (NPostInven.sm_Instance != null)
                {
                    if (NPostInven.sm_Instance.m_PostInstanace != null)
                    {
                        if (postInstanceList != null)
                        {
                            // A reference match with the inventory's m_PostInstanace marks this
                            // row. It is taken with OnClick_Take only after layout, and if several
                            // rows match, the last one wins.
                            if (instance == NPostInven.sm_Instance.m_PostInstanace)
                            {
                                taketarget = newLetterGui;
                            }
                        }
                    }
                }
            }
            bool animate = m_GridLetter.animateSmoothly;
            // Smooth animation is turned off for this Reposition so rows snap into place; the
            // grid's own setting is restored afterwards for later calls.
            m_GridLetter.animateSmoothly = false;
            m_GridLetter.Reposition();
            m_GridLetter.animateSmoothly = animate;
            //-----------------------------------

            if (m_ScrollLetter)
            {
                // Returns the scroll view to its start so the rebuilt list shows from its first
                // row.
                m_ScrollLetter.ResetPosition();
            }

            if (taketarget != null)
            {
                taketarget.OnClick_Take();
            }
        }
        else
        {
			if (m_PostFrame != null) 
			{
				m_PostFrame.SetActive (true);
			}
			if( m_PostFrameLetter != null)
			{
				m_PostFrameLetter.SetActive (false);
			}

			// Same rebuild as the letter branch, but on m_Grid, m_Prefab and m_HideGrid, with a
			// panel refresh after the scroll reset.
			if (m_Grid == null || m_Prefab == null) 
			{
				return;
			}

			NGuiBase.UnActiveChildAll (m_HideGrid, m_Grid.transform);
			List<NPostInstance> postInstanceList = null;
			if (NPostInven.sm_Instance) 
			{
				postInstanceList = NPostInven.sm_Instance.GetPostInstanceList (NPostInven.sm_Instance.TryGroup);
			}
			if (postInstanceList == null) 
			{
				return;
			}

			//-----------------------------------------
			// 날짜순 정렬
			postInstanceList.Sort(
				(NPostInstance a, NPostInstance b) =>
				{
					if(a != null && b != null)
					{
						if( a.m_PostExpireTime.Ticks > b.m_PostExpireTime.Ticks )
						{ // 기간이 오래 남은 순으로 리스트를 보여준다.
							return -1;//a는 왼쪽, b는 오른쪽으로 정렬
						}
						else if( a.m_PostExpireTime.Ticks < b.m_PostExpireTime.Ticks  )
						{ // 기간이 짦게 남은 순으로 리스트를 보여준다.
							return 1;////a와 b의 자릴 바꿈.
						}   
					}
					return 0;
				}
			);
			//-----------------------------------------

			NPostObjectGui taketarget = null;
			int postCnt = postInstanceList.Count;
			float fCellHeight = m_Grid.cellHeight;
			float fLastHeight = 0.0f;
			for (int i = 0; i < postCnt; ++i) 
			{
				NPostInstance instance = postInstanceList [i];
				if (instance == null) 
				{
					continue;
				}
				// Rows come from m_HideGrid with m_Prefab as the prefab; as in the letter branch,
				// skipped posts take no height.
				GameObject obj = NGuiBase.GetUnActiveChild<NPostObjectGui> (m_HideGrid, m_Prefab);
				if (obj == null) 
				{
					continue;
				}
				NPostObjectGui newPostObjGui = obj.GetComponent<NPostObjectGui>();
				if (newPostObjGui == null) 
				{
					continue;
				}
				
                newPostObjGui.Clear();
                obj.transform.parent = m_Grid.transform;
				newPostObjGui.StartCoroutine(newPostObjGui.Update_SetPostInst (instance));
				obj.transform.localPosition = new Vector3 (0.0f, fLastHeight, 0.0f);
				fLastHeight += fCellHeight;

				if (NPostInven.sm_Instance != null) 
				{
					if (NPostInven.sm_Instance.m_PostInstanace != null) 
					{
						if (postInstanceList != null) 
						{
							if (instance == NPostInven.sm_Instance.m_PostInstanace) 
							{
								taketarget = newPostObjGui;
							}
						}	
					}
				}
			}
			bool animate = m_Grid.animateSmoothly;
			m_Grid.animateSmoothly = false;
			m_Grid.Reposition();
			m_Grid.animateSmoothly = animate;
			//-----------------------------------

			if (m_Scroll) 
			{
				m_Scroll.ResetPosition ();
				if (m_Scroll.panel != null)
				{
					// Refreshes the panel after the scroll reset so it redraws with the rows' new
					// positions.
					m_Scroll.panel.Refresh ();
				}
			}

			if (taketarget != null) 
			{
				taketarget.OnClick_Take();
			}
        }
    }

    /// <summary>
	/// Update GUI Using Session
	/// </summary>
	public void UpdateGuiBySession()
    {
        // When Request_GetPostList(false) returns true, a reply is awaited and UpdateGui is not
        // called here; with no inventory, the GUI is rebuilt at once.
        bool bWaitResponse = false;

        if( NPostInven.sm_Instance != null )
            bWaitResponse = NPostInven.sm_Instance.Request_GetPostList(false);

        if (bWaitResponse == true)
            return;

        UpdateGui ();
    }

	/// <summary>
	/// An all receive button on off
	/// - Letter의 시간은 상자보다 길어 An all receive button 사용하지 않음.
	/// </summary>
	public void Update_TakeAllBtn()
	{
		// Take-all is shown for every group except lottery and letters, the same groups
		// OnClick_TakeAll refuses; it stays shown when no inventory exists.
		bool bOnTakeAllBtn = true;
		if( NPostInven.sm_Instance != null)
		{
			if ( NPostInven.sm_Instance.TryGroup == POST_GROUP.LOTTERY || NPostInven.sm_Instance.TryGroup == POST_GROUP.LETTER )
			{
				bOnTakeAllBtn = false;
			}
		}
		m_BtnReceiveAllPost.gameObject.SetActive(bOnTakeAllBtn);
	}

    /// <summary>
	/// Change the post box tag
	/// </summary>
	/// <param name="group">Group.</param>
    public void OnChange_PostGroup( int group )
    {
		// Toggle callbacks also fire for the toggle being switched off, so only the toggle whose
		// value is true stores the group and refreshes.
		if (m_PostButtonList != null && group < m_PostButtonList.Length) 
		{
			if (m_PostButtonList [group] != null) 
			{
				if( m_PostButtonList [group].value == true ){
					if( NPostInven.sm_Instance != null )
						NPostInven.sm_Instance.TryGroupToInt32 = group;
					UpdateGuiBySession ();
				}
			}
		}
    }

	/// <summary>
	/// 받은 승낙된 아이템 리스트에서 GUI 갱신
	/// </summary>
	/// <param name="takeSeqList">Take seq list.</param>
	public void UpdateGuiByRemove(ulong[] takeSeqList)
	{
		// A null or empty list does nothing, not even a marker update.
		if (takeSeqList == null || takeSeqList.Length == 0) {
			return;
		}

		if (m_Grid != null) 
		{
			// For each sequence number, scans the active rows for the first one whose GetPostGuid
			// matches and moves it to the pool; a number with no row is skipped. Example: taking 5
			// and 9 with rows 3, 5, 7 removes only the row for 5. The child list is re-read on
			// each pass, so a row already moved to the pool is not matched again.
			for (int i = 0; i < takeSeqList.Length; ++i) 
			{
				Transform removecontrol = null;
				List<Transform> viewlist = m_Grid.GetChildList ();
				foreach (Transform child in viewlist) 
				{
					if (child.gameObject.activeSelf == false) 
					{
						continue;
					}
					NPostObjectGui control = child.GetComponent<NPostObjectGui> ();
					if (control == null) 
					{
						continue;
					}

					if (control.GetPostGuid () != takeSeqList [i]) 
					{
						continue;
					}
					removecontrol = child;
					break;
				}

				if (removecontrol != null) 
				{
					RemoveChildGui (removecontrol);
				}	
			}
			// Setting repositionNow and also calling Reposition closes the gaps at once and again
			// on the grid's next update.
			m_Grid.repositionNow = true;
			m_Grid.Reposition ();
		}
        // Markers are refreshed even when m_Grid is unset.
        UpdateNewMark();
	}

	/// <summary>
	/// Update by removing from the receiving letter
	/// </summary>
	/// <param name="takeSeqList">Take seq list.</param>
	public void UpdateGuiByRemoveForLetter(ulong[] takeSeqList)
	{
		if (takeSeqList == null || takeSeqList.Length == 0) {
			return;
		}

		if (m_GridLetter != null) 
		{
			// Same matching as UpdateGuiByRemove, but over the letter grid, with matched rows
			// returned to the letter pool.
			for (int i = 0; i < takeSeqList.Length; ++i) 
			{
				Transform removecontrol = null;
				List<Transform> viewlist = m_GridLetter.GetChildList ();
				foreach (Transform child in viewlist) 
				{
					if (child.gameObject.activeSelf == false) 
					{
						continue;
					}
					NPostObjectGui control = child.GetComponent<NPostObjectGui> ();
					if (control == null) 
					{
						continue;
					}

					if (control.GetPostGuid () != takeSeqList [i]) 
					{
						continue;
					}
					removecontrol = child;
					break;
				}

				if (removecontrol != null) 
				{
					RemoveChildGuiForLetter (removecontrol);
				}	
			}
			m_GridLetter.repositionNow = true;
			m_GridLetter.Reposition ();
		}
        UpdateNewMark();
	}

    /// <summary>
    /// 받은 승낙된 아이템 리스트에서 읽음표시
    /// </summary>
    /// <param name="readSeqList"></param>
    public void UpdateGuiByRead(ulong[] readSeqList)
    {
        if (readSeqList == null)
        {
            return;
        }

        if (m_GridLetter != null)
        {
            // Rows stay in place: a matched letter only hides its m_UnReadMark. UpdateNewMark
            // afterwards reads m_IsRead from the inventory, not from these rows.
            for (int i = 0; i < readSeqList.Length; ++i)
            {
                NPostObjectGui control = null;
                List<Transform> viewlist = m_GridLetter.GetChildList();
                foreach (Transform child in viewlist)
                {
                    if (child.gameObject.activeSelf == false)
                    {
                        continue;
                    }
                    NPostObjectGui newLetterGui = child.GetComponent<NPostObjectGui>();
                    if (newLetterGui == null)
                    {
                        continue;
                    }

                    if (newLetterGui.GetPostGuid() != readSeqList[i])
                    {
                        continue;
                    }
                    control = newLetterGui;
                    break;
                }

                if (control != null)
                {
                    if (control.m_UnReadMark != null)
                        control.m_UnReadMark.SetActive(false);
                }
            }
            m_GridLetter.repositionNow = true;
            m_GridLetter.Reposition();
        }

        UpdateNewMark();
    }

	/// <summary>
	/// Returns a row to the note pad pool. Drag-scrolling is disabled so the hidden row no longer
	/// drives the scroll view, and any SpringPosition is stopped so a running animation does not
	/// keep moving it. With no m_HideGrid, the row is left where it is.
	/// </summary>
	public void RemoveChildGui(Transform guiobject) 
	{
		if (guiobject == null) {
			return;
		}
		if (m_HideGrid != null) 
		{
			UIDragScrollView dragview = guiobject.GetComponent<UIDragScrollView> ();
			if (dragview != null) {
				dragview.enabled = false;
			}
			guiobject.parent = m_HideGrid;
			SpringPosition spring = guiobject.GetComponent<SpringPosition> ();
			if (spring != null) {
				spring.enabled = false;
			}
		}
	}

	/// <summary>
	/// Letter counterpart of RemoveChildGui, using m_HideGridLetter as the pool.
	/// </summary>
	public void RemoveChildGuiForLetter(Transform guiobject) 
	{
		if (guiobject == null) {
			return;
		}
		if (m_HideGridLetter != null) 
		{
			UIDragScrollView dragview = guiobject.GetComponent<UIDragScrollView> ();
			if (dragview != null) {
				dragview.enabled = false;
			}
			guiobject.parent = m_HideGridLetter;
			SpringPosition spring = guiobject.GetComponent<SpringPosition> ();
			if (spring != null) {
				spring.enabled = false;
			}
		}	
	}
    #endregion 

	#region Button food
	/// <summary>
	/// Change the status of select all post button
	/// </summary>
	public void OnClick_TakeAll()
	{
		// Sends every post of the current group in one take request with the second argument true.
		// Lottery and letter groups are refused, matching the hidden button, and a null array
		// sends nothing.
		if( NPostInven.sm_Instance == null )
			return;

		if ( NPostInven.sm_Instance.TryGroup == POST_GROUP.LOTTERY || NPostInven.sm_Instance.TryGroup == POST_GROUP.LETTER ) {
			return;
		}

		NPostInstance[] instanceList = NPostInven.sm_Instance.GetPostInstance(NPostInven.sm_Instance.TryGroup);
		if (instanceList == null) 
		{
			return;
		}
		NPostInven.sm_Instance.SendPacket_TakePost(instanceList, true);

	}

	/// <summary>
	/// Select all post check on off
	/// </summary>
	public void OnClick_SelectAllPost()
	{
		// Each active letter row gets the new flag through AddPostGuidList, so all shown rows
		// share one selected or cleared state.
		m_SelectAllPost = !m_SelectAllPost;
		if( NPostInven.sm_Instance != null)
		{
			List<Transform> viewlist = m_GridLetter.GetChildList ();
			foreach (Transform child in viewlist) 
			{
				if (child.gameObject.activeSelf == false) 
				{
					continue;
				}
				NPostObjectGui control = child.GetComponent<NPostObjectGui> ();
				if (control == null) 
				{
					continue;
				}
				control.AddPostGuidList (m_SelectAllPost);
			}
		}
	}

    // 편지 삭제(선택한 편지 삭제)
    public void OnClick_DeletePost()
    {
        // Sends the guids picked in TryPostGuidList, copied into an array, to the session's
        // Process_PostTake with true. The coroutine runs on the session object, so it is tied to
        // that object's lifetime rather than to this box's.
        if(NPostInven.sm_Instance != null)
        {
            if(NPostInven.sm_Instance.TryPostGuidList != null)
            {
                if (NSession.sm_Session != null)
                {
                    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PostTake(NPostInven.sm_Instance.TryPostGuidList.ToArray(), true));
                }
            }
        }
    }
    #endregion
    #region Open
    /// <summary>
    /// 보낸 우편함 생성
    /// </summary>
    public void OnClick_OpenSendBox()
    {
        // Opens the send box selection prefab through PushDialog with the Mortality_LoadStep
        // caching type.
        GameObject obj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/post/NPostSendSelectBoxPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if(obj != null)
        {
            NPostSendSelect send = obj.GetComponent<NPostSendSelect>();
            if(send != null)
            {
            }
        }
    }
    #endregion

    #region Tutorial Area
    /// <summary>
    /// Rebuilds the note pad grid like the non-letter branch of UpdateGui, but puts posts whose
    /// attached item type equals sort_first ahead of the rest and then orders by latest expiry. It
    /// does not switch frames or update the markers or the take-all button.
    /// </summary>
    public void Tutorial_Sort(NItemType sort_first)
    {
        if (m_Grid == null || m_Prefab == null)
        {
            return;
        }

        NGuiBase.UnActiveChildAll(m_HideGrid, m_Grid.transform);
        List<NPostInstance> postInstanceList = null;
        if (NPostInven.sm_Instance)
        {
            postInstanceList = NPostInven.sm_Instance.GetPostInstanceList(NPostInven.sm_Instance.TryGroup);
        }
        if (postInstanceList == null)
        {
            return;
        }

        //-----------------------------------------
        // 아이템 종류, 날짜순 정렬
        postInstanceList.Sort(
            (NPostInstance a, NPostInstance b) =>
            {
                if (a != null && b != null)
                {
                    // A post with no attached item counts as NItemType.None, so passing None moves
                    // posts without attachments to the top.
                    NItemType typeA = a.m_PostAttachItem == null ? NItemType.None : a.m_PostAttachItem.GetItemType();
                    NItemType typeB = b.m_PostAttachItem == null ? NItemType.None : b.m_PostAttachItem.GetItemType();
                    // Any post whose type is sort_first comes before every post whose type is not.
                    // For example, with sort_first as A, the types B, A, C become A, B, C, or A,
                    // C, B depending on expiry.
                    if (typeA == sort_first && typeB != sort_first)
                    {
                        return -1;//a는 왼쪽, b는 오른쪽으로 정렬
                    }
                    else if (typeA != sort_first && typeB == sort_first)
                    {
                        return 1;////a와 b의 자릴 바꿈.
                    }
                    else if (a.m_PostExpireTime.Ticks > b.m_PostExpireTime.Ticks)
                    { // 기간이 오래 남은 순으로 리스트를 보여준다.
                        return -1;//a는 왼쪽, b는 오른쪽으로 정렬
                    }
                    else if (a.m_PostExpireTime.Ticks < b.m_PostExpireTime.Ticks)
                    { // 기간이 짦게 남은 순으로 리스트를 보여준다.
                        return 1;////a와 b의 자릴 바꿈.
                    }
                }
                return 0;
            }
        );
        //-----------------------------------------

        NPostObjectGui taketarget = null;
        // Pooling, layout and the take target work as in UpdateGui, with the cell height taken
        // from m_Grid.
        int postCnt = postInstanceList.Count;
        float fCellHeight = m_Grid.cellHeight;
        float fLastHeight = 0.0f;
        for (int i = 0; i < postCnt; ++i)
        {
            NPostInstance instance = postInstanceList[i];
            if (instance == null)
            {
                continue;
            }
            GameObject obj = NGuiBase.GetUnActiveChild<NPostObjectGui>(m_HideGrid, m_Prefab);
            if (obj == null)
            {
                continue;
            }
            NPostObjectGui newPostObjGui = obj.GetComponent<NPostObjectGui>();
            if (newPostObjGui == null)
            {
                continue;
            }

            newPostObjGui.Clear();
            obj.transform.parent = m_Grid.transform;
            newPostObjGui.StartCoroutine(newPostObjGui.Update_SetPostInst(instance));
            obj.transform.localPosition = new Vector3(0.0f, fLastHeight, 0.0f);
            fLastHeight += fCellHeight;

            if (NPostInven.sm_Instance != null)
            {
                if (NPostInven.sm_Instance.m_PostInstanace != null)
                {
                    if (postInstanceList != null)
                    {
                        if (instance == NPostInven.sm_Instance.m_PostInstanace)
                        {
                            taketarget = newPostObjGui;
                        }
                    }
                }
            }
        }
        bool animate = m_Grid.animateSmoothly;
        m_Grid.animateSmoothly = false;
        m_Grid.Reposition();
        m_Grid.animateSmoothly = animate;
        //-----------------------------------

        if (m_Scroll)
        {
            m_Scroll.ResetPosition();
            if(m_Scroll.panel != null)
            {
                m_Scroll.panel.Refresh();
            }
        }

        if (taketarget != null)
        {
            taketarget.OnClick_Take();
        }
    }
    #endregion
}
