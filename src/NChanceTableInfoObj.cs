/*
 * Shows one chance info entry as a row with its data id and percentage, and sends clicks to the
 * chance table dialog with that data id. The ChanceInfoData setter redraws the row, and
 * SetSelected controls the highlight.
 */
using UnityEngine;

public class NChanceTableInfoObj : MonoBehaviour
{
	protected NChanceTable.NChanceInfoData m_ChanceInfoData;
	public NChanceTable.NChanceInfoData ChanceInfoData
	{
		get
		{
			return m_ChanceInfoData;
		}

		// Assigning null keeps the previous labels, because a redraw happens only for a non-null
		// value.
		set
		{
			m_ChanceInfoData = value;
			if (m_ChanceInfoData != null)
			{
				UpdateChanceTableInfoObj();
			}
		}
	}


	public UILabel m_TxDataId = null;
	public UILabel m_TxChance = null;

	public UISprite m_SpSelected = null;

	private void Start()
	{
	}

	//=====================================================================================
	// UI
	//=====================================================================================

	private void UpdateChanceTableInfoObj()
	{
		if (m_ChanceInfoData == null) return;

		if (m_TxDataId != null)
		{
			m_TxDataId.text = m_ChanceInfoData.m_DataId.ToString();
		}

		if (m_TxChance != null)
		{
			// The chance is printed with a percent sign after it, so 12.5 shows as "12.5%".
			m_TxChance.text = m_ChanceInfoData.m_Chance.ToString() + "%";
		}

		// A redraw always clears the highlight, and the dialog sets it again through SetSelected.
		SetSelected(false);
	}

	public void OnClick_ChanceTableInfo()
	{
		if (NPanelChanceTableDlg.sm_Instance != null)
		{
			// The dialog gets the data id itself, not the row's position in the list.
			NPanelChanceTableDlg.sm_Instance.SelectChanceData(m_ChanceInfoData.m_DataId);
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
