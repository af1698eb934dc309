/*
 * Composes a message to one player. UpdateSetPost records the recipient and shows their card and
 * nickname; OnClick_Send needs that recipient and the input field, then sends the censored text
 * and closes.
 */
using UnityEngine;

public class NPostSendMessage : NGuiBase
{
    public static NPostSendMessage sm_Instance  =   null;

    public UISprite     m_LeaderCard;
    public UILabel      m_ReceiverName;
    public UIInput      m_Input;

    NetFriendInfo       m_FriendInfo;

    void    Awake()
    {
        sm_Instance =   this;

        if (m_Input != null)
        {
            // Caps the typed length at the post message limit.
            m_Input.characterLimit = NConstantsCS.Restriction.PostMessageMax;
        }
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

    public void UpdateSetPost(NetFriendInfo friendInfo)
    {
        if (friendInfo == null || NDataManager.sm_Instance == null)
        {
            return;
        }
        m_FriendInfo    =   friendInfo;

        if (m_LeaderCard != null && friendInfo.master_card_index > 0)
        {
            NCardData cardData = NDataManager.sm_Instance.FindCardData(friendInfo.master_card_index);
            if (cardData != null)
            {
                m_LeaderCard.atlas = cardData.GetCardAtlas();
                m_LeaderCard.spriteName = cardData.GetCardSpriteName();
            }
        }

        if (m_ReceiverName != null)
        {
            m_ReceiverName.text     =   friendInfo.nick_name;
        }
    }

    public void OnClick_Send()
    {
        if (m_Input != null && m_FriendInfo != null)
        {
            string postMsg = m_Input.value;

            // 비어 있는지?
            if (string.IsNullOrEmpty(postMsg))
            {
                // An empty message shows a notice and keeps the dialog open.
                NOkMessageBox.OpenMessageBox(NUtil.Localize( "Label_Common_Notify" ), NUtil.Localize("Message_PostSend_Err1"));
                return;
            }

            // 비속어 필터링 체크.
            postMsg = NBadWordManager.sm_Instance.CensorText(postMsg);

            // The filtered text, not the raw input, is what gets sent.
            if (NSession.sm_Session != null)
            {
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PostSend(m_FriendInfo, postMsg));
            }

            OnClick_Close();
        }
    }
}
