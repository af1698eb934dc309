/*
 * Walks the lobby through to the battle mode chosen by m_ToSceneStage. A lock object covers the
 * lobby on start and is hidden by a coroutine after m_fUnLockTime seconds. Element 1 presses the
 * lobby's battle button and advances by itself once the battle-select dialog exists. Element 2
 * presses the dialog button matching the chosen stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class NTutoEle_BattleMenu : NTutoElementGui
{
	public NSceneStage		m_ToSceneStage;

	public GameObject		m_objLock;							// Lock Object
	public float			m_fUnLockTime = 1.0f;				// 튜토리얼 진입시 Lobby 버튼을 잠시 잠가놓는 시간

	protected override void Start()
	{
		base.Start();

		// With the default of 1.0, the lock object is hidden one second after Start.
		StartCoroutine(UnLockCoroutine(m_fUnLockTime));
	}

	protected override void Update()
	{
		base.Update();


		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 1 :
			if (NBattleSelectDlgGui.sm_Instance != null)
			{
				// Polled each frame: as soon as the battle-select dialog exists, the element
				// advances as if its next button had been clicked.
				OnClick_NextTutoElement();
			}
			break;
		}
	}

	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0 :
			break;

		case 1 :
			break;

		case 2 :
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
		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0 :
			break;

		case 1 :
			if (NSceneLobbyRootGui.sm_Instance != null)
			{
				NSceneLobbyRootGui.sm_Instance.OnClick_Battle();
			}
			break;

		case 2 :
			// A stage not listed here presses nothing, and the element still returns true.
			switch (m_ToSceneStage)
			{
			case NSceneStage.SceneStage_InfiniteSelect :
				if (NBattleSelectDlgGui.sm_Instance != null)
				{
					NBattleSelectDlgGui.sm_Instance.OnClick_Infinity();
				}
				break;

			case NSceneStage.SceneStage_Challenge :
				if (NBattleSelectDlgGui.sm_Instance != null)
				{
					NBattleSelectDlgGui.sm_Instance.OnClick_Pvp();
				}
				break;

			case NSceneStage.SceneStage_Daily :
				if (NBattleSelectDlgGui.sm_Instance != null)
				{
					NBattleSelectDlgGui.sm_Instance.OnClick_Daily();
				}
				break;

			case NSceneStage.SceneStage_Raid :
				if (NBattleSelectDlgGui.sm_Instance != null)
				{
					NBattleSelectDlgGui.sm_Instance.OnClick_Raid();
				}
				break;

			case NSceneStage.SceneStage_Survival :
				if (NBattleSelectDlgGui.sm_Instance != null)
				{
					NBattleSelectDlgGui.sm_Instance.OnClick_Survival();
				}
				break;

			case NSceneStage.SceneStage_RoadTrial:
				if (NBattleSelectDlgGui.sm_Instance != null)
				{
					NBattleSelectDlgGui.sm_Instance.OnClick_RoadTrial();
				}
				break;

			case NSceneStage.SceneStage_Invade:
				if (NBattleSelectDlgGui.sm_Instance != null)
				{
					NBattleSelectDlgGui.sm_Instance.OnClick_Invade();
				}
				break;

			}
			break;
		}

		return	true;
	}

	public IEnumerator UnLockCoroutine(float time)
	{
		yield return new WaitForSeconds(time);

		// The lock object is optional; if it is unset, the wait ends with nothing to hide.
		if (m_objLock)
		{
			m_objLock.SetActive(false);
		}
	}
}
