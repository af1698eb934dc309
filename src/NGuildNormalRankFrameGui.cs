/*
 * Scroll frame for the normal guild ranking that does nothing beyond exposing itself through
 * sm_Instance between Awake and OnDestroy.
 */
using UnityEngine;

public class NGuildNormalRankFrameGui : NAddScrollViewItem {
	// singleton
    public static NGuildNormalRankFrameGui sm_Instance;
	
	// Use this for initialization
	protected void Awake()
	{
		sm_Instance = this;
	}
	
	protected override void Start () {
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
}
