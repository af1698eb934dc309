/*
 * Displays one card in a UI widget and turns clicks on it into actions for whichever feature
 * screen is active. A refresh first blanks every optional widget, then fills name, level, grade,
 * attribute and job sprites, enhance and experience bars, status markers, the period countdown and
 * the road-trial HP/mana bars from the card instance, or from bare card data. Setting Card_Inst
 * refreshes at once. Setting Card_Data refreshes through a coroutine, and only while the object is
 * active; Start refreshes if either was set earlier. Update ticks the countdown and resets
 * road-trial HP once per new entry day. Clicks enter through OnClick_Pic and OnClickProcess, which
 * switch on the session's current stage and share the m_Selected flag that SetSelected mirrors on
 * the check mark.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Every widget reference is optional: each step tests its reference before using it, so a prefab
/// can wire any subset of these fields and the rest are skipped.
/// </summary>
public class NUpdateCardInstInfo : MonoBehaviour
{

	/// <summary>
	/// Card definition being shown. UpdateByCardInst overwrites it from mCardInst.CardData whenever
	/// an instance is present, so assigning it alone only matters for definition-only views such as
	/// the books screens.
	/// </summary>
	protected NCardData mCardData;

	/// <summary>
	/// Card instance being shown. While it is null, only definition widgets are filled; level,
	/// lock, new, enhance and experience stay blank.
	/// </summary>
	protected NCardInstance mCardInst;

	/// <summary>
	/// Selection flag flipped by the click handlers and mirrored on m_Check by SetSelected.
	/// UpdateByCardInst reapplies it after clearing the widgets, so the selection survives a
	/// refresh.
	/// </summary>
	private bool m_Selected;

	/// <summary>
	/// Filled from the user's master-card check during a refresh, then passed through SetLeader,
	/// which forces it to false when m_bShowLeader is off and SpLeader exists.
	/// </summary>
	private bool m_Leader;

	private bool m_SendTroop;

	public UISprite SpIcon;

	public UISprite SpIllust;

	public UILabel TxDesignation;

	public UILabel TxName;

	public UILabel TxLevel;

	public UILabel TxMaxLevel;

	public UILabel TxEnchant;

	/// <summary>
	/// Progress inside the current enhance step, from 0 to 1. It is forced to 1 at the maximum
	/// enhance level.
	/// </summary>
	public UISlider m_SliderEnhance;

	public UILabel TxDesc;

	public UILabel m_TxFullName;

	public UILabel TxAttribute;

	public UILabel TxJob;

	public UILabel TxOwnerName;

	public UISprite SpJob;

	public UISprite SpAttributeFlag;

	public UISprite SpAttributeIcon;

	public UISprite SpAttribute;

	public UISprite m_spJobSmall;

	public UISprite m_spJobMark;

	public UISprite SpJobFrame;

	public UISprite SpLeader;

	public UISprite SpCardLock;

	public UISprite SpNew;

	public UISprite SpMaxLevel;

	public UISprite spTeamMark;

	public UILabel TxTeam;

	public UIGrid GrGrad;

	/// <summary>
	/// Share of experience earned within the current level, from 0 to 1. It is full at the level
	/// cap.
	/// </summary>
	public UISlider m_SliderExp;

	public UILabel m_txExpPercent;

	/// <summary>
	/// Check mark that SetSelected shows and hides together with m_Selected.
	/// </summary>
	public GameObject m_Check;

	/// <summary>
	/// Cover shown on a time-limited card whose time has run out. IsExpire reads its activeSelf, so
	/// this object's state is also the expiry flag that the guild click path tests.
	/// </summary>
	public GameObject m_PeriodCover;

	public UILabel m_lbPeriodTime;

	/// <summary>
	/// Remaining seconds from the last check. UpdatePriodTime rebuilds the label only when the
	/// instance reports a different value.
	/// </summary>
	protected double m_PeriodTime;

	/// <summary>
	/// True while a time-limited card still has time left. Update runs the per-frame countdown only
	/// while it is set.
	/// </summary>
	protected bool m_bPeriod;

	/// <summary>
	/// Overlay shown when SetExistCard marks the card as absent.
	/// </summary>
	public UISprite m_spNotExistCard;

	public bool m_LvPrefix = true;

	/// <summary>
	/// Passed to SetExistCard on every refresh. SetExistCard stores its argument back here, so once
	/// a road-trial refresh sets it to false it stays false until SetExistCard(true) is called, as
	/// Update does after resetting HP.
	/// </summary>
	public bool m_IsExist = true;

	public GameObject m_objEnhanceAmp;

	public UILabel m_lbEnhanceAmp;

	public GameObject m_objCheck;

	/// <summary>
	/// Overlay that SetShowHpMana shows when the HP bar's fill is 0. Only InitCardInfo hides it
	/// again.
	/// </summary>
	public GameObject m_DisableObj;

	/// <summary>
	/// Filled sprite whose fillAmount is road_trial_hp_rate divided by 100. m_ManaBar follows the
	/// same rule using the mana rate.
	/// </summary>
	public UISprite m_HpBar;

	public UISprite m_ManaBar;

	/// <summary>
	/// When true, OnClickProcess and OnClick_BooksDetail take the post hero-choice path instead of
	/// routing by stage.
	/// </summary>
	private bool m_IsPostCheck;

	/// <summary>
	/// Whether the HP and mana bars are shown. InitCardInfo reapplies it through SetShowHpMana
	/// after each reset.
	/// </summary>
	private bool m_ShowHpMana;

	/// <summary>
	/// Set to true during a refresh when the card is found in the user's troop inventory; this
	/// class sets it only to true. Update's daily road-trial reset runs only for such cards.
	/// </summary>
	private bool m_IsMyCard;

	public UILabel m_lbGrade;

	public GameObject m_Emphasis;

	/// <summary>
	/// When false, SetLeader keeps the leader sprite hidden even for the master card.
	/// </summary>
	[HideInInspector]
	public bool m_bShowLeader = true;

	public NCardData Card_Data
	{
		get
		{
			return this.mCardData;
		}
		set
		{
			// The refresh is deferred to a coroutine and starts only while the GameObject reports
			// active. On an inactive object nothing is refreshed here; Start refreshes if data is
			// already present when it first runs.
			this.mCardData = value;
			if (base.gameObject.active)
			{
				this.StartUpdateByCardInstCo();
			}
		}
	}

	public NCardInstance Card_Inst
	{
		get
		{
			return this.mCardInst;
		}
		set
		{
			this.mCardInst = value;
			// Clearing the instance also clears the definition, so a stale card is not redrawn
			// later. No refresh runs on null, so the widgets keep their last content until
			// InitCardInfo or another assignment.
			if (this.mCardInst == null)
			{
				this.mCardData = null;
			}
			// A non-null instance refreshes synchronously, even on an inactive object, unlike
			// Card_Data.
			if (this.mCardInst != null)
			{
				this.UpdateByCardInst();
			}
		}
	}

	public bool IsPostCheck
	{
		get
		{
			return this.m_IsPostCheck;
		}
		set
		{
			this.m_IsPostCheck = value;
		}
	}

	public bool Selected
	{
		get
		{
			return this.m_Selected;
		}
		set
		{
			this.m_Selected = value;
		}
	}

	public bool ShowHpMana
	{
		get
		{
			return this.m_ShowHpMana;
		}
		set
		{
			this.m_ShowHpMana = value;
		}
	}

	public bool IsMyCard
	{
		get
		{
			return this.m_IsMyCard;
		}
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		// The widgets are blanked first so prefab placeholder content never shows; a refresh
		// follows only if an instance or definition was assigned before Start.
		this.InitCardInfo();
		if (this.mCardInst != null || this.mCardData != null)
		{
			this.StartUpdateByCardInstCo();
		}
	}

	public virtual void OnDisable()
	{
		base.StopCoroutine(this.UpdateByCardInstCo());
	}

	/// <summary>
	/// Drops both references without touching the widgets. A later UpdateByCardInst would blank the
	/// widgets and return early because mCardData is null.
	/// </summary>
	public void ResetCardInfo()
	{
		this.mCardInst = null;
		this.mCardData = null;
	}

	/// <summary>
	/// Returns every wired widget to a blank state: texts emptied, status markers hidden and grade
	/// children hidden. UpdateByCardInst calls it first, so any widget that the refresh does not
	/// fill (for example level without an instance) stays blank.
	/// </summary>
	public virtual void InitCardInfo()
	{
		if (this.SpIcon)
		{
			this.SpIcon.atlas = null;
			this.SpIcon.spriteName = string.Empty;
		}
		if (this.SpIllust)
		{
			this.SpIllust.atlas = null;
		}
		if (this.TxName)
		{
			this.TxName.text = string.Empty;
		}
		if (this.TxLevel)
		{
			this.TxLevel.text = string.Empty;
		}
		if (this.TxMaxLevel)
		{
			this.TxMaxLevel.text = string.Empty;
		}
		if (this.TxEnchant)
		{
			this.TxEnchant.gameObject.SetActive(false);
			this.TxEnchant.text = string.Empty;
		}
		if (this.TxDesc)
		{
			this.TxDesc.text = string.Empty;
		}
		if (this.TxAttribute)
		{
			this.TxAttribute.text = string.Empty;
		}
		if (this.TxJob)
		{
			this.TxJob.text = string.Empty;
		}
		if (this.TxOwnerName)
		{
			this.TxOwnerName.text = string.Empty;
		}
		if (this.m_TxFullName)
		{
			this.m_TxFullName.text = string.Empty;
		}
		if (this.TxDesignation)
		{
			this.TxDesignation.text = string.Empty;
		}
		if (this.SpJobFrame)
		{
			this.SpJobFrame.gameObject.SetActive(false);
		}
		if (this.SpJob)
		{
			this.SpJob.gameObject.SetActive(false);
		}
		if (this.SpAttributeFlag)
		{
			this.SpAttributeFlag.gameObject.SetActive(false);
		}
		if (this.SpAttributeIcon)
		{
			this.SpAttributeIcon.gameObject.SetActive(false);
		}
		// SpAttribute stays visible and is reset to white, whereas the flag and icon attribute
		// sprites stay hidden until a refresh finds a real attribute.
		if (this.SpAttribute)
		{
			this.SpAttribute.gameObject.SetActive(true);
			this.SpAttribute.color = Color.white;
		}
		if (this.m_PeriodCover)
		{
			this.m_PeriodCover.SetActive(false);
		}
		if (this.m_lbPeriodTime)
		{
			this.m_lbPeriodTime.gameObject.SetActive(false);
		}
		if (this.spTeamMark != null)
		{
			this.spTeamMark.gameObject.SetActive(false);
		}
		if (this.SpLeader)
		{
			this.SpLeader.gameObject.SetActive(false);
		}
		if (this.m_Check)
		{
			this.m_Check.SetActive(false);
		}
		if (this.SpCardLock)
		{
			this.SpCardLock.gameObject.SetActive(false);
		}
		if (this.SpNew)
		{
			this.SpNew.gameObject.SetActive(false);
		}
		if (this.TxTeam)
		{
			this.TxTeam.text = string.Empty;
		}
		if (this.m_objEnhanceAmp)
		{
			this.m_objEnhanceAmp.SetActive(false);
		}
		if (this.m_spJobMark)
		{
			this.m_spJobMark.gameObject.SetActive(false);
		}
		if (this.SpMaxLevel)
		{
			this.SpMaxLevel.gameObject.SetActive(false);
		}
		// Hides every grade child; UpdateByCardInst re-enables the first m_InitGrade of them.
		if (this.GrGrad)
		{
			for (int i = 0; i < this.GrGrad.transform.childCount; i++)
			{
				this.GrGrad.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
		if (this.m_lbGrade)
		{
			this.m_lbGrade.text = string.Empty;
		}
		if (this.m_spNotExistCard)
		{
			this.m_spNotExistCard.gameObject.SetActive(false);
		}
		if (this.m_DisableObj)
		{
			this.m_DisableObj.SetActive(false);
		}
		if (this.m_Emphasis)
		{
			this.m_Emphasis.SetActive(false);
		}
		// Reapplies the stored HP/mana visibility after the reset. With no instance the bars are
		// only shown or hidden and their fill is left alone; if the HP fill is already 0, this
		// shows m_DisableObj again right after it was hidden above.
		this.SetShowHpMana(this.m_ShowHpMana);
	}

	public void StartUpdateByCardInstCo()
	{
		// Unity does not start coroutines on inactive GameObjects, hence the active check before
		// StartCoroutine.
		if (base.gameObject.active)
		{
			base.StartCoroutine(this.UpdateByCardInstCo());
		}
	}

	/// <summary>
	/// Coroutine wrapper whose first step runs the whole refresh synchronously and then ends.
	/// </summary>
	private IEnumerator UpdateByCardInstCo()
	{
		this.UpdateByCardInst();
		yield break;
	}

	/// <summary>
	/// Full refresh in a fixed order: blank, take the definition from the instance, fill
	/// instance-only widgets, then definition widgets, then grade, experience, leader, period,
	/// enhance amplifier, existence, HP/mana, max-level marker and emphasis. Flags such as
	/// selection and leader are reapplied after the blanking so they survive. Virtual so that
	/// subclasses can extend it.
	/// </summary>
	public virtual void UpdateByCardInst()
	{
		this.InitCardInfo();
		if (this.mCardInst != null)
		{
			// The instance's own CardData takes priority over any value set through Card_Data.
			this.mCardData = this.mCardInst.CardData;
		}
		// With neither an instance nor a definition, the widgets stay as InitCardInfo left them.
		if (this.mCardData == null)
		{
			return;
		}
		if (this.mCardInst != null)
		{
			// Marks the card as the user's own when the troop inventory holds an instance with the
			// same sequence. Update's road-trial reset depends on this.
			if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic.FindCardInst(this.mCardInst.Card_Seq) != null)
			{
				this.m_IsMyCard = true;
			}
			// Each later matching condition overwrites the team text, so the precedence is
			// training, then send-troop, then guild troop disposition, then in-troop. For example,
			// a card that is both in a troop and in training shows the training text.
			bool showTeamMark = false;
			string teamText = string.Empty;
			if (this.mCardInst.BaseInfo.InTroopCheck())
			{
				showTeamMark = true;
				teamText = NUtil.Localize("SendingDeck");
			}
			// A guild troop number above 0 means the card is placed in a guild troop.
			int guildTroopNo = (int)this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_Guild);
			if (guildTroopNo > 0)
			{
				showTeamMark = true;
				teamText = NUtil.Localize("SendingTroopsDisposition");
			}
			if (this.mCardInst.IsSendTroop)
			{
				showTeamMark = true;
				teamText = NUtil.Localize("SendingToop");
			}
			if (this.mCardInst.IsSendTraining)
			{
				showTeamMark = true;
				teamText = NUtil.Localize("SendingTraining");
			}
			if (this.spTeamMark != null)
			{
				this.spTeamMark.gameObject.SetActive(showTeamMark);
			}
			if (this.TxTeam)
			{
				this.TxTeam.text = teamText;
			}
			if (this.m_SliderEnhance)
			{
				int cardEnhance = this.mCardInst.GetCardEnhance();
				// The enhance bar measures progress between the point thresholds of the current
				// and next enhance level for the card's grade. Example: thresholds 100 and 250
				// with 175 points give (175-100)/150 = 0.5. Zero or negative progress, or a zero
				// step width, gives 0.
				int stepStartPoint = (int)NItemData.Enhance2EnhancePoint((ushort)this.mCardInst.GetCardGrade(), (ushort)cardEnhance);
				int nextStepPoint = (int)NItemData.Enhance2EnhancePoint((ushort)this.mCardInst.GetCardGrade(), (ushort)(cardEnhance + 1));
				int pointInStep = System.Convert.ToInt32((uint)this.mCardInst.BaseInfo.card_enhance_point) - stepStartPoint;
				int stepWidth = nextStepPoint - stepStartPoint;
				float enhanceFill = (pointInStep > 0 && stepWidth > 0) ? (pointInStep / (float)stepWidth) : 0f;
				// At the maximum enhance level the bar is forced full, because there is no next
				// step to measure against.
				if (cardEnhance >= NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
				{
					enhanceFill = 1f;
				}
				this.m_SliderEnhance.value = enhanceFill;
			}
			if (this.SpCardLock)
			{
				if (this.mCardInst.IsLock)
				{
					this.SpCardLock.gameObject.SetActive(true);
				}
				else
				{
					this.SpCardLock.gameObject.SetActive(false);
				}
			}
			if (this.SpNew)
			{
				if (this.mCardInst.newCard)
				{
					this.SpNew.gameObject.SetActive(true);
				}
				else
				{
					this.SpNew.gameObject.SetActive(false);
				}
			}
		}
		if (this.SpIcon != null)
		{
			this.SpIcon.atlas = this.mCardData.GetCardAtlas();
			this.SpIcon.spriteName = this.mCardData.m_IconSpriteName;
		}
		if (this.m_TxFullName)
		{
			// The full name is the designation, a space, then the name.
			this.m_TxFullName.text = this.mCardData.GetCardDesignationNS() + " " + this.mCardData.GetCardNameNS();
		}
		if (this.TxDesignation)
		{
			this.TxDesignation.text = this.mCardData.GetCardDesignationNS();
		}
		if (this.TxName)
		{
			string cardName = this.mCardData.GetCardNameNS();
			// In guild castle-edit or guild-watch sessions, the name is combined with the owning
			// guild member's nickname using a fixed format. If the owner is not found in the guild
			// inventory, the plain card name is used.
			if (NSession.sm_Session != null)
			{
				if (NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit || NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
				{
					NetGuildMemberInfo netGuildMemberInfo = null;
					if (NGuildInven.sm_Instance != null && this.mCardInst != null)
					{
						netGuildMemberInfo = NGuildInven.sm_Instance.Find_GuildMember(this.mCardInst.Owner_Seq);
					}
					if (netGuildMemberInfo != null)
					{
						cardName = string.Format("{0}의 {1}", netGuildMemberInfo.user_nickname, this.mCardData.GetCardNameNS());
					}
				}
			}
			this.TxName.text = cardName;
			// The name colour follows the card's grade.
			this.TxName.color = this.mCardData.GetCardGradeColor();
		}
		if (this.TxLevel && this.mCardInst != null)
		{
			// Level and max level need an instance; definition-only cards leave both blank.
			string levelText = NEncoder.Int32ToStr(this.mCardInst.Level);
			this.TxLevel.text = string.Format("Lv.{0}", levelText);
		}
		if (this.TxMaxLevel && this.mCardInst != null)
		{
			this.TxMaxLevel.text = string.Format("/{0}", NEncoder.Int32ToStr(this.mCardInst.MaxLevel));
		}
		if (this.TxDesc)
		{
			this.TxDesc.text = this.mCardData.GetCardDescNS();
		}
		if (this.TxAttribute)
		{
			this.TxAttribute.text = NCardData.AttributeToStr(this.mCardData.m_Attribute);
		}
		if (this.TxJob)
		{
			this.TxJob.text = NCardData.JobTypeToStr(this.mCardData.m_JobType);
		}
		if (this.SpJob)
		{
			this.SpJob.gameObject.SetActive(true);
			// Core is shown with the Mage sprite name, so Core gives "JobType_Mage". Other jobs
			// use their own enum name.
			NJobType mJobType = this.mCardData.m_JobType;
			if (mJobType == NJobType.Core)
			{
				mJobType = NJobType.Mage;
			}
			this.SpJob.spriteName = string.Format("JobType_{0}", mJobType);
		}
		if (this.SpAttributeFlag)
		{
			// The flag sprite name is built from the attribute's enum name and lower-cased. It is
			// assigned even for None, but the sprite is shown only for a real attribute.
			string spriteName = string.Format("flag_{0}", this.mCardData.m_Attribute);
			this.SpAttributeFlag.spriteName = spriteName.ToLower();
			if (this.mCardData != null && this.mCardData.m_Attribute != NAttribute.None)
			{
				this.SpAttributeFlag.gameObject.SetActive(true);
			}
		}
		if (this.SpAttributeIcon)
		{
			// Unlike the flag name, this name keeps the enum's casing.
			string iconSpriteName = string.Format("elemental_{0}", this.mCardData.m_Attribute);
			this.SpAttributeIcon.spriteName = iconSpriteName;
			if (this.mCardData != null && this.mCardData.m_Attribute != NAttribute.None)
			{
				this.SpAttributeIcon.gameObject.SetActive(true);
			}
		}
		if (this.SpAttribute)
		{
			this.SpAttribute.gameObject.SetActive(true);
			// Passing the sprite's current alpha keeps the prefab's transparency while the hue
			// follows the attribute.
			this.SpAttribute.color = this.mCardData.GetCardAttributeColor(this.SpAttribute.color.a);
		}
		if (this.SpJobFrame)
		{
			this.SpJobFrame.gameObject.SetActive(true);
			// The job frame always gets 0.4 alpha over the attribute background colour.
			this.SpJobFrame.color = this.mCardData.GetCardAttributeBackColor(0.4f);
		}
		if (this.m_spJobSmall)
		{
			this.m_spJobSmall.gameObject.SetActive(true);
			this.m_spJobSmall.spriteName = string.Format("JobType_{0}_Simple", this.mCardData.m_JobType);
		}
		if (this.m_spJobMark)
		{
			// Only these four job types get a mark; any other job hides it.
			if (this.mCardData.m_JobType == NJobType.Warrior || this.mCardData.m_JobType == NJobType.Mage || this.mCardData.m_JobType == NJobType.Hunter || this.mCardData.m_JobType == NJobType.Core)
			{
				this.m_spJobMark.gameObject.SetActive(true);
				this.m_spJobMark.spriteName = string.Format("icon_job_{0}", this.mCardData.m_JobType);
			}
			else
			{
				this.m_spJobMark.gameObject.SetActive(false);
			}
		}
		// The "+N" label appears only for an enhance level above 0; at 0 it stays hidden from
		// InitCardInfo.
		if (this.TxEnchant && this.mCardInst != null)
		{
			int cardEnhance = this.mCardInst.GetCardEnhance();
			if (this.mCardInst != null && cardEnhance > 0)
			{
				this.TxEnchant.gameObject.SetActive(true);
				this.TxEnchant.text = "+" + cardEnhance.ToString();
			}
		}
		// Grade children are shown by index. With m_InitGrade 3 and five children, children 0 to 2
		// show and 3 and 4 hide; Reposition then re-lays out the grid after the change.
		int initGrade = this.mCardData.m_InitGrade;
		if (this.GrGrad != null)
		{
			for (int i = 0; i < this.GrGrad.transform.childCount; i++)
			{
				bool active = false;
				if (i < initGrade)
				{
					active = true;
				}
				this.GrGrad.transform.GetChild(i).gameObject.SetActive(active);
			}
			this.GrGrad.Reposition();
		}
		if (this.m_lbGrade != null)
		{
			// Shown as "X n", for example "X 3".
			this.m_lbGrade.text = string.Format("X {0}", initGrade);
		}
		if (this.mCardInst != null)
		{
			// The level for the experience bar is recomputed from raw experience, grade and
			// transcendence rather than read from the instance's Level.
			int cardLevel = NDataManager.GetCardLevel(this.mCardInst.GetCardGrade(), (uint)this.mCardInst.BaseInfo.card_exp, (byte)this.mCardInst.BaseInfo.card_transcendence);
			// The level cap grows with transcendence: MaxCardLevel plus the transcendence count
			// times the per-step bonus. With illustrative values of cap 60, bonus 5 and two
			// transcendences, this gives 70.
			int levelCap = (int)NConstantsCS.Restriction.MaxCardLevel + this.mCardInst.m_CardTranscendence * NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_ADD_LEVEL;
			float expFill;
			if (cardLevel < levelCap)
			{
				// Level 1 starts at 0 experience; higher levels start at their own threshold.
				// Example: a current threshold of 400, a next threshold of 700 and 550 experience
				// give (550-400)/300 = 0.5.
				int levelFloorExp = 0;
				if (cardLevel > 1)
				{
					levelFloorExp = NDataManager.GetCardLevelExp(cardLevel, this.mCardInst.GetCardGrade());
				}
				int cardLevelExp = NDataManager.GetCardLevelExp(cardLevel + 1, this.mCardInst.GetCardGrade());
				int expInLevel = System.Convert.ToInt32((uint)this.mCardInst.BaseInfo.card_exp) - levelFloorExp;
				expFill = 0f;
				// Zero or negative progress leaves the bar empty, which also avoids the division
				// when no experience has been earned in the level yet.
				if (expInLevel > 0)
				{
					int levelWidth = cardLevelExp - levelFloorExp;
					expFill = expInLevel / (float)levelWidth;
				}
			}
			else
			{
				// At or above the cap the bar is simply full.
				expFill = 1f;
			}
			if (this.m_SliderExp != null)
			{
				this.m_SliderExp.value = expFill;
			}
			if (this.m_txExpPercent != null)
			{
				// The label shows "Max" at the cap. Below the cap, a fill of 1 or more shows 0%;
				// otherwise it shows the floor of the percentage, so 0.456 shows 45%.
				if (cardLevel >= levelCap)
				{
					this.m_txExpPercent.text = "Max";
				}
				else if (expFill >= 1f)
				{
					this.m_txExpPercent.text = string.Format("{0}%", 0);
				}
				else
				{
					this.m_txExpPercent.text = string.Format("{0}%", Mathf.FloorToInt(expFill * 100f));
				}
			}
		}
		if (this.mCardInst != null && NUserInstance.sm_Instance != null)
		{
			// The leader flag is recomputed only when both an instance and the user instance
			// exist; otherwise the last stored value is reapplied.
			this.m_Leader = NUserInstance.sm_Instance.IsMasterCard(this.mCardInst.m_CardGuid);
		}
		// Period, selection and leader widgets were cleared by InitCardInfo, so they are rebuilt
		// here from their stored state.
		this.InitPeriod();
		this.SetSelected(this.m_Selected);
		this.SetLeader(this.m_Leader);
		// The amplifier badge appears only when an enhance manager exists and the card's
		// multiplier is above 1; otherwise InitCardInfo leaves it hidden.
		if (NEnhanceManager.sm_Instance != null && this.m_objEnhanceAmp != null && this.Card_Data != null && this.Card_Data.m_EnhanceAmp > 1f)
		{
			this.m_objEnhanceAmp.SetActive(true);
			if (this.m_lbEnhanceAmp != null)
			{
				this.m_lbEnhanceAmp.text = string.Format(NUtil.Localize("Format_EnhanceAMP"), this.Card_Data.m_EnhanceAmp);
			}
		}
		bool isExist = this.m_IsExist;
		// In the road-trial deck stage, a card at 0% HP is marked absent. SetExistCard stores that
		// value in m_IsExist, so it persists into later refreshes.
		if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_RoadTrialDeck && this.mCardInst != null && this.mCardInst.BaseInfo != null && (byte)this.mCardInst.BaseInfo.road_trial_hp_rate == 0)
		{
			isExist = false;
		}
		this.SetExistCard(isExist);
		// Both road-trial stages force the bars on; elsewhere the stored m_ShowHpMana applied in
		// InitCardInfo stays in effect.
		if (NSession.sm_Session != null && (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_RoadTrial || NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_RoadTrialDeck))
		{
			this.SetShowHpMana(true);
		}
		// The max-level marker comes from the user's card library entry, keyed by card index. This
		// step requires NUserInstance.sm_Instance to exist.
		if (this.Card_Data != null)
		{
			NCardLIbraryInfo ncardLIbraryInfo = null;
			NUserInstance.sm_Instance.ExistedCardData.TryGetValue(System.Convert.ToUInt32(this.Card_Data.m_CardIndex), out ncardLIbraryInfo);
			if (ncardLIbraryInfo != null && ncardLIbraryInfo.is_max_level && this.SpMaxLevel)
			{
				this.SpMaxLevel.gameObject.SetActive(true);
			}
		}
		this.UpdateEmphasis();
	}

	/// <summary>
	/// Highlights the card when it belongs to the troop type of the current stage. Base troops are
	/// checked against the deck last chosen in config, road-trial troops also need HP above 0, and
	/// other types need any troop number. Without a session the type is None and the highlight is
	/// off.
	/// </summary>
	public void UpdateEmphasis()
	{
		TroopType troopType = TroopType.None;
		if (NSession.sm_Session != null)
		{
			troopType = NSession.sm_Session.GetStageTroopType();
		}
		bool active = false;
		switch (troopType)
		{
		case TroopType.None:
			break;
		case TroopType.Troop_Base:
		{
			NTroopsNo troopNo = NTroopsNo.TroopsNo_None;
			if (this.Card_Inst != null)
			{
				troopNo = this.Card_Inst.GetTroopNo(troopType, (NTroopsNo)NConfigManager.LastDeck);
			}
			if (troopNo != NTroopsNo.TroopsNo_None)
			{
				active = true;
			}
			break;
		}
		case TroopType.Troop_RoadTrial:
		{
			NTroopsNo troopNo = NTroopsNo.TroopsNo_None;
			if (this.Card_Inst != null)
			{
				troopNo = this.Card_Inst.GetTroopNo(troopType);
				if (troopNo != NTroopsNo.TroopsNo_None)
				{
					active = ((byte)this.Card_Inst.BaseInfo.road_trial_hp_rate > 0);
				}
			}
			break;
		}
		default:
		{
			NTroopsNo troopNo = NTroopsNo.TroopsNo_None;
			if (this.Card_Inst != null)
			{
				troopNo = this.Card_Inst.GetTroopNo(troopType);
			}
			if (troopNo != NTroopsNo.TroopsNo_None)
			{
				active = true;
			}
			break;
		}
		}
		if (this.m_Emphasis != null)
		{
			this.m_Emphasis.SetActive(active);
		}
	}

	public void Update()
	{
		// Per-frame work: the period countdown runs only while m_bPeriod is set.
		if (this.m_bPeriod)
		{
			this.UpdatePriodTime();
		}
		// Resets road-trial HP and mana for the user's own card outside the game stage, when HP is
		// below 100 and the stored entry day differs from the day of year of the road trial's
		// current entry date. Example: stored day 40, current day 41, HP 30 gives day 41, HP and
		// MP 100, the card marked present and redrawn.
		if (this.m_IsMyCard && this.mCardInst != null && this.mCardInst.BaseInfo != null && (byte)this.mCardInst.BaseInfo.road_trial_hp_rate < 100 && NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null && NSession.sm_Session != null && NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_Game && (ushort)this.mCardInst.BaseInfo.road_trial_enter_day != NRoadTrialInven.sm_Instance.RoadTrialInfo.roadTrialEnterDate.DayOfYear)
		{
			// Writing the new day first makes the condition false on the next frame, so the reset
			// and the redraw happen once per day change.
			this.mCardInst.BaseInfo.road_trial_enter_day = (ushort)NRoadTrialInven.sm_Instance.RoadTrialInfo.roadTrialEnterDate.DayOfYear;
			this.mCardInst.BaseInfo.road_trial_hp_rate = 100;
			this.mCardInst.BaseInfo.road_trial_mp_rate = 100;
			this.SetExistCard(true);
			this.UpdateByCardInst();
		}
	}

	/// <summary>
	/// Rebuilds the period display. For a time-limited instance with seconds left, the countdown
	/// label shows and the cover hides; with no time left, the cover shows. For cards without a
	/// period both stay hidden, because m_bPeriod is false. Without m_PeriodCover, m_bPeriod stays
	/// false and no countdown ever runs.
	/// </summary>
	public void InitPeriod()
	{
		this.m_bPeriod = false;
		if (this.m_lbPeriodTime != null)
		{
			this.m_lbPeriodTime.text = string.Empty;
		}
		if (this.m_PeriodCover != null)
		{
			if (this.mCardInst != null && this.mCardInst.GetPeriodCheck())
			{
				this.m_PeriodTime = this.mCardInst.GetPeriodSpareTimeSeconds();
				if (this.m_PeriodTime > 0.0)
				{
					this.m_bPeriod = true;
				}
				this.m_PeriodCover.SetActive(!this.m_bPeriod);
				if (this.m_lbPeriodTime != null)
				{
					this.m_lbPeriodTime.gameObject.SetActive(this.m_bPeriod);
				}
			}
			else
			{
				this.m_PeriodCover.SetActive(this.m_bPeriod);
				if (this.m_lbPeriodTime != null)
				{
					this.m_lbPeriodTime.gameObject.SetActive(this.m_bPeriod);
				}
			}
		}
	}

	public void SetPeriod(bool b)
	{
		if (this.m_PeriodCover != null)
		{
			this.m_PeriodCover.SetActive(b);
		}
	}

	/// <summary>
	/// Expiry is read from the cover's own active state, so anything that toggles the cover,
	/// SetPeriod included, changes the result.
	/// </summary>
	public bool IsExpire()
	{
		return this.m_PeriodCover != null && this.m_PeriodCover.activeSelf;
	}

	public void SetShowHpMana(bool show)
	{
		// The flag is stored first, so InitCardInfo's later call reuses whatever was last
		// requested here.
		this.m_ShowHpMana = show;
		if (this.m_HpBar != null)
		{
			this.m_HpBar.gameObject.SetActive(show);
		}
		if (this.m_ManaBar != null)
		{
			this.m_ManaBar.gameObject.SetActive(show);
		}
		if (show && this.mCardInst != null)
		{
			if (this.m_HpBar != null)
			{
				// Rates are stored as percents and clamped to the range 0 to 1; for example 45
				// gives 0.45.
				this.m_HpBar.fillAmount = Mathf.Clamp((byte)this.mCardInst.BaseInfo.road_trial_hp_rate / 100f, 0f, 1f);
			}
			if (this.m_ManaBar != null)
			{
				this.m_ManaBar.fillAmount = Mathf.Clamp((byte)this.mCardInst.BaseInfo.road_trial_mp_rate / 100f, 0f, 1f);
			}
		}
		// A fill of 0 shows the disable overlay; only InitCardInfo hides it again.
		if (this.m_DisableObj && this.m_HpBar != null && this.m_HpBar.fillAmount == 0f)
		{
			this.m_DisableObj.SetActive(true);
		}
	}

	/// <summary>
	/// Called each frame while a countdown is active. The label is rebuilt only when the remaining
	/// seconds have changed since the last check.
	/// </summary>
	public void UpdatePriodTime()
	{
		if (this.Card_Inst == null || this.m_lbPeriodTime == null)
		{
			return;
		}
		string text = string.Empty;
		double periodSpareTimeSeconds = this.Card_Inst.GetPeriodSpareTimeSeconds();
		if (this.m_PeriodTime != periodSpareTimeSeconds)
		{
			this.m_PeriodTime = periodSpareTimeSeconds;
			// Negative remaining time is stored as 0.
			if (this.m_PeriodTime <= 0.0)
			{
				this.m_PeriodTime = 0.0;
			}
			TimeSpan periodSpareTimeSpan = this.Card_Inst.GetPeriodSpareTimeSpan();
			// The largest nonzero unit picks the format, paired with the next unit down. For
			// example, 1 day 3 h gives the day/hour format with 1 and 3, and 2 days 0 h still uses
			// day/hour with 0.
			if (periodSpareTimeSpan.Days > 0)
			{
				text = string.Format(NUtil.Localize("Fomat_Time_D_H"), periodSpareTimeSpan.Days, periodSpareTimeSpan.Hours);
			}
			else if (periodSpareTimeSpan.Hours > 0)
			{
				text = string.Format(NUtil.Localize("Fomat_Time_H_M"), periodSpareTimeSpan.Hours, periodSpareTimeSpan.Minutes);
			}
			else if (periodSpareTimeSpan.Minutes > 0)
			{
				text = string.Format(NUtil.Localize("Fomat_Time_M_S"), periodSpareTimeSpan.Minutes, periodSpareTimeSpan.Seconds);
			}
			else if (periodSpareTimeSpan.Seconds > 0)
			{
				text = string.Format(NUtil.Localize("Fomat_Time_S"), periodSpareTimeSpan.Seconds);
			}
			else
			{
				// When every unit is 0, the countdown stops; the label is emptied and hidden, and
				// InitPeriod re-evaluates, which shows the cover for an expired card.
				this.m_bPeriod = false;
			}
			this.m_lbPeriodTime.text = text;
			this.m_lbPeriodTime.gameObject.SetActive(this.m_bPeriod);
			if (!this.m_bPeriod)
			{
				this.InitPeriod();
			}
		}
	}

	/// <summary>
	/// Central click handler; it does nothing without a session. Post-check widgets are handled
	/// first. Otherwise the hero manager records this widget as the selected card, and the current
	/// stage decides the action. Each case returns, so nothing after the switch runs.
	/// </summary>
	protected void OnClickProcess()
	{
		if (NSession.sm_Session != null)
		{
			if (this.m_IsPostCheck)
			{
				if (NPostHeroChoiceGui.sm_Instance != null && NPostHeroChoiceGui.sm_Instance != null)
				{
					// The first click on the post-choice screen selects this card; a second click
					// on the already selected card opens its book detail.
					if (NPostHeroChoiceGui.sm_Instance.m_SelectCard == this)
					{
						this.OnClick_BooksDetail();
					}
					else
					{
						NPostHeroChoiceGui.sm_Instance.SetSelectCard(this);
					}
				}
				return;
			}
			if (NHeroManager.sm_Instance != null)
			{
				NHeroManager.sm_Instance.m_selectCard = this;
			}
			switch (NSession.sm_Session.CurrentStage)
			{
			// Adventure and daily stages queue the start dialog popup through the popup manager.
			// They then change to the hero scene for the user's own card, or to book detail by
			// card index for anyone else's.
			case NSceneStage.SceneStage_Aventure:
				if (this.mCardInst == null)
				{
					return;
				}
				if (NPopupManager.sm_Instance != null && NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
				{
					NPopupManager.sm_Instance.Add_Adventure("bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab", NStageInstance.sm_Instance.TryGameData.TryStageData, 0.2f);
				}
				if (NManagerBase.sm_BaseInstance != null)
				{
					if (this.mCardInst.IsMyCard())
					{
						NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Hero);
					}
					else
					{
						NSession.sm_Session.SessionAction = NSessionAction.SessionAction_BookDetail;
						NSession.sm_Session.m_SelectCardDataIndex = this.mCardData.m_CardIndex;
						NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_BooksDetail);
					}
				}
				return;
			case NSceneStage.SceneStage_Daily:
				if (this.mCardInst == null)
				{
					return;
				}
				if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Daily && NDailyDungeonManager.sm_Instance != null && NDailyDungeonManager.sm_Instance.SendData != null)
				{
					NPopupManager.sm_Instance.Add_Daily("bundle/gui/daily/NStartDailyGameDlgPreFab.prefab", NDailyDungeonManager.sm_Instance.SendData.m_selectDaily, NDailyDungeonManager.sm_Instance.SendData.m_Difficulty, 0.2f);
				}
				if (NManagerBase.sm_BaseInstance != null)
				{
					if (this.mCardInst.IsMyCard())
					{
						NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Hero);
					}
					else
					{
						NSession.sm_Session.SessionAction = NSessionAction.SessionAction_BookDetail;
						NSession.sm_Session.m_SelectCardDataIndex = this.mCardData.m_CardIndex;
						NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_BooksDetail);
					}
				}
				return;
			case NSceneStage.SceneStage_InfiniteSelect:
				// Unlike adventure and daily, a missing instance here is not refused: it takes the
				// book-detail branch using the card definition's index.
				if (NManagerBase.sm_BaseInstance != null)
				{
					if (this.mCardInst != null && this.mCardInst.IsMyCard())
					{
						NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Hero);
					}
					else
					{
						NSession.sm_Session.SessionAction = NSessionAction.SessionAction_BookDetail;
						NSession.sm_Session.m_SelectCardDataIndex = this.mCardData.m_CardIndex;
						NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_BooksDetail);
					}
				}
				return;
			// With the sell panel open, master, sent-troop and training cards are refused with a
			// message. An available card toggles in the sell list, and the flag becomes true only
			// when AddSellHeroInfo accepts it. A locked card, or one in any troop, opens the
			// transcend check dialog instead.
			case NSceneStage.SceneStage_Hero:
				if (this.mCardInst == null)
				{
					return;
				}
				if (NHeroSellInfoGui.sm_Instance != null)
				{
					if (this.mCardInst.IsMasterCard())
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Sell_0005"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsSendTroop)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Sell_0004"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsSendTraining)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Sell_0008"), null, string.Empty);
						return;
					}
					if (this.AvailableCards())
					{
						if (this.m_Selected)
						{
							if (this.Card_Inst != null)
							{
								NHeroSellInfoGui.sm_Instance.RemoveSellHeroInfo(this.Card_Inst.Card_Seq);
							}
							this.m_Selected = false;
						}
						else
						{
							if (!NHeroSellInfoGui.sm_Instance.AddSellHeroInfo(this))
							{
								return;
							}
							this.m_Selected = true;
						}
						this.SetSelected(this.m_Selected);
					}
					else
					{
						this.SetTranscendCheck();
					}
					return;
				}
				// Without the sell panel, sent-troop and training cards get a yes/no box whose
				// callback is invoked by method name. Other cards store their sequence as the
				// selected guid and open the detail view.
				if (this.mCardInst.IsSendTroop)
				{
					NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Guild_SendTroop_ErrToGuildMenu"), new NEventDelegate(this, "GotoGuildSendTroopMenu"), null);
					return;
				}
				if (this.mCardInst.IsSendTraining)
				{
					NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Guild_SendTraining_ErrToGuildMenu"), new NEventDelegate(this, "GotoGuildDungenMenu"), null);
					return;
				}
				NSession.sm_Session.SelectCardGuid = this.mCardInst.BaseInfo.card_seq.ToString();
				if (NHeroManager.sm_Instance != null)
				{
					NHeroManager.sm_Instance.ChangeToDetail();
				}
				return;
			case NSceneStage.SceneStage_Item:
				// While the devil crystal screen exists, the click picks the card for it;
				// otherwise it opens hero detail for the card.
				if (NItemDevilCristal.sm_Instance != null)
				{
					if (this.mCardInst != null)
					{
						NSession.sm_Session.SelectCardGuid = this.mCardInst.BaseInfo.card_seq.ToString();
						if (NItemManager.sm_Instance)
						{
							NItemManager.sm_Instance.ChangeToDevilCrystal();
						}
					}
				}
				else if (this.mCardInst != null)
				{
					NSession.sm_Session.SelectCardGuid = this.mCardInst.BaseInfo.card_seq.ToString();
					NSession.sm_Session.SessionAction = NSessionAction.SessionAction_HeroDetail;
					if (NItemManager.sm_Instance)
					{
						NItemManager.sm_Instance.ChangeToDetail();
					}
				}
				return;
			case NSceneStage.SceneStage_Guild:
			{
				// Checks run in this order: expired period cover, training, then availability.
				// What follows depends on which guild dialog is open: send-deck troop, gate
				// management (enhance or troop mode), or training.
				NCardInstance cardInstance = this.mCardInst;
				if (cardInstance == null)
				{
					return;
				}
				if (this.IsExpire())
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "사용기간 만료 영웅은 선택할수 없습니다.", null, string.Empty);
					return;
				}
				if (cardInstance.IsSendTraining)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_Err"), null, string.Empty);
					return;
				}
				if (!this.AvailableCards())
				{
					this.SetTranscendCheck();
					return;
				}
				if (NPanelGuildSendDeckTroopDlg.sm_Instance != null)
				{
					if (cardInstance.IsMasterCard())
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("IsMasterCard"), null, string.Empty);
						return;
					}
					if (NGuildInven.sm_Instance != null && (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready || NGuildInven.sm_Instance.WarState == NGuildWarState.War))
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Cant_Troop_Send_In_War"), null, string.Empty);
						return;
					}
					if (this.m_Selected)
					{
						// Deselecting a card placed on a guild gate asks for confirmation first;
						// the yes callback runs _GuildSendDeckTroopRemove by name.
						if (cardInstance.IsEquipGateDeck())
						{
							NMessageBoxYesNo.OpenMessageBoxYesNo("길드에 배치된 영웅입니다. 파병을 취소하시겠습니까?", new NEventDelegate(this, "_GuildSendDeckTroopRemove"), null);
							return;
						}
						this._GuildSendDeckTroopRemove();
					}
					else if (NPanelGuildSendDeckTroopDlg.sm_Instance.AddSelectCard(cardInstance))
					{
						if (NHeroDeckInvenGui.sm_Instance)
						{
							NUpdateCardInstInfo deckCardGui = NHeroDeckInvenGui.sm_Instance.FindCharCardGuiByGuid(cardInstance.Card_Seq);
							if (deckCardGui != null && deckCardGui != this)
							{
								deckCardGui.SetSelected(true);
							}
						}
						this.SetSelected(true);
					}
					else if (NPanelGuildSendDeckTroopDlg.sm_Instance.IsFullTroopSend())
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "더이상 선택할 수 없습니다.", null, string.Empty);
					}
				}
				else if (NPanelGuildGateManagementDlg.sm_Instance != null)
				{
					if (cardInstance.IsMasterCard())
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("IsMasterCard"), null, string.Empty);
						return;
					}
					if (NPanelGuildGateManagementDlg.sm_Instance.GuildGateMode == NPanelGuildGateManagementDlg.NGuildGateMode.GateEnhance)
					{
						if (NGuildInven.sm_Instance != null && (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready || NGuildInven.sm_Instance.WarState == NGuildWarState.War))
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Cant_Gate_Enhance_In_War"), null, string.Empty);
							return;
						}
						if (cardInstance.IsLock)
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "잠긴 영웅입니다.", null, string.Empty);
							return;
						}
						if (cardInstance.IsSendTroop)
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "파병된 영웅입니다.", null, string.Empty);
							return;
						}
						// In gate-enhance mode, locked and sent-troop cards are refused. Toggling
						// goes through the gate dialog's add and remove, and the widget state
						// changes only when that call succeeds, again mirrored on the deck
						// inventory twin.
						if (this.m_Selected)
						{
							if (NPanelGuildGateManagementDlg.sm_Instance.RemoveSelectCardEnhance(cardInstance))
							{
								if (NHeroDeckInvenGui.sm_Instance)
								{
									NUpdateCardInstInfo deckCardGui = NHeroDeckInvenGui.sm_Instance.FindCharCardGuiByGuid(cardInstance.Card_Seq);
									if (deckCardGui != null && deckCardGui != this)
									{
										deckCardGui.SetSelected(false);
									}
								}
								this.SetSelected(false);
							}
						}
						else if (NPanelGuildGateManagementDlg.sm_Instance.AddSelectCardEnhance(cardInstance))
						{
							if (NHeroDeckInvenGui.sm_Instance)
							{
								NUpdateCardInstInfo deckCardGui = NHeroDeckInvenGui.sm_Instance.FindCharCardGuiByGuid(cardInstance.Card_Seq);
								if (deckCardGui != null && deckCardGui != this)
								{
									deckCardGui.SetSelected(true);
								}
							}
							this.SetSelected(true);
						}
						else
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "더이상 선택할 수 없습니다.", null, string.Empty);
						}
					}
					else if (NPanelGuildGateManagementDlg.sm_Instance.GuildGateMode == NPanelGuildGateManagementDlg.NGuildGateMode.GateTroop)
					{
						if (cardInstance.IsMasterCard())
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("IsMasterCard"), null, string.Empty);
							return;
						}
						if (NGuildInven.sm_Instance != null && (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready || NGuildInven.sm_Instance.WarState == NGuildWarState.War))
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Cant_Gate_Deck_In_War"), null, string.Empty);
							return;
						}
						// Troop mode clears the gate's pending troop input and opens the hero
						// detail dialog for this card, but only if no such dialog already exists.
						NPanelGuildGateManagementDlg.sm_Instance.ClearGuildTroopIn();
						if (NPanelGuildHeroDetailDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
						{
							GameObject dlgObj = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildHeroDetailDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
							if (dlgObj != null)
							{
								NPanelGuildHeroDetailDlg heroDetailDlg = dlgObj.GetComponent<NPanelGuildHeroDetailDlg>();
								if (heroDetailDlg != null)
								{
									heroDetailDlg.CardInst = cardInstance;
								}
							}
						}
					}
				}
				else if (NGuildTrainingGui.sm_Instance != null)
				{
					if (cardInstance.IsSendTroop)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTroop_Err"), null, string.Empty);
						return;
					}
					// Training needs the card not already waiting for a slot, a free slot, and a
					// card able to level up. Confirmation then runs SetTraining by name.
					if (NGuildTrainingGui.sm_Instance.IsSetTrainning(cardInstance))
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_ErrSlotWait"), null, string.Empty);
						return;
					}
					if (NGuildTrainingGui.sm_Instance.GetEmptyTrainingSlot() == null)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_ErrShortageSlot"), null, string.Empty);
						return;
					}
					if (cardInstance.IsPossibleLevelUp)
					{
						NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Guild_SendTraining_Ask"), new NEventDelegate(this, "SetTraining"), null);
					}
					else
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_ErrCannotLevelUp"), null, string.Empty);
					}
				}
				return;
			}
			case NSceneStage.SceneStage_GuildSendTroop:
				if (this.mCardInst == null)
				{
					return;
				}
				if (this.mCardInst.BaseInfo == null)
				{
					return;
				}
				// Refuses cards in base, PvP, invade or raid troops, sent-troop, master and
				// training cards. A card that passes every check toggles its selection only when
				// the guild inventory exists.
				if (this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_Base) > NTroopsNo.TroopsNo_None)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellPartyHeroErr_Name"), NUtil.Localize("Message_Hero_SellPartyHeroErr"), null, string.Empty);
					return;
				}
				if (this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_Pvp) > NTroopsNo.TroopsNo_None)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("GetTroopNo_Troop_Pvp"), null, string.Empty);
					return;
				}
				if (this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_Invade) > NTroopsNo.TroopsNo_None)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("GetTroopNo_Troop_Invade"), null, string.Empty);
					return;
				}
				if (this.mCardInst.IsSendTroop)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("IsSendTroop"), null, string.Empty);
					return;
				}
				if (this.mCardInst.IsSendTroop)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("IsSendTroop"), null, string.Empty);
					return;
				}
				if (this.mCardInst.IsMasterCard())
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("IsMasterCard"), null, string.Empty);
					return;
				}
				if (this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_Raid) > NTroopsNo.TroopsNo_None)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "GetTroopNo_Troop_Raid", null, string.Empty);
					return;
				}
				if (this.mCardInst.IsSendTraining)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_Err"), null, string.Empty);
					return;
				}
				if (NGuildInven.sm_Instance == null)
				{
					return;
				}
				this.m_Selected = !this.m_Selected;
				this.SetSelected(this.m_Selected);
				return;
			case NSceneStage.SceneStage_RandLevel:
				// Only the flag flips here; the check mark changes at the next SetSelected call or
				// refresh.
				this.m_Selected = !this.m_Selected;
				return;
			case NSceneStage.SceneStage_Enhance:
				if (this.mCardInst != null)
				{
					if (this.mCardInst.IsMasterCard())
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_HeroEnhant_HeroLeader_Err"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsSendTroop)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_HeroEnhant_GuildErr"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsSendTraining)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_Err"), null, string.Empty);
						return;
					}
					if (this.AvailableCards())
					{
						// Selection is toggled first and then reconciled with the session's
						// material list, matched by CardGuid. An add needs the enhance screen to
						// allow enhancing and the list to be below MAX_CARD_ENHANCE_METERIAL_CNT;
						// otherwise the toggle is undone with a message.
						this.m_Selected = !this.m_Selected;
						this.SetSelected(this.m_Selected);
						int selectIndex = NSession.sm_Session.m_SelectCardInstList.FindIndex((NCardInstance s) => s.CardGuid == this.mCardInst.CardGuid);
						if (this.m_Selected && selectIndex < 0)
						{
							bool canAdd = false;
							if (NHeroEnhanceGui.sm_Instance != null)
							{
								canAdd = NHeroEnhanceGui.sm_Instance.m_EnhancePosiible;
							}
							if (NSession.sm_Session.m_SelectCardInstList.Count >= NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_METERIAL_CNT)
							{
								canAdd = false;
							}
							if (!canAdd)
							{
								NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellSelectErr_Name"), NUtil.Localize("Message_Hero_SellSelectErr"), null, string.Empty);
								this.m_Selected = false;
								this.SetSelected(this.m_Selected);
							}
							else
							{
								if (NEnhanceManager.sm_Instance != null)
								{
									NEnhanceManager.sm_Instance.AddMatPlayer(this.mCardInst);
								}
								if (NHeroEnhanceGui.sm_Instance != null)
								{
									NHeroEnhanceGui.sm_Instance.UpdateHeroEnhanceGui();
								}
							}
						}
						else
						{
							if (NEnhanceManager.sm_Instance != null)
							{
								NEnhanceManager.sm_Instance.RemoveMatPlayer(this.mCardInst);
							}
							if (NHeroEnhanceGui.sm_Instance != null)
							{
								NHeroEnhanceGui.sm_Instance.UpdateHeroEnhanceGui();
							}
						}
					}
					else
					{
						this.SetTranscendCheck();
					}
				}
				return;
			case NSceneStage.SceneStage_Compose:
				if (this.mCardInst != null)
				{
					if (this.mCardInst.IsMasterCard())
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Reborn_HeroLeader_Err"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsSendTroop)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Transcend_GuildErr"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsSendTraining)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_Err"), null, string.Empty);
						return;
					}
					if (this.AvailableCards())
					{
						if (NSceneHeroComposeGui.sm_Instance != null)
						{
							if (NSceneHeroComposeGui.sm_Instance)
							{
								// The first card clicked becomes the owner card and is not marked
								// selected. Clicking the owner again does nothing; any other card
								// toggles as a material.
								if (NSceneHeroComposeGui.sm_Instance.m_OwnerCard == null)
								{
									NSceneHeroComposeGui.sm_Instance.SetOwnerCard(this.mCardInst);
									return;
								}
								if (NSceneHeroComposeGui.sm_Instance.IsOwnerCard(this.mCardInst))
								{
									return;
								}
							}
							this.m_Selected = !this.m_Selected;
							this.SetSelected(this.m_Selected);
							NSceneHeroComposeGui.sm_Instance.SetMaterialCard(this, this.m_Selected);
						}
					}
					else
					{
						this.SetTranscendCheck();
					}
				}
				return;
			case NSceneStage.SceneStage_SpecialCompose:
				// In the material picker, a time-limited card opens the unlock dialog and stops.
				// Selection flips before availability is checked and is reverted if the card is
				// unavailable. When SetRegistInfo rejects a newly selected card,
				// ChangeSelectMaterial is called with it.
				if (NSpecialComposeUseMaterialGui.sm_Instance)
				{
					if (this.mCardInst == null)
					{
						return;
					}
					if (this.mCardInst.IsSendTroop)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Transcend_Err_Name"), NUtil.Localize("Message_Transcend_GuildErr"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsSendTraining)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_Err"), null, string.Empty);
						return;
					}
					if (this.mCardInst != null && this.PeriodCheckDlg())
					{
						return;
					}
					this.m_Selected = !this.m_Selected;
					this.SetSelected(this.m_Selected);
					if (this.AvailableCards())
					{
						if (this.m_Selected)
						{
							if (NSpecialComposeUseMaterialGui.sm_Instance.SetRegistInfo(this))
							{
								NSceneHeroSpecialComposeGui.sm_Instance.UpdateComposeBtn();
							}
							else
							{
								NSpecialComposeUseMaterialGui.sm_Instance.ChangeSelectMaterial(this);
							}
						}
						else
						{
							NSpecialComposeUseMaterialGui.sm_Instance.RemoveInfo(this);
							NSceneHeroSpecialComposeGui.sm_Instance.UpdateComposeBtn();
						}
					}
					else
					{
						if (this.m_Selected)
						{
							this.m_Selected = !this.m_Selected;
							this.SetSelected(this.m_Selected);
						}
						this.SetTranscendCheck();
					}
				}
				else if (NSceneHeroSpecialComposeGui.sm_Instance != null)
				{
					this.m_Selected = !this.m_Selected;
					this.SetSelected(this.m_Selected);
					if (NHeroSpecialComposeInvenGui.sm_Instance != null)
					{
						NHeroSpecialComposeInvenGui.sm_Instance.ShowSelectBox(this.Card_Data, this.m_Selected);
					}
					if (this.m_Selected)
					{
						NSceneHeroSpecialComposeGui.sm_Instance.SelectCardData = this.Card_Data;
					}
					else
					{
						NSceneHeroSpecialComposeGui.sm_Instance.SelectCardData = null;
					}
				}
				return;
			case NSceneStage.SceneStage_Transcend:
				if (this.mCardInst != null)
				{
					if (this.mCardInst.IsMasterCard())
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Transcend_Err_Name"), NUtil.Localize("Message_Transcend_LeaderErr"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsSendTroop)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Transcend_Err_Name"), NUtil.Localize("Message_Transcend_GuildErr"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsSendTraining)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_Err"), null, string.Empty);
						return;
					}
					if (this.AvailableCards())
					{
						this.m_Selected = !this.m_Selected;
						this.SetSelected(this.m_Selected);
						if (NSceneTranscendRootGui.sm_Instance != null)
						{
							if (this.m_Selected)
							{
								// Selecting the card that is already the material clears the
								// material slot; deselecting clears it too.
								if (NSceneTranscendRootGui.sm_Instance.IsSameMaterialCard(this))
								{
									NSceneTranscendRootGui.sm_Instance.SetMaterialCard(null);
								}
								else
								{
									NSceneTranscendRootGui.sm_Instance.SetMaterialCard(this);
								}
							}
							else
							{
								NSceneTranscendRootGui.sm_Instance.SetMaterialCard(null);
							}
						}
					}
					else
					{
						this.SetTranscendCheck();
					}
				}
				return;
			case NSceneStage.SceneStage_Promote:
				if (this.mCardInst != null)
				{
					if (this.mCardInst.IsSendTroop)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Evolution_Err_Name"), NUtil.Localize("Message_Reborn_SendTroop_Err"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsSendTraining)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_Err"), null, string.Empty);
						return;
					}
					if (this.mCardInst.IsMasterCard())
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Evolution_Err_Name"), NUtil.Localize("Message_Reborn_HeroLeader_Err"), null, string.Empty);
						return;
					}
					if (this.AvailableCards())
					{
						// The toggle happens only when the promote screen exists; the new state is
						// passed straight to SetMaterialCard.
						if (NScenePromoteRootGui.sm_Instance != null)
						{
							this.m_Selected = !this.m_Selected;
							this.SetSelected(this.m_Selected);
							NScenePromoteRootGui.sm_Instance.SetMaterialCard(this, this.m_Selected);
						}
					}
					else
					{
						this.SetTranscendCheck();
					}
				}
				return;
			case NSceneStage.SceneStage_Challenge:
				// The challenge and survival stages switch to their deck views; the card itself is
				// not used.
				if (NChallengeManager.sm_Instance)
				{
					NChallengeManager.sm_Instance.ChangeToChallengeDeck();
				}
				if (NPopupManager.sm_Instance != null && NStartChallengeDlg.sm_Instance != null)
				{
					NPopupManager.sm_Instance.Add_Popup("bundle/gui/challenge/NStartChallengeDlgPrefab.prefab", NSceneStage.SceneStage_Challenge, 0.2f);
				}
				return;
			case NSceneStage.SceneStage_Survival:
				if (NSurvivalManager.sm_Instance)
				{
					NSurvivalManager.sm_Instance.ChangeToSurvivalDeck();
				}
				return;
			case NSceneStage.SceneStage_RaidDeck:
			case NSceneStage.SceneStage_RoadTrialDeck:
			case NSceneStage.SceneStage_SurvivalDeck:
			case NSceneStage.SceneStage_ChallengeDeck:
				// With the sell panel open, this repeats the hero-stage sell toggle. Otherwise a
				// non-sent card opens detail in challenge-deck-edit mode. Since nothing follows
				// the switch, break and return both leave the method here.
				if (NHeroManager.sm_Instance != null && this.mCardInst != null)
				{
					if (NHeroSellInfoGui.sm_Instance != null)
					{
						if (this.mCardInst.IsMasterCard())
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Sell_0005"), null, string.Empty);
							break;
						}
						if (this.mCardInst.IsSendTroop)
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Sell_0004"), null, string.Empty);
							return;
						}
						if (this.mCardInst.IsSendTraining)
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_Err"), null, string.Empty);
							return;
						}
						if (this.AvailableCards())
						{
							if (this.m_Selected)
							{
								if (this.Card_Inst != null)
								{
									NHeroSellInfoGui.sm_Instance.RemoveSellHeroInfo(this.Card_Inst.Card_Seq);
								}
								this.m_Selected = false;
							}
							else
							{
								if (!NHeroSellInfoGui.sm_Instance.AddSellHeroInfo(this))
								{
									break;
								}
								this.m_Selected = true;
							}
							this.SetSelected(this.m_Selected);
						}
						else
						{
							this.SetTranscendCheck();
						}
						break;
					}
					if (this.mCardInst.IsSendTroop)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0001"), null, string.Empty);
						return;
					}
					NSession.sm_Session.SessionAction = NSessionAction.SessionAction_ChallengeDeckEdit;
					NSession.sm_Session.SelectCardGuid = this.mCardInst.BaseInfo.card_seq.ToString();
					if (NHeroManager.sm_Instance != null)
					{
						NHeroManager.sm_Instance.ChangeToDetail();
					}
				}
				return;
			case NSceneStage.SceneStage_Books:
				if (this.mCardData != null)
				{
					// Cards with m_bShow false cannot be opened by users whose type value is below
					// 5. SelectCardGuid is emptied because detail is looked up by definition
					// index.
					if (!this.mCardData.m_bShow && NUserInstance.sm_Instance != null && ((int)NUserInstance.sm_Instance.m_UserType < 5))
					{
						return;
					}
					if (NSession.sm_Session)
					{
						NSession.sm_Session.SessionAction = NSessionAction.SessionAction_BookDetail;
						NSession.sm_Session.SelectCardGuid = string.Empty;
						NSession.sm_Session.m_SelectCardDataIndex = this.mCardData.m_CardIndex;
					}
					NGameBooksManager.sm_Instance.ChangeToDetail();
				}
				return;
			case NSceneStage.SceneStage_SpecialBooks:
				if (this.mCardData != null)
				{
					if (!this.mCardData.m_bShow && NUserInstance.sm_Instance != null && ((int)NUserInstance.sm_Instance.m_UserType < 5))
					{
						return;
					}
					if (NSession.sm_Session)
					{
						NSession.sm_Session.SessionAction = NSessionAction.SessionAction_BookDetail;
						NSession.sm_Session.SelectCardGuid = string.Empty;
						NSession.sm_Session.m_SelectCardDataIndex = this.mCardData.m_CardIndex;
					}
					NSpecialBooksManager.sm_Instance.ChangeToDetail();
				}
				return;
			case NSceneStage.SceneStage_Invade:
				if (this.mCardInst == null)
				{
					return;
				}
				// The selected guid is stored before the busy checks, so it is set even when the
				// click is then refused.
				NSession.sm_Session.SelectCardGuid = this.mCardInst.BaseInfo.card_seq.ToString();
				if (this.mCardInst.IsSendTroop)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0001"), null, string.Empty);
					return;
				}
				if (this.mCardInst.IsSendTraining)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_Err"), null, string.Empty);
					return;
				}
				if (NInvadeManager.sm_Instance != null)
				{
					GameObject dlgObj = NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeTroopDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
					if (dlgObj != null)
					{
						NPanelInvadeTroopDlg troopDlg = dlgObj.GetComponent<NPanelInvadeTroopDlg>();
						// The invade troop dialog is initialised with this card; GetComponent is
						// expected to find the component on the pushed prefab.
						troopDlg.InitInvadeTroop(this.mCardInst);
					}
				}
				return;
			case NSceneStage.SceneStage_Rune:
				if (this.mCardInst == null)
				{
					return;
				}
				if (NSceneRuneRootGui.sm_Instance != null)
				{
					NSceneRuneRootGui.sm_Instance.UpdateRuneEquipCardInfo(this.mCardInst);
				}
				return;
			case NSceneStage.SceneStage_GameView:
				if (this.mCardData == null)
				{
					return;
				}
				if (NPraticeTargetPickDlg.sm_Instance != null)
				{
					NPraticeTargetPickDlg.sm_Instance.SetEnemyTroops(this.mCardData);
				}
				return;
			case NSceneStage.SceneStage_VisitHero:
				if (this.mCardInst == null)
				{
					return;
				}
				if (NVisitHeroManager.sm_Instance != null)
				{
					NVisitHeroManager.sm_Instance.UpdateVisitPlayer(this.mCardInst);
				}
				return;
			default:
				return;
			}
		}
	}

	/// <summary>
	/// If the defence tool dialog is already open, nothing happens. Otherwise it is pushed and
	/// given this card's invade troop number, and on the next frame it receives a new defence tool
	/// instance wrapping the data, so the selection is applied after the pushed dialog has been
	/// through a frame.
	/// </summary>
	private IEnumerator SetInvadeDefenceToolDlg(NInvadeDefenceToolData defenceData)
	{
		NPanelInvadeDefenceToolDlg invadeDefenceToolDlg = null;
		if (NPanelInvadeDefenceToolDlg.sm_Instance != null)
		{
			invadeDefenceToolDlg = NPanelInvadeDefenceToolDlg.sm_Instance;
		}
		else
		{
			GameObject invadeDefenceToolObj = NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeDefenceToolDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
			if (invadeDefenceToolObj != null)
			{
				invadeDefenceToolDlg = invadeDefenceToolObj.GetComponent<NPanelInvadeDefenceToolDlg>();
			}
			if (invadeDefenceToolDlg != null)
			{
				NTroopsNo troopsNo = this.mCardInst.GetTroopNo(TroopType.Troop_Invade);
				invadeDefenceToolDlg.SelectTroopsNo = troopsNo;
				yield return null;
				NDefenceToolInstance testInst = new NDefenceToolInstance();
				if (testInst != null)
				{
					testInst.InvadeDefenceToolData = defenceData;
					invadeDefenceToolDlg.SetSelectDefenceTool(testInst);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Returns true only when it takes the click: invade stage, the card not in the user's troop
	/// inventory, and a defence tool found for the card's group. A card found in the inventory
	/// returns false so normal click handling continues.
	/// </summary>
	private bool ClickProcessInvade()
	{
		if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Invade && this.mCardInst != null)
		{
			NInvadeDefenceToolData nInvadeDefenceToolData = null;
			NCardData ncardData = NDataManager.sm_Instance.FindCardData(this.mCardInst.m_CardIndex);
			if (ncardData != null)
			{
				if (NCardTroopInven.sm_Instance != null)
				{
					NCardInstance ncardInstance = NCardTroopInven.sm_Instance.TroopDic.FindCardInst((ulong)this.mCardInst.BaseInfo.card_seq);
					if (ncardInstance != null)
					{
						return false;
					}
				}
				// The lookup key is the definition's card group, not the card index.
				nInvadeDefenceToolData = NDataManager.sm_Instance.FindInvadeDefenceToolDataByCardIndex(ncardData.m_CardGroup);
				if (nInvadeDefenceToolData != null)
				{
					base.StartCoroutine(this.SetInvadeDefenceToolDlg(nInvadeDefenceToolData));
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Entry point for taps on the card picture. Taps are ignored while an invade defence tool or
	/// invade start dialog is open, or when the invade path consumed the tap. With the sell panel
	/// open, selecting an unselected time-limited card needs confirmation first (callback by name),
	/// while deselecting goes straight through. In guild scenes, time-limited cards are refused.
	/// Anywhere else the tap goes straight to OnClickProcess.
	/// </summary>
	public void OnClick_Pic()
	{
		if (NPanelInvadeDefenceToolDlg.sm_Instance != null || NPanelInvadeStartDlg.sm_Instance != null || this.ClickProcessInvade())
		{
			return;
		}
		if (NHeroSellInfoGui.sm_Instance != null)
		{
			if (this.mCardInst != null)
			{
				if (this.mCardInst.GetPeriodCheck())
				{
					if (this.m_Selected)
					{
						this.OnClickProcess();
					}
					else
					{
						NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Period_MSG_NoticeCardSell"), new NEventDelegate(this, "OnClickProcess"), null);
					}
				}
				else
				{
					this.OnClickProcess();
				}
			}
		}
		else if (NGuildManager.sm_Instance != null)
		{
			if (this.mCardInst != null)
			{
				if (this.mCardInst.GetPeriodCheck())
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Guild_Troop_TimeHero_Err_Name"), NUtil.Localize("Label_Guild_Troop_TimeHero_Err"), null, string.Empty);
				}
				else
				{
					this.OnClickProcess();
				}
			}
		}
		else
		{
			this.OnClickProcess();
		}
	}

	/// <summary>
	/// Also serves as the yes callback of the gate confirmation. It removes the card from the
	/// send-deck dialog and, on success, unmarks both this widget and its deck inventory twin. It
	/// requires the send-deck dialog to exist.
	/// </summary>
	public void _GuildSendDeckTroopRemove()
	{
		NCardInstance cardInstance = this.mCardInst;
		if (cardInstance == null)
		{
			return;
		}
		if (NPanelGuildSendDeckTroopDlg.sm_Instance.RemoveSelectCard(this.mCardInst))
		{
			if (NHeroDeckInvenGui.sm_Instance)
			{
				NUpdateCardInstInfo deckCardGui = NHeroDeckInvenGui.sm_Instance.FindCharCardGuiByGuid(cardInstance.Card_Seq);
				if (deckCardGui != null && deckCardGui != this)
				{
					deckCardGui.SetSelected(false);
				}
			}
			this.SetSelected(false);
		}
	}

	/// <summary>
	/// The one place that keeps m_Check in step with m_Selected.
	/// </summary>
	public void SetSelected(bool selected)
	{
		this.m_Selected = selected;
		if (this.m_Check != null)
		{
			if (this.m_Selected)
			{
				this.m_Check.SetActive(true);
			}
			else
			{
				this.m_Check.SetActive(false);
			}
		}
	}

	/// <summary>
	/// When m_bShowLeader is off, the stored flag is forced to false, but only if SpLeader is
	/// wired; without the sprite, the passed value is kept.
	/// </summary>
	public void SetLeader(bool leader)
	{
		this.m_Leader = leader;
		if (this.SpLeader != null)
		{
			if (!this.m_bShowLeader)
			{
				this.m_Leader = false;
			}
			if (this.m_Leader)
			{
				this.SpLeader.gameObject.SetActive(this.m_Leader);
			}
			else
			{
				this.SpLeader.gameObject.SetActive(this.m_Leader);
			}
		}
	}

	public void SetSendTroop(bool sendTroop)
	{
		this.m_SendTroop = sendTroop;
	}

	/// <summary>
	/// Refused during a game. On the post flow it opens book detail, queues the post box popup and
	/// returns. Otherwise it records per-stage state to return to (a popup or the guild screen) and
	/// then changes to book detail. Without the popup manager and constants instances, it skips
	/// straight to the scene change.
	/// </summary>
	public void OnClick_BooksDetail()
	{
		if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Game)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_InGame_Cant_To_BookDetail"), null, string.Empty);
			return;
		}
		if (this.mCardData != null)
		{
			if (!this.mCardData.m_bShow && NUserInstance.sm_Instance != null && ((int)NUserInstance.sm_Instance.m_UserType < 5))
			{
				return;
			}
			if (NSession.sm_Session)
			{
				NSession.sm_Session.SessionAction = NSessionAction.SessionAction_BookDetail;
				NSession.sm_Session.m_SelectCardDataIndex = this.mCardData.m_CardIndex;
				if (NPopupManager.sm_Instance != null && NConstants.sm_Instance != null)
				{
					if (this.m_IsPostCheck)
					{
						if (NPostInven.sm_Instance != null && NManagerBase.sm_BaseInstance != null)
						{
							NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_BooksDetail);
							NPopupManager.sm_Instance.Add_Post("bundle/gui/post/NPostBoxPrefab.prefab", NPostInven.sm_Instance.m_PostInstanace, (byte)NPostInven.sm_Instance.m_SelectIdx, 0.2f);
						}
						return;
					}
					switch (NSession.sm_Session.CurrentStage)
					{
					case NSceneStage.SceneStage_Guild:
						// Guild: reserves the castle menu and copies the attack dialog's gate into
						// the last guild screen.
						NSceneGuildRootGui.ToggleReservation = NSceneGuildRootGui.GuildMenu.GM_CASTLE;
						if (NGuildInven.sm_Instance != null && NGuildWarAttackDlg.sm_Instance)
						{
							NGuildInven.sm_Instance.GuildLastScreen = (NGuildLastScreen)NGuildWarAttackDlg.sm_Instance.GuildGate;
						}
						break;
					case NSceneStage.SceneStage_Aventure:
					case NSceneStage.SceneStage_Game:
						if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
						{
							// The crystal dungeon dialog takes precedence over the adventure
							// dialog when both exist.
							if (NStartCrystalDungeonDlg.sm_Instance != null)
							{
								NPopupManager.sm_Instance.Add_Adventure("bundle/gui/adventure/NStartCrystalDungeonDlgPreFab.prefab", NStageInstance.sm_Instance.TryGameData.TryStageData, 0.2f);
							}
							else if (NStartAdventureGameDlg.sm_Instance != null)
							{
								NPopupManager.sm_Instance.Add_Adventure("bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab", NStageInstance.sm_Instance.TryGameData.TryStageData, 0.2f);
							}
						}
						break;
					case NSceneStage.SceneStage_Daily:
						if (NDailyDungeonManager.sm_Instance != null && NDailyDungeonManager.sm_Instance.SendData != null)
						{
							NPopupManager.sm_Instance.Add_Daily("bundle/gui/daily/NStartDailyGameDlgPreFab.prefab", NDailyDungeonManager.sm_Instance.SendData.m_selectDaily, NDailyDungeonManager.sm_Instance.SendData.m_Difficulty, 0.2f);
						}
						break;
					case NSceneStage.SceneStage_InfiniteSelect:
						if (NStartInfiGameDlg.sm_Instance != null && NStartInfiGameDlg.sm_TryStageData != null)
						{
							NPopupManager.sm_Instance.Add_Infinite("bundle/gui/Infinite/NStartInfiGameDlgPreFab.prefab", NStartInfiGameDlg.sm_IsAngelTower, NStartInfiGameDlg.sm_Floor, 0.2f);
						}
						break;
					}
				}
			}
			if (NManagerBase.sm_BaseInstance != null)
			{
				NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_BooksDetail);
			}
		}
	}

	/// <summary>
	/// Raid variant of the sell toggle, active only with a raid manager and an instance. Without
	/// the sell panel, only sent-troop cards produce a message and other cards do nothing.
	/// </summary>
	public void OnClick_PickRaid()
	{
		if (NRaidManager.sm_Instance != null && this.mCardInst != null)
		{
			if (NHeroSellInfoGui.sm_Instance != null)
			{
				if (this.mCardInst.IsMasterCard())
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Sell_0005"), null, string.Empty);
					return;
				}
				if (this.mCardInst.IsSendTroop)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Hero_Sell_0004"), null, string.Empty);
					return;
				}
				if (this.mCardInst.IsSendTraining)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_Err"), null, string.Empty);
					return;
				}
				if (this.AvailableCards())
				{
					if (this.m_Selected)
					{
						if (this.Card_Inst != null)
						{
							NHeroSellInfoGui.sm_Instance.RemoveSellHeroInfo(this.Card_Inst.Card_Seq);
						}
						this.m_Selected = false;
					}
					else
					{
						if (!NHeroSellInfoGui.sm_Instance.AddSellHeroInfo(this))
						{
							return;
						}
						this.m_Selected = true;
					}
					this.SetSelected(this.m_Selected);
				}
				else
				{
					this.SetTranscendCheck();
				}
				return;
			}
			if (this.mCardInst.IsSendTroop)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0001"), null, string.Empty);
				return;
			}
		}
	}

	/// <summary>
	/// Stores the flag in m_IsExist and shows the not-exist overlay when it is false.
	/// </summary>
	public void SetExistCard(bool bExistCard)
	{
		this.m_IsExist = bExistCard;
		if (this.m_spNotExistCard != null)
		{
			this.m_spNotExistCard.gameObject.SetActive(!this.m_IsExist);
		}
	}

	/// <summary>
	/// Pushes the transcend check dialog and initialises it with this card. Returns false when no
	/// dialog came back or there is no instance.
	/// </summary>
	public bool SetTranscendCheck()
	{
		GameObject gameObject = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/hero/NTranscendCheckGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if (gameObject != null && this.mCardInst != null)
		{
			NTranscendCheckGui component = gameObject.GetComponent<NTranscendCheckGui>();
			component.InitGui(this.mCardInst);
			return true;
		}
		return false;
	}

	/// <summary>
	/// A card is available when it is unlocked and not assigned to any of six troop types: base,
	/// PvP, invade, raid, death temple or road trial. Guild send-troop and training are not tested
	/// here, so callers check them separately. Requires mCardInst and its BaseInfo to be non-null.
	/// </summary>
	public bool AvailableCards()
	{
		return !this.mCardInst.IsLock && this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_Base) <= NTroopsNo.TroopsNo_None && this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_Pvp) <= NTroopsNo.TroopsNo_None && this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_Invade) <= NTroopsNo.TroopsNo_None && this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_Raid) <= NTroopsNo.TroopsNo_None && this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_DeathTemple) <= NTroopsNo.TroopsNo_None && this.mCardInst.BaseInfo.GetTroopNo(TroopType.Troop_RoadTrial) <= NTroopsNo.TroopsNo_None;
	}

	public void SetMakeCheck(bool bShow)
	{
		if (this.m_objCheck)
		{
			this.m_objCheck.SetActive(bShow);
		}
	}

	/// <summary>
	/// Yes callback of the training prompt; the widget is marked selected even when no training GUI
	/// exists.
	/// </summary>
	public void SetTraining()
	{
		if (NGuildTrainingGui.sm_Instance != null)
		{
			NGuildTrainingGui.sm_Instance.SetTrainning(this.mCardInst);
		}
		this.SetSelected(true);
	}

	/// <summary>
	/// Returns true for any time-limited card, even when the dialog could not be pushed, so the
	/// caller stops handling the click.
	/// </summary>
	public bool PeriodCheckDlg()
	{
		if (this.mCardInst != null && this.mCardInst.GetPeriodCheck())
		{
			GameObject gameObject = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/period/NPanelPeriodUnLockGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
			if (gameObject != null)
			{
				NPeriodCardUnLockPopup component = gameObject.GetComponent<NPeriodCardUnLockPopup>();
				base.StartCoroutine(component.Load_Gui(this.mCardInst, NUtil.Localize("Label_TimeLimit_Guide_2")));
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Acts only in the lobby; other stages do nothing. Clicking the card whose index matches the
	/// current post choice opens book detail; any other card becomes the choice by its index.
	/// </summary>
	public void OnClick_Tuto()
	{
		if (NSession.sm_Session == null)
		{
			return;
		}
		NSceneStage currentStage = NSession.sm_Session.CurrentStage;
		if (currentStage != NSceneStage.SceneStage_Lobby)
		{
		}
		else
		{
			if (NPostHeroChoiceGui.sm_Instance.m_SelectCard != null && NPostHeroChoiceGui.sm_Instance.m_SelectCard.Card_Data != null && this.mCardData != null && NPostHeroChoiceGui.sm_Instance.m_SelectCard.Card_Data.m_CardIndex == this.Card_Data.m_CardIndex)
			{
				this.OnClick_BooksDetail();
			}
			else if (NPostHeroChoiceGui.sm_Instance != null && this.mCardData != null)
			{
				NPostHeroChoiceGui.sm_Instance.SetChoiseCardInfo(this.mCardData.m_CardIndex);
			}
		}
	}

	/// <summary>
	/// Reserves the guild menu to open, then switches from the hero stage to the guild stage; used
	/// as a yes callback by name. GotoGuildDungenMenu does the same for the dungeon menu.
	/// </summary>
	public void GotoGuildSendTroopMenu()
	{
		NSceneGuildRootGui.ToggleReservation = NSceneGuildRootGui.GuildMenu.GM_CASTLE;
		if (NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.ChangeStage(NSceneStage.SceneStage_Hero, NSceneStage.SceneStage_Guild);
		}
	}

	public void GotoGuildDungenMenu()
	{
		NSceneGuildRootGui.ToggleReservation = NSceneGuildRootGui.GuildMenu.GM_DUNGEN;
		if (NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.ChangeStage(NSceneStage.SceneStage_Hero, NSceneStage.SceneStage_Guild);
		}
	}

	/// <summary>
	/// Opens the period unlock dialog with the first guide text, whereas PeriodCheckDlg uses the
	/// second.
	/// </summary>
	public void OnClick_PeriodUnLock()
	{
		if (NManagerBase.sm_BaseInstance == null || this.mCardInst == null)
		{
			return;
		}
		GameObject gameObject = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/period/NPanelPeriodUnLockGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if (gameObject != null)
		{
			NPeriodCardUnLockPopup component = gameObject.GetComponent<NPeriodCardUnLockPopup>();
			if (component != null)
			{
				base.StartCoroutine(component.Load_Gui(this.mCardInst, NUtil.Localize("Label_TimeLimit_Guide_1")));
			}
		}
	}
}
