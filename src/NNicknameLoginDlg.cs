/*
 * Checks the nickname typed into the input field and either looks up that user or starts a new
 * account login under a fresh GUID; the dialog closes afterwards.
 */
using System;
using UnityEngine;


public class NNickNameLoginDlg : NGuiBase
{
	public UIInput m_InputNickname;

	public void OnClick_Login()
	{
		string nickName = string.Empty;
		if (m_InputNickname != null)
		{
			nickName = m_InputNickname.value;
		}

		// A missing input field also ends up here, so the dialog stays open for a retry.
		if (string.IsNullOrEmpty(nickName))
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_NickName_Err1"), null, string.Empty);
			return;
		}

		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_UserFind(nickName));
		}
		
		OnClick_Close();
	}

	public void OnClick_NewAccount()
	{
		if(NSession.sm_Session != null)
		{
			// The GUID is saved to config before the session is cleared, and the login coroutine
			// then uses it.
			NConfigManager.UserGuid = Guid.NewGuid().ToString();
			Debug.Log("OnClick_NewAccount");
			NSession.sm_Session.Clear();
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_UserLogin(NConfigManager.UserGuid, null));
		}

		OnClick_Close();
	}
}
