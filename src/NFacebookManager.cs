/*
 * Keeps one persistent object that makes sure the Facebook SDK is initialized and reports app
 * activation at startup and on each resume. When SPFacebook is already initialized it calls
 * FB.ActivateApp at once. Otherwise it subscribes OnFaceBookInit and starts Init, and that handler
 * unsubscribes itself before activating.
 */
using UnityEngine;
using Facebook.Unity;

public class NFacebookManager : MonoBehaviour
{
    public static NFacebookManager sm_Instance;

    void Awake()
    {
        sm_Instance = this;

        DontDestroyOnLoad(gameObject);

        if (SA.Common.Pattern.Singleton<SPFacebook>.Instance.IsInited)
        {
            FB.ActivateApp();
        }
        else
        {
            SPFacebook.OnInitCompleteAction += OnFaceBookInit;
            SA.Common.Pattern.Singleton<SPFacebook>.Instance.Init();
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
        sm_Instance = null;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only a resume, with pauseStatus false, triggers activation.
        if (pauseStatus == false)
        {
            if (SA.Common.Pattern.Singleton<SPFacebook>.Instance.IsInited)
            {
                FB.ActivateApp();
            }
            else
            {
                SPFacebook.OnInitCompleteAction += OnFaceBookInit;
                SA.Common.Pattern.Singleton<SPFacebook>.Instance.Init();
            }
        }
    }

    void OnFaceBookInit()
    {
        Debug.Log("OnFaceBookInit");
        // Each resume that finds SPFacebook uninitialized subscribes again, so removing the
        // handler here stops handlers from stacking up.
        SPFacebook.OnInitCompleteAction -= OnFaceBookInit;

        //FaceBook 서버와 연결을 관리하는 코드
        if (SA.Common.Pattern.Singleton<SPFacebook>.Instance.IsInited)
        {
            FB.ActivateApp();
        }
    }
}
