/*
 * Shows the invade clear result using the enemy manager's wave index as the grade. It switches on
 * grade objects below that index and one label at that index. DestroySelf removes the panel and
 * sets the game state to reward.
 */
using UnityEngine;

[AddComponentMenu("NTLG/UI/Invade/NPanelInvadeClearGui")]
public class NPanelInvadeClearGui : MonoBehaviour
{
    public GameObject[] m_GradeObjList;
    public GameObject[] m_GradeLabelObjList;


    #region UNITY_FUNCTION
    void Start()
    {
        UpdatePanelInvadeClearGui();
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion UNITY_FUNCTION

    public void DestroySelf()
    {
        // Destroy is deferred to the end of the frame, so the state change still happens after it.
        Destroy(this.gameObject);

        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameReward);
        }
    }

    private void UpdatePanelInvadeClearGui()
    {
        if (m_GradeObjList != null)
        {
            int iGradeIndex = 0;
            if (NEnemyManager.sm_Instance)
            {
                // The wave index is used as is, with no clamping. If it is 2, grade objects 0 and
                // 1 are shown and the rest are hidden.
                iGradeIndex = NEnemyManager.sm_Instance.m_WaveIndex;
            }

            for (int i = 0; i < m_GradeObjList.Length; ++i)
            {
                if (m_GradeObjList[i] == null)
                {
                    continue;
                }

                if (i < iGradeIndex)
                {
                    m_GradeObjList[i].SetActive(true);
                }
                else
                {
                    m_GradeObjList[i].SetActive(false);
                }
            }
        }

        if (m_GradeLabelObjList != null)
        {
            int iGradeIndex = 0;
            if (NEnemyManager.sm_Instance)
            {
                // If the index is at or beyond the label count, no label matches in the loop
                // below, so every label stays hidden.
                iGradeIndex = NEnemyManager.sm_Instance.m_WaveIndex;
            }

            for (int i = 0; i < m_GradeLabelObjList.Length; ++i)
            {
                if (m_GradeLabelObjList[i] == null)
                {
                    continue;
                }

                // Every label is hidden first, so the next loop shows at most one.
                m_GradeLabelObjList[i].SetActive(false);
            }

            for (int i = 0; i < m_GradeLabelObjList.Length; ++i)
            {
                if (m_GradeLabelObjList[i] == null)
                {
                    continue;
                }

                if (i == iGradeIndex)
                {
                    m_GradeLabelObjList[i].SetActive(true);
                    break;
                }
            }
        }
    }
}
