/*
 * Scene manager for survival mode. On Start it records the current stage as the load target, marks
 * survival as the current stage and pushes it onto the session's stage stack. Each navigation
 * method sets a target stage and calls LoadToSceneStage, returning early while a screen fade is
 * present. ChangeToPreSceneStage pops the stack to choose its target.
 */
using UnityEngine;

using System.Xml.Serialization;


public class NSurvivalManager : NManagerBase
{
    public static NSurvivalManager sm_Instance;

	// Use this for initialization
	protected override void Awake ()
    {
        base.Awake();
        sm_Instance = this;
	}
	protected override void Start ()
    {
        base.Start();

        if (NSession.sm_Session)
        {
            //시작하면서 현재 stage를 꺼내 놓도록 명령하자, 동시에 생존모드라고 바꿔놓자.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Survival;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage );
        }

        if(NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.ProcessTutorial();
        }

    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    //게임시작페이지로 가기위해..
    public void ChangeToPreSceneStage()
    {
        if (IsScreenFadePresent())
            return;
        if (NSession.sm_Session!=null)
        {
            // Pops the stage stack; without a session the existing ToSceneStage is loaded as is.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }

        LoadToSceneStage();
    }

    //덱으로 가기 위해..
    public void ChangeToSurvivalDeck()
    {
        if (IsScreenFadePresent())
            return;
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SurvivalDeck; 
        LoadToSceneStage();
    }

    //서바이벌 게임 시작
    public void StartSurvivalGame()
    {
        if (IsScreenFadePresent())
            return;
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GameLoading;
        LoadToSceneStage();
    }

    //유저 좌표 랭킹의 시즌 종료 보상 받기
    public void SurvivalSeasonReward()
    {
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_SurvivalSeasonReward());
    }
}
