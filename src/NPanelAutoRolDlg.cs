/*
 * Lets the player pick a role for one slot of the automatic deck. Each role button sends the
 * stored slot index and its role to the open NPanelAutoDeckDlg, then closes this dialog.
 * SelectSlot has to be set before a button is clicked, because every handler reads it.
 */
using UnityEngine;

public class NPanelAutoRolDlg : NGuiBase
{
	/// <summary>
	/// Slot index passed unchanged to SetAutoRolTypeList; it stays 0 when never set.
	/// </summary>
	protected int m_SelectSlot = 0;
	
	public int SelectSlot
	{
		get { return m_SelectSlot;}
		set { m_SelectSlot = value;}
	}
	protected override void Start ()
	{
		base.Start();
	}

	public void OnClick_Rolo_Melee()
	{
		// If no deck dialog exists the choice is dropped, but this dialog still closes.
		if ((NPanelAutoDeckDlg.sm_Instance != null))
		{
			NPanelAutoDeckDlg.sm_Instance.SetAutoRolTypeList(m_SelectSlot,NPanelAutoDeckDlg.NAutoRolType.rol_melee);	
		}	
		OnClick_Close();
	}
	
	public void OnClick_Rolo_Ad()
	{
		if ((NPanelAutoDeckDlg.sm_Instance != null))
		{
			NPanelAutoDeckDlg.sm_Instance.SetAutoRolTypeList(m_SelectSlot,NPanelAutoDeckDlg.NAutoRolType.rol_ad);	
		}
		OnClick_Close();
	}
	
	public void OnClick_Rolo_Ap()
	{
		if ((NPanelAutoDeckDlg.sm_Instance != null))
		{
			NPanelAutoDeckDlg.sm_Instance.SetAutoRolTypeList(m_SelectSlot,NPanelAutoDeckDlg.NAutoRolType.rol_ap);	
		}
		OnClick_Close();
	}
	
	public void OnClick_Rolo_Support()
	{
		if ((NPanelAutoDeckDlg.sm_Instance != null))
		{
			NPanelAutoDeckDlg.sm_Instance.SetAutoRolTypeList(m_SelectSlot,NPanelAutoDeckDlg.NAutoRolType.rol_support);	
		}
		OnClick_Close();
	}
	
	public void OnClick_Rolo_Tanker()
	{
		if ((NPanelAutoDeckDlg.sm_Instance != null))
		{
			NPanelAutoDeckDlg.sm_Instance.SetAutoRolTypeList(m_SelectSlot,NPanelAutoDeckDlg.NAutoRolType.rol_tanker);	
		}
		OnClick_Close();
	}
}
