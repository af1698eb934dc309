/*
 * Pings an address inside a Unity coroutine and reports through a callback whether a reply came
 * back within a time limit. PingOperation is handed to StartCoroutine as an enumerator, so Unity
 * calls MoveNext every frame until the ping finishes or the wait time passes. TestPing then uses
 * the ping's isDone as the result.
 */
using System.Collections;
using UnityEngine;

// @note. 핑테스트.
public class PingOperation : IEnumerator
{
    private string  m_Addr      = null;
    private Ping    m_Ping      = null;
    private float   m_WaitTime  = 0f;
    private float   m_StartTime = 0f;

    public Ping Tester { get { return m_Ping; } }
    public object Current
    {
        get { return null; }
    }
    public bool MoveNext()
    {
        return !IsDone();
    }
    public void Reset()
    {
        m_Ping = null;
        m_StartTime = 0f;
    }

    public PingOperation(string addr, float waitTime)
    {
        m_Addr = addr;
        m_WaitTime = waitTime;

        if(string.IsNullOrEmpty(m_Addr) == false)
        {
            m_Ping = new Ping(m_Addr);
            m_StartTime = Time.time;
        }
    }
    public bool Update()
    {
        return false;
    }
    public bool IsDone()
    {
        if( m_Ping != null )
        {
            // A ping still pending after m_WaitTime seconds counts as done so the coroutine can
            // end. Its isDone stays false, and TestPing reports that as failure.
            if( m_Ping.isDone == false && (Time.time - m_StartTime) > m_WaitTime )
                return true;

            return m_Ping.isDone;
        }
        return true;
    }
}


public class NetworkTester : MonoBehaviour
{
    public const string GooglePublic    = "8.8.8.8";
    public static NetworkTester sm_Instance = null;


    private void Awake()
    {
        sm_Instance = this;
    }
    protected void Start() 
    { 
    }
    protected void OnDestroy()
    {
        sm_Instance = null;
    }

    public IEnumerator TestPing(System.Action<bool> result, string addr, float waitTime=2f) 
    {
        bool bRet = false;
        // With no address or no network, the ping is skipped and false is reported. A wait of zero
        // or less becomes 2 seconds.
        if(false == string.IsNullOrEmpty(addr) && Application.internetReachability != NetworkReachability.NotReachable)
        {
            if(waitTime <= 0f)
                waitTime = 2f;
            
            PingOperation oper = new PingOperation(addr, waitTime);
            yield return StartCoroutine(oper);

            bRet = oper.Tester.isDone;
            
            oper.Reset();
            oper = null;
        }
        result(bRet);
    }
}
