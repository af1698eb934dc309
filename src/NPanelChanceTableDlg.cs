/*
 * Lets a user look up a chance table by a typed id and drill down from its columns to its infos to
 * its data, each level shown in its own sub-GUI. OnInput_ChanceTable finds the table and resets
 * the lower levels. SelectChanceInfo and SelectChanceData highlight the chosen entry and fill the
 * next level down. The instance is published in sm_Instance while it exists.
 */
using UnityEngine;

public class NPanelChanceTableDlg : NGuiBase
{
    public static NPanelChanceTableDlg sm_Instance = null;
    public UIInput m_InputChanceTable;
    public NChanceTableColumnGui m_ChanceTableColumnGui;
    public NChanceTableInfoGui m_ChanceTableInfoGui;
    public NChanceTableDataGui m_ChanceTableDataGui;
    public UILabel m_TxInvenType;

    protected NChanceTable m_ChanceTable = null;
    protected int m_SelectColumn = 0;
    protected int m_SelectInfo = 0;

    protected void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    public void OnInput_ChanceTable()
    {
        int chancetableId = 0;

        if (m_InputChanceTable != null)
        {
            // Text that cannot be parsed, or a missing input field, leaves the id at 0, which is
            // then looked up like any other id.
            int.TryParse(m_InputChanceTable.value, out chancetableId);
        }

        NChanceTable chancetable = NDataManager.sm_Instance.FindChanceTable(chancetableId);

        if (chancetable != null)
        {
            UpdateChanceTable(chancetable);
        }
        else
        {
            // An unknown id opens a notice that names the id.
            NOkMessageBox.OpenMessageBox("알림", "ChanceTalbe: " + chancetableId.ToString() + " 찾을수 없습니다.");
        }
    }

    void UpdateChanceTable(NChanceTable chanceTable)
    {
        // Nothing changes unless all three sub-GUIs and the table exist.
        if (m_ChanceTableColumnGui == null || m_ChanceTableDataGui == null || m_ChanceTableInfoGui == null || chanceTable == null)
            return;

        m_ChanceTable = chanceTable;

        m_SelectColumn = 0;
        m_SelectInfo = 0;

        if (m_TxInvenType != null)
        {
            m_TxInvenType.text = m_ChanceTable.m_RewardReposit.ToString();
        }

        m_ChanceTableColumnGui.UpdateChanceTableColumnGui(m_ChanceTable);
        // The info and data lists are cleared because they belong to the previous selection.
        m_ChanceTableInfoGui.ClearScrollView();
        m_ChanceTableDataGui.ClearScrollView();
    }

    public void SelectChanceInfo(int columnId)
    {
        if (m_ChanceTable == null)
            return;

        //선택된 Column Id에 해당되는 ChanceInfo ID를 리스트로 뽑아온 다음에, 해당 Info GUI를 업데이트 한다.
        if (m_ChanceTableColumnGui != null)
        {
            for (int i = 0; i < m_ChanceTableColumnGui.mGrid.transform.childCount; i++)
            {
                NChanceTableColumnObj coulmnObj = m_ChanceTableColumnGui.mGrid.transform.GetChild(i).GetComponent<NChanceTableColumnObj>();

                if (coulmnObj != null && coulmnObj.ChanceColumn != null)
                {
                    // Column ids are compared one above the argument: columnId 0 highlights the
                    // column whose m_ColumnId is 1. The info GUI below receives columnId
                    // unchanged.
                    coulmnObj.SetSelected(coulmnObj.ChanceColumn.m_ColumnId == columnId + 1);
                }
            }

        }

        if (m_ChanceTableInfoGui != null)
        {
            m_ChanceTableInfoGui.UpdateChanceTableInfoGui(m_ChanceTable, columnId);
        }
    }

    public void SelectChanceData(int dataId)
    {
        if (m_ChanceTableInfoGui != null)
        {
            for (int i = 0; i < m_ChanceTableInfoGui.mGrid.transform.childCount; i++)
            {
                NChanceTableInfoObj infoObj = m_ChanceTableInfoGui.mGrid.transform.GetChild(i).GetComponent<NChanceTableInfoObj>();

                if (infoObj != null && infoObj.ChanceInfoData != null)
                {
                    // The info whose data id equals dataId is highlighted and all the others are
                    // cleared.
                    infoObj.SetSelected(infoObj.ChanceInfoData.m_DataId == dataId);
                }
            }
        }

        if (m_ChanceTableDataGui != null)
        {
            //선택된 Info에 대한 Data를 찾아오고, 해당 DataGui를 업데이트 한다.
            NChanceTableData foundData = NDataManager.sm_Instance.FindChanceTableData(dataId);

            // The data GUI receives the stored table's reward repository together with the data
            // found for dataId.
            m_ChanceTableDataGui.UpdateChanceTableDataGui(m_ChanceTable.m_RewardReposit, foundData);
        }
    }
}
