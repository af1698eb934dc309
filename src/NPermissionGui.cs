using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A one-shot permission prompt: it subscribes to the native result in Awake and destroys itself
/// once the result arrives.
/// </summary>
public class NPermissionGui : MonoBehaviour
{
    void Awake()
    {
        // This subscribes to a static event and never unsubscribes, so the handler remains
        // attached after this object is destroyed and would run again on a later callback.
        NPermissionInterface.OnAndroidPermissionCallback += (List<NPermissionRequestResult> requestResult) =>
        {
            //  callback received with status for various Android Permissions.
            StringBuilder logMessage = new StringBuilder();
            logMessage.Append("Results for premission request:");

            // indicates if permissions never prompt the permission request notification again.
            // app should direct users to Settings to re-enable these permissions.
            bool showSettings = false;

            // Stores each permission's status in PlayerPrefs under the permission name. A later
            // GetPermissions sees a non-empty NConfigManager value for that permission and stops
            // asking for it.
            foreach (NPermissionRequestResult result in requestResult)
            {
                logMessage.Append(string.Format("\nPermission: {0}", result.Permission));
                logMessage.Append(string.Format(", Result: {0} ({1})", result.Status.ToString(), result.RawStatus));
                logMessage.Append(string.Format(", CanNotAskAgain: {0}", result.NeverAskAgain));

                //  With each callback in the 6.0+ request flow, check if the user has selected the 
                // 'never show again' option and is notifying that system dialog will no longer prompt 
                // in future permission dialogs.  On first request the flag is false.  As is can change 
                // through request flow, at end of callback loop check for flag to subsequently send 
                // app to settings
                if (result.NeverAskAgain)
                    showSettings = true;

                // 최초 권한얻기 체크가 끝났음을 기록한다.
                PlayerPrefs.SetString(result.Permission, NPermissionInterface.GetAndroidPermissionStatus(result.Permission).ToString());
            }

            Debug.Log(logMessage.ToString());

            // Opens the system Settings screen and also moves on to the logo scene below; the game
            // does not wait for the user to come back from Settings.
            if (showSettings && NPermissionInterface.Instance != null)
            {
                NPermissionInterface.Instance.GotoAppSettings();
            }

            Destroy(this.gameObject);

            if (NPermissionManager.sm_Instance != null)
            {
                NPermissionManager.sm_Instance.ChangeToLogo();
            }
        };
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnClick_PermissionOK()
    {
        Debug.Log("OnClick_PermissionOK");

        // READ_PHONE_STATE is requested here, but GetPermissions does not check it, so it alone
        // never causes the prompt to be shown.
        string[] androidPermissions = new string[] {NPermissionInterface.Permissions.READ_EXTERNAL_STORAGE, NPermissionInterface.Permissions.WRITE_EXTERNAL_STORAGE, NPermissionInterface.Permissions.READ_PHONE_STATE};

        NPermissionInterface.RequestAndroidPermissions(androidPermissions);
    }
}
