/*
 * Root GUI of the dual pick scene, whose back button hands the scene change to NDualPickManager
 * and does nothing if that manager is missing.
 */
using UnityEngine;


public class NSceneDualPickRootGui : NSceneRootGuiBase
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

	public void OnClick_PreStage()
	{
		if (NDualPickManager.sm_Instance)
		{
			NDualPickManager.sm_Instance.ChangeToPreStage();
		}
	}
}
