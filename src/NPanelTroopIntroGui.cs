/*
 * Shows which troop is moving for the current wave. When its animation ends, it polls every half
 * second until the deck manager reports ready, switches the game to the battle-begin state and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

public class NPanelTroopIntroGui : NPanelGuiBase 
{
	public UILabel					m_txTroopIntro;

	protected override void Start () 
	{
		base.Start();
	}
 
	public void OnEndOfAnimation()
	{
		StartCoroutine(SetGameState_BattleBegin());
	}

	IEnumerator SetGameState_BattleBegin()
	{
		bool change_battle_state = false;

		// The flag is forced true when there is no game manager, so the panel is destroyed without
		// a state change. With no deck manager the flag stays false and polling continues.
		do
		{
			yield return new WaitForSeconds(0.5f);

			if (NDeckManager.sm_Instance != null)
			{
				change_battle_state = NDeckManager.sm_Instance.IsReadyToBattle();
			}

			if (NGameManager.sm_GameManager != null)
			{
				if (change_battle_state)
				{
					NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_BattleBegin);
				}
			}
			else
			{
				change_battle_state = true;
			}
				
		}
		while( !change_battle_state );

		GameObject.Destroy(gameObject);

		yield return null;
	}

	public override void UpdatePanelGuiText()
	{
		int train_index = 0;

		if (NDeckManager.sm_Instance != null)
		{
			train_index = NDeckManager.sm_Instance.m_WaveIndex;
		}

		if (m_txTroopIntro != null)
		{
			// Waves 0 to 2 get their own labels and any other index uses the generic label; a
			// missing deck manager leaves the index at 0.
			switch( train_index )
			{
			case 0:	m_txTroopIntro.text = NUtil.Localize( "Label_Invade_Troop_1_Move" ); break;
			case 1: m_txTroopIntro.text = NUtil.Localize( "Label_Invade_Troop_2_Move" ); break;
			case 2: m_txTroopIntro.text = NUtil.Localize( "Label_Invade_Troop_3_Move" ); break;
			default: m_txTroopIntro.text = NUtil.Localize( "Label_Invade" ); break;
			}
		}
	}
}
