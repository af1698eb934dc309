/*
 * Bridges Unity code to a native Java helper class for Android permissions and a few device
 * queries. Each wrapper opens the helper class through AndroidJavaClass, passes the activity read
 * from the root activity class, and returns the Java result cast to a C# type. Permission requests
 * return nothing; the results come back later through AndroidPermissionCallback, which parses them
 * and raises the static OnAndroidPermissionCallback event. Instance finds or creates a single
 * component, and GetPermissions fills m_PermissinsList with the storage permissions that
 * NConfigManager has no value for.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPermissionInterface : MonoBehaviour
{
    // MainActivity의 FQN
    public const string ROOT_ACTIVITY_NAME = "com.xigncode.xigncodeactivity.XignCodeUnityPlayerActivity";
    // Permission 호출 인터페이스 클래스 FQN
    public const string PERMISSION_INTERFACE_CLASS = "com.pelvedex.permission.UnityInterface";

    /// <summary>
    /// Android permission names are passed as plain strings to the helper class; NPermissionGui
    /// requests the two storage permissions and READ_PHONE_STATE from this set.
    /// </summary>
    public class Permissions
    {
        public const string GET_ACCOUNTS                    = "android.permission.GET_ACCOUNTS";
        public const string READ_EXTERNAL_STORAGE           = "android.permission.READ_EXTERNAL_STORAGE";
        public const string WRITE_EXTERNAL_STORAGE          = "android.permission.WRITE_EXTERNAL_STORAGE";
        public const string READ_CONTACTS                   = "android.permission.READ_CONTACTS";
        public const string ACCESS_COARSE_LOCATION          = "android.permission.ACCESS_COARSE_LOCATION";
        public const string ACCESS_FINE_LOCATION            = "android.permission.ACCESS_FINE_LOCATION";
        public const string ACCESS_NETWORK_STATE            = "android.permission.ACCESS_NETWORK_STATE";
        public const string ACCESS_WIFI_STATE               = "android.permission.ACCESS_WIFI_STATE";
        public const string CAMERA                          = "android.permission.CAMERA";
        public const string GET_TASKS                       = "android.permission.GET_TASKS";
        public const string INTERNET                        = "android.permission.INTERNET";
        public const string READ_PHONE_STATE                = "android.permission.READ_PHONE_STATE";
        public const string SEND_SMS                        = "android.permission.SEND_SMS";
    }

    //전역변수로 사용하는 Instance객체
    private static NPermissionInterface instance = null;

    // 외부에서는 절대 변경하지 못하도록 읽기전용으로 제공하는 프로퍼티 인스턴스 객체
    public static NPermissionInterface Instance
    {
        // Reuses any NPermissionInterface already in a loaded scene. Only when none exists does it
        // create a GameObject named after the class and mark it to survive scene loads. A
        // scene-placed instance found here is not marked, so it is destroyed with its scene, and
        // the next access searches again.
        get
        {
            //메모리상의 열린 인스턴스까지 전부 검색하여 instance 변수에 넣어주도록 처리한다는 뜻
            // instance 변수에 MyClass가 들어있다면 instance.CallSomeMethod()를 바로 호출할 수 있다.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(NPermissionInterface)) as NPermissionInterface;

                //그래도 instance가 null 상황이라면 Scene상에서 MyClass의 인스턴스를 생성해야 한다.
                //직접 인스턴스화는 힘드니 업계 표준대로 GameObject와 부착하는 스크립트로 인스턴스를 생성한다.
                if (instance == null)
                {
                    //AddComponent<T>() : 대상 게임 오브젝트에 인자로 넘겨준 T에 해당하는 컴포넌트를 추가합니다.
                    //GetComponent<T>() : 대상 게임 오브젝트에 T에 해당하는 컴포넌트가 존재하는지 여부를 반환합니다.
                    instance = new GameObject("NPermissionInterface", typeof(NPermissionInterface)).GetComponent<NPermissionInterface>();

                    //씬 체인지 되어도 instance가 파괴되지 않으려면 DontDestroyOnLoad(Object target) : 
                    //target으로 지정한 인스턴스는 다른 씬으로 이동해도 파괴되지 않고 유지됩니다.
                    DontDestroyOnLoad(instance.gameObject);
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Maps a permission name to the status from GetAndroidPermissionStatus; GetPermissions
    /// rebuilds it from scratch.
    /// </summary>
    public Dictionary<string, NStatusResponse> m_PermissinsList = new Dictionary<string, NStatusResponse>();

    /// <summary>
    /// Static, so a listener can subscribe before any instance exists; it is raised only from
    /// AndroidPermissionCallback.
    /// </summary>
    public static event System.Action<List<NPermissionRequestResult>> OnAndroidPermissionCallback;

    void Awake()
    {
        m_PermissinsList.Clear();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Returns true when at least one storage permission still needs handling. A permission is
    /// added only when its NConfigManager value is null or empty. For example, with both values
    /// empty the dictionary gets two entries and the result is true; with both set it stays empty
    /// and the result is false. Clearing first keeps repeated calls from throwing on Dictionary.Add
    /// with an existing key.
    /// </summary>
    public bool GetPermissions()
    {
        m_PermissinsList.Clear();

        if (string.IsNullOrEmpty(NConfigManager.Permissions_READ_EXTERNAL_STORAGE))
            m_PermissinsList.Add("android.permission.READ_EXTERNAL_STORAGE", GetAndroidPermissionStatus("android.permission.READ_EXTERNAL_STORAGE"));

        if (string.IsNullOrEmpty(NConfigManager.Permissions_WRITE_EXTERNAL_STORAGE))
            m_PermissinsList.Add("android.permission.WRITE_EXTERNAL_STORAGE", GetAndroidPermissionStatus("android.permission.WRITE_EXTERNAL_STORAGE"));

        if (m_PermissinsList.Count > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Reads the static activity field of the root activity class; the wrappers below pass this
    /// object to Java as the context.
    /// </summary>
    static AndroidJavaObject GetActivity()
    {
        using (AndroidJavaClass cls_PlayerActivity = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
        {
            return cls_PlayerActivity.GetStatic<AndroidJavaObject>("activity");
        }
    }

    /// <summary>
    /// Casts the integer from the Java checkSelfPermission call to NNativeAndroidPermissionStatus
    /// and logs it.
    /// </summary>
    public static NNativeAndroidPermissionStatus checkSelfPermission(string permission)
    {
        using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
        {
            var status = (NNativeAndroidPermissionStatus) cls_Permissions.CallStatic<int>("checkSelfPermission", GetActivity(), permission);

            Debug.Log(permission + " status " + status);

            return status;
        }
    }

    /// <summary>
    /// Same pattern as checkSelfPermission, but it calls getPermissionStatus and casts to
    /// NStatusResponse, a different enum; GetPermissions and NPermissionGui store this value.
    /// </summary>
    public static NStatusResponse GetAndroidPermissionStatus(string permission)
    {
        using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
        {
            var status = (NStatusResponse) cls_Permissions.CallStatic<int>("getPermissionStatus", GetActivity(), permission);

            Debug.Log(permission + " status " + status);

            return status;
        }
    }

    /// <summary>
    /// Returns nothing; the results arrive later through AndroidPermissionCallback, where listeners
    /// such as NPermissionGui receive them.
    /// </summary>
    public static void RequestAndroidPermissions(string[] permissions)
    {
        using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
        {
            cls_Permissions.CallStatic("requestPermission", GetActivity(), permissions);
        }
    }

    /// <summary>
    /// AndroidPermissionCallback uses this to tell a plain denial from one the user asked not to be
    /// prompted about again.
    /// </summary>
    public bool GetAndroidShouldShowPermissionRationale(string permission)
    {
        AndroidJavaObject currentActivity = GetActivity();
        using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
        {
            return cls_Permissions.CallStatic<bool>("shouldShowRequestPermissionRationale", currentActivity, permission);
        }
    }

    //Callback from Java
    /// <summary>
    /// Callback for Android. Called from Java.
    /// Sends permission requests to subscribers
    /// </summary>
    public void AndroidPermissionCallback(string jsonMsg)
    {
        Debug.Log("AndroidBuddyPermissions - Response received from requesting native permissions: " + jsonMsg);

        // With no subscriber, the message is only logged and never parsed.
        if (OnAndroidPermissionCallback != null)
        {
            List<NPermissionRequestResult> result = new List<NPermissionRequestResult>();

            //  if multiple permissions were requested, response will be multiple '|' delimited responses
            string[] permissions = jsonMsg.Split('|');

            // Several requested permissions arrive as one string with '|' between JSON objects, so
            // "{A}|{B}" yields two results in the order they appear.
            foreach (string permission in permissions)
            {
                // JsonUtility fills only the serializable fields Permission and RawStatus;
                // NeverAskAgain is a property, so it starts false and is set only below.
                NPermissionRequestResult permissionResult = JsonUtility.FromJson<NPermissionRequestResult>(permission);

                //  Check if permission was denied, and should we not ask again.
                if (permissionResult.Status == NNativeAndroidPermissionStatus.PERMISSION_DENIED
                    && GetAndroidShouldShowPermissionRationale(permissionResult.Permission) == false)
                {
                    // A denial with no rationale to show is treated as final, and NPermissionGui
                    // then opens the app settings.
                    permissionResult.NeverAskAgain = true;
                }

                result.Add(permissionResult);
            }

            // Listeners get one call with the whole list, not one call per permission.
            OnAndroidPermissionCallback(result);
        }
    }

    /// <summary>
    /// Opens the application Settings in native OS.
    /// </summary>
    /// <example>Call if any permission marked as 'don't ask again'</example>
    public void GotoAppSettings()
    {
        // Unlike GetActivity, this method disposes the activity object after the call.
        using (AndroidJavaClass cls_PlayerActivity = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
        {
            using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
            {
                using (AndroidJavaObject _context = cls_PlayerActivity.GetStatic<AndroidJavaObject>("activity"))
                {
                    cls_Permissions.CallStatic("gotoAppSettings", _context);
                }
            }
        }
    }

    // Google Services(Gms)가 사용 가능한지?
    public static bool IsGoogleServicesAvailable()
    {
        // Both Google Services checks pass only the activity and return the Java boolean
        // unchanged.
        using (AndroidJavaClass cls_PlayerActivity = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
        {
            using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
            {
                using (AndroidJavaObject _context = cls_PlayerActivity.GetStatic<AndroidJavaObject>("activity"))
                {
                    return cls_Permissions.CallStatic<bool>("IsGoogleServicesAvailable", _context);
                }
            }
        }
    }

    // Google Services(Gms)가 사용 가능한지? & 사용 불가능하면 Dialog를 그린다.
    public static bool IsGoogleServicesAvailable_OnDlg()
    {
        using (AndroidJavaClass cls_PlayerActivity = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
        {
            using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
            {
                using (AndroidJavaObject _context = cls_PlayerActivity.GetStatic<AndroidJavaObject>("activity"))
                {
                    return cls_Permissions.CallStatic<bool>("IsGoogleServicesAvailable_OnDlg", _context);
                }
            }
        }
    }

    //유심에 저장된 번호를 가져온다.
    public string getLine1Number()
    {
        string phoneNumber = string.Empty;

        using (AndroidJavaClass cls_PlayerActivity = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
        {
            using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
            {
                using (AndroidJavaObject _context = cls_PlayerActivity.GetStatic<AndroidJavaObject>("activity"))
                {
                    phoneNumber = cls_Permissions.CallStatic<string>("getLine1Number", _context);
                }
            }
        }
        Debug.Log("PhoneNumber = " + phoneNumber);

        // A null or empty result is returned as it is.
        if (!string.IsNullOrEmpty(phoneNumber))
        {
            //서버에 저장시 국내 번호 형식으로 변환
            if (phoneNumber.StartsWith("+82"))
                phoneNumber = phoneNumber.Replace("+82", "0");
            // Together with the prefix swap above, "+82-10-1234-5678" becomes "010-1234-5678" and
            // then "01012345678".
            phoneNumber = phoneNumber.Replace("-", string.Empty);
        }

        return phoneNumber;
    }

    //광고 ID를 가져온다.
    public string getAdvertisingId()
    {
        string advertisingId = string.Empty;

        using (AndroidJavaClass cls_PlayerActivity = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
        {
            using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
            {
                using (AndroidJavaObject _context = cls_PlayerActivity.GetStatic<AndroidJavaObject>("activity"))
                {
                    advertisingId = cls_Permissions.CallStatic<string>("getAdvertisingId", _context);
                }
            }
        }

        // Returned exactly as the Java call gives it, with no formatting.
        return advertisingId;
    }

    /// <summary>
    /// duration goes to Java as an int, with a default of 3.
    /// </summary>
    public void showToast(string msg, int duration = 3)
    {
        using (AndroidJavaClass cls_PlayerActivity = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
        {
            using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
            {
                using (AndroidJavaObject _context = cls_PlayerActivity.GetStatic<AndroidJavaObject>("activity"))
                {
                    cls_Permissions.CallStatic("showToast", _context, msg, duration);
                }
            }
        }
    }

    public string getEmail()
    {
        string email = string.Empty;

        using (AndroidJavaClass cls_PlayerActivity = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
        {
            using (AndroidJavaClass cls_Permissions = new AndroidJavaClass(PERMISSION_INTERFACE_CLASS))
            {
                using (AndroidJavaObject _context = cls_PlayerActivity.GetStatic<AndroidJavaObject>("activity"))
                {
                    email = cls_Permissions.CallStatic<string>("getEmail", _context);
                }
            }
        }
        // Like getAdvertisingId, the Java string is returned unchanged.
        return email;
    }
}
