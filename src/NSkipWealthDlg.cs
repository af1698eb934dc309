/*
 * A yes/no notice asking whether to go on spending gold or rubies. OpenMessageBox destroys any
 * earlier box, pushes the dialog prefab, keeps it in the static sm_OkMessageBox and stores an
 * optional callback. Yes runs the callback and closes; No only closes. Any WealthType other than
 * Gold or Ruby sets the caption and button but leaves the message unchanged, and None opens
 * nothing.
 */
using UnityEngine;

public class NSkipWealthDlg : NGuiBase
{
    public static NSkipWealthDlg sm_Instance = null;

    public static GameObject sm_OkMessageBox = null;
    [HideInInspector]
    public NEventDelegate sm_OkMessageBoxEvent = null;

    public UILabel m_TxCaption = null;
    public UILabel m_TxMessage = null;
    public UILabel m_TxYes = null;

    void Awake()
    {
        sm_Instance = this;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    public static void OpenMessageBox(WealthType use, MonoBehaviour callbackObj = null, string callbackFunc = "")
    {
        if (use == WealthType.None)
            return;
        CloseMessageBox();

        sm_OkMessageBox = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/shop/NSkipWealthDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep );
        if (sm_OkMessageBox == null)
            return;

        NSkipWealthDlg dlg = sm_OkMessageBox.GetComponent<NSkipWealthDlg>();
        if (dlg == null)
            return;

        // The callback is stored only when both the target and the method name are given;
        // otherwise Yes simply closes.
        if (callbackObj != null && string.IsNullOrEmpty(callbackFunc) == false)
        {
            dlg.sm_OkMessageBoxEvent = new NEventDelegate(callbackObj, callbackFunc);
        }

        // Texts are written through sm_Instance, so this relies on it being the dialog just
        // pushed.
        if (sm_Instance.m_TxCaption != null)
        {
            sm_Instance.m_TxCaption.text = NUtil.Localize("Label_Common_Notify");
        }

        if (use == WealthType.Gold)
        {
            sm_Instance.m_TxMessage.text = string.Format(NUtil.Localize("Label_Wealth_Continue"), NUtil.Localize("WealthType_Gold"));
        }
        else if (use == WealthType.Ruby)
        {
            sm_Instance.m_TxMessage.text = string.Format(NUtil.Localize("Label_Wealth_Continue"), NUtil.Localize("WealthType_Ruby"));
        }		
        if (sm_Instance.m_TxYes != null)
        {
            sm_Instance.m_TxYes.text = NUtil.Localize("Label_Common_Continue");
        }
    }

    public static void CloseMessageBox()
    {
        if (sm_OkMessageBox != null)
        {
            GameObject.Destroy(sm_OkMessageBox);
            sm_OkMessageBox = null;
        }
    }

    /// <summary>
    /// Closing goes through the static handle, so sm_OkMessageBox is cleared together with the
    /// destroyed box.
    /// </summary>
    public override void OnNotify_Close()
    {
        NSkipWealthDlg.CloseMessageBox();
    }

    public void OnClick_Yes()
    {
        if (sm_OkMessageBoxEvent != null)
            sm_OkMessageBoxEvent.Execute();

        OnClick_Close();
    }

    public void OnClick_No()
    {
        OnClick_Close();
    }
}
