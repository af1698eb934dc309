/*
 * Fills an invade-start panel from the shared NInvadeInven singleton and lets the player start an
 * invasion or pay gold for a new match search. Start calls UpdateInvadeStartDlg, which uses
 * IsRevengeState to pick the normal target or the revenge target and fills the labels, troop slots
 * and master card from that record, then shows the search price. ShowMatchInfo swaps between the
 * match view and the empty view, and it turns searching off while in revenge state. sm_Instance
 * points at this panel from Awake until OnDestroy clears it.
 */
using UnityEngine;

public class NPanelInvadeStartDlg : NGuiBase
{
    /// <summary>
    /// Set in Awake and set to null in OnDestroy; a second panel's Awake would overwrite it.
    /// </summary>
    public static NPanelInvadeStartDlg sm_Instance;

	public GameObject m_MasterParent;
    public GameObject m_MasterPrefab;
    /// <summary>
    /// Master card view made by the last refresh; it is destroyed before a new one is added, so
    /// only one copy sits under m_MasterParent.
    /// </summary>
    protected GameObject m_MasterGui;

	public GameObject m_MatchInfoObj;
	public GameObject m_NoneInfoObj;
    public UISprite m_SpBtnMatchInfo;

	public UILabel m_TxUserName;
	public UILabel m_TxUserLevel;
	public UILabel m_TxGuildName;

	public UILabel m_TxGoldOreCount;
	/// <summary>
	/// Element i shows troop number i+1, so element 0 shows troop 1.
	/// </summary>
	public NInvadeTroopGui[] m_MatchTroopList;

	public UIButton m_BtnSearch;
	public UILabel m_TxSearchPrice;

    // Use this for initialization
	protected virtual void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start () {
		base.Start();
		UpdateInvadeStartDlg();
	}

    protected override void OnDestroy()
    {
		base.OnDestroy();		
		sm_Instance = null;
    }

	public void UpdateInvadeStartDlg()
	{
		// The revenge flag decides whether InvadeRevengeInfo or InvadeTargetInfo feeds the panel.
		bool isRevengeState = NInvadeInven.sm_Instance.IsRevengeState;
		if ( isRevengeState == false )
		{
			UpdateInvadeStartNormal();			
		}
		else
		{
			UpdateInvadeStartRevenge();			
		}
		
		// 예상비용		
		int currentPrice = 0;
		// The price stays 0 when there is no inventory instance, so the label then shows a zero
		// price.
		if ( NInvadeInven.sm_Instance != null )
		{
			currentPrice = NInvadeInven.sm_Instance.GetSearchPrice();
		}

		if ( m_TxSearchPrice != null )
		{
			m_TxSearchPrice.text = NUtil.GetMoneyString( currentPrice.ToString() );
		}
	}

	private void UpdateInvadeStartNormal()
	{
		// The target shows only when the record exists and ExistMatchInfo is true; otherwise the
		// empty view appears and the fields below keep their old text.
		bool enableTarget = false;
		if ( NInvadeInven.sm_Instance != null &&
			 NInvadeInven.sm_Instance.InvadeTargetInfo != null && 
			 NInvadeInven.sm_Instance.InvadeTargetInfo.ExistMatchInfo() == true )
		{
			enableTarget = true;
		}			

		ShowMatchInfo(enableTarget);

		if(m_SpBtnMatchInfo != null)
		{
			// Half alpha dims the match-info button when there is no target.
			m_SpBtnMatchInfo.alpha = enableTarget ? 1f : 0.5f;
		}

		if ( enableTarget == false )
		{
			return;
		}
		
		// User
		if( m_TxUserName != null )
		{
			m_TxUserName.text = NInvadeInven.sm_Instance.InvadeTargetInfo.m_Nick_name;
		}
		
		if(m_TxUserLevel)
		{
			// 유저 경험치값은 강제적으로 (-1)을 해줘서 보낸다.
			// 표시할때는 (-1)해준 값으로 계산한다.
			m_TxUserLevel.text = string.Format("Lv.{0}", NDataManager.GetUserLevel((int)NInvadeInven.sm_Instance.InvadeTargetInfo.m_UserExp));
		}
		
		if(m_TxGuildName)
		{
			m_TxGuildName.text = NInvadeInven.sm_Instance.InvadeTargetInfo.m_Guild_name;
		}

		// Goldore
		if(m_TxGoldOreCount)
		{
			m_TxGoldOreCount.text = NInvadeInven.sm_Instance.InvadeTargetInfo.m_GoldOreCount.ToString();
		}

		// Troop
		if ( m_MatchTroopList != null )
		{
			// Each slot gets troop tindex+1 from m_TroopDic; for example, a three-slot array shows
			// troops 1, 2 and 3. The final true is passed as the adddeck flag.
			for ( int tindex = 0; tindex < m_MatchTroopList.Length; tindex++ )
			{
				if(m_MatchTroopList[tindex] != null)
				{
					m_MatchTroopList[tindex].UpdateInvadeTroopGui(
						NInvadeInven.sm_Instance.InvadeTargetInfo.m_TroopDic,
						(NTroopsNo) (tindex+1),
						true	// adddeck
						);
				}
			}
		}		

		// Master
		if ( m_MasterParent != null &&
			 m_MasterPrefab != null &&
			 NInvadeInven.sm_Instance.InvadeTargetInfo.m_MasterInst != null )
        {
            // Destroying the old view first keeps repeated refreshes from stacking master cards.
            if(m_MasterGui != null)
			{
				Destroy(m_MasterGui);
                m_MasterGui = null;
			}

			m_MasterGui = AddChild(m_MasterParent, m_MasterPrefab);
            if (m_MasterGui != null)
            {
				NUpdateCardInstInfo cardInfo = m_MasterGui.GetComponent<NUpdateCardInstInfo>();
				if(cardInfo)
				{
					cardInfo.Card_Inst = NInvadeInven.sm_Instance.InvadeTargetInfo.m_MasterInst;
				}

				// 카드선택화면에서 선택할수 없게 collider 제거
				BoxCollider masBox = m_MasterGui.GetComponent<BoxCollider>();
				if( masBox != null)
				{
					masBox.enabled = false;
				}
			}
        }
	}

	private void UpdateInvadeStartRevenge()
	{
		bool enableTarget = false;
		if ( NInvadeInven.sm_Instance != null &&
			 NInvadeInven.sm_Instance.InvadeRevengeInfo != null && 
			 NInvadeInven.sm_Instance.InvadeRevengeInfo.ExistMatchInfo() == true )
		{
			enableTarget = true;
		}			

		ShowMatchInfo(enableTarget);

		if(m_SpBtnMatchInfo != null)
		{
			m_SpBtnMatchInfo.alpha = enableTarget ? 1f : 0.5f;
		}

		if ( enableTarget == false )
		{
			return;
		}
		
		// User
		if( m_TxUserName != null )
		{
			m_TxUserName.text = NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Nick_name;
		}
		
		if(m_TxUserLevel)
		{
			// 유저 경험치값은 강제적으로 (-1)을 해줘서 보낸다.
			// 표시할때는 (-1)해준 값으로 계산한다.
			m_TxUserLevel.text = string.Format("Lv.{0}", NDataManager.GetUserLevel((int)NInvadeInven.sm_Instance.InvadeRevengeInfo.m_UserExp));
		}

		if(m_TxGuildName)
		{
			m_TxGuildName.text = NInvadeInven.sm_Instance.InvadeRevengeInfo.m_Guild_name;
		}

		// Goldore
		if(m_TxGoldOreCount)
		{
			m_TxGoldOreCount.text = NInvadeInven.sm_Instance.InvadeRevengeInfo.m_GoldOreCount.ToString();
		}

		// Troop
		if ( m_MatchTroopList != null )
		{
			for ( int tindex = 0; tindex < m_MatchTroopList.Length; tindex++ )
			{
				if(m_MatchTroopList[tindex] != null)
				{
					m_MatchTroopList[tindex].UpdateInvadeTroopGui(
						NInvadeInven.sm_Instance.InvadeRevengeInfo.m_TroopDic,
						(NTroopsNo) (tindex+1),
						true	// adddeck
						);
				}
			}
		}

		// Master
		if ( m_MasterParent != null &&
			 m_MasterPrefab != null &&
			 NInvadeInven.sm_Instance.InvadeRevengeInfo.m_MasterInst != null )
        {
            if(m_MasterGui != null)
			{
				Destroy(m_MasterGui);
                m_MasterGui = null;
			}

			m_MasterGui = AddChild(m_MasterParent, m_MasterPrefab);
            if (m_MasterGui != null)
            {
				NUpdateCardInstInfo cardInfo = m_MasterGui.GetComponent<NUpdateCardInstInfo>();
				if(cardInfo)
				{
					cardInfo.Card_Inst = NInvadeInven.sm_Instance.InvadeRevengeInfo.m_MasterInst;
				}
			}
        }
	}

	private void ShowMatchInfo(bool show)
	{
		if ( m_MatchInfoObj != null )
		{
			m_MatchInfoObj.SetActive(show);
		}

		if ( m_NoneInfoObj != null )
		{
			m_NoneInfoObj.SetActive(!show);
		}
		
		if( m_BtnSearch != null )
		{			
			// Searching is off whenever IsRevengeState is true, whatever show is. The enabled flag
			// and the visual state are set together, so the button looks the way it acts.
			bool searchState = NInvadeInven.sm_Instance.IsRevengeState;
			m_BtnSearch.enabled = !searchState;
			if ( searchState == true )
			{
				m_BtnSearch.state = UIButtonColor.State.Disabled;
			}
			else
			{
				m_BtnSearch.state = UIButtonColor.State.Normal;
			}
		}
	}

	public void OnClick_StartInvade()
	{			
		bool isRevengeState = NInvadeInven.sm_Instance.IsRevengeState;
		bool enableState = false;
		// This checks the same record that UpdateInvadeStartDlg displays; without a match, a
		// notice opens and nothing is sent.
		if ( isRevengeState == false )
		{
			if ( NInvadeInven.sm_Instance != null &&
				 NInvadeInven.sm_Instance.InvadeTargetInfo.ExistMatchInfo() == true )
			{
				enableState = true;
			}
		}
		else
		{
			if ( NInvadeInven.sm_Instance != null &&
				 NInvadeInven.sm_Instance.InvadeRevengeInfo.ExistMatchInfo() == true )
			{
				enableState = true;
			}
		}

		if ( enableState == false )
		{
			NOkMessageBox.OpenMessageBox (NUtil.Localize ("Label_Common_Notify"),
										  NUtil.Localize ("Message_Invade_NeedFindMatch"),
										  null, string.Empty);
			return;
		}

		// The start request goes out only if a stage instance exists, but the panel closes either
		// way.
		if(NStageInstance.sm_Instance)
		{
			NStageInstance.sm_Instance.SendStartInvadeGame();
		}
		
		OnClick_Close();
	}

	public void OnClick_Search()
	{
		InvadeFindMatch();
	}

    public void InvadeFindMatch()
    {		
		// 소모 골드
		int needPrice = 0;
		if (NInvadeInven.sm_Instance != null)
		{
			needPrice = NInvadeInven.sm_Instance.GetSearchPrice();
		}
		
		// When gold is short, the exchange dialog opens for ruby to gold for needPrice. It
		// receives this panel and the name of this method, and the search stops here.
		if ( NUserInstance.CheckWealthBalance(WealthType.Gold, needPrice) == false )
		{
			NExchangeWealthDlg.OpenMessageBox(	WealthType.Ruby,
												WealthType.Gold,
												(uint)needPrice,
												this,
												"InvadeFindMatch");
			return;
		}

		if( NInvadeInven.sm_Instance != null )
		{
			// The previous target is cleared before the search coroutine starts.
			NInvadeInven.sm_Instance.InvadeTargetInfo.Clear();
		}

		if( NSession.sm_Session )
		{
			// Because the coroutine runs on the session object rather than on this panel, closing
			// the panel does not stop it.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_InvadeFindMatch());
		}
    }
}
