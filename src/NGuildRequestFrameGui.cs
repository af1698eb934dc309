/*
 * Shows the guild join requests the player has sent, taken from NGuildInven.Requests, as one
 * NGuildRequestObjGui row per non-null entry. It registers itself as sm_Instance between Awake and
 * OnDestroy and builds the list once in Start. UpdateRequestFrameGui can be called again at any
 * time to rebuild the list from the current data.
 */
using UnityEngine;

public class NGuildRequestFrameGui : NAddScrollViewItem {
	
	// singleton
	public static NGuildRequestFrameGui sm_Instance = null;
		
	// Use this for initialization
	protected void Awake()
	{
		NGuildRequestFrameGui.sm_Instance = this;
	}
		
	protected override void Start () {
		base.Start();
		
		UpdateRequestFrameGui();
	}
	
    protected override void OnDestroy()
	{
        base.OnDestroy();
		
		NGuildRequestFrameGui.sm_Instance = null;
	}

    public void UpdateRequestFrameGui()
    {
        // Uses ClearScrollView before adding rows. With no guild inventory or no request array,
        // the view is left empty and only ResetPosition runs.
        ClearScrollView();

        // check null
        NetGuildJoinReqInfo[] requestList = null;
        if (NGuildInven.sm_Instance != null)
            requestList = NGuildInven.sm_Instance.Requests;

        if (requestList != null)
        {
            for (int i = 0; i < requestList.Length; ++i)
			{
                NetGuildJoinReqInfo info = requestList[i];
                if (info == null)
                    continue;

                GameObject go = AddItemSelf();

                if (go == null)
                    continue;

                NGuildRequestObjGui script = go.GetComponent<NGuildRequestObjGui>();
                if (script != null)
                {
                    // fit grid explicitly. after that, reset the UIRect setting
                    // (this routine added, when the preview to the first index, not changed perfectly)
                    UIRect rect = script.GetComponent<UIRect>();

                    rect.leftAnchor.target = mScrollView.transform;
                    rect.rightAnchor.target = mScrollView.transform;

                    rect.ResetAnchors();
                    rect.UpdateAnchors();
                    rect.SetAnchor((Transform)null);

                    // Each row gets its request record and is drawn at once with UpdateGui.
                    script.ReqInfo = info;
                    script.UpdateGui();
                }
            }
        }
        ResetPosition();
    }
}
