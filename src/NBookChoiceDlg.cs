/*
 * Shows the book selection dialog and routes each button to a scene. OpenBookChoice closes any
 * open instance, pushes the dialog prefab, keeps its component as the static instance and
 * refreshes it. The three book buttons set the target stage and load it, register the same prefab
 * with the popup manager for the lobby stage with a 0.2 value, and then close the dialog. The
 * collection button only pushes the collection dialog on top.
 */
using UnityEngine;

// 도감 화면에서 캐릭터/아이템/스페셜 도감 중 하나를 선택하는 팝업
// 팝업창에서 중복 호출 방지
public class NBookChoiceDlg : NGuiBase 
{
    public static NBookChoiceDlg sm_Instance = null;

	// 수집 보상이 있으면 알림을 표시한다.
	public GameObject m_NewCollection;

	/// <summary>
	/// Closing the previous instance first keeps a single dialog open; sm_Instance is only
	/// reassigned when the push returns an object.
	/// </summary>
	public static void OpenBookChoice()
	{
		if (sm_Instance != null)
			sm_Instance.OnClick_Close();

		GameObject objBookChoice = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/book/NBookChoiceDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if (objBookChoice != null)
			sm_Instance = objBookChoice.GetComponent<NBookChoiceDlg>();
		if (sm_Instance != null)
		{
			sm_Instance.UpdateGui();
		}
	}

	protected override void Start()
	{
		base.Start();
		UpdateGui();
	}

	void Update()
    {
    }

	public void UpdateGui()
	{
		// The new-collection marker is shown only when the collection inventory exists and reports
		// a new reward.
		bool bNewCollection = (NCollectionInven.sm_Instance != null) && NCollectionInven.sm_Instance.m_NewReward;
		if (m_NewCollection != null)
			m_NewCollection.SetActive(bNewCollection);
	}

    public void OnClick_HeroBook()
    {
        if (NSession.sm_Session && NManagerBase.sm_BaseInstance)
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Books;
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
        }

		if (NPopupManager.sm_Instance != null)
			NPopupManager.sm_Instance.Add_Popup("bundle/gui/book/NBookChoiceDlg.prefab",
				NSceneStage.SceneStage_Lobby, 0.2f);
		OnClick_Close();
    }
    public void OnClick_ItemBook()
    {
        if (NSession.sm_Session && NManagerBase.sm_BaseInstance)
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemBook;
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
        }
		if (NPopupManager.sm_Instance != null)
			NPopupManager.sm_Instance.Add_Popup("bundle/gui/book/NBookChoiceDlg.prefab",
				NSceneStage.SceneStage_Lobby, 0.2f);
		OnClick_Close();
	}
    public void OnClick_SpecialBook()
    {
		if (NSession.sm_Session && NManagerBase.sm_BaseInstance)
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SpecialBooks;
            NManagerBase.sm_BaseInstance.LoadToSceneStage();
        }
		if (NPopupManager.sm_Instance != null)
			NPopupManager.sm_Instance.Add_Popup("bundle/gui/book/NBookChoiceDlg.prefab", 
				NSceneStage.SceneStage_Lobby, 0.2f);
		OnClick_Close();
	}
	public void OnClick_Collection()
	{
		if (NManagerBase.sm_BaseInstance != null)
			NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/collection/NCollectionDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}
}
