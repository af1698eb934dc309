/*
 * Records detected cheat types and reports each type once to the session's hacking-user request,
 * starting after the first login. A local clock adds unscaled elapsed time to the last synced
 * server time. CheckSpeedHack compares that clock with a fresh server time and records a heartbeat
 * cheat when they drift too far apart. Recording a cheat also sends the player back to the title
 * scene when logged in and outside the patch and title stages. Awake must run before PushCheater,
 * and reports and clock time only advance after OnUserLogin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NAntiCheaterManager : MonoBehaviour {
	
	#region Definition
	/// <summary>
	/// Update sends the member name, produced by ToString, as the report text, so renaming a member
	/// changes what the server receives.
	/// </summary>
	public enum NCheaterType
	{
		ObscuredCheaterDetected = 0,
		SpeedHackCheaterDetected,
		HeartBitHackCheaterDetected,
		InjectionCheaterDetected,
		ObscuredPrefsCheaterDetected,
		WallCheaterDetected,
		AntiCheaterDisableDetected,
		XmlHackDetected,
	};
	
	/// <summary>
	/// One record per detected type; m_Send becomes true as soon as its report coroutine is
	/// started, so Update never reports the same record twice.
	/// </summary>
	public class NCheaterInfo {
		public NCheaterType m_CheaterType;
		public bool m_Send;
		
	}
	#endregion
	
	#region Singleton
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it points at the most recently awakened instance.
	/// </summary>
	public static NAntiCheaterManager sm_Instance;
	#endregion
	
	#region Monobehaviour
	
	// Awake
	void Awake()
	{
		sm_Instance = this;
		
		m_CheaterInfoList = new List<NCheaterInfo>();
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// OnDestroy
	void OnDestroy()
	{
		sm_Instance = null;
	}
	
	
	// Update
	void Update()
	{		
		// Detections made before login stay queued and go out on the first Update after
		// OnUserLogin.
		if ( m_CheaterInfoList != null )
		{
			if ( m_Init == true )
			{
				for ( int i=0; i<m_CheaterInfoList.Count; i++ )
				{
					NCheaterInfo info = m_CheaterInfoList[ i ];
					if ( info != null && info.m_Send == false )
					{
						info.m_Send = true;
						// The coroutine is started on the session object, so the report runs there
						// rather than on this component.
						NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_HackingUser(info.m_CheaterType.ToString()) );
					}
				}
			}
		}
		
		// Unscaled time keeps Time.timeScale changes from skewing the local clock that
		// CheckSpeedHack compares with server time.
		if ( m_Init == true )
			m_ProcTime += Time.unscaledDeltaTime;
	}
	
	#endregion
	
	#region SyncTimer
	protected bool m_Init = false;
	protected DateTime m_ServerTime = new DateTime();
	protected double m_ProcTime = 0.0;
	
	public void OnUserLogin(DateTime serverTime)
	{
		// Only the first call counts; m_Init is never set back to false, so later logins keep the
		// earlier baseline.
		if ( m_Init == false )
		{
			m_Init = true;
			m_ServerTime = serverTime;
		}
	}
	
	/// <summary>
	/// True once logged in and any type has been recorded, whether or not its report has gone out
	/// yet.
	/// </summary>
	public bool IsHackUser(){
	    if (m_Init == true
	         && m_CheaterInfoList != null
	         && m_CheaterInfoList.Count > 0 )
	    	return true;
	    
	    return false;
	}


	protected List<NCheaterInfo> m_CheaterInfoList;
	/// <summary>
	/// Reuses the existing record for a type, so repeat detections keep its m_Send flag and are not
	/// reported again.
	/// </summary>
	public NCheaterInfo PushCheater( NCheaterType cheaterType )
	{
		NCheaterInfo Info = null;
		
		if ( m_CheaterInfoList != null )
			Info = m_CheaterInfoList.Find( (NCheaterInfo s) => s.m_CheaterType == cheaterType);
		
		if ( Info == null )
		{
			Info = new NCheaterInfo();
			Info.m_CheaterType = cheaterType;
			Info.m_Send = false;
			m_CheaterInfoList.Add( Info );
		}
		
		// This check runs on every call, duplicates included, so each detection in a playable
		// stage starts another title transition with a 3 second delay.
		if ( m_Init == true && NSession.sm_Session != null && 
			 NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_Patch && NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_Title )
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.GotoTitleCo(3.0f));
		}
		return Info;
	}

	public void OnCheatDetected_Obscured()
	{
		PushCheater( NCheaterType.ObscuredCheaterDetected );
	}
	
	public void OnCheatDetected_SpeedHack()
	{
		PushCheater( NCheaterType.SpeedHackCheaterDetected );
	}

	public void OnCheatDetected_OnInjection()
	{
		PushCheater(NCheaterType.InjectionCheaterDetected);
	}
	

	public void OnCheatDetected_OnObscuredPrefs()
	{
		PushCheater(NCheaterType.ObscuredPrefsCheaterDetected);
	}
	
	
	public void OnCheatDetected_WallCheaterDetected()
	{
		PushCheater(NCheaterType.WallCheaterDetected);
	}

	
	/// <summary>
	/// Restarts the local clock from a new server time without checking drift.
	/// </summary>
	public void ResetProcTime(DateTime serverTime)
	{
		m_ProcTime = 0;
		m_ServerTime = serverTime;
	}
	
	public void CheckSpeedHack(DateTime serverTime)
	{
		// Example: baseline 12:00:00 plus 30 s of counted time gives 12:00:30; a server time of
		// 12:00:45 gives a 15 s difference, above the 10 s default, so a heartbeat cheat is
		// recorded.
		DateTime procTime = m_ServerTime + TimeSpan.FromSeconds(m_ProcTime);
		TimeSpan diffspan = serverTime - procTime;
		
		float speedCheckTime = 10.0f;							//10초 이상 오차면 session으로 끊어버림.
		if(NDataManager.sm_Instance != null && 
		   NDataManager.sm_Instance.PolicyData != null )
			speedCheckTime = NDataManager.sm_Instance.PolicyData.m_SpeedCheckTime;
		
		// The absolute value catches a clock running either fast or slow. On failure the baseline
		// is not reset, so later checks keep measuring from the old baseline.
		if ( Mathf.Abs((float)diffspan.TotalSeconds) > speedCheckTime )
		{
			PushCheater( NCheaterType.HeartBitHackCheaterDetected );
		}
		else
		{
			m_ProcTime = 0;
			m_ServerTime = serverTime;
		}
	}
	#endregion
}
