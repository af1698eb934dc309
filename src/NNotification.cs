/*
 * Receives Google Cloud Messaging registration results and push events, and schedules Android
 * local notifications. Start subscribes the four handlers to static service events, then
 * initializes the service and registers the device. A successful registration writes the service's
 * registration id into the shared static token, which DeviceToken exposes. An iOS token handed in
 * through setIOSDeviceToken goes into the same field, so whichever write comes last wins. The push
 * and message handlers only log, and scheduling keys each notification kind to a fixed id, so a
 * kind has at most one pending notification.
 */
using System.Collections.Generic;

using UnityEngine;

using SA.Common.Models;
using SA.Common.Pattern;

public class NNotification : MonoBehaviour
{
    /// <summary>
    /// Picks the fixed notification id used when scheduling: LocalPush_Crystal schedules with id 1
    /// and LocalPush_Pvp with id 2, so the enum values are not the ids themselves.
    /// </summary>
    public enum LocalPurhType : int
    {
        LocalPush_Crystal                           = 0,
        LocalPush_Pvp                               = 1,
        LocalPush_Raid                              = 2,
    }

    private static string _DeviceToken;
    /// <summary>
    /// Never returns null: a null or empty stored token comes back as string.Empty, so callers can
    /// test only for emptiness.
    /// </summary>
    public static string DeviceToken
    {
        get
        {
            if (string.IsNullOrEmpty(_DeviceToken))
            {
                return string.Empty;
            }

            return _DeviceToken;
        }
    }

    //------------------------------------------------------------------------------
    public static NNotification sm_Instance = null;

    //------------------------------------------------------------------------------
    public static void setIOSDeviceToken(string iosToken)
    {
        // Overwrites any token stored earlier, including one from GCM registration, with no
        // validation.
        _DeviceToken = iosToken;
    }
    //------------------------------------------------------------------------------
    private void Awake()
    {
        sm_Instance = this;
    }
    //------------------------------------------------------------------------------
    private void Start()
    {
        // The handlers are attached before Init and RgisterDevice run, so a registration result
        // raised during those calls already reaches HandleActionCMDRegistrationResult.
        GoogleCloudMessageService.ActionCMDRegistrationResult += HandleActionCMDRegistrationResult;
        GoogleCloudMessageService.ActionCouldMessageLoaded += OnMessageLoaded;
        GoogleCloudMessageService.ActionGCMPushLaunched += HandleActionGCMPushLaunched;
        GoogleCloudMessageService.ActionGCMPushReceived += HandleActionGCMPushReceived;

        Singleton<GoogleCloudMessageService>.Instance.Init();

        if (Singleton<GoogleCloudMessageService>.Instance != null)
        {
            Singleton<GoogleCloudMessageService>.Instance.RgisterDevice();
        }
    }
    //------------------------------------------------------------------------------
    protected void OnDestroy()
    {
        // Clears the static reference only if it still points at this object, so a newer instance
        // that set it in its own Awake is not wiped.
        if (sm_Instance == this)
        {
            sm_Instance = null;
        }
    }
    //------------------------------------------------------------------------------
    public void ScheduleLocalNotification(string title, string message, int seconds, LocalPurhType localPushType)
    {
        // Any type without a case falls out of the switch and schedules nothing.
        switch (localPushType)
        {
        case LocalPurhType.LocalPush_Crystal:
            {
                if (Singleton<AndroidNotificationManager>.Instance != null)
                {
                    // The existing notification with the same id is cancelled first, so
                    // rescheduling replaces the pending one rather than adding a second.
                    Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(1, true);
                    Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotificationById(title, 1, message, seconds);
                }
            }
            break;
        case LocalPurhType.LocalPush_Pvp:
            {
                if (Singleton<AndroidNotificationManager>.Instance != null)
                {
                    Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(2, true);
                    Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotificationById(title, 2, message, seconds);
                }
            }
            break;
        }
    }
    //------------------------------------------------------------------------------
    private void LoadLastMessage()
    {
		Singleton<GoogleCloudMessageService>.Instance.LoadLastMessage();
    }
    //------------------------------------------------------------------------------
    void HandleActionGCMPushReceived(string message, Dictionary<string, object> data)
    {
        Debug.Log ("GCM::HandleActionGCMPushReceived::Message: " + message);
        
        foreach (KeyValuePair<string, object> valuePair in data)
        {
            Debug.Log("GCM::HandleActionGCMPushReceived::Data Entity: " + valuePair.Key + " " + valuePair.Value.ToString());
        }
    }
    //------------------------------------------------------------------------------
    void HandleActionGCMPushLaunched(string message, Dictionary<string, object> data)
    {
        Debug.Log ("GCM::HandleActionGCMPushLaunched: " + message);

        foreach (KeyValuePair<string, object> valuePair in data)
        {
            Debug.Log("GCM::HandleActionGCMPushLaunched::Data Entity: " + valuePair.Key + " " + valuePair.Value.ToString());
        }
    }
    //------------------------------------------------------------------------------
    void HandleActionCMDRegistrationResult(GP_GCM_RegistrationResult res)
    {
        // On success the token is read from the service's registrationId rather than from res; on
        // failure the stored token keeps its earlier value.
        if (res.IsSucceeded)
        {
            _DeviceToken = Singleton<GoogleCloudMessageService>.Instance.registrationId;
            Debug.Log ("GCM::HandleActionCMDRegistrationResult: " + Singleton<GoogleCloudMessageService>.Instance.registrationId);
        }
        else
        {
            Debug.Log("GCM::HandleActionCMDRegistrationResult: Registration failed.");
        }
    }
    //------------------------------------------------------------------------------
    void OnNotificationIdLoaded(int notificationid)
    {
        Debug.Log ("GCM::OnNotificationIdLoaded:: " + notificationid.ToString());
    }
    //------------------------------------------------------------------------------
    void OnMessageLoaded(string msg)
    {
        Debug.Log ("GCM::OnMessageLoaded:: " + msg);
    }
}
