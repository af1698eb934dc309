/*
 * Lists the distinct monster cards a stage spawns, as cells in a scroll grid. A caller sets
 * m_StageData and calls StartUpdateGui. The coroutine waits for the end of the frame and clears
 * the grid. It then walks every spawn wave, its troops and their cards through the data manager,
 * cloning the template object once per card index. Show toggles that template object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NStageMonsterFrame : MonoBehaviour
{
    [HideInInspector]
    public NStageData m_StageData;

    /// <summary>
    /// Template cloned for each card cell; Show may deactivate it, so each clone is activated
    /// explicitly.
    /// </summary>
    public GameObject m_SpawnMonsterBase;

    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;
    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
    }

    public void StartUpdateGui()
    {
        StopCoroutine("UpdateGui");
        StartCoroutine(UpdateGui());
    }

    public void Show(bool show)
    {
        if (m_SpawnMonsterBase != null)
        {
            m_SpawnMonsterBase.gameObject.SetActive(show);
        }
    }

    public void ClearCardGrid()
    {
        if (m_Grid == null)
            return;

        // Destroy is deferred to the end of the frame, so childCount stays constant during the
        // loop; DetachChildren then empties the grid at once, so the following Reposition ignores
        // the doomed cells.
        for (int grid = 0; grid < m_Grid.transform.childCount; grid++)
        {
            Transform cardTr = m_Grid.transform.GetChild(grid);
            Destroy(cardTr.gameObject);
        }
        m_Grid.transform.DetachChildren();
    }

    IEnumerator UpdateGui()
    {
        yield return new WaitForEndOfFrame();

        ClearCardGrid();

        if (m_StageData == null)
            yield break;

        if (m_Grid == null)
            yield break;

        if (m_SpawnMonsterBase == null)
            yield break;

        List<NCardData> spawnCardList = new List<NCardData>();
        foreach (NSpawnTroopData spawnTroopData in m_StageData.m_SpawnWaveTroopList)
        {
            foreach (int troop in spawnTroopData.m_TroopList)
            {
                // A zero entry marks an empty troop or card id and is skipped, as are ids the data
                // manager cannot find.
                if (troop == 0)
                    continue;

                NTroopData troopData = null;
                if (NDataManager.sm_Instance != null)
                    troopData = NDataManager.sm_Instance.FindTroopData(troop);

                if (troopData == null)
                    continue;

                foreach (int card in troopData.m_CardList)
                {
                    if (card == 0)
                        continue;

                    NCardData cardData = null;
                    if (NDataManager.sm_Instance != null)
                        cardData = NDataManager.sm_Instance.FindCardData(card);

                    if (cardData == null)
                        continue;

                    // Duplicates are dropped by m_CardIndex in first-seen order: troops with cards
                    // 5, 7 and 7, 9 give three cells, for 5, 7 and 9.
                    bool findFlag = false;
                    foreach (NCardData spawnCard in spawnCardList)
                    {
						if (spawnCard.m_CardIndex == cardData.m_CardIndex)
						{
							findFlag = true;
							break;
						}
                    }

                    if (findFlag == false)
                    {
                        spawnCardList.Add(cardData);

                        GameObject cellObject = NGuiBase.AddChild(m_Grid.gameObject, m_SpawnMonsterBase, false);
                        if (cellObject != null)
                        {
                            cellObject.SetActive(true);
                            NUpdateCardInstInfo updateCardData = cellObject.GetComponent<NUpdateCardInstInfo>();
                            if (updateCardData != null)
                            {
                                updateCardData.Card_Data = cardData;
                            }
                        }
                    }
                }
            }
        }

        // Reposition
        m_Grid.Reposition();
        // Runs after Grid.Reposition, so the scroll view resets against the new layout.
        m_ScrollView.ResetPosition();
    }
}
