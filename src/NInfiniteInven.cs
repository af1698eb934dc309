/*
 * Holds the tower data and decides when to ask the server for tower info.
 * Request_InfinityTowerInfo requests when the dirty flag is set or NextUpdateTime has passed. It
 * never requests within SERVER_SYNC_WAIT_TIME seconds of the previous request. Start and Clear set
 * the flag, so the next call asks again.
 */
using UnityEngine;
using System;

public class NInfiniteInven : MonoBehaviour 
{
	public static NInfiniteInven	sm_Instance = null;
	
	[HideInInspector] public int	m_StageOffset = 0;

	private bool _dirtyFlag = false;
	protected NTowerData m_TowerData = null;

    private System.DateTime m_LastReqInfoTime = DateTime.MinValue;
    private System.DateTime m_NextUpdateTime = DateTime.MinValue;
    public DateTime NextUpdateTime { get; set; }

    public int LastTryFloor { get; set; }

    public bool DirtyFlag
    {
        get
        {
            return _dirtyFlag;
        }

        set
        {
            _dirtyFlag = value;
        }
    }

    public NTowerData TowerData
    {
        get
        {
            return m_TowerData;
        }

        set
        {
            m_TowerData = value;
        }
    }


    private void Awake()
	{	
		sm_Instance = this;
	}
	
	// Use this for initialization
	private void Start () 
	{
		_dirtyFlag = true;
	}
	
	private void OnDestroy()
	{
		sm_Instance = null;
	}
	
	public void Clear()
	{
		_dirtyFlag = true;
	}

    public bool Request_InfinityTowerInfo()
    {
        // Server time is used when a session exists, local time otherwise.
        DateTime now = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

        bool isRequest = _dirtyFlag;

        if (NextUpdateTime > DateTime.MinValue && NextUpdateTime < now)
        {
            isRequest = true;
        }

        // The wait window overrides both triggers. A call made that many seconds or fewer after
        // the last request returns false even when the flag is dirty.
        if (m_LastReqInfoTime > DateTime.MinValue)
        {
            if ((now - m_LastReqInfoTime).TotalSeconds <= NConstants.SERVER_SYNC_WAIT_TIME)
            {
                isRequest = false;
            }            
        }

        if (isRequest)
        {
            // The time and flag are updated, and true is returned, even when no session exists to
            // run the request.
            m_LastReqInfoTime = now;
            _dirtyFlag = false;
            if (NSession.sm_Session != null)
            {
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InfinityTowerInfo());
            }
            return true;
        }

        return false;
    }
}
