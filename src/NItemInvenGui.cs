/*
 * Shows one hero card and the items it has equipped in fixed slot widgets. Each refresh clears
 * every slot, fills it from the card's equipment by the slot's item type, and toggles the ring and
 * necklace lock overlays. The unlock effect is spawned once per pending flag on the card, and the
 * flag is cleared as it is read. UpdateFlag turns true after a refresh and false whenever a
 * different card is assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class NItemInvenGui : MonoBehaviour
{
  private bool m_UpdateFlag = false;
  public bool UpdateFlag
  {
    get { return m_UpdateFlag; }
  }


  [HideInInspector]
  private NCardInstance m_CardInst;
  public NCardInstance CardInst
  {
    get { return m_CardInst; }
    set
    {
			// Assigning the same card keeps the flag, so a finished refresh still counts for it.
			if (m_CardInst != value)
			{
				m_UpdateFlag = false;
			}
      m_CardInst = value;
    }
  }

  public NUpdateCardInstInfo mCardInfo;
  public NUpdateItemInfo[] mItemInfo;

  public GameObject m_UnLockEffect;

  void Start()
  {
    ReflashHeroInfo();
  }

  void OnEnable()
  {
    StartCoroutine(UpdateItemInvenCo());
  }

	/// <summary>
	/// Runs on each enable and refreshes only when a card is set. It finishes after yielding one
	/// frame.
	/// </summary>
	public IEnumerator UpdateItemInvenCo()
	{
    if (m_CardInst != null)
    {
      ReflashItemInven();
    }

    yield return null;
	}

  public void ReflashHeroInfo()
  {
    if (m_CardInst == null)
    {
      Debug.Log("ReflashHeroInfo::m_CardInst is null");
      return;
    }

    if (mCardInfo != null)
    {
      mCardInfo.Card_Inst = m_CardInst;
    }
  }

  public void HeroSelected(bool select)
  {
    if (mCardInfo != null)
    {
      mCardInfo.SetSelected(select);
    }
  }

  public void ReflashItemInven()
  {
    for (int i = 0; i < mItemInfo.Length; ++i)
    {
      NUpdateItemInfo tmpUpdate = mItemInfo[i];
      if (tmpUpdate == null)
        continue;

      // Slots are emptied first, so with no card every slot ends up blank.
      mItemInfo[i].Item_Inst = null;
    }

    if (m_CardInst == null)
    {
      Debug.Log("ReflashItemInven::m_CardInst is null");
      return;
    }

    for (int i = 0; i < mItemInfo.Length; ++i)
    {
      NUpdateItemInfo tmpUpdate = mItemInfo[i];
      if (tmpUpdate == null)
        continue;

      mItemInfo[i].Item_Inst = m_CardInst.FindEquipItemByItemType(tmpUpdate.m_EquipType, 0);

      if (mItemInfo[i] != null)
      {
        bool bLock = false;
        bool bLockEffect = true;
        switch(mItemInfo[i].m_EquipType)
        {
        case NItemType.Ring:
          {
            bLock = m_CardInst.IsRingUnLock;
            bLockEffect = m_CardInst.IsRingUnLockEffect;
            // The effect flag is read and then cleared, so the unlock effect plays only once per
            // unlock.
            m_CardInst.IsRingUnLockEffect = false;
            break;
          }
        case NItemType.Necklace:
          {
            bLock = m_CardInst.IsNecklaceUnLock;
            bLockEffect = m_CardInst.IsNecklaceUnLockEffect;
            m_CardInst.IsNecklaceUnLockEffect = false;
            break;
          }
        default:
          {
            // Slots other than ring and necklace are always open and never show the effect.
            bLock = true;
            bLockEffect = false;
            break;
          }
        }

        if (mItemInfo[i].m_objLock)
          mItemInfo[i].m_objLock.SetActive(!bLock);

        if (bLockEffect && m_UnLockEffect != null)
        {
          GameObject tmpObj = NGuiBase.AddChild(mItemInfo[i].gameObject, m_UnLockEffect);
          if (tmpObj != null)
          {
            nItemUnLockGui tmpGui = tmpObj.GetComponent<nItemUnLockGui>();
            if (tmpGui != null)
            {
              tmpGui.InitItemUnLockGui(m_CardInst, mItemInfo[i].m_EquipType);
              tmpObj.transform.localPosition = Vector3.zero;
              tmpObj.SetActive(true);
            }
          }
        }
      }
    }

    m_UpdateFlag = true;
  }

  public NPanelEquipSelectGui AddPanelEquipSelectGui(NItemInstance itemInst)
  {
    if (itemInst == null || itemInst.ItemData == null)
      return null;

    NPanelEquipSelectGui retGui = null;

    // The equipment part index picks the slot widget, and an index outside the array returns null.
    int iEquipPart = NCardInstance.GetItemEquipPartIndex(itemInst);
    if (iEquipPart >= 0 && iEquipPart < mItemInfo.Length && mItemInfo[iEquipPart] != null)
    {
      // Create GUI
      GameObject gui = AssetLoader.LoadAsset<GameObject>("bundle/gui/item/NPanelEquipSelectGuiPreGab.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
      if (gui == null)
      {
        Debug.LogError("Gui res cant find bundle/gui/item/NPanelEquipSelectGuiPreGab.prefab");
        return null;
      }

      GameObject newObj = NGuiBase.AddChild(mItemInfo[iEquipPart].gameObject, gui);
      if (newObj != null)
      {
        retGui = newObj.GetComponent<NPanelEquipSelectGui>();
        if (mItemInfo[iEquipPart] != null && mItemInfo[iEquipPart].m_objLock && mItemInfo[iEquipPart].m_objLock.activeSelf)
          retGui.m_ItemLock = true;
      }
    }

    return retGui;
  }

  public void OnClick_OpenDetail()
  {
    // Stores the card's sequence number in the session before switching to the detail view, which
    // reads the selection from there.
    NSession.sm_Session.SelectCardGuid = m_CardInst.BaseInfo.card_seq.ToString();
    if (NItemManager.sm_Instance != null)
    {
      NItemManager.sm_Instance.ChangeToDetail();
    }
  }
}
