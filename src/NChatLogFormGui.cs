/*
 * Shows a chat entry's text in one label, and skips a null entry or an unassigned label.
 */
using UnityEngine;

public class NChatLogFormGui : NChatGuiObject
{
    public UILabel m_Chat = null;

    public override void UpdateGui(tsChatData data)
    {
        if(data == null)
        {
            return;
        }

        if(m_Chat != null)
        {
            m_Chat.text = data.chat;
        }
    }
}
