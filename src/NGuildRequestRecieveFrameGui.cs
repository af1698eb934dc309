/*
 * Shows the join requests received by the player's guild, taken from NGuildInven.RequestRecvs,
 * with a notice object when the list is empty. Each time the object is enabled, it asks
 * NGuildInven for the received list and then redraws from whatever RequestRecvs holds at that
 * moment. Unity runs OnEnable before Start on the first activation, so the first redraw happens
 * before base.Start runs and before sm_Instance is set.
 */
using UnityEngine;

public class NGuildRequestRecieveFrameGui : NAddScrollViewItem
{
    public static NGuildRequestRecieveFrameGui sm_Instance;

    public GameObject m_NoJoinUser = null;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        sm_Instance = this;

        if (m_NoJoinUser != null)
        {
            m_NoJoinUser.SetActive(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

	protected void OnEnable()
	{
		// The redraw follows straight after the request is issued and reads RequestRecvs as it
		// stands at that point.
		if(NGuildInven.sm_Instance != null)
			NGuildInven.sm_Instance.Request_GuildJoinReqRecvList();

		UpdateRequestRecieveFrameGui();
	}

    public void UpdateRequestRecieveFrameGui()
    {
        ClearScrollView();

        // check null
        NetGuildJoinReqRecvInfo[] recieveList = null;
        if (NGuildInven.sm_Instance != null)
            recieveList = NGuildInven.sm_Instance.RequestRecvs;

        if (recieveList != null)
        {
            // An empty array shows the notice and adds no rows; a null array leaves the notice as
            // it was.
            if (recieveList.Length == 0)
            {
                if (m_NoJoinUser != null)
                {
                    m_NoJoinUser.SetActive(true);
                }
            }
            else
            {
                if (m_NoJoinUser != null)
                {
                    m_NoJoinUser.SetActive(false);
                }

                for (int i = 0; i < recieveList.Length; ++i)
                {
                    NetGuildJoinReqRecvInfo info = recieveList[i];
                    if (info == null)
                        continue;

                    GameObject go = AddItemSelf();

                    if (go != null)
                    {
                        NGuildRequestRecieveObjGui script = go.GetComponent<NGuildRequestRecieveObjGui>();
                        if (script)
                        {
                            // fit grid explicitly. after that, reset the UIRect setting
                            // (this routine added, when the preview to the first index, not changed perfectly)
                            UIRect rect = script.GetComponent<UIRect>();

                            rect.leftAnchor.target = mScrollView.transform;
                            rect.rightAnchor.target = mScrollView.transform;

                            rect.ResetAnchors();
                            rect.UpdateAnchors();
                            rect.SetAnchor((Transform)null);

                            script._ReqRecvInfo = info;
                            // Rows are drawn through their own UpdateGuiCo coroutine, started on
                            // the row, rather than by a direct call.
                            script.StartCoroutine(script.UpdateGuiCo());
                        }
                    }
                }
            }
        }

		ResetPosition();
    }
}
