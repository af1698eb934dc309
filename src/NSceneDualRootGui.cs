/*
 * Root GUI of the dual scene. Its buttons open the registration permission dialog, go to dual pick
 * or go back, each by calling NDualManager, and they do nothing when that manager is missing.
 */
using UnityEngine;


public class NSceneDualRootGui : NSceneRootGuiBase
{
	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void OnClick_OpenDualDeck()
	{
		if (NDualManager.sm_Instance != null)
		{
			NDualManager.sm_Instance.OpenDualRegPermissionDlg();
		}
	}

	public void OnClick_ChangeDualPick()
	{
		if (NDualManager.sm_Instance != null)
		{
			NDualManager.sm_Instance.ChangeToDualPick();
		}
	}

	public void OnClick_PreStage()
	{
		if (NDualManager.sm_Instance)
		{
			// Going back pops the session's stage stack, and nothing happens while a screen fade
			// is running.
			NDualManager.sm_Instance.ChangeToPreStage();
		}
	}
}
