/*
 * Opens OK or Yes/No message boxes and routes the player's answer to caller-supplied actions. The
 * actions live in static fields, so only one dialog's callbacks are pending at a time, and each
 * overload that takes actions clears the previous set before storing its own. The boxes call back
 * OnClick_Accept or OnClick_Refusal by method name on the live instance, and those copy the
 * action, clear all of them, then invoke it.
 */
using System;

using UnityEngine;

public class NPlatformManager : MonoBehaviour
{
    public enum MessageBoxType
    {
        MessageBoxOk,
        MessageBoxYesNo,
    }

    //------------------------------------------------------------------
    public static NPlatformManager sm_Instance = null;

	/// <summary>
	/// m_CancleAction is only ever cleared here; no method in this class sets or invokes it.
	/// </summary>
	public static System.Action m_AcceptAction = null;
	public static System.Action m_RefusalAction = null;
	public static System.Action m_CancleAction = null;

    protected void Awake()
    {
        sm_Instance = this;
    }

	private void Start()
    {

    }

    protected void OnDestroy()
    {
        sm_Instance = null;
    }


	public static void ClearAction()
	{
		m_AcceptAction = null;
		m_RefusalAction = null;
		m_CancleAction = null;
	}

	public static void OpenAlert(string title, string message, System.Action accept)
	{
		ClearAction();

		m_AcceptAction = accept;

        OpenAlert(title, message, MessageBoxType.MessageBoxOk);
	}

	public static void OpenAlert(string title, string message, System.Action accept, System.Action refusal)
	{
		ClearAction();

		m_AcceptAction = accept;
		m_RefusalAction = refusal;

        OpenAlert(title, message, MessageBoxType.MessageBoxYesNo);
    }

    /// <summary>
    /// Without a live instance this returns silently, leaving any actions just stored by the
    /// overloads pending; the Yes/No box receives the message but not the title.
    /// </summary>
    public static void OpenAlert(string title, string message, MessageBoxType type)
    {
        if (sm_Instance == null)
        {
            return;
        }

        switch (type)
        {
            case MessageBoxType.MessageBoxOk:
                {
                    // The callback target is given as a method name string, so renaming
                    // OnClick_Accept or OnClick_Refusal breaks the dialogs.
                    NOkMessageBox.OpenMessageBox(title, message, sm_Instance, "OnClick_Accept");
                }
                break;
            case MessageBoxType.MessageBoxYesNo:
                {
                    NMessageBoxYesNo.OpenMessageBoxYesNo(message, new NEventDelegate(sm_Instance, "OnClick_Accept"), new NEventDelegate(sm_Instance, "OnClick_Refusal"));
                }
                break;
            default:
                break;
        }
    }

	public void OnClick_Accept()
	{
		System.Action accept = m_AcceptAction;
		NPlatformManager.ClearAction();

		if (accept != null)
		{
			// Clearing runs before the callback, so a callback that opens a new dialog keeps its own
			// actions.
			accept();
		}
	}

	public void OnClick_Refusal()
	{
		// Same copy-then-clear order as OnClick_Accept.
		System.Action refusal = m_RefusalAction;
		NPlatformManager.ClearAction();

		if (refusal != null)
		{
			refusal();
		}
	}

}
//----------------------------------------------------------------------
// End of file
//----------------------------------------------------------------------
