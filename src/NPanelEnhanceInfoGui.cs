/*
 * Shows the card being enhanced, one slot per selected material GUI, and the gold cost, success
 * chance and enhance gain. Start looks up the session's selected card, binds it to the base card
 * GUI and, after the frame ends, excludes it from the deck inventory list. AddSelectCardGui,
 * SetSelectCardGui and RemoveSelectCardGui edit the shared selection list, keep each GUI's
 * selected flag in step, and redraw through UpdateMaterialCharCardGui, which recomputes cost and
 * chance from that list.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class NPanelEnhanceInfoGui : NGuiBase
{
    public static NPanelEnhanceInfoGui sm_Instance = null;

    /// <summary>
    /// GetEnhance reads this card, so it must be set before that call.
    /// </summary>
    private NCardInstance           m_CardInst = null;
    

    public NUpdateCardInstInfo                      m_CharCardGuiBase;
    public List< NUpdateCardInstInfo>               m_CharCardGuiMaterialList           = new List< NUpdateCardInstInfo >();
    /// <summary>
    /// Selected material GUIs in selection order; entries are matched by their card's m_CardGuid,
    /// and slot i of m_CharCardGuiMaterialList mirrors entry i.
    /// </summary>
    private List< NUpdateCardInstInfo >             m_SelectedCardGuiList               = new List< NUpdateCardInstInfo >();

    //------------------------------------------------------------------------
    // 강화 정보
    public UILabel              m_txEnhace;
    public UILabel              m_txEnhaceChance;
    public UILabel              m_txAddLife;
    public UILabel              m_txAddDamage;
    public UILabel              m_txAddArmor;
    public UILabel              m_txAddEnhanceChance;
    public UILabel              m_txGoldPrice;

    private void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
        UpdatePanelEnhanceInfoGui(cardInst);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    void Update()
    {

    }

    /// <summary>
    /// Same update as UpdatePanelEnhanceInfoGui, but run after the end of the current frame.
    /// </summary>
    private IEnumerator UpdatePanelEnhanceInfoGuiCo(NCardInstance cardInst)
    {
        m_CardInst = cardInst;

        yield return new WaitForEndOfFrame();

        UpdatePanelEnhanceInfoGui(cardInst);

        yield return null;
    }

    private void UpdatePanelEnhanceInfoGui(NCardInstance cardInst)
    {
        m_CardInst = cardInst;
        if (m_CardInst == null)
        {
            return;
        }

        if (m_CharCardGuiBase != null)
        {
            m_CharCardGuiBase.Card_Inst = m_CardInst;
            StartCoroutine(SetExceptCardGuidCo(m_CardInst.m_CardGuid));
        }

        UpdateMaterialCharCardGui();
    }

    private void UpdateMaterialCharCardGui()
    {
        // All slots are hidden first so slots left over from a longer earlier selection stop
        // showing old cards; selections past the slot count are not shown.
        for (int i = 0; i < m_CharCardGuiMaterialList.Count; i++ )
        {
            m_CharCardGuiMaterialList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_SelectedCardGuiList.Count; i++)
        {
            NUpdateCardInstInfo selectCardGui = m_SelectedCardGuiList[i];
            if (selectCardGui.Card_Inst != null && i < m_CharCardGuiMaterialList.Count)
            {
                m_CharCardGuiMaterialList[i].gameObject.SetActive(true);
                m_CharCardGuiMaterialList[i].Card_Inst = selectCardGui.Card_Inst;
            }
        }

        if ( m_txGoldPrice != null )            m_txGoldPrice.text          = NEncoder.Int32ToStr( GetNeedGold() );
        // Chance is shown as a percentage, so 0.13 is displayed as 13 followed by a percent sign.
        // Life, damage and armor labels are blanked on every redraw.
        if ( m_txEnhaceChance != null )         m_txEnhaceChance.text       = NEncoder.FloatToStr( GetChance() * 100.0f ) + "%";
        if ( m_txEnhace != null )               m_txEnhace.text             = "+" + NEncoder.Int32ToStr( GetEnhance() );
        if ( m_txAddArmor != null )             m_txAddArmor.text           = string.Empty;
        if ( m_txAddDamage != null )            m_txAddDamage.text          = string.Empty;
        if ( m_txAddLife != null )              m_txAddLife.text            = string.Empty;
    }

    /// <summary>
    /// Gain is 1 while the card is below the maximum enhance level and 0 once it has reached it.
    /// </summary>
    public int GetEnhance()
    {
        int iRestEnhance = NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL - m_CardInst.GetCardEnhance();

        if ( iRestEnhance <= 0 )
            return 0;

        return 1;
    }

    public int GetNeedGold()
    {
        int iNeedGold = 0;

        for (int i = 0; i < m_SelectedCardGuiList.Count; i++)
        {
            NUpdateCardInstInfo selectCardGui = m_SelectedCardGuiList[i];
            if (selectCardGui.Card_Inst != null)
            {
                // Each material costs 1200 per level plus 2400 per enhance, so a level 10 material
                // at +2 adds 12000 + 4800 = 16800.
                iNeedGold += ( selectCardGui.Card_Inst.Level * 1200 + ( selectCardGui.Card_Inst.GetCardEnhance() * 2400 ) );
            }
        }

        return iNeedGold;
    }

    public float GetChance()
    {
        float fSucessResult = 0.0f;

        for (int i = 0; i < m_SelectedCardGuiList.Count; i++)
        {
            NUpdateCardInstInfo selectCardGui = m_SelectedCardGuiList[i];
            if (selectCardGui.Card_Inst != null)
            {
                // Each material adds 0.01 per level and 0.015 per enhance, so level 10 at +2 adds
                // 0.13; the total is capped at 0.6.
                fSucessResult += ( selectCardGui.Card_Inst.Level * 0.01f ) + ( selectCardGui.Card_Inst.GetCardEnhance() * 0.015f );
            }
        }

        if ( fSucessResult > 0.6f )
        {
            fSucessResult = 0.6f;
        }

        return fSucessResult;
    }

    /// <summary>
    /// Runs after the current frame ends, and does nothing if no deck inventory GUI instance exists
    /// by then.
    /// </summary>
    public IEnumerator SetExceptCardGuidCo(string cardGuid)
    {
        yield return new WaitForEndOfFrame();

        if (NHeroDeckInvenGui.sm_Instance != null)
        {
            NHeroDeckInvenGui.sm_Instance.SetExceptCardGuid(cardGuid);
        }

        yield return null;
    }

    /// <summary>
    /// Duplicates are found by card GUID, not by GUI object, so two GUIs for one card count as the
    /// same selection.
    /// </summary>
    private bool ExistSelectCardGui(NUpdateCardInstInfo selectedCardGui)
    {
        foreach (NUpdateCardInstInfo card in m_SelectedCardGuiList)
        {
            if (card.Card_Inst.m_CardGuid == selectedCardGui.Card_Inst.m_CardGuid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes the first entry with the same card GUID and clears the selected flag on the GUI
    /// passed in, not on the stored one; returns false if nothing matched.
    /// </summary>
    public bool RemoveSelectCardGui(NUpdateCardInstInfo selectedCardGui)
    {
        if (selectedCardGui == null)
        {
            return false;
        }

        for (int i = 0; i < m_SelectedCardGuiList.Count; i++)
        {
            if ( m_SelectedCardGuiList[i].Card_Inst.m_CardGuid == selectedCardGui.Card_Inst.m_CardGuid )
            {
                selectedCardGui.SetSelected(false);
                m_SelectedCardGuiList.RemoveAt( i );
                UpdateMaterialCharCardGui();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An already selected card returns true without changes, and the card being enhanced returns
    /// false. When the list already holds Card_Enhance_Mat_Max entries, a message box opens and
    /// nothing is added.
    /// </summary>
    public bool AddSelectCardGui(NUpdateCardInstInfo selectedCardGui)
    {
        if (selectedCardGui == null)
        {
            return false;
        }

        if (ExistSelectCardGui(selectedCardGui) == true )
        {
            return true;
        }

        if (selectedCardGui != null)
        {
            if (m_CardInst == selectedCardGui.Card_Inst)
            {
                return false;
            }
        }

        if ( m_SelectedCardGuiList.Count >= NConstants.sm_Instance.Card_Enhance_Mat_Max )
        {
            NOkMessageBox.OpenMessageBox ( NUtil.Localize("Message_Hero_SellSelectErr_Name"),  NUtil.Localize("Message_Hero_SellSelectErr"), null, string.Empty );
            return false;
        }

        m_SelectedCardGuiList.Add( selectedCardGui );
        selectedCardGui.SetSelected(true);

        UpdateMaterialCharCardGui();
        return true;
    }

    /// <summary>
    /// Same checks as AddSelectCardGui but with no count limit: every earlier selection is
    /// deselected and removed, so the list ends up holding only this GUI.
    /// </summary>
    public bool SetSelectCardGui(NUpdateCardInstInfo selectedCardGui)
    {
        if (selectedCardGui == null)
        {
            return false;
        }

        if (ExistSelectCardGui(selectedCardGui) == true)
        {
            return true;
        }

        if (selectedCardGui != null)
        {
            if (m_CardInst == selectedCardGui.Card_Inst)
            {
                return false;
            }
        }

        while (m_SelectedCardGuiList.Count > 0)
        {
            m_SelectedCardGuiList[0].SetSelected(false);
            m_SelectedCardGuiList.RemoveAt(0);
        }

        m_SelectedCardGuiList.Add(selectedCardGui);
        selectedCardGui.SetSelected(true);

        UpdateMaterialCharCardGui();
        return true;
    }
}
