
/*
 * Guides the player through equipping one item, chosen by m_ItemMaterial, on a card of group
 * m_CardGroup in troop 1 of the base troop type. Update finds the on-screen targets for elements 0
 * and 2, caches them in the private fields and keeps m_BtnNextObj over them every frame.
 * DoNextTutoElement then clicks those same cached targets, so Update must have found them before
 * the button can do anything. Element 3 closes the adventure school dialog, hides the item scene
 * and grants the reward or requests the clear. Finishing the tutorial returns the item manager to
 * the lobby.
 */
using UnityEngine;

public class NTutoEle_Item30 : NTutoElementGui
{
    /// <summary>
    /// Material key of the item to equip. Element 0 compares it with the card's equipped item, and
    /// element 2 compares it with ItemData.m_MaterialKey.
    /// </summary>
    public int m_ItemMaterial;
    /// <summary>
    /// Card group that must receive the item, matched against m_CardData.m_CardGroup in both
    /// searches.
    /// </summary>
    public int m_CardGroup;

    /// <summary>
    /// Inventory slot that shows the item, found once at element 0. It stays null until
    /// NPanelItemInvenGui exists and holds a matching item.
    /// </summary>
    private NUpdateItemInfo m_UpdateItemInfo;
    /// <summary>
    /// Equip-select entry that pairs the card with the item, cached at element 2 for both
    /// positioning and the click.
    /// </summary>
    private NPanelEquipSelectGui m_EquipSelectGui;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        switch (m_TutoStepGui.TutoElementIndex)
        {
            case 0:
                {
                    if (NCardTroopInven.sm_Instance != null)
                    {
                        bool bEquip = false;

                        // Already-equipped check: if any card of the group already holds an item
                        // of this material, the guide has nothing left to teach.
                        NCardInstance[] cardInstList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NTroopsNo.TroopsNo_1);
                        if (cardInstList != null)
                        {
                            foreach (NCardInstance info in cardInstList)
                            {
                                if (info != null)
                                {
                                    if (info.m_CardData.m_CardGroup == m_CardGroup)
                                    {
                                        NItemInstance itemInst = info.GetEquipItemByMaterial(m_ItemMaterial);
                                        if (itemInst != null)
                                        {
                                            bEquip = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        if (bEquip == true)
                        {
                            // Jumps to the last element, index Length - 1 (for example 3 in a
                            // four-element list). The break leaves the switch, so the slot lookup
                            // below is skipped in this frame.
                            m_TutoStepGui.SetTutoElement(m_TutoStepGui.m_TutoElementList.Length - 1);
                            break;
                        }
                    }

                    // The lookup repeats each frame only until it succeeds; after that, the cached
                    // slot is reused.
                    if (m_UpdateItemInfo == null)
                    {
                        if (NPanelItemInvenGui.sm_Instance != null)
                        {
                            m_UpdateItemInfo = NPanelItemInvenGui.sm_Instance.FindItemInfoByMaterial(m_ItemMaterial);
                            if (m_BtnNextObj != null && m_UpdateItemInfo != null)
                            {
                                NUpdateItemInfo updateItemInfo = m_BtnNextObj.GetComponent<NUpdateItemInfo>();
                                if (updateItemInfo != null)
                                {
                                    // Copies the item into the next button's own NUpdateItemInfo,
                                    // so the overlay button shows the same item as the slot it
                                    // covers.
                                    updateItemInfo.Item_Inst = m_UpdateItemInfo.Item_Inst;
                                }
                            }
                        }
                    }

                    if (m_BtnNextObj != null && m_UpdateItemInfo != null)
                    {
                        // Repositioned every frame, not once, so the button follows the slot's
                        // current position.
                        m_BtnNextObj.transform.position = m_UpdateItemInfo.transform.position;
                    }
                }
                break;
            case 2:
                {
                    if (m_EquipSelectGui == null)
                    {
                        if (NPanelItemViewGui.sm_Instance != null)
                        {
                            foreach (NPanelEquipSelectGui info in NPanelItemViewGui.sm_Instance.PanelEquipSelectGuiList)
                            {
                                // An entry matches only when both its card group and its item
                                // material match; the first match wins.
                                if (info.CardInst.m_CardData.m_CardGroup == m_CardGroup && info.ItemInst.ItemData.m_MaterialKey == m_ItemMaterial)
                                {
                                    m_EquipSelectGui = info;
                                    break;
                                }
                            }
                        }
                    }
                    if (m_EquipSelectGui != null)
                    {
                        m_BtnNextObj.transform.position = m_EquipSelectGui.transform.position;
                    }
                }
                break;
        }
    }


    public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
    {
        base.BeginTutoElement(prentTutoStepGui);

        switch (m_TutoStepGui.TutoElementIndex)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                break;
            case 3:
                // Before element 3 begins, the adventure school dialog is closed if it is open.
                if (NAdventureSchoolDlgGui.sm_Instance != null)
                {
                    NAdventureSchoolDlgGui.sm_Instance.OnClick_Close();
                }
                break;
        }
    }

    public override void EndTutoElement()
    {
        base.EndTutoElement();
    }

    public override void OnFinishTutorial()
    {
        if (NItemManager.sm_Instance != null)
        {
            NItemManager.sm_Instance.ChangeToLobby();
        }
    }

    public override void OnFinishTalk()
    {
    }

    public override bool DoNextTutoElement()
    {
        switch (m_TutoStepGui.TutoElementIndex)
        {
            case 0:
                // Without a cached slot nothing is clicked, and false is returned instead of true.
                if (m_UpdateItemInfo != null)
                {
                    m_UpdateItemInfo.OnClick_ItemDetail();
                }
                else
                {
                    return false;
                }
                break;
            case 1:
                if (NPanelItemInfoDlgGui.sm_NPanelItemInfoDlgGui != null)
                {
                    // Presses Equip on the open item info dialog; nothing here checks which item
                    // that dialog shows.
                    NPanelItemInfoDlgGui.sm_NPanelItemInfoDlgGui.OnClick_Equip();
                }
                break;
            case 2:
                if (m_EquipSelectGui != null)
                {
                    // Selecting the cached entry performs the equip, and a notice is opened after
                    // it.
                    m_EquipSelectGui.OnClick_EquipSelectGui();
                    NNotice.OpenNotice("장비 장착");
                }
                else
                {
                    return false;
                }
                break;
            case 3:
                if (NSceneItemRootGui.sm_Instance != null)
                {
                    // Hides the whole item scene root before the reward or clear step.
                    NSceneItemRootGui.sm_Instance.gameObject.SetActive(false);
                }

                // 보상이 존재 할 경우 보상 처리
                if (NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null)
                    NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
                else
                {
                    // 보상이 존재 하지 않을 경우 튜토리얼 강제 클리어 처리
                    // Index가 0이 아닐 경우.
                    int reqTutorial = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
                    if (reqTutorial != 0)
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(reqTutorial));
                }
                break;
        }

        return true;
    }
}
