/*
 * Game manager for the game view that only forwards Start and Update to NRealTurnGameManager.
 */
using UnityEngine;

public class NGameViewManager : NRealTurnGameManager 
{
	public NGameViewManager()
	{}

	protected override void Start ()
	{
		base.Start ();
	}

	protected override void Update ()
	{
		base.Update ();
	}
}
