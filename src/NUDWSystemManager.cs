/*
 * Fetches a JSON status document over HTTP with the WWW class and passes it to subscribers of the
 * static DidOnUDWReady event. QueryUDW starts a request, and Update polls it each frame, retrying
 * after a WWW error, a JSON parse failure or a timeout. After three failed attempts the pending
 * request is dropped and a message box offers ReStartUDW, which resets the counter and queries
 * again. The last parsed result stays in the static m_UDW.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;


public class NUDWSystemManager : MonoBehaviour
{
    public static NUDWSystemManager sm_Instance = null;
    public static UDW_JSON_Data m_UDW;

    public delegate void OnUDWReadyEvent(UDW_JSON_Data _udw);
#pragma warning disable 0108
    public static event OnUDWReadyEvent DidOnUDWReady;

    private int m_TryCountUDW = 0;
    protected WWW m_UDW_WWW = null;
    protected float m_ProcTime = 0;

    public class VERSIONSTATUS
    {
        public int versionStatus;
    }
    public class UDW_JSON_Data
    {
        public string Code;
        public string Url;
        public string Msg;
        public string ext;
        public VERSIONSTATUS data;
    }


    void Awake()
    {
        sm_Instance = this;
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        sm_Instance = null;
    }

    public virtual bool QueryUDW()
    {
        // A request already in flight makes this return false; true means a new request was
        // started.
        if (m_UDW_WWW != null)
            return false;

        UnityEngine.Debug.Log("UDW_QueryUDW");
        if (NConstants.sm_Instance != null && NSession.sm_Session != null)
        {
            // On iPhone the market code is fixed at 11; other platforms use the configured
            // UDW_market.
            int nMarket = (Application.platform == RuntimePlatform.IPhonePlayer) ? 11 : (int)(NConstants.sm_Instance.UDW_market);
            var URL = string.Format("{0}?ssn={1}&bundleid={2}&market={3}&version={4}&filesetno=0", NSession.sm_Session.GetUDWSystemURL(), NConstants.sm_Instance.UDW_ssn, NConstants.GetBundleIdentifier(), nMarket, Application.version, NConstants.sm_Instance.UDW_filesetno.ToString());
            Debug.Log(URL);
            m_UDW_WWW = new WWW(URL);
            // Each attempt records its own start time, so the timeout in Update is measured per
            // attempt.
            m_ProcTime = Time.timeSinceLevelLoad;
            return true;
        }
        return false;
    }

    void Update()
    {
        if (m_UDW_WWW != null)
        {
            float elapsed = Time.timeSinceLevelLoad - m_ProcTime;
            
            // The limit is checked before isDone. After the third failure, QueryUDW starts a
            // fourth request, and the next frame sees a count of 3, disposes it and shows the
            // message box.
            if (m_TryCountUDW >= 3)
            {
                UnityEngine.Debug.LogError("UDW_WaitForUDW Failed");

                m_TryCountUDW = 0;
                m_UDW_WWW.Dispose();
                m_UDW_WWW = null;
                
                NOkMessageBoxV4.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_System_Check_Network_Connect"), this, ("ReStartUDW"));

                return;
            }

            if (m_UDW_WWW.isDone)
            {
                String rtn = "";
                if (String.IsNullOrEmpty(m_UDW_WWW.error))
                {
                    Debug.Log(m_UDW_WWW.text);
                    rtn = m_UDW_WWW.text;
                    m_UDW_WWW.Dispose();
                    m_UDW_WWW = null;

                    UDW_JSON_Data json = null;
                    try
                    {
                        json = JsonConvert.DeserializeObject<UDW_JSON_Data>(rtn);
                    }
                    catch (JsonException e)
                    {
                        UnityEngine.Debug.LogError(e.Message);
                        // A parse failure counts as a failed attempt and queries again at once.
                        m_TryCountUDW++;
                        QueryUDW();
                        return;
                    }

                    // The retry count resets on success, before subscribers are notified.
                    ResetUDW();

                    OnUDWReady(json);
                }
                else
                {
                    UnityEngine.Debug.LogError(m_UDW_WWW.error);
                    m_TryCountUDW++;
                    m_UDW_WWW.Dispose();
                    m_UDW_WWW = null;
                    QueryUDW();
                }
            }
            else if (elapsed >= NConstants.sm_Instance.UDW_TimeOUT)
            {
                UnityEngine.Debug.Log("UDW_TimeOUT");
                m_TryCountUDW++;
                m_UDW_WWW.Dispose();
                m_UDW_WWW = null;
                QueryUDW();
            }
            else
            {
                UnityEngine.Debug.Log("UDW_WaitForUDW " + elapsed);
            }
        }
    }

    public void OnUDWReady(UDW_JSON_Data UDW)
    {
        // A null result, such as a JSON null body, is ignored, and m_UDW keeps its previous value.
        if (UDW != null)
        {
            m_UDW = UDW;
            DidOnUDWReady(m_UDW);
        }
    }

    public void ResetUDW()
    {
        UnityEngine.Debug.Log("UDW_ResetUDW");
        m_UDW_WWW = null;
        m_TryCountUDW = 0;
    }

    /// <summary>
    /// The message box at the retry limit receives this method's name as a string, so a rename must
    /// update that call.
    /// </summary>
    public void ReStartUDW()
    {
        UnityEngine.Debug.Log("UDW_ReStartUDW");
        ResetUDW();
        QueryUDW();
    }
}
