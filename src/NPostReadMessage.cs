/*
 * Shows one received post, with the sender's leader card, name, time left until expiry and the
 * message, and offers delete and reply. UpdateSetPost must run first: it stores the post that
 * OnClick_PostDelete and OnClick_PostReply need, and both return without doing anything when it is
 * missing. Delete sends a take request for this post's id, and reply opens the send dialog
 * addressed to the sender; each then closes this dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NPostReadMessage : NGuiBase
{
    public static NPostReadMessage sm_Instance  =   null;

    public UISprite     m_LeaderCard;
    public UILabel      m_SenderName;
    public UILabel      m_RemainTime;
    public UILabel      m_Message;

    NPostInstance       m_PostInst;

    [HideInInspector]
    public bool         IsReadPost  =   false;

    void    Awake()
    {
        sm_Instance =   this;
    }

    protected override void    Start()
    {
        base.Start();
    }

    protected override void    OnDestroy()
    {
        base.OnDestroy();

        sm_Instance =   null;
    }

    public void UpdateSetPost(NPostInstance postInst)
    {
        if (postInst == null || NDataManager.sm_Instance == null)
        {
            return;
        }

        m_PostInst  =   postInst;

        // A card index of 0 or below leaves the sprite as it was.
        if (m_LeaderCard != null && postInst.m_MasterCardIndex > 0)
        {
            NCardData cardData = NDataManager.sm_Instance.FindCardData(postInst.m_MasterCardIndex);
            if (cardData != null)
            {
                m_LeaderCard.atlas = cardData.GetCardAtlas();
                m_LeaderCard.spriteName = cardData.GetCardSpriteName();
            }
        }

        if (m_SenderName != null)
        {
            m_SenderName.text   =   postInst.m_PostSender;
        }

        if (m_RemainTime != null)
        {
            DateTime    remainTime  =   NSession.sm_Session.GetServerTimeNow();
            // Time left is the expiry minus the server's current time, not the device clock.
            TimeSpan    Expire = postInst.m_PostExpireTime - remainTime;
            m_RemainTime.text   =   NEncoder.TimeToString(Expire);
        }

        if (m_Message != null)
        {
            if(IsReadPost)
            {
                // Color is changed only for read posts, so an unread post keeps the label's
                // existing color.
                m_Message.color     =   new Color(0.7f, 0.7f, 0.7f);
                m_Message.text      =   postInst.m_PostMessage;
            }
            else
                m_Message.text      =   postInst.m_PostMessage;
        }
    }

    public void OnClick_PostDelete()
    {
        if (m_PostInst == null)
        {
            return;
        }

        // Process_PostTake takes an array of ids; here it holds only this post's guid.
        List<ulong> sendIDs = new List<ulong>();
        sendIDs.Add(m_PostInst.m_PostGuid);

        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PostTake(sendIDs.ToArray(), true));
        }

        OnClick_Close();
    }

    public void     OnClick_PostReply()
    {
        if (m_PostInst == null)
        {
            return;
        }

        GameObject      postSendMessage = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/post/NPostSendBoxPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        NPostSendMessage sendMessage    =   postSendMessage.GetComponent<NPostSendMessage>();

        if (sendMessage != null)
        {
            // The sender's details become the recipient of the new message.
            NetFriendInfo   friendInfo  =   new NetFriendInfo();
            friendInfo.user_seq         =   m_PostInst.m_SenderSeq.ToString();
            friendInfo.nick_name        =   m_PostInst.m_PostSender;
            friendInfo.master_card_index=   (uint)m_PostInst.m_MasterCardIndex;
            sendMessage.UpdateSetPost(friendInfo);
        }

        OnClick_Close();
    }
}
