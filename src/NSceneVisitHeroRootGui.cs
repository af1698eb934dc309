/*
 * Root GUI for the hero-visit screen. It exposes itself through a static instance and labels the
 * screen by whether the visited player is a friend. It hands a chosen card instance and player to
 * the item and skill inventory panels. SetItemInvenCardInst and SetSkillInvenPlayer supply the
 * data, and UpdateDetailPlayer later refreshes only the panels that already hold data from those
 * calls.
 */
using UnityEngine;

public class NSceneVisitHeroRootGui : NSceneRootGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so other code sees null once this root is gone.
	/// </summary>
	public static NSceneVisitHeroRootGui sm_Instance = null;

    public NUpdateCardInstInfo m_UpdateCardInstInfo = null;
    public NUpdateAbilityInfo m_UpdateAbilityInfo = null;

	public NItemInvenGui m_ItemInvenGui = null;
	public NSkillInvenGui m_SkillInvenGui = null;

    public UITable m_Table = null;

    public UILabel m_lbVisitFriend = null;

    protected override void Awake()
    {
		base.Awake();

		sm_Instance = this;
    }

	protected override void Start()
	{
		base.Start();

        // When no NVisitInven exists, the non-friend label is used.
        if (NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.IsFriend)
        {
            if (m_lbVisitFriend != null)
            {
                m_lbVisitFriend.text = NUtil.Localize("Label_Visit_Friend_Hero");
            }
        }
        else
        {
            if (m_lbVisitFriend != null)
            {
                m_lbVisitFriend.text = NUtil.Localize("Label_Visit_User_Hero");
            }
        }
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();

		sm_Instance = null;
    }

    public void OnClick_PreStage()
    {
        if (NVisitHeroManager.sm_Instance)
            NVisitHeroManager.sm_Instance.ChangeToPreStage();
    }

    public void SetItemInvenCardInst(NCardInstance cardInst)
    {
        // A null card leaves every panel on its previous data.
        if (cardInst == null) { return; }

        if (m_UpdateCardInstInfo != null)
            m_UpdateCardInstInfo.Card_Inst = cardInst;

        if (m_ItemInvenGui != null)
        {
            m_ItemInvenGui.CardInst = cardInst;
			m_ItemInvenGui.ReflashHeroInfo();
			m_ItemInvenGui.ReflashItemInven();
        }

        // Repositioned after the refresh so the table lays out the updated rows.
        if (m_Table != null)
            m_Table.Reposition();
    }

    public void SetSkillInvenPlayer( NPlayer player )
    {
        if (player == null) { return; }

        if (m_UpdateAbilityInfo != null)
            m_UpdateAbilityInfo.Ability = player.m_Ability;
            
        if (m_SkillInvenGui != null)
        {
            m_SkillInvenGui.Player = player;
            m_SkillInvenGui.UpdateSkillInvenGui();
        }
    }

    public void UpdateDetailPlayer()
    {
        // Each panel is refreshed only if an earlier Set call gave it a player or a card.
        if(m_SkillInvenGui != null && m_SkillInvenGui.Player != null)
            m_SkillInvenGui.UpdateSkillInvenGui();

        if(m_ItemInvenGui != null && m_ItemInvenGui.CardInst != null)
        {
            m_ItemInvenGui.ReflashHeroInfo();
            m_ItemInvenGui.ReflashItemInven();
        }
    }

}
