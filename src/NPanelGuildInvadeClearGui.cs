/*
 * Shows the guild invade clear result as a grade worked out from how many entries are left in the
 * enemy manager's player list. It lights a row of grade objects up to that grade and one matching
 * label. Start builds the display once. DestroySelf closes the panel and moves the game on to the
 * reward state.
 */
using UnityEngine;

[AddComponentMenu("NTLG/UI/GuildInvade/NPanelGuildInvadeClearGui")]
public class NPanelGuildInvadeClearGui : MonoBehaviour
{
    public GameObject[] m_GradeObjList;
    public GameObject[] m_GradeLabelObjList;

    #region UNITY_FUNCTION
    void Start()
    {
        // 스테이지 성공에 대한 정보를 보여준다.
        UpdateGuildInvadeClearGui();
    }

    // Update is called once per frame
    void Update()
    {
    
    }
    #endregion UNITY_FUNCTION

    public void DestroySelf()
    {
        // Unity destroys the object at the end of the frame, so the state change below still runs
        // in this call.
        Destroy(this.gameObject);

        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.SetGameState(NGameState.NGameState_GameReward);
        }
    }

    private void UpdateGuildInvadeClearGui()
    {
        if (m_GradeObjList != null)
        {
            int GradeIndex = 0;
            if (NEnemyManager.sm_Instance) // PlayerList에 안들어간 놈이 등급이다.
            {
                // The grade falls as the list grows. For example, 1 entry gives 3 - 1 = 2, and 0
                // entries gives the maximum of 3. With no enemy manager the grade stays 0.
                GradeIndex = 3 - NEnemyManager.sm_Instance.m_PlayerList.Count;
            }
            if (GradeIndex < 0)
            {
                GradeIndex = 0;
            }

            // This check only clamps when the grade is strictly above the array length. A grade
            // equal to the length is kept, and every grade object is switched on.
            if (GradeIndex > m_GradeObjList.Length)
            {
                GradeIndex = m_GradeObjList.Length - 1;
            }

            for (int i = 0; i < m_GradeObjList.Length; ++i)
            {
                if (m_GradeObjList[i] == null)
                {
                    continue;
                }

                if (i < GradeIndex)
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
            int GradeIndex = 0;
            if (NEnemyManager.sm_Instance) // PlayerList에 안들어간 놈이 등급이다.
            {
                GradeIndex = 3 - NEnemyManager.sm_Instance.m_PlayerList.Count;
            }
            if (GradeIndex < 0)
            {
                GradeIndex = 0;
            }

            // Here the grade must be a valid index, so a value equal to the length is also clamped
            // down to the last label.
            if (GradeIndex >= m_GradeLabelObjList.Length)
            {
                GradeIndex = m_GradeLabelObjList.Length - 1;
            }

            for (int i = 0; i < m_GradeLabelObjList.Length; ++i)
            {
                if (m_GradeLabelObjList[i] == null)
                {
                    continue;
                }

                m_GradeLabelObjList[i].SetActive(false);
            }

            // The first pass turns every label off, so this pass leaves at most one label showing.
            // With grade 2, only label index 2 is shown.
            for (int i = 0; i < m_GradeLabelObjList.Length; ++i)
            {
                if (m_GradeLabelObjList[i] == null)
                {
                    continue;
                }

                if (i == GradeIndex)
                {
                    m_GradeLabelObjList[i].SetActive(true);
                    break;
                }
            }
        }
    }      
}
