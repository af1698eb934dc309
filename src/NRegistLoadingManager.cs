/*
 * Queues a cut scene's asset paths for preloading during the registration loading step, and moves
 * the session to the registration stage once bundles are downloaded. Awake and OnDestroy keep the
 * static sm_Instance pointing at the live object. RegistLoad walks every step and sync of the cut
 * scene chosen by m_RegistCutSceneId and preloads each non-empty sync path, then starts the
 * download.
 */
using UnityEngine;
using System.Collections.Generic;

public class NRegistLoadingManager : NLoadingBase
{
    public static NRegistLoadingManager sm_Instance = null;

    public int m_RegistCutSceneId = 0;

    Dictionary<string, bool> m_ModelPaths = new Dictionary<string, bool>();

    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    protected override void RegistLoad()
    {
        base.RegistLoad();

        // An id of zero or less skips the cut scene, but StartDownloadAndLoad still runs.
        if (m_RegistCutSceneId > 0)
        {
            NCutSceneData csData = NDataManager.sm_Instance.FindCutSceneData(m_RegistCutSceneId);
            if (csData != null)
            {
                foreach (NCutSceneData.NCutStep eachStep in csData.m_CutStepList)
                {
                    if (eachStep == null)
                        continue;

                    foreach (NCutSceneData.NCutSync eachSync in eachStep.m_CutSyncList)
                    {
                        if (eachSync == null)
                            continue;

                        if (!string.IsNullOrEmpty(eachSync.m_SyncPath))
                        {
                            AddPreload(eachSync.m_SyncPath, false, true, GameLoad.CachingType.Mortality_LoadStep, GameLoad.LoadingType.Block);
                        }
                    }
                }
            }
        }

        // Called after the loop, so the paths queued above are already registered when loading
        // starts.
        StartDownloadAndLoad();
    }

    public override void OnNotify_OnDownLoadBundle()
    {
        // ToSceneStage is set before OnPre_Load starts because the coroutine is given that same
        // value.
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Regist;
        AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.OnPre_Load(NSession.sm_Session.ToSceneStage));
    }
}
