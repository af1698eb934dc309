/*
 * Manages the card book scene: Start marks the books stage as current and pushes it, requests the
 * user's existed-card list and reports NAccount1st.Book through Account1stDone. The change methods
 * set a target stage and load it. The back action loads the stage popped from the session stack
 * and does nothing while a screen fade is present.
 */
using UnityEngine;

public class NGameBooksManager : NManagerBase 
{
    public static NGameBooksManager sm_Instance = null;

    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
		if (NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Books;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}

		if (NUserInstance.sm_Instance != null)
			NUserInstance.sm_Instance.RequestExistedCardList(false);

		if (NUserInstance.sm_Instance != null)
			NUserInstance.sm_Instance.Account1stDone(NAccount1st.Book);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    protected override void Update()
    {
        base.Update();
    }

    public void ChangeToItemCombine()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemCombine;
        LoadToSceneStage();
    }

    public void ChangeToDetail()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_BooksDetail;
        LoadToSceneStage();
    }

    public void ChangeToPreSceneStage()
    {
        if (IsScreenFadePresent())
            return;

        if (NSession.sm_Session != null)
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();

        LoadToSceneStage();
    }
}
