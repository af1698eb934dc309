/*
 * Records the screen size and device name, stores the language preference, and then either shows
 * the permission GUI or moves on to the logo scene. The GUI is attached only on Android with SDK
 * 23 or higher, when GetPermissions reports storage permissions to handle. NPermissionGui later
 * calls ChangeToLogo once the request results arrive.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NPermissionManager : MonoBehaviour
{
    public static NPermissionManager sm_Instance;

    public GameObject PermissionGui;

    void Awake()
    {
        sm_Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        NApplication.PhoneScreen.x = Screen.width;
        NApplication.PhoneScreen.y = Screen.height;

        NConfigManager.FindOutDeviceName();

        // Language
        PlayerPrefs.SetString("I2 Language", "한국어");

        // && short-circuits, so NPermissionInterface.Instance is only touched, and possibly
        // created, on Android at SDK 23 or above.
        if (Application.platform == RuntimePlatform.Android && NApplication.GetSDKInt() >= 23 && NPermissionInterface.Instance.GetPermissions())
        {
            GameObject rootUICamera = GameObject.Find("UI Camera");
            if (rootUICamera == null)
            {
                Debug.Log("not exist UI Camera.");
                // Without a UI Camera, the GUI cannot be attached, so the logo scene loads
                // straight away.
                SceneManager.LoadScene("sceneLogo");
                return;
            }

            if (PermissionGui != null)
            {
                NGuiBase.AddChild(rootUICamera, PermissionGui, false);
            }
        }
        else
        {
            ChangeToLogo();
        }
    }

    void OnDestroy()
    {
        sm_Instance = null;
    }
    
    public void ChangeToLogo()
    {
        StartCoroutine(LoadSceneLogo());
    }

    public IEnumerator LoadSceneLogo()
    {
        yield return new WaitForEndOfFrame();

        SceneManager.LoadScene("sceneLogo");
    }
}

/// <summary>
/// Field names match the JSON keys parsed in AndroidPermissionCallback; Status is recomputed from
/// RawStatus on each read.
/// </summary>
[System.Serializable]
public class NPermissionRequestResult
{
    public string Permission;
    public int RawStatus;

    public NNativeAndroidPermissionStatus Status { get { return (NNativeAndroidPermissionStatus) RawStatus; } }

    public bool NeverAskAgain { get; set; }
}
