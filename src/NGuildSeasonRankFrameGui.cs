/*
 * Scroll-view list for guild season ranks that exposes its live instance through sm_Instance from
 * Awake until OnDestroy clears it.
 */
using UnityEngine;

public class NGuildSeasonRankFrameGui : NAddScrollViewItem
{
    public static NGuildSeasonRankFrameGui sm_Instance = null;

    void Awake()
    {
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
	
}
