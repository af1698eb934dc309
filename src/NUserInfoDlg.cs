/*
 * Popup for another user that shows the user's nickname and offers visit and friend-request
 * buttons. Set must be called first: both buttons do nothing until the sequence number is nonzero
 * and the nick is non-empty. Each action runs as a coroutine on the session, and the dialog then
 * closes.
 */
using UnityEngine;

public class NUserInfoDlg : NGuiBase {
    public static NUserInfoDlg sm_Instance = null;

    public ulong m_UserSeq = 0;
    public string m_UserNick = string.Empty;

    public UILabel m_NickName;

    #region ## MONOBEHAVIOUR FUNCTION ##
    private void Awake() {
        sm_Instance = this;
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        sm_Instance = null;
    }
    #endregion ## MONOBEHAVIOUR FUNCTION ##

    #region ## SET USER DATA ##
    /// <summary>
    /// Stores the target user that both buttons act on.
    /// </summary>
    public void Set(ulong seq, string nick) {
        m_UserSeq = seq;
        m_UserNick = nick;

        if(m_NickName != null)
            m_NickName.text = m_UserNick;
    }
    #endregion ## SET USER DATA ##

    #region ## BUTTON EVENT FUNCTION ##
    /// <summary>
    /// The coroutine runs on the session object, so it keeps going after this dialog closes.
    /// </summary>
    public void OnClick_Visit() {
        if(m_UserSeq == 0 || string.IsNullOrEmpty(m_UserNick))
            return;

        if(NSession.sm_Session != null) {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Visit(m_UserSeq, m_UserNick, TroopType.Troop_Base));
        }

        OnClick_Close();
    }

    public void OnClick_FriendReq() {
        if(m_UserSeq == 0 || string.IsNullOrEmpty(m_UserNick))
            return;

        if(NSession.sm_Session != null) {
            // The friend request takes the sequence number as a decimal string.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendInviteSend(m_UserSeq.ToString(), m_UserNick));
        }
        OnClick_Close();
    }
    #endregion ## BUTTON EVENT FUNCTION ##
}
