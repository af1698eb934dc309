/*
 * Handles a click on one candidate in an equipment picker. InitInfo must first set the target card
 * and item. A click clears the picker list owned by the current stage's root GUI, then rejects
 * locked rings and necklaces with a message and skips items some card already wears. Otherwise it
 * equips directly through the session. If the card already holds an item of that type, it asks for
 * confirmation instead, with the manager's OnNotifyOverlapEquip as the callback.
 */
using UnityEngine;
using Mathf = UnityEngine.Mathf;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using Color = UnityEngine.Color;

public class NPanelEquipSelectGui : MonoBehaviour
{
	private NCardInstance m_CardInst	= null;
	private NItemInstance m_ItemInst	= null;
	/// <summary>
	/// InitInfo stores this value, but the click handler never reads it.
	/// </summary>
	private int m_Slot					= 0;

	/// <summary>
	/// This is public and set from outside; while true, clicks on the item are refused.
	/// </summary>
	public bool m_ItemLock = false;	//액션 제어

	public NCardInstance CardInst
	{
		get { return m_CardInst; }
	}

	public NItemInstance ItemInst
	{
		get { return m_ItemInst; }
	}

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void OnClick_EquipSelectGui()
	{
		// Without a session, the item stage is assumed.
		NSceneStage stage = NSceneStage.SceneStage_Item;
		if (NSession.sm_Session != null)
		{
			stage = NSession.sm_Session.CurrentStage;
		}

		switch (stage)
		{
			case NSceneStage.SceneStage_Item:
				{
					if (NPanelItemViewGui.sm_Instance != null)
					{
						// The list is cleared before any check, so the picker closes even when the
						// click is then rejected.
						NPanelItemViewGui.sm_Instance.ClearPanelEquipSelectGuiList();
					}
				}
				break;
			case NSceneStage.SceneStage_HeroItem:
				{
					if (NSceneHeroItemRootGui.sm_Instance != null)
					{
						NSceneHeroItemRootGui.sm_Instance.ClearPanelEquipSelectGuiList();
					}
				}
				break;
		}

		// Locked items other than rings and necklaces return silently without a message.
		if ( m_ItemLock && m_ItemInst != null )
		{
			switch (m_ItemInst.GetItemType())
			{
			case NItemType.Ring:
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_EquLock_30"), NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_RING ));
				break;
			case NItemType.Necklace:
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_EquLock_32"), NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_NECKLACE));
				break;
			}
			
			return;
		}

		if (m_CardInst != null && m_ItemInst != null)
		{
			// A non-empty equip card GUID means some card already wears the item.
			if (m_ItemInst.m_EquipCardGuid != null && m_ItemInst.m_EquipCardGuid != string.Empty)
			{
				Debug.Log("OnClick_EquipSelectGui::Item Already equipement.");
				return;
			}

			// The lookup is by item type, so a card holds at most one equipped item per type here.
			NItemInstance equipItemInst = m_CardInst.GetEquipItem(m_ItemInst.ItemData.m_ItemType);
			if (equipItemInst == null)
			{
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemEquip(m_CardInst.m_CardGuid, m_ItemInst.m_ItemGuid, false));
			}
			else
			{
				// Both GUIDs go to the session because the yes/no callback is invoked by name with
				// no arguments.
				NSession.sm_Session.SelectCardGuid = m_CardInst.m_CardGuid;
				NSession.sm_Session.m_SelectItemGuid = m_ItemInst.m_ItemGuid;
				NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Equip_0002"), NManagerBase.sm_BaseInstance, "OnNotifyOverlapEquip");
			}
		}
		else
		{
			Debug.LogError("OnClick_EquipSelectGui::GUID not setted.");
		}
	}

	public void InitInfo(NCardInstance cardInst, NItemInstance itemInst, int nSlot = 0)
	{
		m_CardInst = cardInst;
		m_ItemInst = itemInst;
		m_Slot = nSlot;
	}
}
