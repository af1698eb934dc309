/*
 * Queues dialog requests, each tied to a scene stage, and opens them one at a time while the
 * session sits in that stage. The Add_ methods drop a request whose key matches an entry already
 * queued. For the school popup the key is the path alone; for all others it is the path and the
 * stage. PushPopup starts a single ProcessNextPopup coroutine for the stage current at that
 * moment. Once per frame it waits until NPopupAttach.sm_Instance is null and no scene presentation
 * runs. It then pushes the first matching entry through PushPopupOper. It stops when the list
 * empties, the session is gone, the stage changes or nothing matches, and it clears m_UpdateOper
 * so PushPopup can start it again. Subclasses write stage or dungeon data into shared static
 * fields before the base Push opens the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPopupManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake and cleared in OnDestroy, so it refers to the most recently awakened
	/// instance until that one is destroyed.
	/// </summary>
	public static NPopupManager sm_Instance = null;

	/// <summary>
	/// Holds the running ProcessNextPopup coroutine, or null when none runs. PushPopup starts a new
	/// one only while this is null, so it never starts a second one.
	/// </summary>
	private IEnumerator m_UpdateOper;

	/// <summary>
	/// Pending entries in insertion order. ProcessNextPopup takes the first entry whose
	/// IsPopupScene accepts the captured stage.
	/// </summary>
	protected List<NPopupInfo> m_PopupList;

	private void Awake()
	{
		sm_Instance = this;
		m_PopupList = new List<NPopupInfo>();
	}

	private void OnDestroy()
	{
		sm_Instance = null;
	}

	private void Start()
	{
	}

	public void Add_Popup(string popup_path, NSceneStage popup_stage, float fWait = 0.2f)
	{
		// SceneStage_None is refused here. The school popup, which uses None, is queued only
		// through Add_AdvSchool.
		if (string.IsNullOrEmpty(popup_path) || popup_stage == NSceneStage.SceneStage_None)
		{
			return;
		}
		NPopupInfo nPopupInfo = m_PopupList.Find((NPopupInfo s) => s.IsEqual(popup_path, popup_stage));
		if (nPopupInfo == null)
		{
			nPopupInfo = new NPopupInfo(popup_path, popup_stage, fWait);
			m_PopupList.Add(nPopupInfo);
		}
	}

	public void Add_Adventure(string popup_path, int chpater, int slot, bool epic = false, float fWait = 0.2f)
	{
		if (!string.IsNullOrEmpty(popup_path) && chpater > 0 && slot > 0)
		{
			// The duplicate check ignores chapter and slot, so a second request for the same
			// dialog with another stage is dropped and the first one is kept.
			NPopupInfo nPopupInfo = m_PopupList.Find((NPopupInfo s) => s.IsEqual(popup_path, NSceneStage.SceneStage_Aventure));
			if (nPopupInfo == null)
			{
				// Without a user instance the difficulty falls back to value 0 cast to
				// NLevelOfDifficulty; otherwise it is the user's last difficulty.
				NLevelOfDifficulty lod = (NLevelOfDifficulty)((!(NUserInstance.sm_Instance != null)) ? 0 : NUserInstance.sm_Instance.LastLevelOfDifficulty);
				nPopupInfo = new AdventurePopup(popup_path, fWait, chpater, slot, lod, epic);
				m_PopupList.Add(nPopupInfo);
			}
		}
	}

	public void Add_Adventure(string popup_path, NStageData stageData, float fWait = 0.2f)
	{
		if (!string.IsNullOrEmpty(popup_path) && stageData != null)
		{
			NPopupInfo nPopupInfo = m_PopupList.Find((NPopupInfo s) => s.IsEqual(popup_path, NSceneStage.SceneStage_Aventure));
			if (nPopupInfo == null)
			{
				// Chapter, slot, epic flag and difficulty are copied at queue time, so later edits
				// to stageData do not change the queued popup.
				int chpater = stageData.m_Chapter;
				int slot = stageData.m_Slot;
				bool epic = stageData.CheckEpic();
				NLevelOfDifficulty lod = stageData.m_LevelOfDifficulty;
				nPopupInfo = new AdventurePopup(popup_path, fWait, chpater, slot, lod, epic);
				m_PopupList.Add(nPopupInfo);
			}
		}
	}

	public void Add_Infinite(string popup_path, bool isAngelTower, int floor, float fWait = 0.2f)
	{
		// Floor 0 is accepted; only negative floors are refused.
		if (!string.IsNullOrEmpty(popup_path) && floor >= 0)
		{
			NPopupInfo nPopupInfo = m_PopupList.Find((NPopupInfo s) => s.IsEqual(popup_path, NSceneStage.SceneStage_InfiniteSelect));
			if (nPopupInfo == null)
			{
				nPopupInfo = new InfinitePopup(popup_path, fWait, isAngelTower, floor);
				m_PopupList.Add(nPopupInfo);
			}
		}
	}

	public void Add_Daily(string popup_path, NDailyDungeonData dailyDungeondata, NLevelOfDifficulty difficulty, float fWait = 0.2f)
	{
		if (!string.IsNullOrEmpty(popup_path) && dailyDungeondata != null)
		{
			NPopupInfo nPopupInfo = m_PopupList.Find((NPopupInfo s) => s.IsEqual(popup_path, NSceneStage.SceneStage_Daily));
			if (nPopupInfo == null)
			{
				nPopupInfo = new DailyPopup(popup_path, fWait, dailyDungeondata, difficulty);
				m_PopupList.Add(nPopupInfo);
			}
		}
	}

	public void Add_Post(string popup_path, NPostInstance inst, byte selectIdx = 0, float fWait = 0.2f)
	{
		if (!string.IsNullOrEmpty(popup_path) && inst != null)
		{
			NPopupInfo nPopupInfo = m_PopupList.Find((NPopupInfo s) => s.IsEqual(popup_path, NSceneStage.SceneStage_Lobby));
			if (nPopupInfo == null)
			{
				nPopupInfo = new PostPopup(popup_path, inst, selectIdx, fWait);
				m_PopupList.Add(nPopupInfo);
			}
		}
	}

	public void Add_AdvSchool(string popup_path, float fWait = 0.2f)
	{
		// Nothing is queued while an NAdventureSchoolDlgGui instance exists.
		if (!(NAdventureSchoolDlgGui.sm_Instance != null) && !string.IsNullOrEmpty(popup_path))
		{
			// Every entry's IsEqual is called with None. AdvSchoolPopup ignores the stage, so any
			// school entry with this path counts as a duplicate. Other entries cannot match,
			// because Add_Popup refuses None.
			NPopupInfo nPopupInfo = m_PopupList.Find((NPopupInfo s) => s.IsEqual(popup_path, NSceneStage.SceneStage_None));
			if (nPopupInfo == null)
			{
				nPopupInfo = new AdvSchoolPopup(popup_path, fWait);
				m_PopupList.Add(nPopupInfo);
			}
		}
	}

	/// <summary>
	/// Does nothing in blocked stages. The stage read here is the one the coroutine serves, and a
	/// later stage change ends it.
	/// </summary>
	public void PushPopup()
	{
		if (IsPossiblePushStage())
		{
			NSceneStage nSceneStage = NSceneStage.SceneStage_None;
			if (NSession.sm_Session != null)
			{
				nSceneStage = NSession.sm_Session.CurrentStage;
			}
			// While a coroutine already runs, entries added meanwhile are picked up by that loop
			// instead.
			if (m_UpdateOper == null && m_PopupList.Count > 0)
			{
				m_UpdateOper = ProcessNextPopup(nSceneStage);
				StartCoroutine(m_UpdateOper);
			}
		}
	}

	/// <summary>
	/// Adds NPopupAttach only when the pushed object has none, so it never holds two.
	/// </summary>
	public void SetAttach(GameObject target)
	{
		if (!(target == null))
		{
			NPopupAttach component = target.GetComponent<NPopupAttach>();
			if (component == null)
			{
				target.AddComponent<NPopupAttach>();
			}
		}
	}

	private IEnumerator PushPopupOper(int index)
	{
		if (index < m_PopupList.Count && m_PopupList[index] != null)
		{
			NPopupInfo popupInfo = m_PopupList[index];
			// A WaitTime of 0 or less pushes in the same frame without yielding.
			if (popupInfo.WaitTime > 0f)
			{
				yield return new WaitForSeconds(popupInfo.WaitTime);
			}
			// Checked again after the wait, because the stage may have become blocked, or
			// RemovePopInfo or ClearPopup may have dropped the entry. A still-queued entry that
			// was skipped here is looked up again on the next pass.
			if (IsPossiblePushStage() && m_PopupList.Contains(popupInfo))
			{
				GameObject target = popupInfo.Push();
				// Removal uses the entry captured before the wait, so list edits during the wait
				// do not shift it.
				m_PopupList.Remove(popupInfo);
				// Push returns null when its checks fail or no manager exists. The entry has
				// already been removed, so a failed push is not retried.
				if (!(target == null))
				{
					SetAttach(target);
				}
			}
		}
	}

	private IEnumerator ProcessNextPopup(NSceneStage lastscene)
	{
		while (true)
		{
			// Each pass starts at the end of a frame, so the checks below run at most once per
			// frame.
			yield return new WaitForEndOfFrame();
			if (m_PopupList.Count == 0 || NSession.sm_Session == null)
			{
				m_UpdateOper = null;
				yield break;
			}
			// On a stage change the remaining entries wait for a later PushPopup call in their own
			// stage.
			if (lastscene != NSession.sm_Session.CurrentStage)
			{
				m_UpdateOper = null;
				yield break;
			}
			// Idles frame by frame while NPopupAttach.sm_Instance is set, and in the same way
			// during a scene presentation below.
			bool isEndPopup = NPopupAttach.sm_Instance == null;
			if (!isEndPopup)
			{
				continue;
			}
			if (NManagerBase.sm_BaseInstance != null && NManagerBase.sm_BaseInstance.IsScenePresentation)
			{
				continue;
			}
			// Example: with the list [Lobby post, Aventure A] and lastscene Aventure, this gives
			// index 1, and the Lobby entry stays queued.
			int index = m_PopupList.FindIndex((NPopupInfo s) => s.IsPopupScene(lastscene));
			if (index < 0)
			{
				m_UpdateOper = null;
				yield break;
			}
			// Waits until PushPopupOper ends, including its WaitTime, before the next pass.
			yield return StartCoroutine(PushPopupOper(index));
		}
	}

	/// <summary>
	/// Returns null when no entry matches.
	/// </summary>
	public NPopupInfo FindPopInfo(string popup_path, NSceneStage sceneStage)
	{
		return m_PopupList.Find((NPopupInfo s) => s.IsEqual(popup_path, sceneStage));
	}

	/// <summary>
	/// Removes only the first match; the Add_ methods keep at most one entry per key anyway.
	/// </summary>
	public void RemovePopInfo(string popup_path, NSceneStage sceneStage)
	{
		NPopupInfo nPopupInfo = null;
		nPopupInfo = FindPopInfo(popup_path, sceneStage);
		if (nPopupInfo != null)
		{
			m_PopupList.Remove(nPopupInfo);
		}
	}

	/// <summary>
	/// If this runs while the coroutine is active, the empty list ends the coroutine on its next
	/// pass.
	/// </summary>
	public void ClearPopup()
	{
		m_PopupList.Clear();
	}

	/// <summary>
	/// With no session the stage counts as SceneStage_None, which is blocked. Game, loading,
	/// lottery and presentation stages return false, and every other stage returns true.
	/// </summary>
	public bool IsPossiblePushStage()
	{
		NSceneStage nSceneStage = NSceneStage.SceneStage_None;
		if (NSession.sm_Session != null)
		{
			nSceneStage = NSession.sm_Session.CurrentStage;
		}
		switch (nSceneStage)
		{
		default:
			return true;
		case NSceneStage.SceneStage_Game:
		case NSceneStage.SceneStage_GameLoading:
		case NSceneStage.SceneStage_Lottery:
		case NSceneStage.SceneStage_LotterySelect:
		case NSceneStage.SceneStage_ItemLottery:
		case NSceneStage.SceneStage_LotteryCard_10:
		case NSceneStage.SceneStage_LotteryItem_10:
		case NSceneStage.SceneStage_RegistLoading:
		case NSceneStage.SceneStage_TranscendPresent:
		case NSceneStage.SceneStage_None:
		case NSceneStage.SceneStage_LobbyLoading:
		case NSceneStage.SceneStage_PromotePresent:
		case NSceneStage.SceneStage_ComposeDirection:
		case NSceneStage.SceneStage_GameViewLoading:
			return false;
		}
	}

	/// <summary>
	/// Base queue entry: a dialog path and the stage it belongs to. IsEqual gives the duplicate
	/// key, and IsPopupScene decides when it may show.
	/// </summary>
	public class NPopupInfo
	{
		protected string m_path;

		protected NSceneStage m_stage;

		protected float fWaitTime;

		public float WaitTime
		{
			get
			{
				return fWaitTime;
			}
		}

		public NPopupInfo(string popup_path, NSceneStage popup_stage, float fWait)
		{
			m_path = popup_path;
			m_stage = popup_stage;
			fWaitTime = fWait;
		}

		public virtual GameObject Push()
		{
			if (NManagerBase.sm_BaseInstance != null && !string.IsNullOrEmpty(m_path))
			{
				return NManagerBase.sm_BaseInstance.PushDialog(m_path, GameLoad.CachingType.Mortality_LoadStep);
			}
			return null;
		}

		public virtual bool IsPopupScene(NSceneStage current)
		{
			return current == m_stage;
		}

		public virtual bool IsEqual(string popup_path, NSceneStage popup_stage)
		{
			// The Add_ methods refuse empty paths, so m_path is set for every entry they create.
			return m_path.Equals(popup_path) && m_stage == popup_stage;
		}
	}

	public class AdventurePopup : NPopupInfo
	{
		private int m_chpater;

		private int m_slot;

		private NLevelOfDifficulty m_lod;

		private bool m_epic;

		public AdventurePopup(string popup_path, float fWait, int chpater, int slot, NLevelOfDifficulty lod, bool epic = false)
			: base(popup_path, NSceneStage.SceneStage_Aventure, fWait)
		{
			m_chpater = chpater;
			m_slot = slot;
			m_lod = lod;
			m_epic = epic;
		}

		public override GameObject Push()
		{
			NStageData nStageData = null;
			// Epic lookups use only chapter and difficulty; slot plays no part.
			nStageData = ((!m_epic) ? NDataManager.sm_Instance.FindStageData(m_chpater, m_slot, m_lod) : NDataManager.sm_Instance.FindepicDungeonData(m_chpater, m_lod));
			if (nStageData == null)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"), null, string.Empty);
				return null;
			}
			int stageDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
			// Example: for a normal stage at depth 5, index 6 passes and index 7 shows
			// Message_Adventure_0003. Epic stages skip this limit.
			if (!m_epic && nStageData.m_StageIndex > stageDepth + 1)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0003"), null, string.Empty);
				return null;
			}
			if (NStageInstance.sm_Instance != null)
			{
				// The chosen stage is stored on the stage instance before the dialog opens.
				NStageInstance.sm_Instance.TryGameData.TryStageData = nStageData;
			}
			return base.Push();
		}
	}

	public class InfinitePopup : NPopupInfo
	{
		private bool m_IsAngelTower;

		private int m_Floor;

		public InfinitePopup(string popup_path, float fWait, bool angelTower, int floor)
			: base(popup_path, NSceneStage.SceneStage_InfiniteSelect, fWait)
		{
			m_IsAngelTower = angelTower;
			m_Floor = floor;
		}

		public override GameObject Push()
		{
			NStageData tryStageData = null;
			if (NDataManager.sm_Instance != null)
			{
				int num = 0;
				if (NInfiniteSelectManager.sm_Instance != null)
				{
					// The pattern stage index is only the fallback offset; TowerData's begin
					// index, when present, replaces it.
					num = NInfiniteSelectManager.sm_Instance.GetPatternStageIndex(m_IsAngelTower);
				}
				if (NInfiniteInven.sm_Instance != null && NInfiniteInven.sm_Instance.TowerData != null)
				{
					if (m_IsAngelTower)
					{
						num = NInfiniteInven.sm_Instance.TowerData.m_AngelStageBegin;
					}
					else
					{
						num = NInfiniteInven.sm_Instance.TowerData.m_DragonStageBegin;
					}
				}
				// Example: floor 3 with m_AngelStageBegin 100 on the angel tower looks up stage
				// 103.
				tryStageData = NDataManager.sm_Instance.FindStageData(m_Floor + num);
			}
			// These statics are written even when the lookup failed, so the dialog can see a null
			// stage.
			NStartInfiGameDlg.sm_TryStageData = tryStageData;
			NStartInfiGameDlg.sm_IsAngelTower = m_IsAngelTower;
			NStartInfiGameDlg.sm_Floor = m_Floor;
			return base.Push();
		}
	}

	public class DailyPopup : NPopupInfo
	{
		private NDailyDungeonData m_dailyDungeondata;

		private NLevelOfDifficulty m_Difficulty;

		public DailyPopup(string popup_path, float fWait, NDailyDungeonData dailyDungeonData, NLevelOfDifficulty difficulty)
			: base(popup_path, NSceneStage.SceneStage_Daily, fWait)
		{
			m_dailyDungeondata = dailyDungeonData;
			m_Difficulty = difficulty;
		}

		public override GameObject Push()
		{
			if (m_dailyDungeondata == null)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"), null, string.Empty);
				return null;
			}
			if (NDailyDungeonManager.sm_Instance != null)
			{
				NDailyDungeonManager.sm_Instance.SendData.m_selectDaily = m_dailyDungeondata;
				NDailyDungeonManager.sm_Instance.SendData.m_Difficulty = m_Difficulty;
				if (NSceneDailyDungeonRootGui.sm_Instance != null)
				{
					NSceneDailyDungeonRootGui.sm_Instance.UpdateDifficulty(m_dailyDungeondata, m_Difficulty);
					NSceneDailyDungeonRootGui.sm_Instance.Build_RewardInfo();
				}
				if (NDailyDungeonManager.sm_Instance.SendData.m_selectDaily != null)
				{
					NDailyDungeonStageData stageData = NDailyDungeonManager.sm_Instance.SendData.GetStageData();
					// If the difficulties differ, only an error is logged and sm_TryStageData
					// keeps its previous value.
					if (stageData.difficulty == NDailyDungeonManager.sm_Instance.SendData.m_Difficulty)
					{
						NStartDailyGameDlg.sm_TryStageData = NDataManager.sm_Instance.FindStageData(stageData.stageId);
					}
					else
					{
						Debug.LogError("DailyDungeonStageData not matching difficulty");
					}
				}
			}
			return base.Push();
		}
	}

	public class PostPopup : NPopupInfo
	{
		private NPostInstance postInst;

		private byte m_SelectIdx;

		public PostPopup(string popup_path, NPostInstance inst, byte selectIdx = 0, float fWait = 0.2f)
			: base(popup_path, NSceneStage.SceneStage_Lobby, fWait)
		{
			postInst = inst;
			m_SelectIdx = selectIdx;
		}

		/// <summary>
		/// Pushes nothing when no post instance was given.
		/// </summary>
		public override GameObject Push()
		{
			if (postInst == null)
			{
				return null;
			}
			return base.Push();
		}
	}

	public class AdvSchoolPopup : NPopupInfo
	{
		public AdvSchoolPopup(string popup_path, float fWait)
			: base(popup_path, NSceneStage.SceneStage_None, fWait)
		{
		}

		/// <summary>
		/// Accepts any stage outside this list, including None. PushPopupOper still requires
		/// IsPossiblePushStage before pushing.
		/// </summary>
		public override bool IsPopupScene(NSceneStage current)
		{
			switch (current)
			{
			default:
				return true;
			case NSceneStage.SceneStage_Game:
			case NSceneStage.SceneStage_GameLoading:
			case NSceneStage.SceneStage_Lottery:
			case NSceneStage.SceneStage_LotterySelect:
			case NSceneStage.SceneStage_ItemLottery:
			case NSceneStage.SceneStage_LotteryCard_10:
			case NSceneStage.SceneStage_LotteryItem_10:
			case NSceneStage.SceneStage_LobbyLoading:
			case NSceneStage.SceneStage_GameViewLoading:
			case NSceneStage.SceneStage_RegistLoading:
				return false;
			}
		}

		public override bool IsEqual(string popup_path, NSceneStage popup_stage)
		{
			return m_path.Equals(popup_path);
		}
	}
}
