/*
 * Runs the timed enhancement presentation stage. On Start it stores the session's current stage as
 * ToSceneStage, then switches to the present stage and pushes it. After m_DirectionWaitTime it
 * hands control to the root GUI's EndDirection. ChangePreStage pops the stage stack to pick the
 * stage to load.
 */
using UnityEngine;
using System.Collections;

public class NItemEnhancePresentManager : NManagerBase
{
	/// <summary>
	/// Seconds to wait before EndDirection is called. Zero or a negative value skips the wait.
	/// </summary>
	public float m_DirectionWaitTime = 3.0f;
	public static NItemEnhancePresentManager sm_Instance = null;
	public override bool IsChatNoticeView { get { return false; }	}
	
	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}
	
	protected override void Start()
	{
		base.Start();

		//---------------------------------------  
		// Session Scene Stage Setting  
		// GUI 셋팅에 사용되기 때문에, 최초에 여기서 세팅.  
		if(NSession.sm_Session)
		{
			// The stage being left is saved as the target before CurrentStage is overwritten.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage; 
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_ItemEnhancePresent; 
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
		StartCoroutine(WaitDirection());
	}
	
	
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	
	public void ChangePreStage()
	{
		// Requests made while a screen fade is running are ignored.
		if(IsScreenFadePresent())
			return;

		if(NSession.sm_Session)
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		
		LoadToSceneStage();
	}
	
	private IEnumerator WaitDirection()
	{
		if(m_DirectionWaitTime > 0)
			yield return new WaitForSeconds(m_DirectionWaitTime);
		
		if(NSceneItemEnhancePresentRootGui.sm_Instance != null)
		{
			NSceneItemEnhancePresentRootGui.sm_Instance.EndDirection();
		}
	}
}
