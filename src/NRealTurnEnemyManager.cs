using UnityEngine;

/// <summary>
/// Tutorial enemy manager; all of its behaviour comes from NEnemyManager.
/// </summary>
public class NRealTurnEnemyManager : NEnemyManager
{
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
	}

}
