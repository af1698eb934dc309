// Stands in for Stan's Assets' push and local notifications (GoogleCloudMessageService,
// AndroidNotificationManager, GP_GCM_RegistrationResult). Nothing is sent: a device registration
// is kept but gets no token from a push service, and scheduled notifications are kept in Pending.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public class GP_GCM_RegistrationResult : Result
{
	public GP_GCM_RegistrationResult(bool succeeded, string message) : base(succeeded, message) { }
}

public class GoogleCloudMessageService : Singleton<GoogleCloudMessageService>
{
	public static event Action<GP_GCM_RegistrationResult> ActionCMDRegistrationResult;
	public static event Action<string> ActionCouldMessageLoaded;
	public static event Action<string, Dictionary<string, object>> ActionGCMPushLaunched;
	public static event Action<string, Dictionary<string, object>> ActionGCMPushReceived;

	public string registrationId { get; private set; }
	public bool RegistrationRequested { get; private set; }

	public void Init()
	{
	}

	public void RgisterDevice()
	{
		RegistrationRequested = true;
		Later(() => ActionCMDRegistrationResult?.Invoke(new GP_GCM_RegistrationResult(false, "no push service here")));
	}

	// No message has ever arrived, so there is none to load.
	public void LoadLastMessage()
	{
	}
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
	// Kept notifications by id: title, message and delay in seconds.
	public readonly Dictionary<int, string[]> Pending = new Dictionary<int, string[]>();

	public int ScheduleLocalNotificationById(string title, int id, string message, int seconds)
	{
		Pending[id] = new[] { title, message, seconds.ToString() };
		Debug.Log("AndroidNotificationManager: kept notification " + id + " in " + seconds + "s: " + title);
		return id;
	}

	public void CancelLocalNotification(int id, bool clearFromPrefs)
	{
		Pending.Remove(id);
	}

	public void CancelAllLocalNotifications()
	{
		Pending.Clear();
	}
}
