/*
 * When its animation ends, this intro panel waits one second and then switches the game manager,
 * if one exists, to the intro-wave state.
 */
using UnityEngine;
using System.Collections;

public class NPanelStageIntroGui : NPanelGuiBase 
{
	protected override void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void OnEndOfAnimation()
	{
		StartCoroutine(this.SetGameState_IntroWave());
	}

	IEnumerator SetGameState_IntroWave()
	{
		yield return new WaitForSeconds(1.0f);

		if (NGameManager.sm_GameManager != null)
		{
			NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_IntroWave);
		}

		yield return null;
	}
}
