using UnityEngine;

/// <summary>
/// Yes/no box asking to pay rubies: caption, text and the ruby price; Yes runs the given event.
/// Like NYNMessageBox, opening a new box replaces the old box and its event.
/// </summary>
public class NYNRubyMessageBox : NGuiBase
{
	public static GameObject sm_YNRubyMessageBox;
	public static NEventDelegate sm_YesMessageBoxEvent;

	public static void OpenMessageBox(string cationText, string contentText, int needRuby, NEventDelegate yesEvent)
	{
		CloseMessageBox();

		sm_YNRubyMessageBox = NManagerBase.sm_BaseInstance.PushDialog("Resources/Prefabs/UI/MsgBox/NYNRubyMessageBoxPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if (sm_YNRubyMessageBox == null) return;

		// Labels are found by child name, as in the other message boxes.
		foreach (UILabel label in sm_YNRubyMessageBox.GetComponentsInChildren<UILabel>())
		{
			if (label.name == "spCaptionText") label.text = cationText;
			else if (label.name == "spContentText") label.text = contentText;
			else if (label.name == "spRubyText") label.text = NUtil.GetMoneyString(needRuby.ToString());
		}

		sm_YesMessageBoxEvent = yesEvent;
	}

	public static void CloseMessageBox()
	{
		if (sm_YNRubyMessageBox != null)
		{
			Destroy(sm_YNRubyMessageBox);
			sm_YNRubyMessageBox = null;
		}
		sm_YesMessageBoxEvent = null;
	}

	public void OnClick_Yes()
	{
		NEventDelegate yesEvent = sm_YesMessageBoxEvent;
		// Cleared before running so a repeated click can't fire it twice.
		sm_YesMessageBoxEvent = null;
		if (yesEvent != null) yesEvent.Execute();

		base.OnClick_Close();
	}

	public override void OnNotify_Close()
	{
		CloseMessageBox();
	}
}
