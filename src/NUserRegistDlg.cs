/*
 * Collects a nickname for registration, checks it locally and asks for confirmation before sending
 * it to the server. OnClick_TryRegist runs the placeholder, character, length and bad-word checks
 * in order, then opens a yes/no box that names Try_Regist on this object as its callback.
 * Try_Regist starts the session's nickname registration coroutine. Update links the GUI attachment
 * to a named scene object once, and closing the dialog schedules a return to the title scene.
 */
using UnityEngine;

public class NUserRegistDlg : NGuiBase
{
	/// <summary>
	/// Placeholder prompt text; submitting it unchanged is treated like an empty name.
	/// </summary>
	public const string m_InitString = "터치해서 입력";

	public UIInput m_Input;

	public NGuiAttachment m_GuiAttachment;
	public string m_AttachmentName;
	protected bool m_InitAttachment = false;


	/// <summary>
	/// Reads and writes the input's value and gives an empty string when there is no input, so the
	/// checks below then see an empty name.
	/// </summary>
	public string RegistID
	{
		get {
			if(m_Input != null)
				return m_Input.value;
			return string.Empty;
		}
		set {
			if(m_Input != null)
				m_Input.value = value;
		}
	}

	protected override void Start()
	{
		base.Start();

		if(m_GuiAttachment != null)
			m_GuiAttachment.enabled = false;
	}

	protected void Update()
	{
		// The flag is set before the lookup, so the search runs only once; if the object is not
		// found then, the attachment stays disabled as Start left it.
		if( !m_InitAttachment && !string.IsNullOrEmpty(m_AttachmentName) )
		{
			m_InitAttachment = true;
			GameObject goAttach = GameObject.Find(m_AttachmentName);
			if(goAttach != null && m_GuiAttachment != null)
			{
				m_GuiAttachment.m_AttachObj = goAttach;
				m_GuiAttachment.enabled = true;
			}
		}
	}

	public void OnClick_TryRegist()
	{
		if(!string.IsNullOrEmpty(RegistID))
		{
			// Each check returns after showing its own message, so only the first rule that fails
			// is reported.
			if( string.Equals(RegistID, m_InitString) )
			{
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_NickName_Err1"));
                return;
            }else if(!NConstants.sm_Instance.CheckNicknamePossibleChar(RegistID))
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_NickName_Err2"));
                return;
            }

            if (!NConstants.sm_Instance.CheckNicknameLength(RegistID))
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_NickName_Err3"));
                return;
            }
            
            if(NBadWordManager.sm_Instance.IsBadWordContain(RegistID))
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_NickName_Err4"));
                return;
            }

            // Nothing is sent here; registration starts only if the user confirms.
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_NickName_Req"), RegistID), this, "Try_Regist");
        }
		else
		{
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_NickName_Err1"));
        }
	}

	public void Try_Regist()
	{
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_UserNickRegist(RegistID));
	}

	public override void OnClick_Close()
	{
		//타이틀로..
		if (NRegistManager.sm_Instance)
		{
			// The title change is delayed 0.4 seconds and runs as a coroutine on the manager
			// rather than on this dialog.
			NRegistManager.sm_Instance.StartCoroutine(NRegistManager.sm_Instance.GotoTitleCo(0.4f));
		}

		base.OnClick_Close();
	}
}
