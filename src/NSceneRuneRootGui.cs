/*
 * Drives the rune scene's screen, which has three tabs: hero equip at index 0, combine at 1 and
 * conversion at 2. UpdateGui shows only the selected tab's panel and refreshes it, and
 * SelectToggle switches tabs and empties the material list kept by NRuneManager. The Try handlers
 * check the materials and the balance before opening a yes/no box whose yes answer calls a
 * SendPacket method by name. The result methods clear the materials, show the resulting item in
 * the matching panel and reload the inventory from the session.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public class NSceneRuneRootGui : NSceneRootGuiBase
{
    //####################################################################
    //##    Member Variables
    //####################################################################

    public static NSceneRuneRootGui sm_Instance;

    public NPanelItemInvenGui m_ItemInven;
    public NRuneHeroEquip     m_HeroEquip;
    public NRuneCombine       m_Combine;
    public NRuneConversion    m_Conversion;
    /// <summary>
    /// Tab toggles indexed like m_SelectToggle: 0 hero equip, 1 combine, 2 conversion.
    /// </summary>
    public UIToggle[]         m_Toggls;

    /// <summary>
    /// Selected tab; UpdateGui handles only 0, 1 and 2, so any other value leaves every panel as it
    /// was.
    /// </summary>
    private int m_SelectToggle = 0;

    //####################################################################
    //##    
    //####################################################################

    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        UpdateGui();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    //####################################################################
    //##    
    //####################################################################
    public void OnClick_ChangeToLobby()
    {
        if (NRuneManager.sm_Instance != null)
        {
            NRuneManager.sm_Instance.ChangeToLobby();
        }
    }

    public void OnClick_PreStage()
    {
        if (NRuneManager.sm_Instance)
        {
            NRuneManager.sm_Instance.ChangePreStage();
        }
    }

    //####################################################################
    //##    Gui
    //####################################################################
    public void UpdateGui()
    {
        switch (m_SelectToggle)
        {
            case 0:
                if (m_HeroEquip != null)
                {
                    m_HeroEquip.gameObject.SetActive(true);
                    m_HeroEquip.UpdateGui();
                }
                if (m_Combine != null)
                {
                    m_Combine.gameObject.SetActive(false);
                }
                if (m_Conversion != null)
                {
                    m_Conversion.gameObject.SetActive(false);
                }

                break;

            case 1:
                if (m_HeroEquip != null)
                {
                    m_HeroEquip.gameObject.SetActive(false);
                }
                if (m_Combine != null)
                {
                    m_Combine.gameObject.SetActive(true);
                    m_Combine.UpdateGui();
                }
                if (m_Conversion != null)
                {
                    m_Conversion.gameObject.SetActive(false);
                }
                break;

            case 2:
                if (m_HeroEquip != null)
                {
                    m_HeroEquip.gameObject.SetActive(false);
                }
                if (m_Combine != null)
                {
                    m_Combine.gameObject.SetActive(false);
                }
                if (m_Conversion != null)
                {
                    m_Conversion.gameObject.SetActive(true);
                    m_Conversion.UpdateGui();
                }
                break;
        }
     }

    //####################################################################
    //##    Select Menu
    //####################################################################
    public void RefreshGui()
    {
        this.UpdateGui();
    }

    public int GetSelectToggle()
    {
        return m_SelectToggle;
    }

    public void UpdateItemSelectCheck()
    {
        if (m_ItemInven != null)
        {
            // Passes the live material list so the inventory can mark each picked item;
            // NRuneManager calls this after every change to the list.
            m_ItemInven.UpdateCheck(NRuneManager.sm_Instance.m_MaterialItems);    
        }
    }

    //####################################################################
    //##    Select Menu
    //####################################################################

    public void SelectToggle(int nSelectIndex)
    {
        // The tab changes only when the index is inside the array and its toggle is on, so a call
        // for a toggle that is off keeps the current tab; the materials and inventory checks are
        // cleared either way.
        if (nSelectIndex < m_Toggls.Length && m_Toggls[nSelectIndex] != null && m_Toggls[nSelectIndex].value)
        {
            this.m_SelectToggle = nSelectIndex;
        }

        // ClearMatItem refreshes the GUI of the tab just selected, so the switch shows without a
        // separate UpdateGui call.
        if (NRuneManager.sm_Instance != null)
            NRuneManager.sm_Instance.ClearMatItem();

        if (m_ItemInven != null)
            m_ItemInven.UpdateCheck(null);
    }

    #region Combine 

    /// <summary>
    /// Yes callback of the combine confirmation: NYNMessageBox receives this method's name as a
    /// string, so renaming it breaks the link. Collects each material's GUID converted to UInt64.
    /// </summary>
    private void SendPacket_RuneCombine()
    {
        List<UInt64> guids = new List<UInt64>();
        foreach(NItemInstance mat in NRuneManager.sm_Instance.m_MaterialItems)
        {
            guids.Add(Convert.ToUInt64(mat.m_ItemGuid));
        }
    }
    #endregion Combine 
   
    public void OnClick_TryRuneCombine() //Combine
    {
		// Any missing singleton shows a generic notice and stops, since every later step reads
		// from them.
		if(NRuneManager.sm_Instance == null
            || NConstants.sm_Instance == null
            || NSession.sm_Session == null
            )
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("잘못된정보"), null, string.Empty);
            return;
        }

        //###############################################################
        if (NRuneManager.sm_Instance.m_MaterialItems.Count != NConstants.sm_Instance.Rune_Upgrade_Mat_Max)
        {
            // Combining needs exactly Rune_Upgrade_Mat_Max materials; both fewer and more show
            // this notice.
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("같은등급룬5개필요"), null, string.Empty);
            return;
        }

        //#########################################################################################
        if (!NUserInstance.CheckWealthBalance(WealthType.Gold, NRuneManager.GetRuneUpgradeNeedPrice(NRuneManager.sm_Instance.m_MaterialItems[0]), 1))
        {
            return;
        }
        // Reached only after the gold check priced by the first material's grade, which matches
        // the others when items were admitted through IsAddAble. The yes answer calls
        // SendPacket_RuneCombine by name.
        NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Rune_Ask_Combine"), this, "SendPacket_RuneCombine");
    }

	#region Conversion 

    /// <summary>
    /// Yes callback of the conversion confirmation, named as a string in OnClick_TryRuneConversion;
    /// it reads only the first material.
    /// </summary>
    private void SendPacket_RuneConversion()
    {
        if (NRuneManager.sm_Instance.m_MaterialItems.Count > 0)
        {
            NItemInstance data = NRuneManager.sm_Instance.m_MaterialItems[0];
            if (data != null)
            {
            }
        }
    }
	#endregion Conversion 

    public void OnClick_TryRuneConversion() //Conversion
    {
        if (NRuneManager.sm_Instance == null
            || NConstants.sm_Instance == null
            || NSession.sm_Session == null
            )
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("잘못된정보"), null, string.Empty);
            return;
        }

        //###############################################################
        if(NRuneManager.sm_Instance.m_MaterialItems.Count <= 0)
        {
            // Conversion needs at least one material, unlike the exact count that combine
            // requires.
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("변환할룬선택메세지"), null, string.Empty);
            return;
        }

        //#########################################################################################
        if (!NUserInstance.CheckWealthBalance(WealthType.Ruby, NRuneManager.GetRuneConversionNeedPrice(NRuneManager.sm_Instance.m_MaterialItems[0])
                                        , 2 ))
        {
            return;
        }

        // Reached only after the ruby check priced by the first material's grade; the yes answer
        // calls SendPacket_RuneConversion by name.
        NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("룬변환진행여부"), this, "SendPacket_RuneConversion");
    }

    public void UpdateCombineResult(NItemInstance inst)
    {
        // Clears the materials before showing the result; the panel is then reset with InitGui,
        // given the item and redrawn.
        if(NRuneManager.sm_Instance != null)
            NRuneManager.sm_Instance.ClearMatItem();

        if (m_Combine != null && m_Combine.runeRuseltItem != null)
        {
            m_Combine.InitGui();
            m_Combine.runeRuseltItem.Item_Inst = inst;
            m_Combine.UpdateGui();
        }

        if (m_ItemInven != null)
        {
            // Rebuilds the inventory list from session data after the result.
            m_ItemInven.UpdateItemInvenGuiBySession();
        }
    }

    public void UpdateConversionResult(NItemInstance inst)
    {
        if (NRuneManager.sm_Instance != null)
            NRuneManager.sm_Instance.ClearMatItem();

        if (m_Conversion != null && m_Conversion.runeRuseltItem != null)
        {
            m_Conversion.InitGui();
            m_Conversion.runeRuseltItem.Item_Inst = inst;
        }

        if (m_ItemInven != null)
        {
            m_ItemInven.UpdateItemInvenGuiBySession();
        }
    }

    public void UpdateRuneEquipCardInfo(NCardInstance cardInst)
    {
        if (m_HeroEquip != null)
        {
            m_HeroEquip.UpdateRuneEquipCardInfo(cardInst);
        }
    }
}
