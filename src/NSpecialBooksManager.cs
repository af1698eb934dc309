/*
 * Manages a book stage scene. Start records the stage on the session stack, asks the user instance
 * for its existing card list without forcing it, and reports NAccount1st.SpecialBook through
 * Account1stDone. The Change methods set the session's target stage and load it.
 */
using UnityEngine;


public class NSpecialBooksManager : NManagerBase
{
	public static NSpecialBooksManager	sm_Instance = null;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_SpecialBooks;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }

        if (NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.RequestExistedCardList(false);
        }

        if (NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.Account1stDone(NAccount1st.SpecialBook);
        }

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

    /// <summary>
    /// Goes to the item combine stage; LoadToSceneStage reads the target from ToSceneStage, so that
    /// value must be set first.
    /// </summary>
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

    /// <summary>
    /// Ignored during a screen fade. Otherwise it loads the stage popped from the session stack,
    /// which is the one pushed before this scene's own Start push.
    /// </summary>
    public void ChangeToPreSceneStage()
	{
        if (IsScreenFadePresent())
            return;

        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }

		LoadToSceneStage();
	}
}
