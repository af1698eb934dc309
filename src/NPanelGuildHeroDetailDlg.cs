/*
 * Shows one guild member's hero card: it poses the 3D model in m_Player, spawns the info and menu
 * sub-panels from prefabs, and sets up the guild troop buttons. Start hides the three troop
 * buttons, then either asks the session to fetch fresh card details when the card's DirtyFlag is
 * set, or draws at once through UpdateGuildHeroDetailDlg. On the fetch path nothing in this file
 * fills the labels; UpdateGuildHeroDetailDlg is public and reachable through sm_Instance. The
 * troop handlers share one guard (no guild war Ready or War, Master or SubMaster only) and then
 * hand the card to the gate management dialog or request a troop-out, closing this dialog
 * afterward.
 */
using UnityEngine;

public class NPanelGuildHeroDetailDlg : NGuiBase
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; with two dialogs open, the last one to wake wins and
    /// the first one destroyed nulls it.
    /// </summary>
    public static NPanelGuildHeroDetailDlg sm_Instance = null;

    /// <summary>
    /// Must be assigned before Start runs, because Start reads it once to choose between fetching
    /// and drawing.
    /// </summary>
    protected NCardInstance m_CardInst = null;

    public UILabel m_TxOwnerName = null;
    public UILabel m_TxBattlePower = null;
    public UILabel m_TxTroopGate = null;

    /// <summary>
    /// Only the info and menu prefabs are instantiated here, by BuildDetailGui, under
    /// m_HeroDetailInfoParent and m_HeroDetailMenuParent.
    /// </summary>
    public GameObject m_HeroDetailInfoGuiPrefab = null;
    public GameObject m_HeroDetailMenuGuiPrefab = null;
    public GameObject m_HeroDetailAbilityGuiPrefab = null;
    public GameObject m_HeroDetailItemFrameGuiPrefab = null;

    public GameObject m_HeroDetailInfoParent = null;
    public GameObject m_HeroDetailMenuParent = null;
    public GameObject m_HeroDetailAbilityParent = null;

    /// <summary>
    /// Scene model rebuilt from the card on each update and faded out on close; when it is null,
    /// only the GUI is refreshed.
    /// </summary>
    public NPlayer m_Player = null;

    /// <summary>
    /// At most one of In and Out is shown at a time; Swap appears only together with Out, when the
    /// card sits in the last guild gate.
    /// </summary>
    public GameObject m_btnTroopInObj = null;
    public GameObject m_btnTroopOutObj = null;
    public GameObject m_btnTroopSwapObj = null;

    /// <summary>
    /// Currently spawned sub-panels; ClearHeroDetailGui closes and clears them before each rebuild
    /// so repeated updates don't stack copies.
    /// </summary>
    NHeroDetailItemFrameGui m_CurHeroDetailItemFrameGui = null;
    NHeroDetailInfoGui m_CurHeroDetailInfoGui = null;
    NHeroDetailMenuGui m_CurHeroDetailMenuGui = null;


    public NCardInstance CardInst
    {
        get { return m_CardInst; }
        set { m_CardInst = value; }
    }


    public NHeroDetailItemFrameGui CurHeroDetailItemFrameGui
    {
        get { return m_CurHeroDetailItemFrameGui; }
    }

    public NHeroDetailInfoGui CurHeroDetailInfoGui
    {
        get { return m_CurHeroDetailInfoGui; }
    }

    public NHeroDetailMenuGui CurHeroDetailMenuGui
    {
        get { return m_CurHeroDetailMenuGui; }
    }


    protected virtual void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();


        // All troop buttons start hidden, so they stay hidden while a detail fetch is pending;
        // UpdateGuildHeroDetailDlg shows the right ones once it runs.
        if (m_btnTroopOutObj)
        {
            m_btnTroopOutObj.SetActive(false);
        }

        if (m_btnTroopSwapObj)
        {
            m_btnTroopSwapObj.SetActive(false);
        }

        if (m_btnTroopInObj)
        {
            m_btnTroopInObj.SetActive(false);
        }

        if (m_CardInst != null)
        {
            if (m_CardInst.DirtyFlag) //최신정보가 아니면 요청
            {
                m_CardInst.DirtyFlag = true;

                // The request runs as a coroutine on the session object, so closing this dialog
                // does not stop it; without a session nothing is requested and the dialog stays
                // blank.
                if (NSession.sm_Session != null)
                {
                    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildCardDetailInfo(m_CardInst.Owner_Seq, m_CardInst.Card_Seq));
                }
            }
            else
            {
                UpdateGuildHeroDetailDlg();
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    public override void OnClick_Close()
    {
        // Fades the model out with the 0.3 argument before the base close;
        // UpdateGuildHeroDetailDlg reverses this with SetFadeModel(false).
        if (m_Player != null)
        {
            m_Player.SetFadeModel(true, 0.3f);
        }
        base.OnClick_Close();
    }

    /// <summary>
    /// Redraws everything from m_CardInst: rebuilds and poses the model, replaces the sub-panels,
    /// fills the owner name and battle power, and picks the troop buttons from the card's guild
    /// deck slot. Does nothing when no card is set.
    /// </summary>
    public void UpdateGuildHeroDetailDlg()
    {
        if (m_CardInst == null)
        {
            return;
        }

        if (m_Player != null)
        {
            m_Player.BuildPlayer(m_CardInst, false, null, false);
            // Filled to their totals after BuildPlayer, so the preview shows a hero at full life
            // and mana.
            m_Player.m_Ability.Hp = m_Player.m_Ability.GetTotalLifeMax();
            m_Player.m_Ability.Mana = m_Player.m_Ability.GetTotalManaMax();
            m_Player.SetRimColor(NManagerBase.sm_BaseInstance.m_PlayerRimColor, false);
            m_Player.m_Ai.AniState_Stand();
            m_Player.m_Ai.PlayAniState("idlestand");
            m_Player.SetFadeModel(false);
        }

        // Clearing first closes the old sub-panels before BuildDetailGui spawns new ones.
        ClearHeroDetailGui();
        BuildDetailGui();

        // An empty nickname leaves the label's previous text in place.
        if (m_TxOwnerName != null && string.IsNullOrEmpty(m_CardInst.Owner_NickName) == false)
        {
            // NGUI colour tags: the name in yellow, then back to white.
            m_TxOwnerName.text = string.Format("[ffff00]{0}[ffffff]", m_CardInst.Owner_NickName);
        }

        if (m_TxBattlePower != null)
        {
            // Wrapping the card as a one-card deck makes the deck battle-power total equal this
            // hero's own power.
            NCardInstance[] deckCardList = new NCardInstance[1] { m_CardInst };
            m_TxBattlePower.text = string.Format("[00ffff]{0}[ffffff]", NCardManager.GetTotalDeckBattleAbility(deckCardList));
        }

        //길드 부대정보
        if (m_CardInst.GetDeckSlotPos(TroopType.Troop_Guild) > 0)
        {
            // A positive guild deck slot means the hero is already placed, so Out is offered and
            // In is hidden.
            if (m_btnTroopOutObj)
            {
                m_btnTroopOutObj.SetActive(true);
            }
            if (m_btnTroopInObj)
            {
                m_btnTroopInObj.SetActive(false);
            }
            if (m_btnTroopSwapObj)
            {
                // Swap is offered only when the card's guild troop number, cast to NTroopsNo,
                // equals the configured last guild gate.
                if (m_CardInst.GetTroopNo(TroopType.Troop_Guild) == (NTroopsNo)NConfigManager.LastGuildGate)
                {
                    m_btnTroopSwapObj.SetActive(true);
                }
                else
                {
                    m_btnTroopSwapObj.SetActive(false);
                }
            }
            if (m_TxTroopGate)
            {
                // The same troop number is read as an NGuildGate to get a localisation key, so
                // slot 3 shows as "<localised gate> - 3".
                NGuildGate gate = (NGuildGate)m_CardInst.GetTroopNo(TroopType.Troop_Guild);
                m_TxTroopGate.text = string.Format("{0} - {1}", NUtil.Localize(gate.ToString()), m_CardInst.GetDeckSlotPos(TroopType.Troop_Guild).ToString());
            }
        }
        else
        {
            // A slot of zero or less means the hero is not placed: only In is shown and the gate
            // label is cleared.
            if (m_btnTroopOutObj)
            {
                m_btnTroopOutObj.SetActive(false);
            }
            if (m_btnTroopInObj)
            {
                m_btnTroopInObj.SetActive(true);
            }
            if (m_btnTroopSwapObj)
            {
                m_btnTroopSwapObj.SetActive(false);
            }
            if (m_TxTroopGate)
            {
                m_TxTroopGate.text = string.Empty;
            }

        }
    }

    /// <summary>
    /// Closes each spawned sub-panel through its own OnClick_Close and drops the reference; null
    /// entries are skipped, so a second call does nothing more.
    /// </summary>
    void ClearHeroDetailGui()
    {
        if (m_CurHeroDetailInfoGui != null)
        {
            m_CurHeroDetailInfoGui.OnClick_Close();
            m_CurHeroDetailInfoGui = null;
        }

        if (m_CurHeroDetailMenuGui != null)
        {
            m_CurHeroDetailMenuGui.OnClick_Close();
            m_CurHeroDetailMenuGui = null;
        }

        if (m_CurHeroDetailItemFrameGui != null)
        {
            m_CurHeroDetailItemFrameGui.OnClick_Close();
            m_CurHeroDetailItemFrameGui = null;
        }
    }

    /// <summary>
    /// Spawns the info panel and then the menu panel, each only when a card and its prefab exist.
    /// It does not close existing info or menu panels, so a caller other than
    /// UpdateGuildHeroDetailDlg should run ClearHeroDetailGui first.
    /// </summary>
    public void BuildDetailGui()
    {
        if (m_CardInst != null && m_HeroDetailInfoGuiPrefab != null)
        {
            // The item frame panel is closed here but not recreated, so any open frame view is
            // dropped on every rebuild.
            if (m_CurHeroDetailItemFrameGui != null)
            {
                m_CurHeroDetailItemFrameGui.OnClick_Close();
                m_CurHeroDetailItemFrameGui = null;
            }

            GameObject goInfoGui = AddChild(m_HeroDetailInfoParent, m_HeroDetailInfoGuiPrefab);
            if (goInfoGui != null)
            {
                m_CurHeroDetailInfoGui = goInfoGui.GetComponent<NHeroDetailInfoGui>();
            }

            if (m_CurHeroDetailInfoGui != null)
            {
                m_CurHeroDetailInfoGui.Init(m_CardInst, m_Player);
                if (m_CurHeroDetailInfoGui.m_BtnFrameObj != null)
                {
                    m_CurHeroDetailInfoGui.m_BtnFrameObj.SetActive(false);
                }
            }
        }

        if (m_CardInst != null && m_HeroDetailMenuGuiPrefab != null)
        {
            GameObject goMenuGui = AddChild(m_HeroDetailMenuParent, m_HeroDetailMenuGuiPrefab);
            if (goMenuGui != null)
            {
                m_CurHeroDetailMenuGui = goMenuGui.GetComponent<NHeroDetailMenuGui>();
            }

            if (m_CurHeroDetailMenuGui != null)
            {
                m_CurHeroDetailMenuGui.Init(m_CardInst, m_Player);
            }
        }
    }

    /// <summary>
    /// Guard shared by all three troop handlers: refused while NGuildInven reports Ready or War.
    /// Without NGuildInven the war check is skipped and the grade stays Normal, so the action is
    /// refused.
    /// </summary>
    public void OnClick_TroopIn()
    {
        if (NGuildInven.sm_Instance != null)
        {
            if (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready
            || NGuildInven.sm_Instance.WarState == NGuildWarState.War)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Cant_Gate_Deck_In_War"));
                return;
            }
        }

        NGuildGrade myGrade = NGuildGrade.Normal;
        if (NGuildInven.sm_Instance)
        {
            myGrade = NGuildInven.sm_Instance.GuildGrade;
        }

        if (myGrade == NGuildGrade.Master
        || myGrade == NGuildGrade.SubMaster)
        {

            // Placement is handed off: the card sequence is stored in the session as a string, and
            // the gate management dialog, if it is open, is told to run UpdateGuildTroopIn.
            NSession.sm_Session.SelectCardGuid = m_CardInst.Card_Seq.ToString();

            if (NPanelGuildGateManagementDlg.sm_Instance)
            {
                NPanelGuildGateManagementDlg.sm_Instance.UpdateGuildTroopIn();
            }
            OnClick_Close();
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "권한이 없습니다.");
        }

    }

    /// <summary>
    /// Asks the server, by card sequence, to remove the card from the guild troop; the dialog
    /// closes at once without waiting for the result.
    /// </summary>
    public void OnClick_TroopOut()
    {
        if (NGuildInven.sm_Instance != null)
        {
            if (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready
            || NGuildInven.sm_Instance.WarState == NGuildWarState.War)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Cant_Gate_Deck_In_War"));
                return;
            }
        }

        NGuildGrade myGrade = NGuildGrade.Normal;
        if (NGuildInven.sm_Instance)
        {
            myGrade = NGuildInven.sm_Instance.GuildGrade;
        }

        if (myGrade == NGuildGrade.Master
        || myGrade == NGuildGrade.SubMaster)
        {

            if (NSession.sm_Session != null)
            {
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildTroopOut(m_CardInst.Card_Seq));
            }
            OnClick_Close();
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "권한이 없습니다.");
        }
    }

    /// <summary>
    /// Runs exactly as OnClick_TroopIn does: a swap goes through troop placement again with this
    /// card selected.
    /// </summary>
    public void OnClick_TroopSwap()
    {

        if (NGuildInven.sm_Instance != null)
        {
            if (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready
            || NGuildInven.sm_Instance.WarState == NGuildWarState.War)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Cant_Gate_Deck_In_War"));
                return;
            }
        }

        NGuildGrade myGrade = NGuildGrade.Normal;
        if (NGuildInven.sm_Instance)
        {
            myGrade = NGuildInven.sm_Instance.GuildGrade;
        }

        if (myGrade == NGuildGrade.Master
        || myGrade == NGuildGrade.SubMaster)
        {
            //길드 부대교체는 부대배치로 해야한다
            NSession.sm_Session.SelectCardGuid = m_CardInst.Card_Seq.ToString();

            if (NPanelGuildGateManagementDlg.sm_Instance)
            {
                NPanelGuildGateManagementDlg.sm_Instance.UpdateGuildTroopIn();
            }
            OnClick_Close();
        }
        else
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "권한이 없습니다.");
        }
    }
}
