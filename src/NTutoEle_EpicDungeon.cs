/*
 * Introduces the epic difficulty on the adventure world map. On entering element 0, the map
 * switches to World1 chapter 1 at Epic difficulty unless the user's last position is already
 * there. On entering element 1, the main camera moves sideways onto the stage crystal slot.
 * DoNextTutoElement opens the crystal select for element 1, closes the crystal dungeon start
 * dialog for element 2, and in element 3 shows the reward dialog or sends the clear request.
 */
using UnityEngine;

/// <summary>
/// tuto_Epic_9300[Epic_9300] 모험모드 에픽 던전 관련 튜토리얼
/// </summary>
public class NTutoEle_EpicDungeon : NTutoElementGui
{
	#region Start&Update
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
	#endregion

	#region DisableProperty
	public override void BeginTutoElement( NTutoStepGui prentTutoStepGui )
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch( m_TutoStepGui.TutoElementIndex )
		{
		case 0:
		{
			// The user's last world, chapter and difficulty are read as stored numbers and cast to
			// their enums.
			NAdvStageDepth nWorld = (NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld;
			int nChapter = NUserInstance.sm_Instance.LastChapter;
			NLevelOfDifficulty nLoDiff = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;

			// A mismatch in any one of the three triggers the change; when all three already
			// match, the map is left alone.
			if( nWorld != NAdvStageDepth.World1 || nChapter != 1 || nLoDiff != NLevelOfDifficulty.Epic )
			{
				NSceneAdventureRootGui.sm_Instance.ChangeWorldChapter( NLevelOfDifficulty.Epic,
					NAdvStageDepth.World1, 1, 0, false );
			}

		}
			break;
		case 1:
		{
			if( NAdventureManager.sm_Instance != null )
			{
				if( NAdventureManager.sm_Instance.m_MainCamera != null )
				{
					NAdvWorldMap advWorldMap = null;
					if( NSceneAdventureRootGui.sm_Instance != null )
					{
						advWorldMap = NSceneAdventureRootGui.sm_Instance.AdvWorldMap;
					}

					if( advWorldMap != null )
					{
						// Only x follows the crystal slot; camera position and target keep their y
						// and z, so the view pans sideways without changing height or angle.
						float fCamX = advWorldMap.m_StageCrystalSlot.transform.position.x;

						Vector3 vCamPos = NAdventureManager.sm_Instance.m_MainCamera.CamPos;
						vCamPos.x = fCamX;
						NAdventureManager.sm_Instance.m_MainCamera.CamPos = vCamPos;

						vCamPos = NAdventureManager.sm_Instance.m_MainCamera.CamTarPos;
						vCamPos.x = fCamX;
						NAdventureManager.sm_Instance.m_MainCamera.CamTarPos = vCamPos;

						// The new position is applied immediately, and the same position and
						// target are also passed to SetCameraMove.
						NAdventureManager.sm_Instance.m_MainCamera.ApplyCamPosition();
						NAdventureManager.sm_Instance.m_MainCamera.SetCameraMove( NAdventureManager.sm_Instance.m_MainCamera.CamPos, NAdventureManager.sm_Instance.m_MainCamera.CamTarPos, false );
					}
				}
			}
		}
			break;
		case 2:
			break;
		}
	}
	
	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}
	public override void OnFinishTutorial()
	{

	}
	public override void OnFinishTalk()
	{
	}
	public override bool DoNextTutoElement()
	{
		switch( m_TutoStepGui.TutoElementIndex )
		{
		case 0:
			break;
		
		case 1:
		{
			if( NSceneAdventureRootGui.sm_Instance != null )
			{
				NAdventureCrystalSelectGui crystalSlotSelectGui = NSceneAdventureRootGui.sm_Instance.FindCrystalSlotSelectGui();

				if( crystalSlotSelectGui != null )
				{
					// The select click happens only when the root GUI and its crystal slot select
					// widget both exist; true is returned either way.
					crystalSlotSelectGui.OnClick_SelectCrystal();
				}
			}

		}
			break;
		
		case 2:
			if( NStartCrystalDungeonDlg.sm_Instance != null )
			{
				NStartCrystalDungeonDlg.sm_Instance.OnClick_Close();
			}
			break;
		case 3:
			if( NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null )
			{
				NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
			}
			else
			{
				int nTutorialIdx = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
				if( nTutorialIdx != 0 )
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(nTutorialIdx));
				}
			}
			break;
		}
		
		return true;
	}
	#endregion
}
