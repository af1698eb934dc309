/*
 * Shows one chance table column as a row with its column id and a percentage, and reports clicks
 * to the open chance table dialog. Data comes in through the ChanceColumn setter, which redraws
 * the row, and the selection highlight is switched separately by SetSelected.
 */
using UnityEngine;

public class NChanceTableColumnObj : MonoBehaviour
{
	protected NChanceTable.NChanceColumn m_ChanceColumn;
	public NChanceTable.NChanceColumn ChanceColumn
	{
		get
		{
			return m_ChanceColumn;
		}

		// Assigning null only stores the null: the labels keep whatever they showed before.
		set
		{
			m_ChanceColumn = value;
			if (m_ChanceColumn != null)
			{
				UpdateChanceTableColumnObj();
			}
		}
	}

	public UILabel m_TxColumnId = null;
	public UILabel m_TxChance = null;

	public UISprite m_SpSelected = null;

	private void Start()
	{
	}

	//=====================================================================================
	// UI
	//=====================================================================================

	private void UpdateChanceTableColumnObj()
	{
		if (m_TxColumnId != null)
		{
			m_TxColumnId.text = m_ChanceColumn.m_ColumnId.ToString();
		}

		if (m_TxChance != null)
		{
			// The chance value is printed as it is, followed by a percent sign, so a chance of 25
			// shows as "25%".
			m_TxChance.text = m_ChanceColumn.m_Chance.ToString() + "%";
		}

		// Every redraw turns the highlight off, so a refilled row never starts out selected.
		SetSelected(false);
	}

	public void OnClick_ChanceTableColumn()
	{
		if (NPanelChanceTableDlg.sm_Instance != null)
		{
			// Column ids are turned into a zero-based index for the dialog: id 3 selects index 2,
			// and id 0 is clamped to index 0.
			NPanelChanceTableDlg.sm_Instance.SelectChanceInfo(Mathf.Clamp(m_ChanceColumn.m_ColumnId - 1, 0, m_ChanceColumn.m_ColumnId));
		}
	}

	public void SetSelected(bool selected)
	{
		if (m_SpSelected != null)
		{
			m_SpSelected.gameObject.SetActive(selected);
		}
	}
}
