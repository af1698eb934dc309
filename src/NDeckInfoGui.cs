/*
 * Drives one deck slot's battle HUD panel. It binds to a player, fills the skill icons, attribute
 * colour and portrait from that player's card data, and refreshes them every frame.
 * InitDeckInfoGui must run first, because it fills m_ActiveSkillDataList, m_UltimateSkillData and
 * the per-icon cooldown widgets that Update, the click handlers and UpdateCooling read later.
 * Clicks go through TryUseSkill, which filters by game mode, player state, skill type and AI
 * permission before asking the player's AI to reserve the skill. Icon index 2 is kept for the
 * ultimate skill; the other indices follow the card's active skill list.
 */
using UnityEngine;

public class NDeckInfoGui : NVitalGauge
{
	[HideInInspector]
	public byte m_DeckSlot = 0;
	
	public UnityEngine.GameObject m_SelectFrame;
	public UnityEngine.GameObject m_objSkillLock;

	public NOnPressSkillGui[] m_OnPorcessSkillList;
	public UISprite[] m_IconSkillList;
	public UISprite m_spAttribute;
	public UISprite m_spPic;

	public TweenColor m_TwWarnningColor;		// 위험표시..
	/// <summary>
	/// The warning tween runs while HP divided by max HP is below this ratio, e.g. 0.2 means below
	/// 20%.
	/// </summary>
	public float m_HpWarnRatio = 0.2f;
	public TweenPosition m_TwOnHitPos;			// 맞은 모션.
	/// <summary>
	/// Last HP seen by UpdatePic, used to detect a drop and replay the hit tween; it starts at 0,
	/// so the first frame never triggers it.
	/// </summary>
	int m_LastHp;

	public GameObject m_SkillCoolGuiPrefab;
	/// <summary>
	/// Cooldown widgets created as children of the icons, indexed like m_IconSkillList; destroyed
	/// and rebuilt on every init.
	/// </summary>
	protected NSkillCoolGui[] m_SkillCoolGuiList;

	public UnityEngine.Color m_DisableSkillColor;
	/// <summary>
	/// Indexed by the card's attribute cast to int.
	/// </summary>
	public UnityEngine.Color[] m_ColorAttributeList;		// 색상 설정.

	/// <summary>
	/// Entry i is the lock overlay for skill number i+1 in the lock config.
	/// </summary>
	public UnityEngine.GameObject[] m_SkillLockList;		// 잠금...

	/// <summary>
	/// Same indices as the card's active skill array; a null entry means that slot shows no skill.
	/// </summary>
	protected NSkillData[] m_ActiveSkillDataList;
	protected NSkillData m_UltimateSkillData;

	/// <summary>
	/// One-shot flag: the next TryUseSkill(int) call clears it and does nothing else.
	/// </summary>
	protected bool m_SkipSkillUse;

	public bool SkipSkillUse
	{
		set { m_SkipSkillUse = value; }
	}

	/// <summary>
	/// Empty override, so the base Start body does not run; setup happens in InitDeckInfoGui
	/// instead.
	/// </summary>
	protected override void Start()
	{
	}

	public override void Update()
	{
		// 여기서 수치 변경 처리...
		UpdateActiveBar();	
		UpdateHpBar();
		UpdateManaBar();
		UpdateBuffBar();
		UpdatePic();
		UpdateShowSkillEnable();
		// Also called right after init and after a reservation, so the widgets don't wait for the
		// next frame.
		UpdateCooling();
	}

	// 선택표시 처리.
	public void ShowSelectFrame(bool show)
	{
		if(m_SelectFrame != null)
			m_SelectFrame.SetActive(show);
	}

	// SkillEnable ON/OFF
	public void ShowSkillEnable( NSKillInstType sKillInstType , bool show )
	{
		if(m_SpSkillEnableList == null)
			return;

		// Skill_None works as a wildcard that toggles every sprite; any other value minus one is
		// the index, e.g. a value of 3 selects entry 2, and out-of-range values are ignored.
		if(sKillInstType == NSKillInstType.Skill_None)
		{
			for(int i=0; i < m_SpSkillEnableList.Length; ++i)
			{
				UISprite sp = m_SpSkillEnableList[i];
				if(sp == null)
					continue;
				sp.gameObject.SetActive(show);
			}
			return;
		}

		int idx_ = (int)sKillInstType - 1;
		if(0 <= idx_ && idx_ < m_SpSkillEnableList.Length && m_SpSkillEnableList[idx_] != null)
			m_SpSkillEnableList[idx_].gameObject.SetActive(show);
	}

	// 초기화 (영걸동록을 하면서 초기화...)
	public void InitDeckInfoGui( NPlayer deckPlayer)
	{
		// 적용될 스킬 Enable은 우선 끕니다
		ShowSkillEnable(NSKillInstType.Skill_None, false);

		// 선택 프레임 설정.
		ShowSelectFrame(false);

		// 연결짓기.
		SetAttachPlayer(deckPlayer);

		// 스킬 잠금 표시 갱신
		UpdateSkillLockList();

		// 스킬 Slot 위치를 못 찾음.
		if(m_AttachPlayer == null && NDeckManager.sm_Instance != null)
			m_AttachPlayer = NDeckManager.sm_Instance.FindPlayerByDeckSlot( m_DeckSlot );

		// Null when there is no player or card; the check below then hides the whole panel.
		NCardData playerCardData = (m_AttachPlayer != null && m_AttachPlayer.CardInst != null) ? m_AttachPlayer.CardInst.CardData : null;

		if(m_AttachPlayer != null && m_AttachPlayer.CardInst != null && playerCardData != null && playerCardData.m_ActiveSkillDatas != null)
		{
			// Sized to the card's skills even if there are fewer icons; slots without an icon or
			// press handler are skipped and stay null.
			m_ActiveSkillDataList = new NSkillData[playerCardData.m_ActiveSkillDatas.Length];

			for(int i=0; i < playerCardData.m_ActiveSkillDatas.Length; i++)
			{
				// 스킬 타입에 대응되는 아이콘 찾기..
				if(m_IconSkillList == null || m_IconSkillList.Length <= i || m_IconSkillList[i] == null)
					continue;

				if(m_OnPorcessSkillList == null || m_OnPorcessSkillList.Length <= i || m_OnPorcessSkillList[i] == null)
					continue;
		
				if(playerCardData.m_ActiveSkillDatas[i] != null)
				{
					// SkillGui 켜기.
					if(m_IconSkillList[i].transform.parent != null)
						m_IconSkillList[i].transform.parent.gameObject.SetActive(true);

					m_ActiveSkillDataList[i] = playerCardData.m_ActiveSkillDatas[i];

					m_IconSkillList[i].atlas = m_ActiveSkillDataList[i].GetSkillAtlas();
					m_IconSkillList[i].spriteName = m_ActiveSkillDataList[i].GetSkillSpriteName();

					// Tells the press handler which skill index its button fires.
					m_OnPorcessSkillList[i].m_SkillIndex = m_ActiveSkillDataList[i].m_SkillIndex;
				}
				else
				{
					// SkillGui 끄기.
					if(m_IconSkillList[i].transform.parent != null)
						m_IconSkillList[i].transform.parent.gameObject.SetActive(false);

					m_ActiveSkillDataList[i] = null;
				}
			}

			// 궁극기  활성...
			bool bSkillLock = false;
			// The ultimate always goes to icon 2, so it replaces whatever the loop above put there
			// for an active skill at index 2.
			NSkillData ultimateSkillData = playerCardData.m_UltimateSkillData;
			if(ultimateSkillData != null)
			{
				m_UltimateSkillData = ultimateSkillData;
				if(m_IconSkillList != null && 2 < m_IconSkillList.Length && m_IconSkillList[2] != null)
				{
					// 궁극기UI 켜기.
					if(m_IconSkillList[2].transform.parent != null)
						m_IconSkillList[2].transform.parent.gameObject.SetActive(true);

					m_IconSkillList[2].atlas = m_UltimateSkillData.GetSkillAtlas();
					m_IconSkillList[2].spriteName = m_UltimateSkillData.GetSkillSpriteName();

					// The lock overlay is shown when the card's initial grade is below 4: grade 3
					// is locked, grade 4 is not.
					if( m_AttachPlayer != null && m_AttachPlayer.CardInst.CardData.m_InitGrade < 4)
					{
						bSkillLock = true;
					}
				}

				if(m_OnPorcessSkillList != null && 2 < m_OnPorcessSkillList.Length && m_OnPorcessSkillList[2] != null)
				{
					m_OnPorcessSkillList[2].m_SkillIndex = m_UltimateSkillData.m_SkillIndex;
				}
			}
			else
			{
				// 궁극기 UI 끄기.
				if(m_IconSkillList != null && 2 < m_IconSkillList.Length && m_IconSkillList[2] != null)
				{
					if(m_IconSkillList[2].transform.parent != null)
						m_IconSkillList[2].transform.parent.gameObject.SetActive(false);
				}
				m_UltimateSkillData = null;
			}

			// Without an ultimate, bSkillLock stays false, so the overlay is hidden.
			if(m_objSkillLock)
			{
				m_objSkillLock.SetActive(bSkillLock);
			}


			// 속성 설정.
			if(m_spAttribute != null && 0 <= (int)playerCardData.m_Attribute && (int)playerCardData.m_Attribute < m_ColorAttributeList.Length)
			{
				m_spAttribute.color = m_ColorAttributeList[(int)playerCardData.m_Attribute];
			}

			// 이미지..
			if(m_spPic != null)
			{
				m_spPic.atlas = m_AttachPlayer.CardInst.GetCardAtlas();
				m_spPic.spriteName = m_AttachPlayer.CardInst.GetCardSpriteName();
			}

			// All icons turn white when the player is Enable and gray otherwise.
			EnableSkillGui(m_AttachPlayer.m_PlayerState == NPlayerState.Enable);

			/// 스킬쿨 GUI
			if( m_SkillCoolGuiPrefab != null && m_IconSkillList != null)
			{
				// Destroys the widgets from an earlier init so repeated calls don't stack extra
				// children on the icons.
				if(m_SkillCoolGuiList != null)
				{
					foreach(NSkillCoolGui skcg in m_SkillCoolGuiList)
					{
						if(skcg != null)
							GameObject.Destroy(skcg.gameObject);
					}
					m_SkillCoolGuiList = null;
				}

				// Icon 2 gets the ultimate and each other icon gets the active skill at its own
				// index; icons with no data leave a null entry, which UpdateCoolingGui skips.
				m_SkillCoolGuiList = new NSkillCoolGui[m_IconSkillList.Length];
				for(int i=0; i<m_SkillCoolGuiList.Length; i++)
				{
					if(m_IconSkillList[i] == null)
						continue;

					NSkillData skillData = null;

					if( i == 2)
					{
						skillData = m_UltimateSkillData;
					}
					else
					{
						if( i < m_ActiveSkillDataList.Length)
							skillData = m_ActiveSkillDataList[i];
					}

					if( skillData == null)
						continue;

					// The widget is parented to the icon, and both its cool and reserve parts get
					// a back-reference to this panel plus the skill index.
					GameObject newGO = NGuiBase.AddChild(m_IconSkillList[i].gameObject, m_SkillCoolGuiPrefab, false);
					m_SkillCoolGuiList[i] = newGO.GetComponent<NSkillCoolGui>();
					if(m_SkillCoolGuiList[i] != null)
					{
						m_SkillCoolGuiList[i].m_SkillData = skillData;
						if(m_SkillCoolGuiList[i].m_SkillCool != null)
						{
							m_SkillCoolGuiList[i].m_SkillCool.m_ParentDeckInfoGui = this;
							m_SkillCoolGuiList[i].m_SkillCool.m_SkillIndex = skillData.m_SkillIndex;
						}

						if(m_SkillCoolGuiList[i].m_SkillReserve != null)
						{
							m_SkillCoolGuiList[i].m_SkillReserve.m_ParentDeckInfoGui = this;
							m_SkillCoolGuiList[i].m_SkillReserve.m_SkillIndex = skillData.m_SkillIndex;
						}
					}
				}
				UpdateCooling();
			}				
		}
		else
			gameObject.SetActive(false);
	}


    /// <summary>
    /// Shows each skill's lock overlay from config keyed by stage troop type, the card's slot
    /// position in the selected troop and skill number i+1; in Challenge and PvPFriend every
    /// overlay is cleared. It reads sm_Session and sm_Instance directly, so both must exist when
    /// this runs.
    /// </summary>
    public void UpdateSkillLockList()
    {
        if (m_SkillLockList != null && m_AttachPlayer != null)
        {
            NGameMode gameMode = NGameMode.None;
            if (NGameManager.sm_GameManager != null)        // 꼭 씬에 NGameManager가 없더라도 이 스크립트가 예외에러를 발생하지 않도록 체크해 줍니다.
                gameMode = NGameManager.sm_GameManager.GetGameMode();

            TroopType troopType = NSession.sm_Session.GetStageTroopType();
            NTroopsNo selectedTroopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
            // TroopsNo_0 is looked up as TroopsNo_1.
            if (selectedTroopsNo == NTroopsNo.TroopsNo_0)
                selectedTroopsNo = NTroopsNo.TroopsNo_1;

            for (int i = 0; i < m_SkillLockList.Length; i++)
            {
                if (m_SkillLockList[i] == null)
                    continue;

                if (gameMode != NGameMode.Challenge &&
                    gameMode != NGameMode.PvPFriend)        // 도전 모드에서는 패시브에 상관없이 모든 스킬이 해제되어 있음. 
                {
                    byte pos = m_AttachPlayer.CardInst.GetDeckSlotPos(troopType, selectedTroopsNo);       // 현재 편성을 위해 선택한 군단을 기준으로 판단 해야 함.
                    if (NConfigManager.GetSkillLock(troopType, pos, i + 1) == true)
                    {
                        m_SkillLockList[i].SetActive(true);
                    }
                    else
                    {
                        m_SkillLockList[i].SetActive(false);
                    }
                }
                else
                {
                    m_SkillLockList[i].SetActive(false);
                }
            }
        }
	}

	/// <summary>
	/// Button handlers map to slots 0, 1 and 2, and slot 2 is the ultimate.
	/// </summary>
	public void OnClickSkill1()
	{
		TryUseSkill(0);
	}
	public void OnClickSkill2()
	{
		TryUseSkill(1);
	}

	public void OnClickSkill3()
	{
		TryUseSkill(2);	// 이건 무조건 궁국기...
	}

	/// TryUseSkill
	/// Local Player의 스킬을 사용하도록 시도한다
	public virtual void TryUseSkill(NSkillData skillData)
	{
		if(skillData == null)
			return;

		// An unknown skill maps to -1, which the bounds check in TryUseSkill(int) rejects.
		TryUseSkill(GetSkillSlotIdx(skillData));
	}


	/// GetSkillSlotIdx
	/// 해당 스킬이 스킬슬롯의 몇번째 인덱스에 있는지 리턴
	public int GetSkillSlotIdx(NSkillData skillData)
	{
		int skillSlotIdx = -1;

		NSKillInstType sKillSlot = FindSkillSlot(skillData);
		// FindSkillSlot encodes active slot i as 5+i, so this range undoes it for i from 0 to 4,
		// e.g. 6 becomes index 1.
		if( 5 <= (int)sKillSlot && (int)sKillSlot < 10)
			skillSlotIdx = (int)sKillSlot - 5;

		if(sKillSlot == NSKillInstType.Skill_Ultimate)
			skillSlotIdx = 2;

		return skillSlotIdx;
	}

	/// TryUseSkill
	/// Local Player의 스킬을 사용하도록 시도한다
	protected virtual void TryUseSkill(int skillSlotIdx)
	{
		// A set skip flag absorbs exactly one use attempt.
		if(m_SkipSkillUse)
		{
			m_SkipSkillUse = false;
			return;
		}

		// These modes only allow automatic combat, so manual use is refused with a log message.
		if(NGameManager.sm_GameManager != null &&
			(NGameManager.sm_GameManager.GetGameMode() == NGameMode.Challenge || NGameManager.sm_GameManager.GetGameMode() == NGameMode.PvPFriend))
		{
			if(NGameManager.sm_GameManager != null)
				NGameManager.sm_GameManager.AddGameLog("자동 전투만 지원합니다.");
			return;
		}

		if(m_AttachPlayer == null)
			return;

		if(m_AttachPlayer.m_PlayerState != NPlayerState.Enable)
			return;

		NSkillData skillData = null;

		if(skillSlotIdx == 2)
		{
			skillData = m_UltimateSkillData;
		}
		else
		{
			// Any index other than 2 must fall inside the active list; this needs InitDeckInfoGui
			// to have filled m_ActiveSkillDataList.
			if(skillSlotIdx < 0 || skillSlotIdx >= m_ActiveSkillDataList.Length)
				return;
			skillData = m_ActiveSkillDataList[skillSlotIdx];
		}

		if(skillData == null)
			return;

		// Every type other than Use is treated as passive and cannot be triggered.
		if(skillData.m_SkillType != NSkillType.Use)
		{
			if(NGameManager.sm_GameManager != null)
				NGameManager.sm_GameManager.AddGameLog("패시브 스킬입니다.");
			return;
		}
		else
		{
			// 스킬이 스턴과 같이 제어 당하고 있을 때 사용 못하도록 막는다.
			if(m_AttachPlayer.m_Ability.GetCommandEnableState(skillData) == false)
			{
				if(NGameManager.sm_GameManager != null)
					NGameManager.sm_GameManager.AddGameLog("조작 불능 상태입니다.");
				return;
			}
		}
		

		if(m_AttachPlayer != null && m_AttachPlayer.m_Ai != null)
		{
			bool isReserve = false;

			NSkillPermission permission = m_AttachPlayer.m_Ai.SkillPermission(skillData, false);
			// Success, State and Reserve go on to reservation; any other result is printed and
			// stops the attempt.
			if(permission != NSkillPermission.SkillPermission_Success && permission != NSkillPermission.SkillPermission_State && permission != NSkillPermission.SkillPermission_Reserve)
			{
				NGameManager.sm_GameManager.PrintSkillPermission(permission);
				return;
			}

			NPlayer reservedTargetPlayer = m_AttachPlayer;
			Vector3 reservedTargetPos = m_AttachPlayer.transform.position;
			bool reservedIsNotLeft = false;
			// The target starts as this player at its current position; the AI may overwrite both
			// through the refs, and a null target means nothing valid was found.
			m_AttachPlayer.m_Ai.FindRationalSkillTarget(skillData, true, ref reservedTargetPlayer, ref reservedTargetPos, ref reservedIsNotLeft);
			if(reservedTargetPlayer == null)
			{
				if(NGameManager.sm_GameManager != null)
				{
					switch(skillData.m_ApplyType)
					{
					case NApplyType.Enemy:
					case NApplyType.EnemyAll:
					case NApplyType.EnemyDeathAny:
						NGameManager.sm_GameManager.AddGameLog("스킬을 적용할 대상이 없습니다.");
						break;

					case NApplyType.EnemyDeath:
						NGameManager.sm_GameManager.AddGameLog("스킬을 적용할 전투불능 대상이 없습니다.");
						break;

					case NApplyType.Team:
					case NApplyType.TeamAll:
					case NApplyType.TeamDeathAny:
						NGameManager.sm_GameManager.AddGameLog("스킬을 적용할 아군이 없습니다.");
						break;

					case NApplyType.TeamDeath:
						NGameManager.sm_GameManager.AddGameLog("스킬을 적용할 전투불능 아군이 없습니다.");
						break;

					case NApplyType.Self:
						NGameManager.sm_GameManager.AddGameLog("자신을 찾을수 없음.");
						break;
					};
				}
				return;
			}

			// Skills that hit every enemy or every ally are reserved with no single target.
			if(skillData.m_ApplyType == NApplyType.EnemyAll || skillData.m_ApplyType == NApplyType.TeamAll)
				reservedTargetPlayer = null;
			if(m_AttachPlayer.m_Ai.ReserveSkill( skillData, reservedTargetPlayer, reservedIsNotLeft, reservedTargetPos, m_AttachPlayer.transform.rotation))
				isReserve = true;

			// 예약 성공...
			if( isReserve)
			{
				// The focus flag is set only when the AI accepted the reservation.
				m_AttachPlayer.m_FocusForSkill = true;
			}

			// Refreshes the widgets so the reserve state shows at once.
			UpdateCooling();
		}
		
	}

	// 찾으려는 스킬이 자신의 어느 슬롯에 있나 찾는다.
	public NSKillInstType FindSkillSlot( NSkillData skillData)
	{
		if(m_ActiveSkillDataList != null)
		{
			for(int i=0; i < m_ActiveSkillDataList.Length; i++)
			{
				// Compares references, and the first match wins: index 0 returns 5, index 1
				// returns 6; a null argument matches the first null entry.
				if( m_ActiveSkillDataList[i] == skillData)
					return (NSKillInstType)(5 + i);
			}
		}

		// Checked after the active list, so a skill found there never reports as the ultimate.
		if(m_UltimateSkillData == skillData)
			return NSKillInstType.Skill_Ultimate;

		return NSKillInstType.Skill_None;
	}

	// 값 갱신..

	protected void UpdatePic()
	{
		if(m_AttachPlayer == null)
			return;

		// A disabled player gets a half-transparent portrait and no low-HP warning.
		if(m_AttachPlayer.m_PlayerState == NPlayerState.Disable)
		{
			if(m_spPic != null)
				m_spPic.color = new UnityEngine.Color(1f, 1f, 1f, 0.5f);

			if(m_TwWarnningColor != null)
				m_TwWarnningColor.enabled = false;
		}
		else
		{
			if(m_spPic != null)
				m_spPic.color = new UnityEngine.Color(1f, 1f, 1f, 1f);

			if(m_TwWarnningColor != null)
			{
				float ratio = 0f;
				if(m_AttachPlayer.m_Ability != null)
				{
					// e.g. 150 HP of 1000 gives 0.15, below 0.2, so the warning runs; a max of 0
					// leaves the ratio at 0, which also turns it on.
					int hpMax = m_AttachPlayer.m_Ability.GetTotalLifeMax(null);
					if(hpMax > 0)
						ratio = m_AttachPlayer.m_Ability.Hp / (float)hpMax;
					if(ratio > 1f)
						ratio = 1f;
				}

				if(ratio < m_HpWarnRatio)
					m_TwWarnningColor.enabled = true;
				else
					m_TwWarnningColor.enabled = false;
			}

			if(m_TwOnHitPos != null)
			{
				int curHp = 0;
				if(m_AttachPlayer.m_Ability != null)
					curHp = m_AttachPlayer.m_Ability.Hp;

				// Any HP drop since the last frame rewinds the hit tween to its start and plays
				// it.
				if(curHp < m_LastHp)
				{
					m_TwOnHitPos.tweenFactor = 0f;
					m_TwOnHitPos.enabled = true;
				}
				m_LastHp = curHp;
			}
		}
	}

	protected void UpdateShowSkillEnable()
	{
		if(m_AttachPlayer == null)
			return;

		if(m_ActiveSkillDataList != null && m_IconSkillList != null)
		{
			for(int i=0; i < m_ActiveSkillDataList.Length; i++)
			{
				// UISprite..
				if(m_IconSkillList == null || m_IconSkillList.Length <= i || m_IconSkillList[i] == null)
					continue;
				if( m_ActiveSkillDataList[i] == null)
					continue;
	
				bool show = true;
				// Active icons dim only for a Mana refusal; other refusals leave them white, and
				// this overrides the colour EnableSkillGui set.
				if(m_AttachPlayer.m_Ai != null && m_AttachPlayer.m_Ai.SkillPermission(m_ActiveSkillDataList[i],false) == NSkillPermission.SkillPermission_Mana)
					show = false;

				if(show)
					m_IconSkillList[i].color = Color.white;
				else
					m_IconSkillList[i].color = m_DisableSkillColor;
			}
		}

		if(m_UltimateSkillData != null)
		{
			// The ultimate's enable sprite shows only when permission is a full Success.
			bool show = false;
			if(m_AttachPlayer.m_Ai != null && m_AttachPlayer.m_Ai.SkillPermission(m_UltimateSkillData,false) == NSkillPermission.SkillPermission_Success)
				show = true;

			ShowSkillEnable(NSKillInstType.Skill_Ultimate, show);
		}

	}

	void UpdateCooling()
	{
		// Walks the active, ultimate and crystal skill instances in that order and hands each to
		// UpdateCoolingGui.
		if(m_AttachPlayer == null || m_AttachPlayer.m_SkillInven == null)
			return;

		if(m_AttachPlayer.m_SkillInven.ActiveSkillInstList != null)
		{
			for(int i=0; i < m_AttachPlayer.m_SkillInven.ActiveSkillInstList.Count; i++)
			{
				NSkillInstance skillInst = m_AttachPlayer.m_SkillInven.ActiveSkillInstList[i];
				if(skillInst == null)
					continue;

				UpdateCoolingGui(skillInst);
			}
		}

		if(m_AttachPlayer.m_SkillInven.UltimateSkillList != null)
		{
			for(int i=0; i < m_AttachPlayer.m_SkillInven.UltimateSkillList.Count; i++)
			{
				NSkillInstance skillInst = m_AttachPlayer.m_SkillInven.UltimateSkillList[i];
				if(skillInst == null )
					continue;

				UpdateCoolingGui(skillInst);
			}
		}

		if(m_AttachPlayer.m_SkillInven.CrystalSkillInst != null)
		{
			UpdateCoolingGui(m_AttachPlayer.m_SkillInven.CrystalSkillInst);
		}


	}
	void UpdateCoolingGui(NSkillInstance skillInst)
	{
		if(m_AttachPlayer.m_Ai == null || m_SkillCoolGuiList == null || skillInst == null || skillInst.m_SkillData == null)
			return;
			
		NSkillCoolGui fsk = null;

		if(m_SkillCoolGuiList != null)
		{
			for(int si=0 ;si < m_SkillCoolGuiList.Length; si++)
			{
				// The widget is found by skill data reference, so an instance whose data no widget
				// holds, such as a crystal skill without an icon, is ignored.
				if(m_SkillCoolGuiList[si] != null && m_SkillCoolGuiList[si].m_SkillData == skillInst.m_SkillData)
				{
					fsk = m_SkillCoolGuiList[si];
					break;
				}
			}
		}

		if(fsk == null)
			return;

		// 쿨중...
		if(skillInst.Cooling)
		{
			fsk.SetCoolActive(skillInst.CoolProcTime, skillInst.CoolTime);
		}
		else
		{
			// 예약중이거나, 사용중..
			if( m_AttachPlayer.m_Ai.IsReserveSkill(skillInst.m_SkillData) ||
				(!m_AttachPlayer.m_CineHandle.IsPlayCine() && m_AttachPlayer.m_Ai.m_ActiveSkillData == skillInst.m_SkillData))
			{
				fsk.SetReserveActive();
			}
			else
			{
				fsk.SetDisable();
			}
		}
	}

	/// <summary>
	/// Colours every icon, including the ultimate; active icons are recoloured each frame by
	/// UpdateShowSkillEnable.
	/// </summary>
	public void EnableSkillGui(bool enableFalg)
	{
		if(m_IconSkillList != null)
		{
			foreach(UISprite iconSprite in m_IconSkillList)
			{
				if(iconSprite == null) continue;

				GameObject iconSkill = iconSprite.gameObject;
				if(iconSkill == null) continue;

				UISprite sprite = iconSkill.GetComponent<UISprite>();
				if(sprite == null) continue;

				if(enableFalg == true)
				{
					sprite.color = Color.white;
				}
				else
				{
					sprite.color = Color.gray;
				}
			}
		}
	}

    public void ShowUltimateSkill(bool show)
    {
        if (m_IconSkillList != null && 2 < m_IconSkillList.Length && m_IconSkillList[2] != null)
        {
            // 궁극기 켜기. (show가 true인데 궁극기가 없으면 show를 false로 끕니다.)
            if (show == true && m_UltimateSkillData == null)
                show = false;

            if(m_IconSkillList[2].transform.parent != null)
				m_IconSkillList[2].transform.parent.gameObject.SetActive(show);
        }
    }

	/// <summary>
	/// Uses the same slot mapping as GetSkillSlotIdx and returns null for a skill in no slot or an
	/// index beyond the icon array.
	/// </summary>
	public UISprite FindSkillSprite( NSkillData skillData)
	{
		int skillSlotIdx = -1;

		NSKillInstType sKillSlot = FindSkillSlot(skillData);
		if( 5 <= (int)sKillSlot && (int)sKillSlot < 10)
			skillSlotIdx = (int)sKillSlot - 5;

		if(sKillSlot == NSKillInstType.Skill_Ultimate)
			skillSlotIdx = 2;

		if( 0 <= skillSlotIdx && skillSlotIdx < m_IconSkillList.Length)
		{
			return m_IconSkillList[skillSlotIdx];
		}
		return null;
	}
}
