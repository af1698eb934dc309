/*
 * Sends the text of the attached UIInput as a chat message when the input is submitted.
 * Verification trims the text and lets commander cheat commands consume it. OnSubmit then filters
 * bad words, attaches the nickname, master card index, session key and server time, and sends the
 * message to the guild or normal channel. The field is cleared after every submit that had text,
 * whether or not anything was sent.
 */
using UnityEngine;
using System;

public class NChatInput : MonoBehaviour 
{
    private UIInput mInput;

	void Start () 
	{
        mInput = GetComponent<UIInput>();
	}

    public void OnSubmit()
    {
        if( mInput == null || string.IsNullOrEmpty( mInput.value ) == true )
            return;

        string szChat = Verification();

        if( string.IsNullOrEmpty( szChat ) == false )
        {
            // 비속어를 필터한다.
            if( NBadWordManager.sm_Instance != null )
                szChat = NBadWordManager.sm_Instance.CensorText( szChat );

            string szNickName   = string.Empty;
            // Without a master card the message goes out with an empty nickname and card index 0.
            UInt32 nCardIndex	= 0;
            
            string szSessionKey = string.Empty;
            
            if( NUserInstance.sm_Instance.MasterCardInst != null )
            {
                szNickName	= NUserInstance.sm_Instance.m_NickName;
                nCardIndex	= NUserInstance.sm_Instance.MasterCardInst.m_CardIndex;
            }

            if( NSession.sm_Session != null )
                szSessionKey = NSession.sm_Session.SessoinKey;
            
            // Falls back to the local clock when there is no session; only the short time string
            // is sent.
            DateTime ServerNow = ( NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now );
            string szCallTime = ServerNow.ToShortTimeString();
            
            if( NetManager.sm_Instance != null )
            {
                if( NChatWindowGui.IsGuildChat() == true )
                    NetManager.sm_Instance.Chat_Guild( szNickName, (int)(NChatType.Guild), 0, szChat, 0, szSessionKey, (int)nCardIndex, szCallTime );
                else
                    NetManager.sm_Instance.Chat( szNickName, (int)(NChatType.Normal), 0, szChat, 0, szSessionKey, (int)nCardIndex, szCallTime );
            }
        }

        mInput.value = string.Empty;
    }

    string Verification()
    {
        if( mInput == null )
            return string.Empty;

        string chat_data = mInput.value;

        if( string.IsNullOrEmpty( chat_data ) == true )
            return string.Empty;

        // Text accepted as a cheat command returns empty, so OnSubmit sends nothing.
        if( NUserInstance.IsCommander == true && NCheatManager.sm_Instance != null )
        {
            if( NCheatManager.sm_Instance.TransformationCommand( chat_data ) == true )
                return string.Empty;
        }

        if( chat_data.Length > NConstantsCS.Chat.MAX_CHAT_LENGTH )
            chat_data = chat_data.Substring( 0, NConstantsCS.Chat.MAX_CHAT_LENGTH );

        return chat_data;
    }

    
}
