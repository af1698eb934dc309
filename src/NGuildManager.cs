/*
 * Drives the guild scene. It registers the static instance, picks the top menu by guild
 * membership, records the guild stage on the session and, for members, asks for guild war info.
 * Each scene change sets NSession.ToSceneStage and then calls LoadToSceneStage from the base
 * class. Leaving pops the stage that Start pushed. The remaining methods refresh whichever guild
 * panels have live instances, or start a visit to another player.
 */
using UnityEngine;

public class NGuildManager : NManagerBase
{
    public static NGuildManager sm_Instance = null;

    public NGuildManager()
    {
    }


    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

	protected override void Start ()
    {
        sm_Instance = this;
        bool existGuild = (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild);

        // Top menu slot depends on guild membership: TopMenu_GuildGold_GF_G_R__C (the guild gold row) for members, as the
        // create/join reply sets it, TopMenu_G_R_D_H otherwise. It is set before base.Start, which may use it.
        m_TopMenu = existGuild ? NTopMenu.TopMenu_GuildGold_GF_G_R__C : NTopMenu.TopMenu_G_R_D_H;

        base.Start();

        if (NSession.sm_Session)
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Guild;
            // Pushing the guild stage here is what ChangeToPreSceneStage pops when leaving, so the
            // two calls pair up.
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }

        if (existGuild)
        {
            // Only guild members request the war summary, because non-members have no guild to ask
            // about.
            NGuildInven.sm_Instance.Start_Request_GuildWarSimpleInfo(false);
        }
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    public void ChangeToPreSceneStage()
    {
        // While a screen fade is running the call does nothing, so a second transition can't start
        // on top of the first.
        if (IsScreenFadePresent()) return;

        if (NGuildInven.sm_Instance != null)
        {
            System.DateTime dt = System.DateTime.Now;
            dt = dt.AddYears(1);

            NGuildInven.sm_Instance.LastGuildInfoTime = dt;
        }

        if (NSession.sm_Session != null)
        {
            // Goes back to the stage that was recorded before this one, not to a fixed scene.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }

        LoadToSceneStage();
    }

    public void ChangeToSendTroop()
    {
        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GuildSendTroop;
        }

        LoadToSceneStage();
    }

    public void ChangeToDetail()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Detail;
        LoadToSceneStage();
    }

    public void ChangeToVisit(ulong user_seq, string nickName)
    {
        if (NUserInstance.sm_Instance != null)
        {
            // The name comparison is case-sensitive. Trying to visit your own nickname shows a
            // notice and returns without starting the visit.
            if (string.Compare(NUserInstance.sm_Instance.m_NickName, nickName) == 0)
            {
                NOkMessageBox.OpenMessageBox(
                                NUtil.Localize("Label_Common_Notify"),
                                NUtil.Localize("ERROR_VISIT_MYSELF"),
                                null, string.Empty);

                return;
            }
        }

        if (NSession.sm_Session != null)
        {
            // The visit runs as a coroutine on the session object, not on this manager, and always
            // uses the base troop.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Visit(user_seq, nickName, TroopType.Troop_Base));
        }
    }

    /// <summary>
    /// Each panel is refreshed only if its static instance exists, so closed panels are skipped.
    /// </summary>
    public virtual void OnProcess_GuildJoinReqList()
    {
        if (NGuildInfoGui.sm_Instance != null)
        {
            NGuildInfoGui.sm_Instance.UpdateGui_GuildInfomation();
        }

        if (NGuildRequestFrameGui.sm_Instance != null)
        {
            NGuildRequestFrameGui.sm_Instance.UpdateRequestFrameGui();
        }

        if (NGuildRecommendFrameGui.sm_Instance != null)
        {
            NGuildRecommendFrameGui.sm_Instance.UpRecommendFrameGui();
        }

        if (NGuildRankFrameGui.sm_Instance != null)
        {
            NGuildRankFrameGui.sm_Instance.UpdateGuildRankFrameGui();
        }
    }

    public void AlreadyInGuild()
    {
        if (NGuildInven.sm_Instance != null)
        {
            // Requests info again for the guild the inventory already holds.
            NGuildInven.sm_Instance.Request_GuildInfo(NGuildInven.sm_Instance.GuildSeq, false);
        }
    }

    public void StartGuildInvadeGame()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GameLoading;
        LoadToSceneStage();
    }
}
