using UnityEngine;

/// <summary>
/// Story stage dialog: shows the chosen story's title, text and picture, and starts the stage.
/// </summary>
public class NStoryInfomationDlg : NGuiBase
{
	public static NStoryInfomationDlg sm_Instance = null;

	public UILabel m_Subject;
	public UILabel m_Story;
	public UISprite m_StorySprite;

	private NStoryData m_StoryData;

	public NStoryData StoryData
	{
		get { return m_StoryData; }
		set
		{
			m_StoryData = value;
			UpdateGui();
		}
	}

	void Awake()
	{
		sm_Instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	void UpdateGui()
	{
		if (m_StoryData == null)
			return;

		if (m_Subject != null)
			m_Subject.text = NUtil.Localize(m_StoryData.m_Subject);
		if (m_Story != null)
			m_Story.text = NUtil.Localize(m_StoryData.m_Story);
		if (m_StorySprite != null)
		{
			UIAtlas atlas = m_StoryData.GetAtlas();
			if (atlas != null)
				m_StorySprite.atlas = atlas;
			m_StorySprite.spriteName = m_StoryData.m_StorySprite;
		}
	}

	// The stage of this story is tried; NStageInstance checks crystals and the deck first.
	public void OnClick_StartStory()
	{
		if (m_StoryData == null || NStageInstance.sm_Instance == null || NDataManager.sm_Instance == null)
			return;

		NStageInstance.sm_Instance.TryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(m_StoryData.m_StoryIndex);
		NStageInstance.sm_Instance.SendStartStoryGame();
	}
}
