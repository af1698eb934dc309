/*
 * Guild news scroll frame that registers itself as sm_Instance while alive; its update runs
 * UnActiveChild and ResetPosition without adding any rows.
 */
using UnityEngine;

public class NGuildNewsFrameGui : NAddScrollViewItem {
	
	// singleton
	public static NGuildNewsFrameGui sm_Instance = null;

	// Use this for initialization
	protected void Awake()
	{
		NGuildNewsFrameGui.sm_Instance = this;
	}

	protected override void Start () {
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		NGuildNewsFrameGui.sm_Instance = null;
	}

	public void UpdateGuildNewsFrameGui()
	{
		UnActiveChild();

		ResetPosition();
	}
}
