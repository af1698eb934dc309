/*
 * Short-lived popup that shows the latest chat line while the full chat window is closed. Add_Chat
 * reuses the live instance or creates one, then UpdateGui fills the text, restarts the timer and
 * sizes the background to the text. Update destroys the panel once m_AutoDestroyTime seconds pass
 * without a new message, or when notice display is turned off.
 */
using UnityEngine;

public class NPanelChatSimpleNoticeGui : NGuiBase {

    public static NPanelChatSimpleNoticeGui sm_Instance = null;

    public NChatGetInfoFormGui m_ChatGui;
    public UISprite m_BackSprite;

    public float m_AutoDestroyTime = 0;
    /// <summary>
    /// Real-time stamp of the last message. With the default m_AutoDestroyTime of 0, the panel is
    /// destroyed on its first Update.
    /// </summary>
    protected float m_LastRealTime = 0;

    private const int addBackWidth = 20;

    #region ## MONOBEHAVIOUR FUNCTION ##
    private void Awake() {
        sm_Instance = this;
    }

    protected override void Start() {
        base.Start();
    }

    void Update() {
        // realtimeSinceStartup ignores Time.timeScale, so the countdown keeps running while the
        // game is paused.
        float f_BetweenTime = Time.realtimeSinceStartup - m_LastRealTime;
        if(m_AutoDestroyTime <= f_BetweenTime) {
            Destroy(this.gameObject);
            return;
        }


        bool b_Destory = false;

        if(NManagerBase.sm_BaseInstance != null) {
            b_Destory = NManagerBase.sm_BaseInstance.IsChatNoticeView;
        }

        if(b_Destory == false) {
            Destroy(this.gameObject);
            return;
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        sm_Instance = null;
    }
    #endregion ## MONOBEHAVIOUR FUNCTION ##

    #region ## UPDATE GUI TEXT ##
    public void UpdateGui(tsChatData data) {
        if(data == null || m_ChatGui == null)
            return;

        m_LastRealTime = Time.realtimeSinceStartup;

        int i_TableWidth = 0;
        if (m_ChatGui != null) {
            m_ChatGui.UpdateGui(data);

            i_TableWidth = m_ChatGui.Table_Width;
        }

        if (m_BackSprite != null)
        {
            // The background is 20 units wider than the chat table, e.g. a table 300 wide gives
            // 320.
            m_BackSprite.width = i_TableWidth + addBackWidth;
        }
    }
    #endregion ## UPDATE GUI TEXT ##

    #region ## GET CHAT SIMPLE NOTICE GUI ##
    /// <summary>
    /// Skipped while the chat window or a GM notice panel is open, so a GM notice takes precedence
    /// over these popups.
    /// </summary>
    public static void Add_Chat(tsChatData data) {
        if(data == null)
            return;

        if (NChatWindowGui.sm_Instance != null)
            return;

        if (NPanelChatGMNoticeGui.sm_Instance != null)
            return;

        NPanelChatSimpleNoticeGui l_Dlg = sm_Instance;
        if(l_Dlg == null) {
            GameObject l_Obj = NManagerBase.sm_BaseInstance.CreateGui("bundle/gui/chat/NPanelChatSimpleNoticeGui.prefab", null, GameLoad.CachingType.Mortality_LoadStep);
            if(l_Obj != null) {
                l_Dlg = l_Obj.GetComponent<NPanelChatSimpleNoticeGui>();
            }
        }

        if(l_Dlg != null) {
            l_Dlg.UpdateGui(data);
        }
    }
    #endregion ## GET CHAT SIMPLE NOTICE GUI ##

}
