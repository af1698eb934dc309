/*
 * Builds a scene that shows a card next to the cards one step below and above it. BuildScene runs
 * from the root GUI's Start. It looks up the session's selected card, places up to three card data
 * in slots 0 to 2 from lower to higher, and builds a player for each filled slot. It then calls
 * SpawnCardEnd on the root GUI, which reads CardInstList by the same slot numbers.
 */
using UnityEngine;


public class NSceneEvolutionDetailManager : NManagerBase
{
	public static NSceneEvolutionDetailManager sm_Instance = null;

	public NPlayer[]	m_EvolutionPlayers		= null;

	private NCardData[]			m_CardDatas;
	private NCardData			m_MainCardData;

	protected NCardInstance[]	m_CardInstList;

	public NCardInstance[]	CardInstList
	{
		get{ return m_CardInstList; }
	}


	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;

		// Both arrays have three slots, ordered from lowest stage to highest.
		m_CardInstList = new NCardInstance[3];
		m_CardDatas		= new NCardData[3];
	}

	protected override void Start()
	{
		base.Start();
		// The stage is pushed onto the session stack here so that ChangeToPreSceneStage can pop
		// back to the screen that opened this one.
		sm_Instance = this;

        if (NSession.sm_Session)
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_PromoteDetail;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	/// <summary>
	/// Does nothing while a screen fade is showing. Otherwise it pops the previous stage from the
	/// session and loads it.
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

	public void BuildScene()
	{
		if (NDataManager.sm_Instance == null)
			return;


		m_MainCardData = NDataManager.sm_Instance.FindCardData(NSession.sm_Session.m_SelectCardDataIndex);

		if (m_EvolutionPlayers == null || m_MainCardData == null)
			return;


        // 11540 승급 정보에서 아직 미출시 슬롯이 생겨서
        for (int i = 0; i < m_CardDatas.Length; ++i) 
        {
            m_CardDatas[i] = null;
        }

        // A promote index of 0 puts the main card at the top. If it has two lower stages, slots 0,
        // 1 and 2 get the lowest, the middle and the main card. If it has only one lower stage,
        // slot 0 gets that card and slot 1 the main card, and slot 2 stays empty.
        if (m_MainCardData.m_PromoteIdx == 0)
        {
            m_CardDatas[1] = NDataManager.sm_Instance.FindCardData(m_MainCardData.m_DemoteIdx); // 강
            if (m_CardDatas[1] != null)
            {
                m_CardDatas[0] = NDataManager.sm_Instance.FindCardData(m_CardDatas[1].m_DemoteIdx);  // 약
            }

            if (m_CardDatas[0] == null)
            {
                m_CardDatas[0] = m_CardDatas[1];
                m_CardDatas[1] = m_MainCardData;

            }
            else
            {
                m_CardDatas[2] = m_MainCardData;

            }
        }
        else if (m_MainCardData.m_DemoteIdx == 0)
        {
            m_CardDatas[1] = NDataManager.sm_Instance.FindCardData(m_MainCardData.m_PromoteIdx);  // 강
            if (m_CardDatas[1] != null)
            {
                m_CardDatas[0] = m_MainCardData;
                m_CardDatas[2] = NDataManager.sm_Instance.FindCardData(m_CardDatas[1].m_PromoteIdx);
            }
            else
            {
                m_CardDatas[1] = m_MainCardData;
            }
        }
        else
        {
            // A promote card whose m_bShow is false is treated as absent, so layout follows the
            // top-of-chain rule above. Otherwise slots hold demote, main and promote in that
            // order.
            NCardData srcPromoteCardData = NDataManager.sm_Instance.FindCardData(m_MainCardData.m_PromoteIdx);
            if (srcPromoteCardData != null && !srcPromoteCardData.m_bShow)
            {
                m_CardDatas[1] = NDataManager.sm_Instance.FindCardData(m_MainCardData.m_DemoteIdx); // 강
                if (m_CardDatas[1] != null)
                {
                    m_CardDatas[0] = NDataManager.sm_Instance.FindCardData(m_CardDatas[1].m_DemoteIdx);  // 약
                }

                if (m_CardDatas[0] == null)
                {
                    m_CardDatas[0] = m_CardDatas[1];
                    m_CardDatas[1] = m_MainCardData;

                }
                else
                {
                    m_CardDatas[2] = m_MainCardData;
                }
               
            }
            else
            {

                m_CardDatas[0] = NDataManager.sm_Instance.FindCardData(m_MainCardData.m_DemoteIdx);

                m_CardDatas[1] = m_MainCardData;

                m_CardDatas[2] = NDataManager.sm_Instance.FindCardData(m_MainCardData.m_PromoteIdx);
            }
            
        }


		// A slot is skipped when it has no player or no card data. Extra players beyond three are
		// skipped too.
		for (int i = 0; i < m_EvolutionPlayers.Length; ++i)
		{
			if (m_EvolutionPlayers[i] == null)
				continue;


			if (i >= m_CardDatas.Length || m_CardDatas[i] == null)
				continue;


			// Each slot gets a new card instance from its card index. The player is built from it
			// and, when it has AI, set to a standing idle pose.
			m_CardInstList[i] = new NCardInstance(m_CardDatas[i].m_CardIndex);
			m_EvolutionPlayers[i].BuildPlayer(m_CardInstList[i], false, null, false);

			if (m_EvolutionPlayers[i].m_Ai != null)
			{
				m_EvolutionPlayers[i].m_Ai.AniState_Stand(1);
				m_EvolutionPlayers[i].m_Ai.PlayAniState("idlestand", 0, 0f);
			}
		}

		if (NSceneEvolutionDetailRootGui.sm_Instance != null)
		{
			NSceneEvolutionDetailRootGui.sm_Instance.SpawnCardEnd();
		}
	}
}
