/*
 * Shows an item-acquired dialog. The static opener pushes the prefab, gives its component the item
 * and starts a coroutine. After waiting for the end of the frame, that coroutine puts the item
 * into the slot display and writes the acquisition message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mathf = UnityEngine.Mathf;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using Color = UnityEngine.Color;

public class NPanelGetItemDlgGui : NGuiBase
{
	public UILabel m_TxMessage = null;
	public NUpdateItemInfo m_UpdateItemInfo = null;

	[HideInInspector]
	public NItemInstance m_ItemInst = null;
	
	public static void OpenItemGetDlg(NItemInstance item_inst)
	{
		GameObject obj_dlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NPanelItemGetDlg.prefab");
		if (obj_dlg != null)
		{
			NPanelGetItemDlgGui gui = obj_dlg.GetComponent<NPanelGetItemDlgGui>();
			if (gui != null)
			{
				gui.m_ItemInst = item_inst;
				gui.StartUpdateGui();
			}
		}
	}

	public void StartUpdateGui()
	{
		// Any running fill is stopped before restarting, so repeated calls end with one update.
		StopCoroutine("UpdateGuiCo");
		StartCoroutine(UpdateGuiCo());
	}

	IEnumerator UpdateGuiCo()
	{
		// Filling waits until the end of the current frame, after OpenItemGetDlg has returned.
		yield return new WaitForEndOfFrame();

		if (m_UpdateItemInfo != null)
			m_UpdateItemInfo.Item_Inst = m_ItemInst;

		// The message is the localized format filled with the item name, with "!" appended; it is
		// skipped when no item is set.
		if (m_TxMessage != null && m_ItemInst != null)
			m_TxMessage.text = string.Format(NUtil.Localize("{0} 획득"), m_ItemInst.GetItemName()) + "!";
	}
}
