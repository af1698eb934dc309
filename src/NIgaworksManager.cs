/*
 * Runs the Igaworks plugin session for the life of the app and logs its callbacks. Awake keeps the
 * object across scene loads and starts the plugin and Firebase analytics. Start opens the first
 * session and registers the deferred-link listener. OnApplicationPause ends the session on pause
 * and starts a new one on resume, and the Handle methods only split their string payloads and log
 * the parts.
 */
using UnityEngine;

public class NIgaworksManager : MonoBehaviour
{
    public static NIgaworksManager sm_Instance;

    /// <summary>
    /// Records whether the last pause callback was a pause, so a session restarts only after a real
    /// pause and not on a resume call that follows none.
    /// </summary>
    bool m_bPauseStatus = false;

	void Awake()
	{
        sm_Instance = this;

		DontDestroyOnLoad(gameObject);

        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();

        FirebaseAnalytics.Init();
	}

    void OnDisable()
    {
    }

	// Use this for initialization
	void Start () 
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setDeferredLinkListener();

        // Deferred links go to mOnReceiveDeferredLink, which only logs them.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.OnReceiveDeferredLink = (mOnReceiveDeferredLink);
	}

    void OnDestroy()
    {
        sm_Instance = null;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
        }
        else if (m_bPauseStatus)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
        }

        m_bPauseStatus = pauseStatus;
    }


	/* ********************************************** 
	 * Callback
	 * (Supported method : HandleOnRewardRequestResult, HandleOnRewardCompleteResult, HandleDidSaveConversionKey, HandleDidReceiveDeeplink) 
	 * **********************************************/
	public void HandleOnRewardRequestResult(string rewardRequestResult)
	{	
		// Fields 0 through 7 are read, so the payload needs at least eight '&'-separated parts.
		string[] separator = rewardRequestResult.Split('&');	
		/* SET SEPARATOR */
		//separator[0] : eventName, separator[1] : pubBannerID, separator[2] : pubAppID, separator[3] : pubUserKey, separator[4] : pubCreativeID, separator[5] : pubSubID;
		//separator[6] : userValue, separator[7] : paramValue 

		Debug.Log("Igaworks - OnRewardRequestResult : " 
		          + separator[0] + ", " 	//eventName
		          + separator[1] + ", " 	//pubBannerID
		          + separator[2] + ", " 	//pubAppID 
		          + separator[3] + ", " 	//userID
		          + separator[4] + ", " 	//creativeID       
		          + separator[5] + ", " 	//SubID
		          + separator[6] + ", " 	//userValue
		          + separator[7] );	//paramValue
		
		 
		//rewardKey의 예 : userValue 파라미터가 x라는 값으로 넘어왔을 경우, rewardKey=1234x 로 리턴. 			
		 string[] splitBar = separator[6].Split('=');
		 // The reward key is the text after the first '=' in field 6: a field "userValue=abc"
		 // gives "abc".
		 string rewardKey =  splitBar[1];	
							
		 Debug.Log("Igaworks - OnRewardRequestResult : rewardKey : " + rewardKey);
		
	}
	 
	public void HandleOnRewardCompleteResult(string rewardCompleteResult)
	{	
		// Fields 0 through 3 are read, so the payload needs at least four '&'-separated parts.
		string[] separator = rewardCompleteResult.Split('&');
		/* SET SEPARATOR */
		//separator[0] : invoke Api, separator[1] : convertionKey, separator[2] : rewardKey, separator[3] : Error;

		Debug.Log("Igaworks : OnRewardCompleteResult " + separator[0] + ", " 
		          														+ separator[1] + ", "
		          														+ separator[2] + ", "
		          														+ separator[3]);
	}
	  
	public void HandleDidSaveConversionKey(string conversionInfo)
	{	
	    // Both parts are logged, so the payload needs at least two comma-separated parts.
	    string[] seperator = conversionInfo.Split(',');
	
		Debug.Log("Igaworks : HandleDidSaveConversionKey " + seperator[0] + ", " + seperator[1]);
	}
	  
	public void HandleDidReceiveDeeplink(string deepLink)
	{
		Debug.Log("Igaworks : HandleDidReceiveDeeplink " + deepLink);
	}

    private void mOnReceiveDeferredLink(string deeplink)
    {
        Debug.Log (string.Format("mOnReceiveDeferredLink deeplink: {0}", deeplink));
    }

}
