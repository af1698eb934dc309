/*
 * Drives one chapter's stage slots on the adventure world map. UpdateAdvWorldMap works out how far
 * the player has reached in this chapter, refreshes each non-null stage slot and the crystal slot,
 * and stores the reachable slot count in m_NextSlot. Update reads that count every frame and,
 * after an initial delay, appends one slot's GameObject per spawn interval to the lightning path,
 * so the bolt grows slot by slot toward the current stage. sm_Instance points at the live map
 * between Awake and OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DigitalRuby.ThunderAndLightning;

public class NAdvWorldMap : MonoBehaviour {
	public static NAdvWorldMap	sm_Instance;

	public NStageSlot[]	m_StageSlotList;
	public NStageCrystalSlot	m_StageCrystalSlot;
	public int m_Chapter;

	public LightningBoltPathScript m_ThunderLine;
	public float m_ThunderDelay = 0f;
	public float m_ThunderSpawnTime;

	public Vector2	m_X_MinMax;  //x Range Min-Max

	public Material m_OpenMaterial = null;
	public Material m_OpenTrMaterial = null;
	public Material m_CloseMaterial = null;
	public Material m_CloseTrMaterial = null;

	/// <summary>
	/// Time accumulated for the lightning path; each step subtracts only m_ThunderSpawnTime, so
	/// leftover time carries into the next interval.
	/// </summary>
	float	m_ThunderProcTime = 0f;
	/// <summary>
	/// Number of slots the lightning may reach, set by UpdateAdvWorldMap; Update stops once
	/// m_ThunderIdx reaches it or the slot array length.
	/// </summary>
	int m_NextSlot = 0;
	int	m_ThunderIdx = 0;

	void Awake()
	{
		sm_Instance = this;
	}

	// Use this for initialization
	void Start()
	{
	}

	void OnDestroy()
	{
		sm_Instance = null;
	}

	// Update is called once per frame
	void Update()
	{
		if( null != m_ThunderLine && null != m_StageSlotList ) {
			if( m_ThunderIdx < m_NextSlot && m_ThunderIdx < m_StageSlotList.Length ) {
				m_ThunderProcTime += Time.deltaTime;
				// Example: delay 1 and spawn time 0.5 add the first point at 1.5 s and leave 1.0,
				// so later points follow every 0.5 s.
				if( m_ThunderProcTime >= ( m_ThunderDelay + m_ThunderSpawnTime ) ) {
					m_ThunderProcTime -= m_ThunderSpawnTime;
					// A null slot still advances the index, so it costs one interval but adds no
					// path point.
					if( null != m_StageSlotList[m_ThunderIdx] ) {
						m_ThunderLine.LightningPath.List.Add( m_StageSlotList[m_ThunderIdx].gameObject );
					}
					m_ThunderIdx++;
				}
			}
		}
	}

	public void UpdateAdvWorldMap( NAdvStageDepth advStageDepth, NLevelOfDifficulty levelOfDifficulty )
	{
		if( null == m_StageSlotList ) {
			return;
		}

		if( null != NSceneAdventureRootGui.sm_Instance && null != NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj ) {
			GameObject.Destroy( NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj );
			NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj = null;
		}
		int nNextSlot = 0;
		int nNextChapter = 0;
		// The next stage is one past the user's cleared adventure depth; its chapter and slot stay
		// 0 when no stage data is found.
		int nStageIndex = NUserInstance.sm_Instance.GetStageDepth( NStageDepth.Adventure ) + 1;
		NStageData nextStageData = null;
		if( null != NDataManager.sm_Instance ) {
			nextStageData = NDataManager.sm_Instance.FindStageData( nStageIndex );
		}

		if( null != nextStageData ) {
			nNextSlot = (int)nextStageData.m_Slot;
			nNextChapter = (int)nextStageData.m_Chapter;
		}

		bool bLastClear = false;
		if( null != NUserInstance.sm_Instance ) {
			if( NUserInstance.sm_Instance.IsClearAdventure( advStageDepth, levelOfDifficulty ) ) {
				bLastClear = true;
			}
		}
		
		// A later current chapter or a cleared adventure opens every slot here, the same chapter
		// opens up to its next slot, and an earlier chapter opens none.
		if( m_Chapter < nNextChapter || bLastClear ) {
			m_NextSlot = m_StageSlotList.Length;
			nNextSlot = m_StageSlotList.Length;
		}
		else if( m_Chapter == nNextChapter ) {
			m_NextSlot = nNextSlot;
		}
		else {
			m_NextSlot = 0;
		}

		int LastClearStage = NStageInstance.sm_Instance.LastClearStage;

		for( int i = 0; i < m_StageSlotList.Length; i++ ) {
			NStageSlot stageSlot = m_StageSlotList[i];
			if( null == stageSlot ) {
				continue;
			}
			stageSlot.UpdateStageSlot( this, i, nNextChapter, nNextSlot, LastClearStage, bLastClear );
		}

		if( null != m_StageCrystalSlot ) {
			m_StageCrystalSlot.UpdateStageCrystalSlot( m_Chapter, m_StageSlotList.Length, nNextChapter, nNextSlot, LastClearStage, levelOfDifficulty );
		}
	}

	public NStageSlot FindStageSlot( int chapter, int slot )
	{
		if( null == m_StageSlotList ) {
			return null;
		}

		foreach( NStageSlot stageSlot in m_StageSlotList ) {
			if( null == stageSlot ) {
				continue;
			}
			if( ( stageSlot.ChapterIndex == chapter ) && ( stageSlot.StageSlot == slot ) ) {
				return stageSlot;
			}
		}
		return null;
	}
}
