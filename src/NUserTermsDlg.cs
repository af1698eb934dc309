/*
 * Terms dialog: the OK button stays disabled until both toggles are checked, and each enable or
 * disable change replays an alpha tween. Pressing OK stores UserTerms = 1. On Windows the dialog
 * then only closes. Elsewhere it hides both web views, shows a localized confirmation with the
 * current time (a toast on Android, a black popup on iPhone), closes, and asks NTitleManager to
 * start platform sign-in. SetURL loads both web views.
 */
using UnityEngine;
using System;

public class NUserTermsDlg : NGuiBase
{
    public NGreeWebview m_view1;
    public NGreeWebview m_view2;

    public UIButton m_BtnOk;
    public TweenAlpha m_TwAlphaBtnOk;

    public UIToggle m_TermToggle1;
    public UIToggle m_TermToggle2;
    // Use this for initialization
    protected override void Start ()
    {
        base.Start();
        OkButtonEnable(false);
    }

    private void OkButtonEnable(bool btn)
    {
        // Returns when the button is already in the requested state, so repeated toggle clicks do
        // not restart the tween; when no button is assigned, the tween runs on every call.
        if (m_BtnOk != null && m_BtnOk.enabled == btn)
            return;

        if (m_TwAlphaBtnOk != null)
        {
            if (btn == true)
            {
                m_TwAlphaBtnOk.from = 0.3f;
                m_TwAlphaBtnOk.to = 1f;
            }
            else
            {
                m_TwAlphaBtnOk.from = 1.5f;
                m_TwAlphaBtnOk.to = 0.3f;
            }
            // Resetting the factor to 0 makes the tween replay from its new from value.
            m_TwAlphaBtnOk.tweenFactor = 0f;
            m_TwAlphaBtnOk.enabled = true;
        }

        if (m_BtnOk != null)
            m_BtnOk.enabled = btn;
    }

    public void OnClick_Ok()        
    {
        NConfigManager.UserTerms = 1;

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform==RuntimePlatform.WindowsPlayer)
        {
            OnClick_Close();
        }
        else
        {
            if (m_view1 != null && m_view2 != null)
            {
                m_view1.SetVisibility(false);
                m_view2.SetVisibility(false);
            }

            switch(Application.platform)
            {
                case RuntimePlatform.Android:
                NPermissionInterface.Instance.showToast(string.Format(NUtil.Localize("Label_UserTerms_And"), DateTime.Now.ToString(NUtil.Localize("Message_DateTimeString"))), 3);
                   break;
                case RuntimePlatform.IPhonePlayer:
                    NPopupBlackMessageBox.OpenPopupBlackMessageBox(3.0f, string.Format(NUtil.Localize("Label_UserTerms_Ios"), DateTime.Now.ToString(NUtil.Localize("Message_DateTimeString"))));
                   break;
            }
                
            OnClick_Close();
            if (NTitleManager.sm_Instance != null)
            {
                NTitleManager.sm_Instance.StartPlatformSignIn();
            }
        }
    }

    public void SetURL(string viewurl1, string viewurl2)
    {
        // Both views must be assigned; if either is missing, neither URL is set.
        if (m_view1 != null && m_view2 != null)
        {
            m_view1.SetURL(viewurl1, true);
            m_view2.SetURL(viewurl2, true);
        }
    }

    public void OnClick_TermCheck()
    {
        if (m_TermToggle1 != null && m_TermToggle2 != null)
        {  
            // OK is enabled only when both terms are checked, and unchecking either one disables
            // it again.
            if (m_TermToggle1.value == true && m_TermToggle2.value == true)
            {
                OkButtonEnable(true);
            }
            else
            {
                OkButtonEnable(false);
            }
        }
    }
}
