/*
 * Sets up a debug sync scene. Start closes the loading block and runs a coroutine that waits for
 * NDataManager, loads its data, and then prepares the players in m_PlayerList. Every present
 * player with an ability gets one built from card data 1, and all players go into the main
 * camera's chase list. The first two players get the user and enemy team flags, and the debug sync
 * GUI is refreshed last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class NSyncManager : NGameManager
{
    public NPlayer[] m_PlayerList = null;

    protected override void Start()
    {
        base.Start();

        NLoadingBlockGui.CloseLoadingBlockGui();

        StartCoroutine(BuildDataManagerCo());
    }


    private IEnumerator BuildDataManagerCo()
    {
        // 혹시 모를 싱글톤 체킹에 대비해서 대기해줌..
        while (NDataManager.sm_Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        if( NDataManager.sm_Instance != null )
        {
            // Yielding on the nested coroutine holds the steps below until loading finishes, since
            // card data is read right after.
            yield return StartCoroutine(NDataManager.sm_Instance.LoadDataCo());
        }

        NCardData debugCard = NDataManager.sm_Instance.FindCardData(1);
        if( debugCard != null )
        {
            foreach( NPlayer pPlayer in m_PlayerList )
            {
                if( pPlayer != null && pPlayer.m_Ability != null )
                {
                    // Each player gets its own card instance made from the same card data.
                    NCardInstance kCardInst = new NCardInstance( debugCard );
                    pPlayer.m_Ability.BuildAbility( kCardInst );
                }
            }
        }

        if (m_MainCamera != null)
        {
            List<GameObject> m_ChaseList = new List<GameObject>();
            foreach (NPlayer kPlayer in m_PlayerList)
                m_ChaseList.Add(kPlayer.gameObject);

            m_MainCamera.SetChaseList(m_ChaseList);
        }

        // A list shorter than two leaves the missing team flags unset.
        if (0 < m_PlayerList.Length && m_PlayerList[0] != null)
            m_PlayerList[0].SetTeamFlag(NTeamFlag.User);

        if (1 < m_PlayerList.Length && m_PlayerList[1] != null)
            m_PlayerList[1].SetTeamFlag(NTeamFlag.Enemy);

        if( NSceneDebugSyncGui.sm_Instance )
        {
            NSceneDebugSyncGui.sm_Instance.UpdateGui();
        }
    }
}
