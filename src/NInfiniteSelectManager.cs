/*
 * Scene manager for the infinite tower selection screen. It exposes itself through sm_Instance,
 * which is set in Awake and cleared in OnDestroy; the drag handler and the tower spin reach it
 * that way. Start records this screen on the session's scene stack, runs the tutorial and pushes
 * popups. Update asks the tower inventory for tower info every frame. MoveHeightCamera places the
 * camera on the floor the player has reached in the active tower. CreateOpenPotalEffect keeps at
 * most one portal effect alive, and OnDestroy removes it.
 */
using UnityEngine;


public class NInfiniteSelectManager : NManagerBase {
    public static NInfiniteSelectManager sm_Instance = null;

    public NInfiniteTowerSpin   m_TowerSpin;
    public NMainCamera  m_MainCamera;

    public Vector3      m_CamTargetOffset;
    public Vector3      m_CamOffset;

    public Vector2      m_CamHeightMinMax;

    public GameObject[]     m_AngelOpenPotalEff;
    public GameObject       m_DragonOpenPotal;
    public GameObject[]     m_AngelTowerFloorList;
    public GameObject[]     m_DragonTowerFloorList;

    /// <summary>
    /// The single live portal effect. Each CreateOpenPotalEffect call replaces it, and it is
    /// destroyed together with the manager.
    /// </summary>
    GameObject          m_OpenPotalEffect;

    [HideInInspector]
    bool        m_currentFloor; // 현재층에서 열지 여부 판단용

    override protected void Awake() {
        base.Awake();
        sm_Instance             = this;

        // True makes the first MoveHeightCamera call snap the camera to its spot instead of moving
        // or setting it.
        m_currentFloor = true;
    }

	override protected void Start () {
        base.Start();

        // 현재 씬 스택에 저장.
        if(NSession.sm_Session) {
            // ToSceneStage takes the old CurrentStage before it is overwritten. The value pushed
            // onto the stack is this selection screen.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_InfiniteSelect;
            NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
        }

        //  튜토리얼 처리
        if (NUserInstance.sm_Instance)
        {
            NUserInstance.sm_Instance.ProcessTutorial();
        }

		if( NPopupManager.sm_Instance != null ) {
            NPopupManager.sm_Instance.PushPopup();
        }
    }

	override protected void OnDestroy () {
        // 포탈 이팩트 파괴
        if(m_OpenPotalEffect != null) {
            GameObject.Destroy(m_OpenPotalEffect);
            m_OpenPotalEffect = null;
        }


        base.OnDestroy();
        // The static is cleared only after base teardown, so other components see null from then
        // on.
        sm_Instance = null;
    }

    protected override void Update() {
        base.Update();

        if(NInfiniteInven.sm_Instance != null) {
            // Called once per frame. Whether a request actually goes out each time is decided
            // inside NInfiniteInven.
            NInfiniteInven.sm_Instance.Request_InfinityTowerInfo();
        }
    }

    public void ChangeToPreSceneStage() {
        // Leaving is refused while a screen fade is present, so a repeated press during the
        // transition does not pop the stack a second time.
        if( IsScreenFadePresent() ) {
			return;
		}
        if(NSession.sm_Session != null){
            // The popped stage becomes the load target. When there is no session, LoadToSceneStage
            // still runs with whatever target was already set.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }
        LoadToSceneStage();
	}

    public void ChangeToHero() {
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;
        LoadToSceneStage();
	}


    public void MoveHeightCamera(bool move) {
        if(m_MainCamera == null) {
            return;
        }

        int cur_floor = 0;
        GameObject handle_floor = null;
        
        // LastTower selects the angel floors and the Infinity depth; otherwise the dragon floors
        // and the Dragon depth are used.
        if(NConfigManager.LastTower) {         // 천사의 제단
            cur_floor = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Infinity);
            
            if(m_AngelTowerFloorList != null) {
                // Depth is capped at the last floor. For example, depth 12 with 10 floors uses
                // index 9.
                if(cur_floor >= m_AngelTowerFloorList.Length) {
                    cur_floor = m_AngelTowerFloorList.Length - 1;
                }
                handle_floor = m_AngelTowerFloorList[cur_floor];
            }
        }
        else {                                  // 용의제단
            cur_floor = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Dragon);

            if(m_DragonTowerFloorList != null) {
                if(cur_floor >= m_DragonTowerFloorList.Length) {
                    cur_floor = m_DragonTowerFloorList.Length - 1;
                }
                handle_floor = m_DragonTowerFloorList[cur_floor];            
            }
        }

        // If no floor object is found, both points stay at the origin and only their y values are
        // clamped below.
        Vector3 target_pos         = Vector3.zero;
        Vector3 cam_pos            = Vector3.zero;
        
        if(handle_floor != null) {
            // target_pos is built from m_CamOffset and later assigned to CamPos, while cam_pos
            // uses m_CamTargetOffset and is assigned to CamTarPos.
            target_pos         = handle_floor.transform.position + m_CamOffset;
            cam_pos            = handle_floor.transform.position + m_CamTargetOffset;
        }

        // The same height range as dragging, so floor moves and drags stay within one band.
        cam_pos.y = Mathf.Clamp(cam_pos.y, m_CamHeightMinMax.x, m_CamHeightMinMax.y);
        target_pos.y = Mathf.Clamp(target_pos.y, m_CamHeightMinMax.x, m_CamHeightMinMax.y);
        
        // The first call snaps the camera directly. After that, move true animates the camera (the
        // tower spin passes true when it finishes), and move false assigns both points and applies
        // them at once.
        if(m_currentFloor) {
            m_MainCamera.SetCameraDirectMove(target_pos, cam_pos);
            m_currentFloor = false;
        }
        else {
            if(move) {
                m_MainCamera.SetCameraMove(target_pos, cam_pos, false);
            }
            else {
                m_MainCamera.CamPos = target_pos;
                m_MainCamera.CamTarPos = cam_pos;
                m_MainCamera.ApplyCamPosition();
            }
        }
    }

    /// <summary>
    /// 타워 정보에 따른 패턴 스테이지 시작 인덱스.
    /// </summary>
    public virtual int GetPatternStageIndex(bool isAngel)
    {
        // Returns 0 when the inventory or tower data is missing. Callers cannot tell that apart
        // from a real start index of 0.
        if (NInfiniteInven.sm_Instance != null && NInfiniteInven.sm_Instance.TowerData != null )
        {
            if (isAngel)
            {
                return (NInfiniteInven.sm_Instance.TowerData.m_AngelStageBegin);
            }
            else
            {
                return (NInfiniteInven.sm_Instance.TowerData.m_DragonStageBegin);
            }
        }
        return 0;
    }

    //-----------------------------------
    //   이팩트 만들기
    //-----------------------------------
    public GameObject   CreateOpenPotalEffect(bool IsAngelTower, NAttribute attribute) {
        // The previous effect is destroyed first so that only one exists. The returned object is
        // still tracked here and will be destroyed by the next call or by OnDestroy.
        if(m_OpenPotalEffect != null) {
            GameObject.Destroy(m_OpenPotalEffect);
            m_OpenPotalEffect = null;
        }

        if(IsAngelTower) {
            // Angel effects are indexed Fire 0, Water 1, Wind 2, Earth 3, Dark 4, Light 5. A
            // missing slot or any other attribute returns null.
            switch(attribute) {
            case NAttribute.Fire:   if(m_AngelOpenPotalEff.Length > 0 && m_AngelOpenPotalEff[0] != null) {m_OpenPotalEffect = GameObject.Instantiate(m_AngelOpenPotalEff[0]);} break;
            case NAttribute.Water:  if(m_AngelOpenPotalEff.Length > 1 && m_AngelOpenPotalEff[1] != null) {m_OpenPotalEffect = GameObject.Instantiate(m_AngelOpenPotalEff[1]);} break;
            case NAttribute.Wind:   if(m_AngelOpenPotalEff.Length > 2 && m_AngelOpenPotalEff[2] != null) {m_OpenPotalEffect = GameObject.Instantiate(m_AngelOpenPotalEff[2]);} break;
            case NAttribute.Earth:  if(m_AngelOpenPotalEff.Length > 3 && m_AngelOpenPotalEff[3] != null) {m_OpenPotalEffect = GameObject.Instantiate(m_AngelOpenPotalEff[3]);} break;
            case NAttribute.Dark:   if(m_AngelOpenPotalEff.Length > 4 && m_AngelOpenPotalEff[4] != null) {m_OpenPotalEffect = GameObject.Instantiate(m_AngelOpenPotalEff[4]);} break;
            case NAttribute.Light:  if(m_AngelOpenPotalEff.Length > 5 && m_AngelOpenPotalEff[5] != null) {m_OpenPotalEffect = GameObject.Instantiate(m_AngelOpenPotalEff[5]);} break;
            }
        }
        else {
            // The dragon tower uses one effect whatever the attribute.
            if(m_DragonOpenPotal != null) {
                m_OpenPotalEffect = GameObject.Instantiate(m_DragonOpenPotal);
            }
        }
        return m_OpenPotalEffect;
    }
}
