/*
 * Popup for one hero card in the deck editor, offering deck-in, deck-out and leader actions. Awake
 * registers the static instance and builds a card info widget from a prefab. Init then binds the
 * card and troop type and switches the buttons according to whether the card already holds a deck
 * slot. The click handlers check card expiry or guild permissions as each needs, hand the action
 * to the deck info GUI, the session or the root GUI, and then call OnClick_Close. OnDestroy clears
 * the static instance.
 */
using UnityEngine;


public class NHeroDeckEditDlg : NGuiBase
{
    public static NHeroDeckEditDlg sm_Instance = null;

    public UISprite m_BtnDeckIn;
    public UISprite m_BtnDeckOut;
    public UISprite m_BtnDeckMove;
    public UILabel m_HeroName;

    NCardInstance m_CardInst = null;
    /// <summary>
    /// Slot of the card in the selected troop, filled by Init. A value of 0 means the card is not
    /// placed in that deck.
    /// </summary>
    byte m_DeckSlot;
    
    TroopType m_TroopType;
    
    public GameObject m_wgInfoBase;
	public GameObject m_objInfoPrefab;
	[HideInInspector]
	public NUpdateCardInstInfo m_CardInstInfo = null;
 
	public void Awake()
	{
		sm_Instance = this;

        if (m_wgInfoBase != null && m_objInfoPrefab != null)
        {
            // The info widget is created as a child of m_wgInfoBase. If either reference is
            // missing, m_CardInstInfo stays null and Start falls back to an empty name.
            GameObject go = NGUITools.AddChild(m_wgInfoBase, m_objInfoPrefab);

            if (go != null)
            {
                m_CardInstInfo = go.GetComponent<NUpdateCardInstInfo>();
            }
        }
	}

	protected override void Start ()
    {
        base.Start();
        

        // The name is copied once here. Later Init calls update the info widget but not
        // m_HeroName.
        if (m_HeroName != null)
        {
            if (m_CardInstInfo != null)
                m_HeroName.text = m_CardInstInfo.TxName.text;
            else
                m_HeroName.text = string.Empty;
        }
        
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

    public void OnClick_DeckIn()
    {
        if (m_CardInst == null)
        {
            return;
        }

        if ( m_CardInst.GetPeriodEndCheck() )
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                        NUtil.Localize("Period_MSG_CantParticipate"), 
                                        null,"");
            return;
        }

        if (NSceneHeroRootGui.sm_Instance != null && NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
        {
            // 영웅 상세에서 정상적인 화면으로 전환한다.
            NSceneHeroRootGui.sm_Instance.SetHeroDetailMode(NSceneHeroRootGui.NHeroDetailMode.Deck);
        }

        if (NSession.sm_Session != null)
        {
            // In guild castle edit or guild watch sessions, only the guild master may change the
            // deck, and not while the guild is at war.
            if (NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit
                || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
            {
                if(NGuildInven.sm_Instance.IsMaster == false)
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드권한없음"), null, "");
                    return;
                }
                if(null != NGuildInven.sm_Instance.MyGuildInst && NGuildInven.sm_Instance.MyGuildInst.War_State == NGuildWarState.War)
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드전중교체불가"), null, "");
                    return;
                }
            }
        }

        // Placement is passed to the deck info GUI, which rebuilds its troop-in widgets.
        if (NHeroDeckInfoGui.sm_Instance != null)
            NHeroDeckInfoGui.sm_Instance.UpdateTroopIn();

        OnClick_Close();

    }

    public void OnClick_DeckOut()
    {
        // A card with no deck slot has nothing to remove, which matches Init dimming this button
        // in that case.
        if (m_CardInst == null || m_DeckSlot == 0)
        {
            return;
        }

        if (NSession.sm_Session != null)
        {
            if (NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit
                && NGuildInven.sm_Instance.IsMaster == false)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드권한없음"), null, "");
                return;
            }
            // Unlike OnClick_DeckIn, this war check runs for every session action, not only the
            // guild ones.
            if (null != NGuildInven.sm_Instance.MyGuildInst && NGuildInven.sm_Instance.MyGuildInst.War_State == NGuildWarState.War)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드전중교체불가"), null, "");
                return;
            }
            // 편성해제
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsCardChange(m_CardInst, m_TroopType, m_CardInst.GetTroopNo(m_TroopType), 0));
        }
        
        OnClick_Close();

    }

    public void OnClick_Reader()
    {
        if (m_CardInst == null)
        {
            return;
        }

        NSkillInstance skillInst = m_CardInst.GetSkillInst(NSKillInstType.Skill_Leader);

        if (skillInst == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_HeroLeader_0004"), null, "");
            return;
        }

        if ( m_CardInst.GetPeriodEndCheck() )
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                        NUtil.Localize("Period_MSG_CantBeingLeader"),
                                        null,"");
            return;
        }

        // The leader dialog opens only when the root GUI is the V3 variant. Otherwise the click
        // just closes this dialog.
        var sceneHeroRootGuiV3 = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
        if (sceneHeroRootGuiV3 != null)
            sceneHeroRootGuiV3.OpenLeaderDlg(m_CardInst);

        OnClick_Close();

    }

    public void Init(TroopType troopType, NCardInstance cardInst)
    {
        m_CardInst = cardInst;
        // A null card returns early and keeps the previous troop type, slot and button state.
        if (m_CardInst == null)
        {
            return;
        }

        if (m_CardInstInfo != null)
        {
            m_CardInstInfo.Card_Inst = cardInst;
        }

        m_TroopType = troopType;

        m_DeckSlot = m_CardInst.GetDeckSlotPos(troopType, NCardTroopInven.sm_Instance.SelectedTroopsNo);
        if (m_DeckSlot == 0)
        {
            if (m_BtnDeckIn != null)
                m_BtnDeckIn.gameObject.SetActive(true);

            if (m_BtnDeckMove != null)
                m_BtnDeckMove.gameObject.SetActive(false);

            // DeckOut is dimmed to half grey at half alpha rather than hidden. The else branch
            // does not restore its colour.
            if (m_BtnDeckOut != null)
                m_BtnDeckOut.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }
        else
        {
            if (m_BtnDeckIn != null)
                m_BtnDeckIn.gameObject.SetActive(false);

            if (m_BtnDeckMove != null)
                m_BtnDeckMove.gameObject.SetActive(true);
        }

    }

}
