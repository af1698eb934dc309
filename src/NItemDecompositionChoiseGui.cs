/*
 * Shows the gold and ruby price of decomposing a selection of inventory items and lets the player
 * choose which currency to pay with. OpenGui pushes the dialog prefab, stores it in the static
 * sm_Instance and fills in the prices through UpdateGui. The list the dialog keeps is the same
 * list object the decomposition window passes in, not a copy. Each pay button checks whether any
 * item is grade 5 or higher and asks for one confirmation first. The chosen path then calls
 * NItemDecompositionGui.StartDecomposition and closes this dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class NItemDecompositionChoiseGui : NGuiBase
{
    /// <summary>
    /// Set only by OpenGui and cleared only by CloseMessageBox, so it refers to the most recently
    /// opened dialog.
    /// </summary>
    public static NItemDecompositionChoiseGui sm_Instance = null;

    public UILabel m_GoldValue;
    public UILabel m_RubyValue;

    [HideInInspector] private int m_GoldCost;
    [HideInInspector] private int m_RubyCost;

    /// <summary>
    /// Holds the reference passed to UpdateGui, so items added to or removed from the caller's list
    /// show up here without another call.
    /// </summary>
    [HideInInspector] private List<ulong> m_itemList;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {
    }

    public static void OpenGui(List<ulong> itemList, bool isCard = false)
    {
        // Any open OK message box is closed before this dialog is pushed.
        NOkMessageBox.CloseMessageBox();

        GameObject dlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NItemDecompositionChoisePreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if (dlg != null)
        {
            NItemDecompositionChoiseGui DecompositionChoiseGui = dlg.GetComponent<NItemDecompositionChoiseGui>();
            if (DecompositionChoiseGui)
            {
                sm_Instance = DecompositionChoiseGui;
                sm_Instance.UpdateGui(itemList, isCard);
            }
            else
            {
                // A prefab without this component is destroyed at once, and sm_Instance keeps its
                // previous value.
                Destroy(dlg);
            }
        }
    }

    public void UpdateGui(List<ulong> itemList, bool isCard = false)
    {
        // Both costs restart at zero on every call, so a repeated call recomputes the totals
        // rather than adding to them.
        m_GoldCost = 0;
        m_RubyCost = 0;

        // A null or empty list keeps the list stored by an earlier call, so passing null refreshes
        // the prices for the same selection.
        if (itemList != null && itemList.Count > 0)
        {
            m_itemList = itemList;
        }

        if (isCard)
        {

        }
        else
        {
            // Items not found in the inventory add nothing. Each found item adds its grade times a
            // per-type factor, truncated to int item by item, so fractional products of 2.5 and
            // 2.5 sum to 4, not 5.
            for (int count = 0; count < m_itemList.Count; count++)
            {
                NItemInstance item = NItemInven.sm_Instance.FindItemInst(m_itemList[count]);
                if (item != null)
                {
                    // Devil crystals use their own pair of factors; every other item type uses the
                    // general pair.
                    if (item.GetItemType() == NItemType.DevilCrystal)
                    {
                        m_GoldCost += (int)(item.GetItemGrade() * NConstantsCS.ItemDecomposition.ITEM_DECOMPOSITION_D_GOLD_FACTOR);
                        m_RubyCost += (int)(item.GetItemGrade() * NConstantsCS.ItemDecomposition.ITEM_DECOMPOSITION_D_RUBY_FACTOR);
                    }
                    else
                    {
                        m_GoldCost += (int)(item.GetItemGrade() * NConstantsCS.ItemDecomposition.ITEM_DECOMPOSITION_GOLD_FACTOR);
                        m_RubyCost += (int)(item.GetItemGrade() * NConstantsCS.ItemDecomposition.ITEM_DECOMPOSITION_RUBY_FACTOR);
                    }
                }
            }
        }

        if (m_GoldValue != null)
        {
            // Each cost is turned into a string and then passed through the money formatter before
            // it is shown.
            m_GoldValue.text = NUtil.GetMoneyString(m_GoldCost.ToString());
        }

        if (m_RubyValue != null)
        {
            m_RubyValue.text = NUtil.GetMoneyString(m_RubyCost.ToString());
        }
    }

    
    /// <summary>
    /// Unlike the ruby path, no balance is checked here; the gold check runs in
    /// StartDecompositionByGold, after any confirmation.
    /// </summary>
    public void OnClick_GoldDecomposition()
    {
        // Any item at ItemGrade_5 or above triggers one yes/no confirmation for the whole selection.
        bool isOverGrade = false;
        for (int count = 0; count < m_itemList.Count; count++)
        {
            NItemInstance item = NItemInven.sm_Instance.FindItemInst(m_itemList[count]);
            if (item != null && item.ItemData != null)
            {
                if(item.ItemData.m_ItemGrade >= (int)NItemGrade.ItemGrade_5)
                {
                    isOverGrade = true;
                }
            }
        }

        if (isOverGrade)
        {
            // Passes this object and the callback's name as a string, so the yes path is tied to
            // the exact name StartDecompositionByGold.
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Are_you_decomposition_over_grade"), this, "StartDecompositionByGold", null, string.Empty);
        }
        else
        {
            StartDecompositionByGold();
        }
    }
    /// <summary>
    /// 아이템 분해
    /// </summary>
    public void OnClick_RubyDecomPosition()
    {
        // The ruby balance is checked before the grade confirmation, and a shortfall opens the
        // shop prompt instead of decomposing.
        if (NUserInstance.sm_Instance.Ruby < m_RubyCost)
        {
            NMessageBoxGoShop.OpenMessagGoShop(NUtil.Localize("Message_Decomposition_RubyNeedErr"), null);
            return;
        }

        // Same grade scan as the gold path, reached only once the ruby balance is enough.
        bool isOverGrade = false;
        for (int count = 0; count < m_itemList.Count; count++)
        {
            NItemInstance item = NItemInven.sm_Instance.FindItemInst(m_itemList[count]);
            if (item != null && item.ItemData != null)
            {
                if (item.ItemData.m_ItemGrade >= (int)NItemGrade.ItemGrade_5)
                {
                    isOverGrade = true;
                }
            }
        }
        if (isOverGrade)
        {
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Are_you_decomposition_over_grade"), this, "StartDecompositionByRuby", null, string.Empty);
        }
        else
        {
            StartDecompositionByRuby();
        }
    }

    void StartDecompositionByGold()
    {
        // When gold is short, the exchange dialog is opened for the gold cost together with this
        // method's name, and this pass returns without starting anything.
        if (NUserInstance.CheckWealthBalance(WealthType.Gold, m_GoldCost) == false)
        {
            NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)m_GoldCost, this, "StartDecompositionByGold", null, string.Empty);
            return;
        }

        // If the decomposition window is gone, nothing is sent, but this dialog still closes.
        if(NItemDecompositionGui.sm_Instance != null)
            NItemDecompositionGui.sm_Instance.StartDecomposition(false);

        OnClick_Close();
    }

    /// <summary>
    /// No ruby check here because OnClick_RubyDecomPosition already compared the balance with
    /// m_RubyCost.
    /// </summary>
    void StartDecompositionByRuby()
    {
        if (NItemDecompositionGui.sm_Instance != null)
            NItemDecompositionGui.sm_Instance.StartDecomposition(true);

        OnClick_Close();
    }

    public static void CloseMessageBox()
    {
        if (sm_Instance != null)
        {
            // Destroys the whole dialog GameObject.
            Destroy(sm_Instance.gameObject);
        }
        // Runs even when no instance exists, so the static reference ends up null either way.
        sm_Instance = null;
    }
}
