/*
 * Runs a hero compose screen where the user picks an owner hero and a material hero from a spawned
 * inventory panel. For each pick it shows grade stars, name, level and attribute flag, and builds
 * a model on one of NHeroComposeManager's two characters. Awake registers the singleton. Start
 * waits one frame, spawns the inventory panel, then calls RefreshGui, which calls Init to load the
 * owner from the session's selected card guid. Selections go through SetOwnerCard, IsOwnerCard and
 * SetMaterialCard. These change the shared m_OwnerCard and m_MaterialCard fields, and all three
 * end in UpdateGui, which redraws the material side and the compose button. Compose itself is
 * handed to the manager's CardCompose.
 */
using GameSort;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NSceneHeroComposeGui : NSceneRootGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no screen exists.
    /// </summary>
    public static NSceneHeroComposeGui sm_Instance = null;

    [HideInInspector]
    public NUpdateCardInstInfo m_selectCardInfo;
    [HideInInspector]
    public NUpdateCardInstInfo m_MaterialCard;
    [HideInInspector]
    public NCardInstance m_OwnerCard;
    [HideInInspector]
    public NHeroDeckInvenGui m_HeroInven;

    /// <summary>
    /// Its children are star objects. For a grade of N, the first N children are shown and the rest
    /// hidden.
    /// </summary>
    public UIGrid m_selectHeroGrade;
    public UIGrid m_matHeroGrade;

    public UILabel m_lbComposeGold;
    public UIButton m_btnCompose;

    public UILabel m_lbSelectName;
    public UILabel m_lbMatName;
    public UILabel m_lbSelectLevel;
    public UILabel m_lbMatLevel;
    public UISprite m_spSelectAtt;
    public UISprite m_spMatAtt;


    public GameObject m_HeroDeckInvenGuiPrefab;
    public GameObject m_HeroDeckInvenParent;

    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
        // Stays hidden until UpdateMatHeroGrade receives a material entry.
        if (m_matHeroGrade)
            m_matHeroGrade.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();

        StartCoroutine(InitHeroDeckInven());
    }

    IEnumerator InitHeroDeckInven()
    {
        // Because of this wait, the panel spawn and the first RefreshGui happen at the end of the
        // first frame, not inside Start.
        yield return new WaitForEndOfFrame();
        // If an NHeroDeckInvenGui instance already exists, no second panel is created, but
        // RefreshGui below still runs.
        if (m_HeroDeckInvenGuiPrefab != null && m_HeroDeckInvenParent != null && NHeroDeckInvenGui.sm_Instance == null)
        {
            GameObject heroInvenObj = NGuiBase.AddChild(m_HeroDeckInvenParent, m_HeroDeckInvenGuiPrefab, false);
            if (heroInvenObj != null)
            {
                m_HeroInven = heroInvenObj.GetComponent<NHeroDeckInvenGui>();

                if (m_HeroInven != null)
                {
                    UIRect rect = m_HeroInven.GetComponent<UIRect>();

                    // Anchors top and bottom to the parent and applies them once. SetAnchor with
                    // null then clears the anchors, so the computed position stays fixed instead
                    // of following the parent.
                    rect.topAnchor.target = m_HeroDeckInvenParent.transform;
                    rect.bottomAnchor.target = m_HeroDeckInvenParent.transform;
                    rect.ResetAnchors();
                    rect.UpdateAnchors();
                    rect.SetAnchor((Transform)null);

                    m_HeroInven.HideTopMenu(NUtil.Localize("Label_Reborn_MaterialHero"));
                }
            }

        }

        // Runs whether or not the panel was created.
        RefreshGui();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;

        m_MaterialCard = null;
    }

    public void Init()
    {
        // The owner is looked up only when a session with a non-empty guid exists. Otherwise
        // m_OwnerCard keeps whatever it held before.
        if (NSession.sm_Session != null && !String.IsNullOrEmpty(NSession.sm_Session.SelectCardGuid))
            m_OwnerCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);

        // The owner labels are hidden first. They are shown again below only when both an owner
        // and m_selectHeroGrade exist.
        if (m_lbSelectName != null)
            m_lbSelectName.gameObject.SetActive(false);

        if (m_lbSelectLevel != null)
            m_lbSelectLevel.gameObject.SetActive(false);

        if (m_spSelectAtt != null)
            m_spSelectAtt.gameObject.SetActive(false);

        if (m_OwnerCard != null)
        {
            NCardData cdata = null;
            NCardInstance cardInst = null;
            if (NSession.sm_Session != null)
            {
                if (m_OwnerCard != null)
                {
                    // The model is built from a fresh NCardInstance made from the owner's card
                    // index, not from the owner instance itself. SetOwnerCard passes the owner
                    // instance directly.
                    cdata = NDataManager.sm_Instance.FindCardData(m_OwnerCard.CardData.m_CardIndex);
                    if (cdata != null)
                        cardInst = new NCardInstance(cdata);
                }
            }

            if (m_selectCardInfo != null)
                m_selectCardInfo.Card_Inst = m_OwnerCard;

            if (NHeroComposeManager.sm_Instance.m_SelectCharacter != null)
            {
                NHeroComposeManager.sm_Instance.m_SelectCharacter.BuildPlayer(cardInst, false);

                // Fills HP and mana to their totals after the build.
                NHeroComposeManager.sm_Instance.m_SelectCharacter.m_Ability.Hp = NHeroComposeManager.sm_Instance.m_SelectCharacter.m_Ability.GetTotalLifeMax();
                NHeroComposeManager.sm_Instance.m_SelectCharacter.m_Ability.Mana = NHeroComposeManager.sm_Instance.m_SelectCharacter.m_Ability.GetTotalManaMax();

                if (NHeroComposeManager.sm_Instance.m_SelectCharacter.m_Ai != null)
                {
                    // Puts the model in stand state, plays the idle stand animation, then the
                    // intro social state.
                    NHeroComposeManager.sm_Instance.m_SelectCharacter.m_Ai.AniState_Stand(1);
                    NHeroComposeManager.sm_Instance.m_SelectCharacter.m_Ai.PlayAniState("idlestand");

                    NHeroComposeManager.sm_Instance.m_SelectCharacter.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                }
            }
        }

        // Switches the list to material mode for this owner. SetMaterialCard(null, false) returns
        // at its null guard, so m_MaterialCard is left as it is.
        SetHeroInven(false);
        SetMaterialCard(null, false);

        if (m_selectHeroGrade != null)
        {
            int grade = 0;

            if (m_OwnerCard != null)
            {
                grade = m_OwnerCard.GetCardGrade();
            }

            // With grade 3 and five star children, children 0 to 2 are activated and 3 to 4
            // deactivated.
            for (int i = 0; i < m_selectHeroGrade.transform.childCount; i++)
            {
                GameObject starObj = m_selectHeroGrade.transform.GetChild(i).gameObject;
                if (i < grade)
                    starObj.SetActive(true);
                else
                    starObj.SetActive(false);
            }

            // Re-lays the grid after the star visibility changes.
            m_selectHeroGrade.Reposition();
            if (m_OwnerCard != null)
            {
                if (m_lbSelectName != null)
                {
                    m_lbSelectName.text = m_OwnerCard.GetCardName();
                    m_lbSelectName.gameObject.SetActive(true);
                }

                if (m_lbSelectLevel != null)
                {
                    m_lbSelectLevel.text = string.Format("Lv.{0}", m_OwnerCard.Level);
                    m_lbSelectLevel.gameObject.SetActive(true);
                }

                if (m_spSelectAtt != null)
                {
                    // The flag sprite name is lowercased, so an attribute printing as Fire gives
                    // flag_fire.
                    string spriteName = string.Format("flag_{0}", m_OwnerCard.CardData.m_Attribute);
                    m_spSelectAtt.spriteName = spriteName.ToLower();
                    m_spSelectAtt.gameObject.SetActive(true);
                }

                // The compose cost depends only on the owner's grade. With no owner, the label
                // keeps its previous text.
                int goldValue = NDataManager.GetPriceCardComposeGold(m_OwnerCard.GetCardGrade());

                if (m_lbComposeGold != null)
                {
                    m_lbComposeGold.text = NUtil.GetMoneyString(goldValue.ToString());
                }
            }
        }

        // Refreshes the material side and the compose button from m_MaterialCard.
        UpdateGui();
    }

    /// <summary>
    /// With SetOwner false, the list is filtered for materials of the current owner. It passes a
    /// MaxCardLevel level floor, the owner's grade and the owner's guid as an exclusion. With
    /// SetOwner true, it passes a zero level floor, grade 0, no guid exclusion and allows max
    /// grade. HeroListReset uses this mode after the owner is cleared.
    /// </summary>
    public void SetHeroInven(bool SetOwner = false)
    {
        if (m_HeroInven == null) return;

        if (!SetOwner)
        {
            m_HeroInven.SetPoupList(SortTool.CardInvenMaterial);
            m_HeroInven.SetExceptMasterCard(true);
            m_HeroInven.SetExceptSendGuild(true);
            m_HeroInven.SetExceptSendTraining(true);
            m_HeroInven.SetGroupCheck(false);
            m_HeroInven.SetExceptPeriod(true);
            m_HeroInven.SetExceptMaxGrade(true);
            m_HeroInven.SetExceptionTroop(false);
            m_HeroInven.SetExceptLockCard(false);
            m_HeroInven.SetExceptUnderLevel((int)NConstantsCS.Restriction.MaxCardLevel);
            m_HeroInven.SetSelectCardEnhance(NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL);

            if (m_OwnerCard != null)
            {
                int cardGrade = m_OwnerCard.GetCardGrade();
                m_HeroInven.SetSelectCardGrade(cardGrade);
                m_HeroInven.SetExceptCardGuid(m_OwnerCard.CardGuid);
            }
        }
        else
        {
            m_HeroInven.SetPoupList(SortTool.CardInvenMaterial);
            m_HeroInven.SetExceptMasterCard(true);
            m_HeroInven.SetExceptSendGuild(true);
            m_HeroInven.SetExceptSendTraining(true);
            m_HeroInven.SetGroupCheck(false);
            m_HeroInven.SetExceptPeriod(true);
            m_HeroInven.SetExceptMaxGrade(false);
            m_HeroInven.SetExceptionTroop(false);
            m_HeroInven.SetExceptLockCard(false);
            m_HeroInven.SetExceptUnderLevel(0);
            m_HeroInven.SetSelectCardEnhance(NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL);
            m_HeroInven.SetSelectCardGrade(0);
            m_HeroInven.SetExceptCardGuid(String.Empty);
        }

        // Both modes sort by grade, set the empty-list message, then rebuild the list from the
        // session.
        m_HeroInven.SetSortType(SortType.Grade);
        if (m_HeroInven.m_lbEmptyMessage != null)
        {
            m_HeroInven.m_lbEmptyMessage.text = NUtil.Localize("Label_Reborn_NOHero");
        }
        m_HeroInven.UpdateHeroDeckInvenBySession(true);
    }

    /// <summary>
    /// A null entry hides the material stars, name, level and flag. A non-null entry shows them
    /// from its Card_Inst.
    /// </summary>
    public void UpdateMatHeroGrade(NUpdateCardInstInfo cardInfo)
    {
        bool show = false;
        if (cardInfo != null)
            show = true;

        m_matHeroGrade.gameObject.SetActive(show);

        if (m_lbMatName != null)
            m_lbMatName.gameObject.SetActive(false);

        if (m_lbMatLevel != null)
            m_lbMatLevel.gameObject.SetActive(false);

        if (m_spMatAtt != null)
            m_spMatAtt.gameObject.SetActive(false);

        if (show)
        {
            if (m_matHeroGrade != null)
            {
                int grade = cardInfo.Card_Inst.GetCardGrade();
                for (int i = 0; i < m_matHeroGrade.transform.childCount; i++)
                {
                    GameObject starObj = m_matHeroGrade.transform.GetChild(i).gameObject;
                    if (i < grade)
                        starObj.SetActive(true);
                    else
                        starObj.SetActive(false);
                }

                m_matHeroGrade.Reposition();
            }

            if (cardInfo.Card_Inst != null)
            {
                if (m_lbMatName != null)
                {
                    m_lbMatName.text = cardInfo.Card_Inst.GetCardName();
                    m_lbMatName.gameObject.SetActive(true);
                }

                if (m_lbMatLevel != null)
                {
                    m_lbMatLevel.text = string.Format("Lv.{0}", cardInfo.Card_Inst.Level);
                    m_lbMatLevel.gameObject.SetActive(true);
                }

                if (m_spMatAtt != null)
                {
                    string spriteName = string.Format("flag_{0}", cardInfo.Card_Inst.CardData.m_Attribute);
                    m_spMatAtt.spriteName = spriteName.ToLower();
                    m_spMatAtt.gameObject.SetActive(true);
                }
            }
        }

        // Every call ends by re-evaluating the compose button, so UpdateGui keeps the button in
        // step with m_MaterialCard.
        UpdateComposeBtn();
    }

    /// <summary>
    /// Reloads the owner through Init, then refreshes the inventory list with false where Init's
    /// path passed true.
    /// </summary>
    public void RefreshGui()
    {
        Init();

        if (m_HeroInven != null)
        {
            m_HeroInven.UpdateHeroDeckInvenBySession(false);
        }
    }

    /// <summary>
    /// Does nothing unless the manager has a select character. A null card clears the model and
    /// owner and returns the list to owner-picking mode. Any other card becomes the owner and takes
    /// the full display path that Init uses.
    /// </summary>
    public void SetOwnerCard(NCardInstance info)
    {
        if (NHeroComposeManager.sm_Instance.m_SelectCharacter != null)
        {
            NHeroComposeManager beautyMgr = NHeroComposeManager.sm_Instance;
            if (info == null)
            {
                beautyMgr.m_SelectCharacter.ClearModel();

                m_OwnerCard = null;

                HeroListReset();

                return;
            }

            // Stored before BuildPlayer, which receives the owner instance itself rather than a
            // copy built from card data.
            m_OwnerCard = info;

            beautyMgr.m_SelectCharacter.BuildPlayer(m_OwnerCard, false);

            beautyMgr.m_SelectCharacter.m_Ability.Hp = beautyMgr.m_SelectCharacter.m_Ability.GetTotalLifeMax();
            beautyMgr.m_SelectCharacter.m_Ability.Mana = beautyMgr.m_SelectCharacter.m_Ability.GetTotalManaMax();

            if (beautyMgr.m_SelectCharacter.m_Ai != null)
            {
                beautyMgr.m_SelectCharacter.m_Ai.AniState_Stand(1);
                beautyMgr.m_SelectCharacter.m_Ai.PlayAniState("idlestand");

                beautyMgr.m_SelectCharacter.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
            }


            // Material mode now filters against the new owner's grade and guid.
            SetHeroInven(false);
            SetMaterialCard(null, false);

            if (m_selectHeroGrade != null)
            {
                int grade = 0;

                if (m_OwnerCard != null)
                {
                    grade = m_OwnerCard.GetCardGrade();
                }

                for (int i = 0; i < m_selectHeroGrade.transform.childCount; i++)
                {
                    GameObject starObj = m_selectHeroGrade.transform.GetChild(i).gameObject;
                    if (i < grade)
                        starObj.SetActive(true);
                    else
                        starObj.SetActive(false);
                }

                m_selectHeroGrade.Reposition();
                if (m_lbSelectName != null)
                {
                    m_lbSelectName.text = m_OwnerCard.GetCardName();
                    m_lbSelectName.gameObject.SetActive(true);
                }

                if (m_lbSelectLevel != null)
                {
                    m_lbSelectLevel.text = string.Format("Lv.{0}", m_OwnerCard.Level);
                    m_lbSelectLevel.gameObject.SetActive(true);
                }

                if (m_spSelectAtt != null)
                {
                    string spriteName = string.Format("flag_{0}", m_OwnerCard.CardData.m_Attribute);
                    m_spSelectAtt.spriteName = spriteName.ToLower();
                    m_spSelectAtt.gameObject.SetActive(true);
                }

                // The gold label is updated here only when m_selectHeroGrade is set.
                int goldValue = NDataManager.GetPriceCardComposeGold(m_OwnerCard.GetCardGrade());

                if (m_lbComposeGold != null)
                {
                    m_lbComposeGold.text = NUtil.GetMoneyString(goldValue.ToString());
                }
            }

            UpdateGui();
        }
    }

    /// <summary>
    /// Matches by Card_Seq. On a match, picking the owner again deselects it. Both models are
    /// cleared, the material entry is unselected and dropped, the owner display is reset, and the
    /// list returns to owner-picking mode. Returns true so the caller can stop there.
    /// </summary>
    public bool IsOwnerCard(NCardInstance info)
    {
        if (m_OwnerCard.Card_Seq == info.Card_Seq)
        {
            NHeroComposeManager beautyMgr = NHeroComposeManager.sm_Instance;

            beautyMgr.m_SelectCharacter.ClearModel();

            if (m_MaterialCard != null)
            {
                m_MaterialCard.SetSelected(false);
                m_MaterialCard = null;
            }

            beautyMgr.m_MaterialCharacter.ClearModel();

            ResetOwner();

            HeroListReset();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Hides every owner star, label and flag, and shows zero as the cost. It also clears the
    /// select model and the owner reference.
    /// </summary>
    private void ResetOwner()
    {
        for (int i = 0; i < m_selectHeroGrade.transform.childCount; i++)
        {
            GameObject starObj = m_selectHeroGrade.transform.GetChild(i).gameObject;
            if (starObj.activeSelf)
                starObj.SetActive(false);
        }

        if (m_lbSelectName != null)
            m_lbSelectName.gameObject.SetActive(false);

        if (m_lbSelectLevel != null)
            m_lbSelectLevel.gameObject.SetActive(false);

        if (m_spSelectAtt != null)
            m_spSelectAtt.gameObject.SetActive(false);

        // Shows zero in the same money format as real costs.
        if (m_lbComposeGold != null)
            m_lbComposeGold.text = NUtil.GetMoneyString("0");

        NHeroComposeManager.sm_Instance.m_SelectCharacter.ClearModel();
        m_OwnerCard = null;
    }

    /// <summary>
    /// Puts the list in owner-picking mode and redraws the material side and button.
    /// </summary>
    private void HeroListReset()
    {
        SetHeroInven(true);
        UpdateGui();
    }

    /// <summary>
    /// A null entry, or one without a card instance, is ignored. With select true, a new entry
    /// replaces the current one: the old one gets SetSelected(false) and the material model is
    /// rebuilt. Selecting the current entry again takes the else branch and clears it, so repeat
    /// clicks toggle. With select false, only the current entry is cleared; any other entry leaves
    /// state unchanged.
    /// </summary>
    public void SetMaterialCard(NUpdateCardInstInfo info, bool select)
    {
        if (info == null || info.Card_Inst == null)
            return;

        if (select)
        {
            bool updateModel = false;
            if (m_MaterialCard == null)
            {
                m_MaterialCard = info;
                updateModel = true;
            }
            else if (m_MaterialCard != info)
            {
                m_MaterialCard.SetSelected(false);
                m_MaterialCard = info;
                updateModel = true;
            }

            if (updateModel)
            {
                NCardData cdata = null;
                NCardInstance cardInst = null;

                if (NSession.sm_Session != null)
                {
                    // The material model is built from base card data by index, not from the
                    // chosen instance.
                    cdata = NDataManager.sm_Instance.FindCardData(info.Card_Inst.m_CardIndex);
                    if (cdata != null)
                        cardInst = new NCardInstance(cdata);
                }

                // If no card data is found for that index, the model is left as it was even though
                // m_MaterialCard already points at the new entry.
                if (NHeroComposeManager.sm_Instance.m_MaterialCharacter != null && cardInst != null)
                {
                    NHeroComposeManager.sm_Instance.m_MaterialCharacter.BuildPlayer(cardInst, false);

                    NHeroComposeManager.sm_Instance.m_MaterialCharacter.m_Ability.Hp = NHeroComposeManager.sm_Instance.m_MaterialCharacter.m_Ability.GetTotalLifeMax();
                    NHeroComposeManager.sm_Instance.m_MaterialCharacter.m_Ability.Mana = NHeroComposeManager.sm_Instance.m_MaterialCharacter.m_Ability.GetTotalManaMax();

                    if (NHeroComposeManager.sm_Instance.m_MaterialCharacter.m_Ai != null)
                    {
                        NHeroComposeManager.sm_Instance.m_MaterialCharacter.m_Ai.AniState_Stand(1);
                        NHeroComposeManager.sm_Instance.m_MaterialCharacter.m_Ai.PlayAniState("idlestand");

                        NHeroComposeManager.sm_Instance.m_MaterialCharacter.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                    }
                }
            }
            else
            {
                NHeroComposeManager.sm_Instance.m_MaterialCharacter.ClearModel();

                m_MaterialCard = null;
            }
        }
        else if (m_MaterialCard == info)
        {
            NHeroComposeManager.sm_Instance.m_MaterialCharacter.ClearModel();

            m_MaterialCard = null;
        }

        // Runs on every path past the null guard, including when state did not change.
        UpdateGui();
    }

    /// <summary>
    /// Compares the wrapped card instances by reference, so two entries holding the same instance
    /// count as the same. Returns false when either side is null.
    /// </summary>
    public bool IsSameMaterialCard(NUpdateCardInstInfo info)
    {
        if (m_MaterialCard == null || info == null)
            return false;

        if (m_MaterialCard == null || m_MaterialCard.Card_Inst == info.Card_Inst)
            return true;

        return false;
    }

    public void UpdateGui()
    {
        UpdateMatHeroGrade(m_MaterialCard);
    }

    /// <summary>
    /// The button depends only on the material. The owner is checked later in OnClick_CardCompose
    /// and SendCardCompose.
    /// </summary>
    void UpdateComposeBtn()
    {
        bool enable = false;

        if (m_MaterialCard != null)
        {
            if (m_MaterialCard != null)
                enable = true;
        }

        if (m_btnCompose != null)
            m_btnCompose.isEnabled = enable;
    }

    /// <summary>
    /// Does nothing while no manager instance exists.
    /// </summary>
    public void OnClick_PreSceneStage()
    {
        if (NHeroComposeManager.sm_Instance != null)
            NHeroComposeManager.sm_Instance.ChangeToPreSceneStage();
    }

    /// <summary>
    /// Returns without feedback if either card is missing. If either card has a transcendence above
    /// zero, a yes/no box asks first and routes yes to SendCardCompose. Otherwise compose is sent
    /// at once.
    /// </summary>
    public void OnClick_CardCompose()
    {
        if (m_OwnerCard == null || m_MaterialCard == null || m_MaterialCard.Card_Inst == null)
            return;

        if (m_OwnerCard.m_CardTranscendence > 0 || m_MaterialCard.Card_Inst.m_CardTranscendence > 0)
        {
            NMessageBoxYesNo.OpenMessageBoxYesNo(
                NUtil.Localize("Message_Reborn_Mat_Transcend_Card"),
                new NEventDelegate(this, "SendCardCompose"), null);
        }
        else
            SendCardCompose();
    }

    /// <summary>
    /// The owner and material are checked again because the dialog can call this after the
    /// selection has changed. No cards are passed; the manager's CardCompose is called with no
    /// arguments.
    /// </summary>
    public void SendCardCompose()
    {
        if (m_OwnerCard == null || m_MaterialCard == null)
            return;

        if (NHeroComposeManager.sm_Instance)
            NHeroComposeManager.sm_Instance.CardCompose();
    }

}
