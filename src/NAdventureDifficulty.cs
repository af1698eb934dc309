/*
 * Shows and changes the adventure difficulty. On start and after each selection, the toggle and
 * effect object whose index equals the user's last difficulty are switched on and all others off.
 * A selection requests crystal info for the last chapter only when the difficulty changes, then
 * notifies the adventure root GUI and closes the dialog.
 */
using UnityEngine;

public class NAdventureDifficulty : NGuiBase
{
	public UIToggle[]	m_TgList;
	public GameObject[]	m_DifficultyEffect;

	protected override void Start() {
		base.Start();

		UpdateAdventureDifficulty();
	}

	void UpdateAdventureDifficulty()
	{
		if( null == m_TgList ) {
			return;
		}

		if( null != m_TgList ) {
			NLevelOfDifficulty nDiff = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
			// Only indices present in both arrays are updated, and the difficulty enum value is
			// used directly as the index.
			for( int i = 0 ; i < m_TgList.Length && i < m_DifficultyEffect.Length ; i++ ) {
				if( null == m_TgList[i] ) {
					continue;
				}

				if( i == (int)nDiff ) {
					m_TgList[i].value = true;
					m_DifficultyEffect[i].SetActive( true );
				}
				else {
					m_TgList[i].value = false;
					m_DifficultyEffect[i].SetActive( false );
				}
			}
		}		
	}

	public void OnClick_SelectDifficulty( int diff )
	{
		NLevelOfDifficulty nDiff = (NLevelOfDifficulty)diff;
		if( null != NUserInstance.sm_Instance && NUserInstance.sm_Instance.LastLevelOfDifficulty != (int)nDiff ) {
			NUserInstance.sm_Instance.Request_AdventureCrystalInfo( NUserInstance.sm_Instance.LastChapter, nDiff );
		}
		if( null != NSceneAdventureRootGui.sm_Instance ) {
			NSceneAdventureRootGui.sm_Instance.UpdateLevelOfDifficulty( nDiff );
		}

		UpdateAdventureDifficulty();
		OnClick_Close();
	}
}
