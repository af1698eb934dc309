// Stands in for Stan's Assets' Google Play Games part (GooglePlayConnection, GooglePlayManager,
// GooglePlusAPI and their result types). No Google account exists here: connecting reports that
// no player is signed in, no auth code is given, and no achievements are loaded or unlocked.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public enum GP_GamesStatusCodes { STATUS_OK = 0, STATUS_SIGN_IN_REQUIRED = 4 }

public enum GPAchievementState { STATE_UNLOCKED = 0, STATE_REVEALED = 1, STATE_HIDDEN = 2 }

public class GooglePlayResult : Result
{
	public GP_GamesStatusCodes Response;

	public GooglePlayResult(GP_GamesStatusCodes code, string message) : base(code == GP_GamesStatusCodes.STATUS_OK, message)
	{
		Response = code;
	}
}

public class GP_AchievementResult : GooglePlayResult
{
	public GP_AchievementResult(GP_GamesStatusCodes code, string message) : base(code, message) { }
}

public class GP_LeaderboardResult : GooglePlayResult
{
	public GP_LeaderboardResult(GP_GamesStatusCodes code, string message) : base(code, message) { }
}

public class GooglePlayGiftRequestResult
{
	public int code;
}

public class GooglePlayConnectionResult
{
	public int code;
	public bool IsSuccess { get { return code == 0; } }
}

public class GPAchievement
{
	public string Id;
	public GPAchievementState State = GPAchievementState.STATE_HIDDEN;
}

public class GPGameRequest
{
	public string playload;
}

public class GooglePlayerTemplate
{
	public string name;
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
	public static event Action ActionPlayerConnected;
	public static event Action ActionPlayerDisconnected;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	/// <summary>
	/// Fixed at false in this stub, so the game never sees a connected player. The plug-in's own
	/// property reports whether the connection has been made.
	/// </summary>
	public bool IsConnected { get { return false; } }

	/// <summary>
	/// Always false here, whatever the connection state.
	/// </summary>
	public static bool CheckState()
	{
		return false;
	}

	public void Connect()
	{
		Debug.Log("GooglePlayConnection.Connect: no Google account here, not signed in");
		// Only ActionConnectionResultReceived is raised, with a sign-in-required code.
		// ActionPlayerConnected never fires in this stub.
		Later(() => ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { code = (int)GP_GamesStatusCodes.STATUS_SIGN_IN_REQUIRED }));
	}

	public void Disconnect()
	{
	}
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
	static readonly string NotSignedIn = "no player signed in";

	public static event Action<GP_AchievementResult> ActionAchievementUpdated;
	public static event Action<GooglePlayResult> ActionAchievementsLoaded;
	public static event Action<GP_LeaderboardResult> ActionScoreSubmited;
	public static event Action<GooglePlayResult> ActionScoresListLoaded;
	public static event Action<GooglePlayGiftRequestResult> ActionSendGiftResultReceived;
	public static event Action<List<GPGameRequest>> ActionPendingGameRequestsDetected;
	public static event Action<List<GPGameRequest>> ActionGameRequestsAccepted;
	public static event Action<GooglePlayResult, string> ActionServerAuthCodeLoaded;

	public GooglePlayerTemplate player;
	public string currentAccount = string.Empty;
	public List<GPAchievement> Achievements = new List<GPAchievement>();

	public GPAchievement GetAchievement(string id)
	{
		return Achievements.Find(a => a.Id == id);
	}

	public void UnlockAchievementById(string id)
	{
		Debug.Log("GooglePlayManager.UnlockAchievementById(" + id + "): " + NotSignedIn);
		Later(() => ActionAchievementUpdated?.Invoke(new GP_AchievementResult(GP_GamesStatusCodes.STATUS_SIGN_IN_REQUIRED, NotSignedIn)));
	}

	public void LoadAchievements()
	{
		Later(() => ActionAchievementsLoaded?.Invoke(new GooglePlayResult(GP_GamesStatusCodes.STATUS_SIGN_IN_REQUIRED, NotSignedIn)));
	}

	public void GetGamesServerAuthCode(string clientId)
	{
		// The auth code passed to handlers is always null in this stub.
		Later(() => ActionServerAuthCodeLoaded?.Invoke(new GooglePlayResult(GP_GamesStatusCodes.STATUS_SIGN_IN_REQUIRED, NotSignedIn), null));
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("GooglePlayManager.ShowAchievementsUI: " + NotSignedIn);
	}

	public void ShowRequestsAccepDialog()
	{
		Debug.Log("GooglePlayManager.ShowRequestsAccepDialog: " + NotSignedIn);
	}
}

public class GooglePlusAPI : Singleton<GooglePlusAPI>
{
	public void ClearDefaultAccount()
	{
	}
}
