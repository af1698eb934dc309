/*
 * Scene manager for the item-book stage: Awake registers sm_Instance, and Start records the stage
 * in the session, pushes it onto the stage stack and reports ItemBook through Account1stDone.
 */
using UnityEngine;

public class NItemBookManager : NManagerBase {
	public static NItemBookManager sm_Instance = null;

	protected	override	void		Awake()
	{
		base.Awake();
		
		sm_Instance = this;
	}
	
	protected	override	void		Start()
	{
		base.Start();
		
		if( NSession.sm_Session )
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_ItemBook;
			NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
		}
		
		if (NUserInstance.sm_Instance != null)
			NUserInstance.sm_Instance.Account1stDone(NAccount1st.ItemBook);
	}
	
	protected	override	void		OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}

	// 스테이지 이동.
	public void ChangeToPreStage()
	{
		// Ignored during a screen fade; otherwise the destination is popped from the session's
		// stage stack.
		if ( IsScreenFadePresent() == false )
		{
			if ( NSession.sm_Session != null )
				NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
			LoadToSceneStage();
		}
	}
}
