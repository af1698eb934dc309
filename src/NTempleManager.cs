/*
 * Manages the temple scene. On Start it records the incoming stage as ToSceneStage, makes Temple
 * the current stage and pushes it onto the session stack. ChangeToPreSceneStage pops that stack to
 * choose the destination and then loads it, and does nothing while a screen fade is present.
 */
using UnityEngine;

public class NTempleManager : NManagerBase
{
    public static NTempleManager sm_Instance = null;

    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
        if( NSession.sm_Session )
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Temple;
            NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
        }

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// 이전 씬스테이지로 이벤트가 발생했을 때 실제 변경되어야 하는 씬스테이지를 설정하는 함수.
    /// </summary>
    public void ChangeToPreSceneStage()
    {
        if (IsScreenFadePresent()) return;

        if( NSession.sm_Session != null )
        {
            // Without a session ToSceneStage is left as it was, and LoadToSceneStage still runs.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }

        LoadToSceneStage();
    }
}
