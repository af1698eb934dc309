// Stands in for Stan's Assets' SPFacebook (Mobile Social) and FB_Result. Init completes, but no
// Facebook account exists here: Login reports failure and the access token stays empty.
using System;
using SA.Common.Pattern;
using UnityEngine;

public class FB_Result
{
	public bool IsSucceeded;
	public string Error;
}

public class SPFacebook : Singleton<SPFacebook>
{
	public static event Action OnInitCompleteAction;
	public static event Action<FB_Result> OnAuthCompleteAction;

	public bool IsInited { get; private set; }
	public string AccessToken { get { return string.Empty; } }

	public void Init()
	{
		Later(() =>
		{
			IsInited = true;
			OnInitCompleteAction?.Invoke();
		});
	}

	public void Login()
	{
		Debug.Log("SPFacebook.Login: no Facebook account here, not signed in");
		Later(() => OnAuthCompleteAction?.Invoke(new FB_Result { IsSucceeded = false, Error = "not signed in" }));
	}

	public void Logout()
	{
	}
}
