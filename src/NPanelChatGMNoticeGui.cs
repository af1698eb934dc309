/*
 * Single GM notice panel. Add_Notice reuses the live instance or creates one from the prefab, then
 * sets its text. sm_Instance is set in Awake and cleared in OnDestroy. Every frame, Update
 * destroys the panel once notice display is off or the chat window is open.
 */
using UnityEngine;

public class NPanelChatGMNoticeGui : NGuiBase {

    public static NPanelChatGMNoticeGui sm_Instance = null;
    public UILabel m_NoticeLabel;

    #region ## GET CHAT GM NOTICE GUI ##
    /// <summary>
    /// Does nothing when the manager is missing, notice display is off, the chat window is open or
    /// the text is empty. Otherwise it replaces the text on the existing panel or on a newly pushed
    /// one.
    /// </summary>
    public static void Add_Notice(string notice_string)
    {
        if (NManagerBase.sm_BaseInstance == null)
            return;

        if (NManagerBase.sm_BaseInstance.IsChatNoticeView == false)
            return;

        if (NChatWindowGui.sm_Instance != null)
            return;

        if (string.IsNullOrEmpty(notice_string))
            return;

        NPanelChatGMNoticeGui l_NPanelChatGMNoticeGui = sm_Instance;
        if (l_NPanelChatGMNoticeGui == null)
        {
            // Once the new object's Awake has run, sm_Instance points to it, so later calls reuse
            // this panel.
            GameObject l_Obj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/chat/NPanelChatGMNoticeGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (l_Obj != null)
            {
                l_NPanelChatGMNoticeGui = l_Obj.GetComponent<NPanelChatGMNoticeGui>();
            }
        }

        if (l_NPanelChatGMNoticeGui != null)
        {
            if (l_NPanelChatGMNoticeGui.m_NoticeLabel != null)
            {
                l_NPanelChatGMNoticeGui.m_NoticeLabel.text = notice_string;
            }
        }
    }
    #endregion ## GET CHAT GM NOTICE GUI ##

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

    void Update()
    {
        // b_Destory stays true only while notice display is on and no chat window exists; the
        // panel is destroyed when it ends up false.
        bool b_Destory = false;

        if(NManagerBase.sm_BaseInstance != null) {
            b_Destory = NManagerBase.sm_BaseInstance.IsChatNoticeView;
        }

        if(b_Destory == true) {
            b_Destory = !(NChatWindowGui.sm_Instance != null);
        }

        if(b_Destory == false) {
            Destroy(this.gameObject);
        }
    }
}
