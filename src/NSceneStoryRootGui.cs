using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root screen of story mode: one chapter map at a time. Choosing a chapter covers the screen; once
/// covered (and the chapter's progress has arrived) the map and its slot buttons are rebuilt and the
/// cover is lifted.
/// </summary>
public class NSceneStoryRootGui : NSceneRootGuiBase
{
	public static NSceneStoryRootGui sm_Instance = null;

	public NWorldChapterChangePresentGui m_WorldChapterChangePresentGu;
	public string[] m_ChapterPathList;			// 챕터별 맵 프리팹
	public UIToggle[] m_ChapterToggles;
	public GameObject[] m_DiffcultyObjList;
	public GameObject m_SlotSelectGuiPrefab;
	public GameObject m_SlotSelectRoot;
	public UIToggle m_TgZoom;

	public GameObject m_StorySlotEff;
	[HideInInspector] public GameObject m_StorySlotEffObj;

	private NStoryWorldMap m_StoryWorldMap;
	private List<NStorySlotSelectGui> m_SlotSelectGuiList = new List<NStorySlotSelectGui>();

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
		// The manager's Start (the save data's chapter selection) runs before this Start when the screen is the
		// manager's main GUI; a cover already running for that chapter change stays.
		if (m_WorldChapterChangePresentGu != null && m_WorldChapterChangePresentGu.Covering == false)
			m_WorldChapterChangePresentGu.gameObject.SetActive(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void SelectChapterToggle(int chapter)
	{
		if (chapter <= 0)
			chapter = 1;
		int idx = chapter - 1;
		if (m_ChapterToggles != null && idx < m_ChapterToggles.Length && m_ChapterToggles[idx] != null)
			m_ChapterToggles[idx].value = true;
		OnClick_Chapter(chapter);
	}

	public void OnClick_Chapter(int chapter)
	{
		if (NUserInstance.sm_Instance != null)
			NUserInstance.sm_Instance.LastStoryChapter = chapter;
		OnNotify_ChapterChangePresent(false);
	}

	// false starts covering the screen; true (the cover is up) rebuilds the chapter and lifts it.
	public void OnNotify_ChapterChangePresent(bool covering, bool skipIn = false)
	{
		if (covering == false)
		{
			if (m_WorldChapterChangePresentGu != null)
				m_WorldChapterChangePresentGu.SetChapterChangePresent(true, skipIn);
			else
				OnNotify_ChapterChangePresent(true, skipIn);
			return;
		}

		// A player who has played no story yet has no saved story world; as the adventure screen takes World1
		// for None, the story screen takes the first story world.
		if (NUserInstance.sm_Instance.LastStoryWorld == (int)NAdvStageDepth.None)
			NUserInstance.sm_Instance.LastStoryWorld = (int)NAdvStageDepth.WorldStory1;
		int chapter = Mathf.Max(1, NUserInstance.sm_Instance.LastStoryChapter);
		NLevelOfDifficulty lod = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastStoryLevelOfDifficulty;
		BuildChapterMap(chapter, lod);

		if (m_WorldChapterChangePresentGu != null)
		{
			m_WorldChapterChangePresentGu.m_ToChapter = chapter - 1;
			m_WorldChapterChangePresentGu.SetChapterChangePresent(false, false);
		}
	}

	void BuildChapterMap(int chapter, NLevelOfDifficulty lod)
	{
		foreach (NStorySlotSelectGui gui in m_SlotSelectGuiList)
		{
			if (gui != null)
				Destroy(gui.gameObject);
		}
		m_SlotSelectGuiList.Clear();
		if (m_StoryWorldMap != null)
			Destroy(m_StoryWorldMap.gameObject);
		m_StoryWorldMap = null;

		if (m_ChapterPathList == null || chapter > m_ChapterPathList.Length)
			return;

		GameObject res = AssetLoader.LoadAsset<GameObject>(m_ChapterPathList[chapter - 1], true, GameLoad.CachingType.Mortality_LoadStep);
		GameObject map = res != null ? Instantiate(res) : null;
		m_StoryWorldMap = map != null ? map.GetComponent<NStoryWorldMap>() : null;
		if (m_StoryWorldMap == null || m_StoryWorldMap.m_StorySlotList == null)
			return;
		// The slots learn their chapter, slot and stage here; the slot buttons read them.
		m_StoryWorldMap.UpdateStoryWorldMap((NAdvStageDepth)NUserInstance.sm_Instance.LastStoryWorld, lod);
		if (m_SlotSelectGuiPrefab == null)
			return;

		foreach (NStorySlot slot in m_StoryWorldMap.m_StorySlotList)
		{
			if (slot == null)
				continue;
			GameObject go = NGuiBase.AddChild(m_SlotSelectRoot != null ? m_SlotSelectRoot : gameObject, m_SlotSelectGuiPrefab, false);
			NStorySlotSelectGui gui = go != null ? go.GetComponent<NStorySlotSelectGui>() : null;
			if (gui == null)
				continue;
			gui.m_AttachObj = slot.gameObject;
			gui.SetSlotName(slot.ChapterIndex, slot.StageSlot, slot.StageIndex);
			m_SlotSelectGuiList.Add(gui);
		}
	}

	public NStorySlotSelectGui FindSlotSelectGui(int slotId)
	{
		foreach (NStorySlotSelectGui gui in m_SlotSelectGuiList)
		{
			if (gui != null && gui.Slot == slotId)
				return gui;
		}
		return null;
	}

	public void OnClick_ToLobby()
	{
		if (NStoryManager.sm_Instance != null)
			NStoryManager.sm_Instance.ChangePreStage();
	}
}
