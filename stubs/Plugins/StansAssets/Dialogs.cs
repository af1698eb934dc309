// Stands in for Stan's Assets' native popups (AndroidDialog, AndroidDialogResult, AN_PoupsProxy).
// There is no screen to show them on: messages are logged, and a dialog keeps its text and waits,
// as no one is there to answer it.
using System;
using UnityEngine;

public enum AndroidDialogResult { YES, NO, CLOSED }

public class AndroidDialog
{
	public string title;
	public string message;
	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidDialog Create(string title, string message)
	{
		Debug.Log("AndroidDialog: " + title + " - " + message);
		return new AndroidDialog { title = title, message = message };
	}
}

public static class AN_PoupsProxy
{
	public static void showMessage(string title, string message)
	{
		Debug.Log("AN_PoupsProxy: " + title + " - " + message);
	}
}
