using UnityEngine;

/// <summary>
/// Help screen for guild war. It has no behaviour beyond tracking its one instance.
/// </summary>
public class NPanelGuildWarHelpDlg : NGuiBase
{
	public static NPanelGuildWarHelpDlg sm_Instance = null;

	//-----------------------------------------------------------
	//-----------------------------------------------------------
	// Use this for initialization
	protected virtual void Awake()
	{
		// The newest instance is tracked here and cleared on destroy.
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start() 
	{
		base.Start();
	}

	// Called when the object is destroyed
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}

}
