using UnityEngine;

public class NRtGuildManager : NGuildManager
{
    public string m_InBattlePath;
    public GameObject m_StageProb;

    public string m_NoneGuildMenberGuiPath;

    /// <summary>
    /// Index is the guild level, clamped by CreateGuildLobby: a level at or past the list length
    /// uses slot 0, so slot 0 must hold the top-level lobby look.
    /// </summary>
    public string[] m_GuildLobbyPathList;			// Idx 별 길드 로비 겉 모양은 클랜 레벨이 Max일 경우 Max 까지만 UI 변경되며 그 이후는 Max의 클랜레벨 UI를 동일하게 적용시킨다.

    protected NGuildLobby m_GuildLobby;				// 길드 로비 겉모양
    public NGuildLobby GuildLobby { get { return m_GuildLobby; } }
    protected int m_GuildLobbyIdx;					// 길드 로비 구분값은 길드 Lv

    float m_UpdateAcc = 0.0f;

    //=========================================================================================================
    protected override void Start()
    {
        base.Start();

        // -1 never equals a computed index (always 0 or a guild level), so the first
        // CreateGuildLobby call always reaches the load step.
        m_GuildLobbyIdx = -1;

        // Runs before the guild info requests below, so the lobby built here reflects the level
        // already held in NGuildInven.
        CreateGuildLobby();

        // 카드 덱
        if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.DirtyFlag == true)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardInvenInfo());

        // Without a guild inventory nothing is requested, and the lobby above falls back to index
        // 0.
        if (NGuildInven.sm_Instance != null)
        {
            if (NGuildInven.sm_Instance.ExistGuild)         // 길드에 가입 되어있는 상태
            {
                // 길드 자신의 정보 업데이트
                NGuildInven.sm_Instance.Request_GuildMyInfoUpdate(false);

                // 각종 정보 요청
                Request_Infos();
            }
        }
    }
    
    // 각종 길드정보 업데이트 (기본 정보는 GuildInven에 들어있는 상태)
    public void Request_Infos()
    {
        // 길드에 가입되어 있는지 확인
        if (NGuildInven.sm_Instance == null || NGuildInven.sm_Instance.ExistGuild == false)
            return;

        // 길드 연구소 정보 요청
        NGuildInven.sm_Instance.Request_GuildLabInfo(false, NGuildLaboratory.Max);          // 현재 연구소 하나만 존재하는데 길드 스킬까지는 구조가 잡혀있어서 우선 유지

        // 길드 스킬 정보 요청
        NGuildInven.sm_Instance.Request_GuildSkillInfo(false, 0);

        // 길드 훈련장 정보 요청
        NGuildInven.sm_Instance.Request_GuildTrainingInfo(false);
    }

    //=========================================================================================================
    protected override void Update()
    {
        // Each frame asks for the player's own guild info even when not in a guild, so joining is
        // picked up; the remaining requests run only for members.
        base.Update();

        if (NGuildInven.sm_Instance == null)
            return;

        // 길드 자신의 정보 업데이트
        NGuildInven.sm_Instance.Request_GuildMyInfoUpdate(false);

        if (NGuildInven.sm_Instance.ExistGuild == false)
            return;

        // 출석 및 보상 정보 업데이트
        NGuildInven.sm_Instance.Request_Guild_AttendenceAndRewardInfo();

        // 가입신청 업데이트
        NGuildInven.sm_Instance.Request_GuildMemberNotify();
    }

    // =======================================================================================
    // 길드 로비 설정
    public void CreateGuildLobby()
    {
        // Index 0 doubles as the non-member look and the clamp target for levels past the list.
        int index = 0;
        if (NGuildInven.sm_Instance != null)
        {
            if (NGuildInven.sm_Instance.ExistGuild == false)
                index = 0;
            else
                index = NGuildInven.sm_Instance.GuildLevel;
        }

        // 기존과 동일하다면 변경하지 않아도 된다.
        if (m_GuildLobbyIdx == index)
            return;
        // 비어 있다면 넘어간다.
        if (m_GuildLobbyPathList == null || m_GuildLobbyPathList.Length <= 0)
            return;
        // 제한을 넘어서면 Max로 변경한다.
        m_GuildLobbyIdx = index < m_GuildLobbyPathList.Length ? index : 0;    // Idx 0이 Max이다.

        // 컨텐츠 적용
        if (string.IsNullOrEmpty(m_GuildLobbyPathList[m_GuildLobbyIdx]) == false)
        {
            // 원래 있던 것을 삭제 시킨다.
            if (m_GuildLobby != null)
            {
                // The old lobby is destroyed only when the new path is non-empty; with an empty
                // path the previous lobby stays while the index still changes.
                Destroy(m_GuildLobby.gameObject);
                m_GuildLobby = null;
            }

            // 로드
            GameObject obj = AssetLoader.LoadAsset<GameObject>(m_GuildLobbyPathList[m_GuildLobbyIdx], true, GameLoad.CachingType.Mortality_LoadStep);
            // If the load or instantiate fails, the lobby stays null but the index is kept, so the
            // same level is not retried until the index changes.
            if (obj != null)
            {
                GameObject subObj = Instantiate(obj);
                if (subObj != null)
                    m_GuildLobby = subObj.GetComponent<NGuildLobby>();
            }
        }
    }
    // =============================================================================================================
    public override void SetMainGui()
    {
        // No guild inventory is treated as not being in a guild, which shows the non-member
        // screen.
        bool isExistGuild = false;
        if (NGuildInven.sm_Instance != null)
            isExistGuild = NGuildInven.sm_Instance.ExistGuild;

        // 기존의 UI 삭제
        if (m_MainGui != null)
        {
            // The old screen is removed before the new one is chosen, so with no prefab or path
            // nothing is shown.
            Destroy(m_MainGui);
            m_MainGui = null;
        }
        
        // 길드 가입 여부에 따라 다른 화면 출력
        if (isExistGuild == true)       // 길드 가입 상태
        {
            // A set prefab takes priority over the path string.
            if (m_MainGuiPrefab != null)
                m_MainGui = SetMainGui(m_MainGuiPrefab);
            else if (string.IsNullOrEmpty(m_MainGuiPath) == false)
                m_MainGui = SetMainGui(m_MainGuiPath);
        }
        else                                                        // 길드에 가입 되어 있지 않은 상태
        {
            if (string.IsNullOrEmpty(m_NoneGuildMenberGuiPath) == false)
                m_MainGui = SetMainGui(m_NoneGuildMenberGuiPath);
        }
    }
    // =============================================================================================================
    public override void OnNotify_SimpleTap(GameObject pickedObject)
    {
    }
}
