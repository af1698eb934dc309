/*
 * A yes/no dialog loaded from NYNMessageBoxV2PreFab, with static box and callback fields separate
 * from NYNMessageBox's, so one of each can be open at once. OpenMessageBox destroys any box this
 * class tracks, pushes a new one and fills the children named spCaptionText and spContentText. It
 * also stores optional yes and no callbacks, each made from an object plus a method name. The yes
 * button and the close path each run their own callback once, then close through the base class.
 */
using UnityEngine;

public class NYNMessageBoxV2 : NGuiBase
{
    public static NYNMessageBoxV2 sm_Instance = null;

    public static GameObject sm_YNMessageBox;
    public static NEventDelegate sm_YesMessageBoxEvent;
    public static NEventDelegate sm_NoMessageBoxEvent;

    protected void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// Either callback needs both a target object and a non-empty method name. Missing either sets
    /// it to null, so an earlier box's callback is dropped.
    /// </summary>
    public static void OpenMessageBox(string cationText, string contentText, MonoBehaviour yesCallbackObj = null, string yesCallbackFunc = "", MonoBehaviour noCallbackObj = null, string noCallbackFunc = "")
    {
        CloseMessageBox();

        sm_YNMessageBox = NManagerBase.sm_BaseInstance.PushDialog("Resources/Prefabs/UI/MsgBox/NYNMessageBoxV2PreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);

        // Only active children are searched, the default for GetComponentsInChildren, along with
        // the root itself; labels are matched by object name.
        Transform[] trans = sm_YNMessageBox.GetComponentsInChildren<Transform>();
        foreach (Transform t in trans)
        {
            if (t.name == "spCaptionText")
            {
                UILabel cationLabel = t.gameObject.GetComponent<UILabel>();
                if (cationLabel)
                    cationLabel.text = cationText;
            }
            else if (t.name == "spContentText")
            {
                UILabel contentLabel = t.gameObject.GetComponent<UILabel>();
                if (contentLabel)
                    contentLabel.text = contentText;
            }
        }

        if (yesCallbackObj != null && yesCallbackFunc != string.Empty)
        {
            sm_YesMessageBoxEvent = new NEventDelegate(yesCallbackObj, yesCallbackFunc);
        }
        else
        {
            sm_YesMessageBoxEvent = null;
        }

        if (noCallbackObj != null && noCallbackFunc != string.Empty)
        {
            sm_NoMessageBoxEvent = new NEventDelegate(noCallbackObj, noCallbackFunc);
        }
        else
        {
            sm_NoMessageBoxEvent = null;
        }
    }

    /// <summary>
    /// Does nothing when no box is tracked; otherwise it destroys the box and clears all three
    /// static references.
    /// </summary>
    public static void CloseMessageBox()
    {
        if (sm_YNMessageBox != null)
        {
            Destroy(sm_YNMessageBox);
            sm_YNMessageBox = null;
            sm_YesMessageBoxEvent = null;
            sm_NoMessageBoxEvent = null;
        }
    }

    public void OnClick_Yes()
    {
        if (sm_YesMessageBoxEvent != null)
        {
            NEventDelegate yesEvent = sm_YesMessageBoxEvent;
            // Cleared before running so a repeated click can't fire it twice.
            sm_YesMessageBoxEvent = null;
            yesEvent.Execute();
        }

        // The base close is used here, not the override below, so choosing Yes leaves the no
        // callback unrun.
        base.OnClick_Close();
    }

    public override void OnClick_Close()
    {
        if (sm_NoMessageBoxEvent != null)
        {
            NEventDelegate noEvent = sm_NoMessageBoxEvent;
            // Taken and cleared before executing, so a repeated close can't run it twice.
            sm_NoMessageBoxEvent = null;
            noEvent.Execute();
        }

        base.OnClick_Close();
    }

    /// <summary>
    /// Notified closes go through CloseMessageBox, which destroys the box without running either
    /// callback.
    /// </summary>
    public override void OnNotify_Close()
    {
        CloseMessageBox();
    }
}
