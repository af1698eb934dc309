/*
 * Root GUI of the presentation scene, registered as a static instance for the manager. When the
 * manager's wait ends, EndDirection checks the last stage on the session stack. If that stage is
 * item making and a combine dialog is set, the dialog is pushed. Otherwise the GUI returns to the
 * previous stage through the manager.
 */
using UnityEngine;
public class NSceneItemEnhancePresentRootGui : NSceneRootGuiBase
{
	// Static variable
	public static NSceneItemEnhancePresentRootGui sm_Instance = null;

	// Prefab variable
	public NItemCombineResultDlg m_CombineResultDlg;  

	//===========================================================
	//							NGUI Evnet
	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}
	
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	//===========================================================

	public void ChangePreStage()
	{
		if(NItemEnhancePresentManager.sm_Instance != null)
		{
			NItemEnhancePresentManager.sm_Instance.ChangePreStage();
		}
	}
	
	public void EndDirection()
	{
		// With no session the value stays None, which leads to ChangePreStage.
		NSceneStage scenestage = NSceneStage.SceneStage_None;
        if (NSession.sm_Session != null)
            scenestage = NSession.sm_Session.LastSceneStage();

		if(scenestage == NSceneStage.SceneStage_ItemMake)
		{
			if(NManagerBase.sm_BaseInstance != null && m_CombineResultDlg != null)
				NManagerBase.sm_BaseInstance.PushDialog(m_CombineResultDlg.gameObject);
			else
				ChangePreStage();
		}
		else
		{
			ChangePreStage();
		}
	}
}
