/*
 * Shows the chain that the evolution detail manager builds. Start asks the manager to BuildScene,
 * and the manager calls SpawnCardEnd back when its players are built. SpawnCardEnd gives each info
 * panel the card instance at the same slot number and hides panels with no card. It then turns on
 * one connector for each gap between the shown cards.
 */
using UnityEngine;

public class NSceneEvolutionDetailRootGui : NSceneRootGuiBase
{
	public static NSceneEvolutionDetailRootGui sm_Instance = null;

	public NUpdateCardInstInfo[]	m_UpdateCardInfos	= null;

	public GameObject[]			m_SpNext			= null;	//넥스트 카드


	public NSceneEvolutionDetailRootGui()
	{

	}

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		if (NSceneEvolutionDetailManager.sm_Instance != null)
		{
			NSceneEvolutionDetailManager.sm_Instance.BuildScene();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	
    public void ChangePrepScene()
	{
        if( NSceneEvolutionDetailManager.sm_Instance != null )
			NSceneEvolutionDetailManager.sm_Instance.ChangeToPreSceneStage();
	}

	public void SpawnCardEnd()
	{
		if (NSceneEvolutionDetailManager.sm_Instance == null)
			return;


        // Counts only the slots that show a card, and the connectors below use this count.
        int cntCharacter = 0;
        for (int i = 0; i < this.m_UpdateCardInfos.Length; ++i)
        {
			if (m_UpdateCardInfos[i] == null)
				continue;

			bool isActive = false;
            if (NSceneEvolutionDetailManager.sm_Instance.CardInstList != null && i < NSceneEvolutionDetailManager.sm_Instance.CardInstList.Length &&
                NSceneEvolutionDetailManager.sm_Instance.CardInstList[i] != null)
            {
				m_UpdateCardInfos[i].Card_Inst = NSceneEvolutionDetailManager.sm_Instance.CardInstList[i];
                isActive = true;
                ++cntCharacter;
			}

			m_UpdateCardInfos[i].gameObject.SetActive(isActive);
        }

        // Three cards turn on the first two m_SpNext objects and a single card turns on none. The
        // count ignores which slots are filled, so the connectors always light from index 0.
        int cntNext = cntCharacter - 1;
        for (int i = 0; i < this.m_SpNext.Length; ++i)
        {
            bool isActive = false;
            if (i < cntNext)
                isActive = true;

            if (m_SpNext[i] != null)
                m_SpNext[i].SetActive(isActive);

        }
	}

}
