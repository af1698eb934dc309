/*
 * Draws one chat message as a speech-bubble row. The side is chosen by comparing the sender's nick
 * name with the local player's: index 0 of every array is used for others and index 1 for the
 * player's own lines. Only the chosen side's icon, name, text and time are filled, then its
 * balloon is sized to the text and its tables are repositioned. Clicking the sender opens a user
 * info dialog from the base class's chat_info.
 */
using UnityEngine;


public class NChatMessengerFormGui : NChatGuiObject
{
    /// <summary>
    /// These parallel arrays are read at the same owner index, and any slot that is missing or null
    /// is skipped.
    /// </summary>
    public UnityEngine.GameObject[] m_Roots = null;

    public UISprite[] m_HeroIcon = null;
    public UITable[] m_TotalTable = null;
    public UILabel[] m_NickName = null;
    public UITable[] m_ChatTable = null;
    public UISprite[] m_Ballooon = null;
    public UILabel[] m_Chat = null;
    public UILabel[] m_Time = null;

    /// <summary>
    /// Padding in pixels added to the measured text size to get the balloon size.
    /// </summary>
    private readonly int add_width  = 10;
    private readonly int add_height = 10;

    public override void UpdateGui(tsChatData data)
    {
        base.UpdateGui(data);
        
        if(data == null)
        {
            return;
        }

        int owner_index = 0;

        if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_NickName == data.nick_name)
        {
            owner_index = 1;
        }

        if (m_Roots != null)
        {
            for (int index = 0; index < m_Roots.Length; index++)
            {
                if (m_Roots[index] == null)
                {
                    continue;
                }

                m_Roots[index].SetActive(index == owner_index);
            }
        }

        NCardData card_data = null;

        if(NDataManager.sm_Instance != null)
        {
            card_data = NDataManager.sm_Instance.FindCardData(data.master_card_index);
        }

        // When no card matches master_card_index, the icon is cleared: the atlas is set to null
        // and the sprite name is set to empty.
        if(m_HeroIcon != null && owner_index < m_HeroIcon.Length && m_HeroIcon[owner_index] != null)
        {
            m_HeroIcon[owner_index].atlas      = (card_data != null) ? card_data.GetCardAtlas() : null;
            m_HeroIcon[owner_index].spriteName = (card_data != null) ? card_data.GetCardSpriteName() : string.Empty;
        }

        if(m_NickName != null && owner_index < m_NickName.Length && m_NickName[owner_index] != null)
        {
            m_NickName[owner_index].text = data.nick_name;
        }

        if(m_Chat != null && owner_index < m_Chat.Length && m_Chat[owner_index] != null)
        {
            m_Chat[owner_index].text = data.chat;

            // The bounds are measured after the text is set, so they fit the new line. For
            // example, text of 200.6 by 40 gives a balloon of 210 by 50, since the int cast drops
            // the fraction.
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(m_Chat[owner_index].transform, false);

            if(m_Ballooon != null && owner_index < m_Ballooon.Length && m_Ballooon[owner_index] != null)
            {
                m_Ballooon[owner_index].width  = (int)bounds.size.x + add_width;
                m_Ballooon[owner_index].height = (int)bounds.size.y + add_height;
            }
        }

        if(m_Time != null && owner_index < m_Time.Length && m_Time[owner_index] != null)
        {
            m_Time[owner_index].text = data.chat_dt;
        }

        // Both tables are repositioned after the balloon is resized so that their layout uses the
        // new size.
        if(m_ChatTable != null && owner_index < m_ChatTable.Length && m_ChatTable[owner_index] != null)
        {
            m_ChatTable[owner_index].Reposition();
        }

        if(m_TotalTable != null && owner_index < m_TotalTable.Length && m_TotalTable[owner_index] != null)
        {
            m_TotalTable[owner_index].Reposition();
        }
    }

    /// <summary>
    /// Does nothing without chat_info or while a game manager exists. An open user info dialog is
    /// reused; otherwise the prefab is pushed through the base manager. An empty seq becomes 0, and
    /// a non-numeric seq makes ulong.Parse throw before Set is called.
    /// </summary>
    public void OnClick_UserInfo()
    {
        if(chat_info == null)
        {
            return;
        }

        if(NGameManager.sm_GameManager != null)
        {
            return;
        }

        NUserInfoDlg user_info = NUserInfoDlg.sm_Instance;

        if(user_info == null)
        {
            GameObject dlg_object = null;

            if(NManagerBase.sm_BaseInstance != null)
            {
                dlg_object = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/chat/NPanelChatUserInfoDlgGuiPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
            }

            if(dlg_object != null)
            {
                user_info = dlg_object.GetComponent<NUserInfoDlg>();
            }
        }

        ulong create_diff = string.IsNullOrEmpty(chat_info.seq) ? 0 : ulong.Parse(chat_info.seq);

        if(user_info != null)
        {
            user_info.Set(create_diff, chat_info.nick_name);
        }
    }
}
