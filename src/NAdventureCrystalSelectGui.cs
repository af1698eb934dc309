/*
 * Handles a click on the attached crystal slot: on any difficulty other than Epic it opens the
 * normal start-game dialog for that slot's chapter and slot, while on Epic it opens the crystal
 * dungeon dialog for the slot's chapter with fixed remaining arguments.
 */
using UnityEngine;

public class NAdventureCrystalSelectGui : NAdventureSlotSelectGui {
	protected override void Start() {
		base.Start();
	}	
	
	public override void Update() {
		base.Update();
	}

	public void OnClick_SelectCrystal() {
		if( null == m_AttachObj ) {
			return;
		}
		NStageCrystalSlot stageSlot = m_AttachObj.GetComponent<NStageCrystalSlot>();
		if( null == stageSlot ) {
			return;
		}

		NLevelOfDifficulty eDifficulty = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
		if( NLevelOfDifficulty.Epic != eDifficulty ) {
			if( null != NAdventureManager.sm_Instance ) {
				NAdventureManager.sm_Instance.OpenStartAdventureGameDlg( stageSlot.ChapterIndex, stageSlot.StageSlot );
			}
		}
		else {
			// OpenCrystalDungeonDlg
			if( null != NAdventureManager.sm_Instance ) {
				NAdventureManager.sm_Instance.OpenCrystalDungeonDlg( stageSlot.ChapterIndex, 9, -1 );
			}
		}
	}
}
