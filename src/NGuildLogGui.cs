/*
 * Fills a scroll view with one row per guild history entry held by NGuildInven, and asks for more
 * history when the list is dragged near its end. Start builds the list at once unless the history
 * request reports otherwise. Each row gets its text from the NGuildLogObjGui it carries.
 * mLastScrollVertical carries the scroll position from the drag that triggered a request to the
 * next rebuild, which restores it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGuildLogGui : NAddScrollViewItem
{
    public static NGuildLogGui sm_Instance = null;

    /// <summary>
    /// Scrollbar value saved by OnDragFinished and applied again at the end of each rebuild. It
    /// starts at 0.
    /// </summary>
    float mLastScrollVertical = 0f;

    protected void Awake()
    {
        sm_Instance = this;
    }

	protected override void Start ()
    {
        base.Start();

        if (NGuildInven.sm_Instance != null)
        {
            // The list is drawn right away only when the request call returns false. Otherwise
            // nothing is drawn here.
            if (NGuildInven.sm_Instance.Request_GuildHistory(false) == false)
            {
                UpdateGuildLogGui();
            }
        }
	}

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached while the
    /// object is active.
    /// </summary>
    void OnEnable()
    {
        if (mScrollView != null)
        {
            mScrollView.onDragFinished += OnDragFinished;
        }
    }

    void OnDisable()
    {
        if (mScrollView != null)
        {
            mScrollView.onDragFinished -= OnDragFinished;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Linear scan of the grid that matches rows by reference to the history object. It returns
    /// null when no row holds that entry.
    /// </summary>
    private NGuildLogObjGui FindGuildLogObjGui(NetGuildHistory netGuildHistory)
    {
        // Grid
        for (int i = 0; i < mGrid.transform.childCount; ++i)
        {
            NGuildLogObjGui component = mGrid.transform.GetChild(i).GetComponent<NGuildLogObjGui>();

            if (netGuildHistory == component.GuildHistory)
            {
                return component;
            }
        }

        return null;
    }

    public void UpdateGuildLogGui()
    {
        if (NGuildInven.sm_Instance == null)
            return;

        ClearScrollView();

        List<NetGuildHistory> guildHistoryList = NGuildInven.sm_Instance.GuildHistoryList;

        if (guildHistoryList == null)
            return;

        for (int i = 0; i < guildHistoryList.Count; ++i)
        {
            NetGuildHistory guildHistory = guildHistoryList[i];

            if (guildHistory == null) continue;
            // Skips entries that a row already shows, so an entry is never drawn twice.
            if (FindGuildLogObjGui(guildHistory) != null) continue;
           
            GameObject newObject = AddItemSelf();

            if (newObject == null) continue;

            NGuildLogObjGui guildLogObjGui = newObject.GetComponent<NGuildLogObjGui>();

            if (guildLogObjGui != null)
            {
                // Anchoring the row's left and right edges to the scroll view stretches it to the
                // view's width. SetAnchor(null) then drops the anchors and keeps the computed
                // size.
                UIRect uiRect = guildLogObjGui.GetComponent<UIRect>();
                uiRect.leftAnchor.target = mScrollView.transform;
                uiRect.rightAnchor.target = mScrollView.transform;
                uiRect.ResetAnchors();
                uiRect.UpdateAnchors();
                uiRect.SetAnchor((Transform)null);

                guildLogObjGui.GuildHistory = guildHistory;
            }
        }

        ResetPosition();

        if (mScrollView != null && mScrollView.verticalScrollBar != null)
        {
            // Puts the scrollbar back where the last load-more drag left it, so reloading doesn't
            // jump the view to the start.
            mScrollView.verticalScrollBar.value = mLastScrollVertical;
        }
    }

    void OnDragFinished()
    {
        if (mScrollView != null && mScrollView.verticalScrollBar != null)
        {
            // Only a drag that ends past 0.9 of the scrollbar range saves the position and
            // requests more history.
            if (mScrollView.verticalScrollBar.value > 0.9f)
            {
                mLastScrollVertical = mScrollView.verticalScrollBar.value;

                if (NGuildInven.sm_Instance != null)
                {
                    NGuildInven.sm_Instance.Request_GuildHistory(false);
                }
            }
        }
    }
}
