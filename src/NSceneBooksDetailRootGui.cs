/*
 * Drives a card detail screen. All data comes from NBookCharDetailManager.sm_Instance: its card
 * instance and its detail player. Start disables the compose and evolution buttons, hides the
 * skill inventory and asks the manager to start the scene detail. UpdateGuiCo then copies the card
 * and player into the child widgets and enables each button by what the card data allows. Level
 * and enhance clicks change the card through the manager and run UpdateGuiCo again. Demote and
 * promote clicks write another card index into the session and restart the detail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NSceneBooksDetailRootGui : NSceneRootGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before this screen wakes and after it
	/// is destroyed.
	/// </summary>
	public static NSceneBooksDetailRootGui sm_Instance = null;

    public NSkillInvenGui		m_SkillInven = null;
	public NUpdateAbilityInfo	m_Ability = null;
	public NAbilityGraph		m_AbilityGraph	= null;

	public NUpdateCardInstInfo	m_CardInfo		= null;
    public UILabel              m_lbCardEnhantLevel     = null;

    public GameObject           m_AbilityView   = null;
    public GameObject           m_StoryView     = null;

	/// <summary>
	/// True shows m_AbilityView and false shows m_StoryView. OnClick_Story flips it, and
	/// SwitchAbilityStory applies it.
	/// </summary>
	public bool		m_IsAbilityView	= true;

    public UIButton     m_BtnDemote     = null;
    public UIButton     m_BtnPromote    = null;

    public UIButton     m_BtnCompose    = null;
    public UIButton     m_BtnEvolution  = null;

	public UIWidget		m_WgCamCenter	= null;

	public NSceneBooksDetailRootGui()
	{

	}

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	/// <summary>
	/// The compose and evolution buttons begin disabled, and the skill inventory stays hidden until
	/// UpdateGuiCo gives it a player. This keeps them from acting on a card that has not been
	/// loaded yet.
	/// </summary>
	protected override void Start()
	{
		base.Start();

        if( m_BtnCompose != null )
        {
            m_BtnCompose.isEnabled = false;
        }

        if( m_BtnEvolution != null )
        {
            m_BtnEvolution.isEnabled = false;
        }

		if (NBookCharDetailManager.sm_Instance != null)
		{
			NBookCharDetailManager.sm_Instance.StartSceneDetail();
		}

        if (m_SkillInven != null)
        {
            m_SkillInven.gameObject.SetActive(false);
        }
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	/// <summary>
	/// Does all its work in one step and ends with yield break, never waiting a frame. It stops at
	/// once when there is no detail manager, which also protects every later read of sm_Instance.
	/// </summary>
	public IEnumerator UpdateGuiCo()
	{
		if (NBookCharDetailManager.sm_Instance == null)
			yield break;

		SwitchAbilityStory();


		// m_CardInfo.Card_Inst is set here first, because the compose check below reads the card
		// index back from it.
		if (m_CardInfo)
		{
			m_CardInfo.Card_Inst = NBookCharDetailManager.sm_Instance.m_CardInstance;
		}


        if (m_SkillInven)
        {
			m_SkillInven.Player = NBookCharDetailManager.sm_Instance.m_DetailPlayer;

            m_SkillInven.gameObject.SetActive(true);
        }


		if (m_Ability && NBookCharDetailManager.sm_Instance.m_DetailPlayer)
		{
			m_Ability.Ability = NBookCharDetailManager.sm_Instance.m_DetailPlayer.m_Ability;
		}

		if (m_AbilityGraph && NBookCharDetailManager.sm_Instance.m_DetailPlayer)
		{
			m_AbilityGraph.Ability = NBookCharDetailManager.sm_Instance.m_DetailPlayer.m_Ability;
		}


        // Demote is enabled only when the current card instance returns demote card data. Promote
        // below follows the same rule with promote data, and OnClick_Demote and OnClick_Promote
        // use the same lookups.
        if (m_BtnDemote)
        {
            bool bDemote = false;
            if (NBookCharDetailManager.sm_Instance.m_CardInstance != null)
            {
                if (NBookCharDetailManager.sm_Instance.m_CardInstance.GetCardDemoteCardData() != null)
                {
                    bDemote = true;
                }
            }

            m_BtnDemote.isEnabled = bDemote;
        }

        if (m_BtnPromote)
        {
            bool bPromote = false;
            if (NBookCharDetailManager.sm_Instance.m_CardInstance != null)
            {
                if (NBookCharDetailManager.sm_Instance.m_CardInstance.GetCardPromoteCardData() != null)
                {
                    bPromote = true;
                }
            }

            m_BtnPromote.isEnabled = bPromote;
        }

		// A special rebirth index of -1 means the card has no special compose, so the button stays
		// disabled. OnClick_Acquire repeats this same test to choose its message.
		if( m_BtnCompose != null )
		{
			bool bCompose = false;
			// 이 카드가 스페셜 배합이 가능하다면
			if( m_CardInfo != null && m_CardInfo.Card_Inst != null &&
				NDataManager.sm_Instance.GetSpecialRebirthCardIndex( (int)m_CardInfo.Card_Inst.m_CardIndex ) != -1)
			{
				bCompose = true;
			}


			m_BtnCompose.isEnabled = bCompose;
		}

        // The enhance label is turned on whenever it exists. "+0" is written only when the card's
        // enhance value is zero.
        if( m_lbCardEnhantLevel != null )
        {
            m_lbCardEnhantLevel.gameObject.SetActive( true );

            if( NBookCharDetailManager.sm_Instance.m_CardInstance != null )
            {
                if( NBookCharDetailManager.sm_Instance.m_CardInstance.GetCardEnhance() == 0 )
                    m_lbCardEnhantLevel.text = ("+0");
            }
        }


		// The evolution button is disabled for cards whose group NDataManager reports as epic, and
		// enabled for every other group.
		if( m_BtnEvolution != null && NBookCharDetailManager.sm_Instance != null )
		{
			if (NDataManager.sm_Instance.IsEpicCard(NBookCharDetailManager.sm_Instance.m_CardInstance.CardData.m_CardGroup))
			{
				m_BtnEvolution.isEnabled = false;
			}
			else
			{
				m_BtnEvolution.isEnabled = true;
			}
		}

		yield break;
	}


	/// <summary>
	/// Shows one of the two views and hides the other, following m_IsAbilityView. A view that is
	/// not assigned is skipped.
	/// </summary>
	void SwitchAbilityStory()
	{
		if( m_IsAbilityView )
		{
			if( m_AbilityView != null )
				m_AbilityView.SetActive(true);
			if( m_StoryView != null )
                m_StoryView.SetActive(false);
		}
		else
		{
            if (m_AbilityView != null)
                m_AbilityView.SetActive(false);
			if( m_StoryView != null )
                m_StoryView.SetActive(true);
		}
	}


	public void OnClick_Back()
	{
		if (NBookCharDetailManager.sm_Instance)
		{
			NBookCharDetailManager.sm_Instance.ChangeToPreSceneStage();
		}
	}

    /// <summary>
    /// Emotion data is found by the card's group, not its index. With no data, a fixed notice box
    /// opens. Otherwise the emotion dialog is pushed only if none is open yet, and it receives the
    /// current card instance.
    /// </summary>
    public void OnClick_Emotion()
    {
        if( NBookCharDetailManager.sm_Instance.m_CardInstance == null )
            return;

        NCardEmotionData data = null;
        if (NDataManager.sm_Instance != null)
        {
            data = NDataManager.sm_Instance.FindCardEmotionData(NBookCharDetailManager.sm_Instance.m_CardInstance.CardData.m_CardGroup);
        }

        if (data == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "감정이 없습니다.");
            return;
        }


        if (NPanelCardEmotionDlg.sm_Instance == null && NBookCharDetailManager.sm_Instance != null)
        {
            GameObject objDlg = NBookCharDetailManager.sm_Instance.PushDialog("bundle/gui/emotion/NPanelCardEmotionDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (objDlg != null)
            {
                NPanelCardEmotionDlg panel = objDlg.GetComponent<NPanelCardEmotionDlg>();
                if( panel != null )
                {
                    panel.CardInst = NBookCharDetailManager.sm_Instance.m_CardInstance;
                }
            }
        }
    }

	/// <summary>
	/// Raises the card level by one through the manager, then redraws. The coroutine starts even
	/// without a manager and then returns at once.
	/// </summary>
	public void OnClick_LevelUp()
	{
		if (NBookCharDetailManager.sm_Instance)
		{
			NBookCharDetailManager.sm_Instance.AddCardLevel(1);
		}

		StartCoroutine(UpdateGuiCo());
	}


	/// <summary>
	/// Same as OnClick_LevelUp with a step of -1.
	/// </summary>
	public void OnClick_LevelDown()
	{
		if (NBookCharDetailManager.sm_Instance)
		{
			NBookCharDetailManager.sm_Instance.AddCardLevel(-1);
		}

		StartCoroutine(UpdateGuiCo());
	}

	/// <summary>
	/// Raises the enhance value by one, then runs UpdateGuiCo so the "+0" label and the buttons are
	/// recomputed.
	/// </summary>
	public void OnClick_EnhanceUp()
	{
        if (NBookCharDetailManager.sm_Instance)
		{
			NBookCharDetailManager.sm_Instance.AddCardEnhance(1);
		}

		StartCoroutine(UpdateGuiCo());
	}

	/// <summary>
	/// Same as OnClick_EnhanceUp with a step of -1.
	/// </summary>
	public void OnClick_EnhanceDown()
	{
        if (NBookCharDetailManager.sm_Instance)
		{
			NBookCharDetailManager.sm_Instance.AddCardEnhance(-1);
		}

		StartCoroutine(UpdateGuiCo());
	}


	/// <summary>
	/// Reuses the recommend dialog if one is already open, or pushes a new one through the base
	/// manager. Either way it gets the current card instance and UpdateGui is called, so it shows
	/// this card.
	/// </summary>
	public void OnClick_RecommendGears()
	{
        NRecommandItemDlg panel = null;
        if (NRecommandItemDlg.sm_Instance != null)
        {
            panel = NRecommandItemDlg.sm_Instance;

           
        }
        else
        {
            GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NRecommendItemDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (objDlg != null)
            {
                panel = objDlg.GetComponent<NRecommandItemDlg>();
            }
        }

        if (panel != null && NBookCharDetailManager.sm_Instance)
        {
            panel.m_CardInst = NBookCharDetailManager.sm_Instance.m_CardInstance;
            panel.UpdateGui();
        }
	}


	public void OnClick_EvolutionInfomation()
	{
		if (NBookCharDetailManager.sm_Instance)
		{
			NBookCharDetailManager.sm_Instance.ChangeToEvoultionDetail();
		}
	}

    /// <summary>
    /// OpenColletDlg returns false when it cannot open. Then, for cards that have a special rebirth
    /// index, a localized special-reborn hint replaces the message that OpenColletDlg wrote to
    /// outMessage.
    /// </summary>
    public void OnClick_Acquire()
    {
        if (NBookCharDetailManager.sm_Instance != null && NBookCharDetailManager.sm_Instance.m_CardInstance != null)
        {
            string outMessage = string.Empty;
            if (NCollectDlg.OpenColletDlg(NBookCharDetailManager.sm_Instance.m_CardInstance.m_CardData, out outMessage) == false)
            {
                // 획득 불가능
                // 이 카드가 스페셜 배합이 가능하다면
                bool bCompose = false;
                if (m_CardInfo != null && m_CardInfo.Card_Inst != null &&
                    NDataManager.sm_Instance.GetSpecialRebirthCardIndex((int)m_CardInfo.Card_Inst.m_CardIndex) != -1)
                {
                    bCompose = true;
                }

                if (bCompose)
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Collection_Card"), NUtil.Localize("Label_Book_GetHero_SpecialReborn"));
                }
                else
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Collection_Card"), outMessage);
                }
            }
        }
        
    }
	/// <summary>
	/// Flips between the ability view and the story view.
	/// </summary>
	public void OnClick_Story()
	{
		m_IsAbilityView = !m_IsAbilityView;
		SwitchAbilityStory();
	}

	/// <summary>
	/// Needs a detail player that has a card instance. The back story dialog is given that player's
	/// card data, not m_CardInstance.
	/// </summary>
	public void OnClick_BackStroy()
	{
        if (NBookCharDetailManager.sm_Instance != null && NBookCharDetailManager.sm_Instance.m_DetailPlayer != null &&
            NBookCharDetailManager.sm_Instance.m_DetailPlayer.CardInst != null )
        {
            GameObject objDlg = NBookCharDetailManager.sm_Instance.PushDialog("bundle/gui/book/NPanelBackStoryDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (objDlg != null)
            {
                NPanelBackStoryDlg panel = objDlg.GetComponent<NPanelBackStoryDlg>();
                if (panel != null)
                {
					panel.CardData = NBookCharDetailManager.sm_Instance.m_DetailPlayer.CardInst.CardData;
                }
            }
        }
	}

	/// <summary>
	/// Looks up the demote card data. When there is none, a localized notice opens and nothing
	/// changes. Otherwise the demoted card's index becomes the session's selected card and
	/// StartSceneDetail rebuilds the screen for it.
	/// </summary>
	public void OnClick_Demote()
	{
		if (NBookCharDetailManager.sm_Instance != null)
		{
            NCardData nextCardData = null;
            if (NBookCharDetailManager.sm_Instance.m_CardInstance != null)
                nextCardData = NBookCharDetailManager.sm_Instance.m_CardInstance.GetCardDemoteCardData();

            if (nextCardData == null)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                             NUtil.Localize("Message_Hero_Promote_0001"));
                return;
            }

            if (NSession.sm_Session != null)
			{
                NSession.sm_Session.m_SelectCardDataIndex = nextCardData.m_CardIndex;
				NBookCharDetailManager.sm_Instance.StartSceneDetail();
			}
		}
	}

	/// <summary>
	/// Same flow as OnClick_Demote, using the promote card data.
	/// </summary>
	public void OnClick_Promote()
	{
		if (NBookCharDetailManager.sm_Instance != null)
		{
            NCardData nextCardData = null;
            if (NBookCharDetailManager.sm_Instance.m_CardInstance != null)
                nextCardData = NBookCharDetailManager.sm_Instance.m_CardInstance.GetCardPromoteCardData();

            if (nextCardData == null)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                             NUtil.Localize("Message_Hero_Promote_0001"));
                return;
            }

            if (NSession.sm_Session != null)
			{
                NSession.sm_Session.m_SelectCardDataIndex = nextCardData.m_CardIndex;
				NBookCharDetailManager.sm_Instance.StartSceneDetail();
			}
		}
	}

	public void OnClick_GameView()
	{
		if (NBookCharDetailManager.sm_Instance)
		{
			NBookCharDetailManager.sm_Instance.ChangeToGameView();
		}
	}

    public void Onclick_Practice()
    {
        if (NBookCharDetailManager.sm_Instance)
        {
            NBookCharDetailManager.sm_Instance.ChangeToPractice();
        }
    }

	/// <summary>
	/// While the troop inventory's DirtyFlag is set, this click only starts the session's card
	/// inventory request and does not change scene. When the flag is clear, it moves to special
	/// compose.
	/// </summary>
	public void OnClick_SpecialCompose()
	{
		if( NCardTroopInven.sm_Instance.DirtyFlag)
		{
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_CardInvenInfo() );
		}
		else
		{


	        if (NBookCharDetailManager.sm_Instance)
	        {
	            NBookCharDetailManager.sm_Instance.ChangeToSpecialCompose();
	        }
	    }

	}

    /// <summary>
    /// Opens the hero forum page for the card index shown in m_CardInfo.
    /// </summary>
    public void OnClick_OpenForum()
    {
        if (m_CardInfo != null && m_CardInfo.Card_Inst != null)
        {
            NForumWebpage.OpenForum(NForumWebpage.ForumType.Forum_Hero, (int)m_CardInfo.Card_Inst.m_CardIndex);
        }
    }
}
