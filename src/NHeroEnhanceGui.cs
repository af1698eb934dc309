/*
 * Shows the owner card's enhance level and its progress within that level, animating sliders and a
 * level label every frame in Update from a current position (m_FromEnhance, m_CurPos) toward a
 * target (m_ToEnhance, m_ToPos). InitHeroEnhanceGui sets both positions from the card's stored
 * enhance point, so nothing moves, and UpdateHeroEnhanceGui moves only the target to include the
 * selected materials. During the presentation, DirectStart starts from
 * NEnhanceManager.sm_LastSelectEnhancePoint and fades the scene root GUI. DirectProcess is then
 * called per material to advance the target and set the slider speed, and DirectEnd fades back and
 * re-initialises.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class NHeroEnhanceGui : NGuiBase
{
	public static NHeroEnhanceGui sm_Instance = null;

	public NCardInstance m_OwnerCard;
	public NUpdateCardInstInfo m_BaseCardInfo;

	private List<NCardInstance> m_SelectedCardInstList = new List<NCardInstance>();
	public List<NCardInstance> SelectedCardInstList { get { return m_SelectedCardInstList; } }

	public UILabel m_EnhancePersent;
	public UILabel m_EnhanceAddPersent;
	public UILabel m_Enhance;
	public UILabel m_EnhanceTo;
	public UILabel m_EnhancePresent;
	public UILabel[] m_CardEnchantPoint;
	public UISlider[] m_EnhanceSlider;
	public UILabel m_NeedGold;

	public NUpdateCardInstInfo[] m_MatInsts;	

	public int m_EnhanceCardCountMax = 6;

	public float m_DirectWaitTime = 1.0f;
	public float m_SliderTime = 1.0f;
	public float m_SliderMinSpeed = 0.05f;

	[HideInInspector]
	public bool m_EnhancePosiible = true;

	public float m_SliderSpeed = 1.2f;
	/// <summary>
	/// Level shown by the animation; m_CurPos is the fraction of that level from 0 to 1, and the To
	/// fields hold the target pair.
	/// </summary>
	private int m_FromEnhance;
	private int m_ToEnhance;
	private float m_CurPos;
	private float m_ToPos;

	private bool m_EnhanceSuccess = false;

	public bool EnhanceSuccess { get { return m_EnhanceSuccess; } }
	
	private int DirectPoint { get; set; }
	private int DirectAddPoint { get; set; }
	private float SliderSpeed { get; set; }

	/// <summary>
	/// Relies on exact float equality, which holds because UpdateSlider assigns m_ToPos to m_CurPos
	/// when it arrives.
	/// </summary>
	private bool IsSlideComplete
	{
		get
		{
			return m_FromEnhance == m_ToEnhance && m_CurPos == m_ToPos;
		}
	}
	void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		InitHeroEnhanceGui();
	}

	/// <summary>
	/// Returns early, keeping old values, if the session's selected card is not in the troop
	/// dictionary. Start and target are set equal, so UpdateSlider stays idle until a new target is
	/// set.
	/// </summary>
	private void InitHeroEnhanceGui()
	{
		m_OwnerCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
		if (m_OwnerCard == null)
			return;

		if (m_BaseCardInfo != null)
			m_BaseCardInfo.Card_Inst = m_OwnerCard;

		m_EnhancePosiible = NCardData.IsEnhancePossible((ushort)m_OwnerCard.GetCardGrade(), (uint)m_OwnerCard.BaseInfo.card_enhance_point);

		NCardData.EnhanceCalculator((ushort)m_OwnerCard.GetCardGrade(), (uint)m_OwnerCard.BaseInfo.card_enhance_point, ref m_FromEnhance, ref m_CurPos);
		m_ToEnhance = m_FromEnhance;
		m_ToPos = m_CurPos;

		UpdateEnhanceText(Convert.ToInt32((uint)m_OwnerCard.BaseInfo.card_enhance_point), 0);

		if(m_EnhanceSlider != null)
		{
			foreach(UISlider slider in m_EnhanceSlider)
			{
				if(slider != null)
					slider.value = m_CurPos;
			}
		}

		// Restores the inspector speed, replacing any speed DirectProcess derived.
		SliderSpeed = m_SliderSpeed;

		DirectPoint = 0;
		DirectAddPoint = 0;
	}

	private void Update()
	{
		UpdateSlider();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	void UpdateSlider()
	{
		if (IsSlideComplete == false && NConstants.sm_Instance != null)
		{
			bool EvendUp = false;

			bool IsUp = false;

			if (m_FromEnhance < m_ToEnhance || (m_FromEnhance == m_ToEnhance && m_CurPos < m_ToPos))
				IsUp = true;

			float Delta = SliderSpeed * Time.deltaTime;

			if (IsUp)
			{
				m_CurPos += Delta;

				// Snaps to the target when the next step would reach it: with a speed of 1.2 and a
				// 0.05 second frame Delta is 0.06, so a position that has reached 0.45 against a
				// target of 0.5 snaps.
				if (m_FromEnhance == m_ToEnhance && m_CurPos + Delta >= m_ToPos)
				{
					m_CurPos = m_ToPos;
					// At the maximum level the sliders are drawn full instead of at the fraction.
					if (m_FromEnhance == NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
						EvendUp = true;
				}
				else if (m_CurPos >= 1.0f)
				{
					// Passing 1.0 below the target level wraps to the start of the next level,
					// never above the maximum level.
					m_FromEnhance = Mathf.Clamp(m_FromEnhance + 1, 0, NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL);
					m_CurPos = 0.0f;
					if (m_FromEnhance == NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
						EvendUp = true;
				}
			}
			else
			{
				m_CurPos -= Delta;

				if (m_FromEnhance == m_ToEnhance && m_CurPos - Delta <= m_ToPos)
				{
					m_CurPos = m_ToPos;
				}
				else if (m_CurPos <= 0.0f)
				{
					// Moving down wraps to the top of the level below, never below the target
					// level.
					m_FromEnhance = Mathf.Clamp(m_FromEnhance - 1, m_ToEnhance, NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL);
					m_CurPos = 1;
				}
			}
			
			if (m_EnhancePresent != null)
			{
				m_EnhancePresent.text = string.Format("+{0}", m_FromEnhance);
			}
			if(m_EnhanceSlider != null)
			{
				foreach(UISlider slider in m_EnhanceSlider)
				{
					if(slider == null)
						continue;

					float SliderValue = 0.0f;

					if (EvendUp)
					{
						SliderValue = 1;
					}
					else
					{
						SliderValue = m_CurPos;
					}

					slider.value = SliderValue;
				}
			}
		}
	}

	private void UpdateEnhanceText(int current_point, int add_enhance_point = 0)
	{
		if (m_Enhance != null && m_OwnerCard != null)
		{
			m_Enhance.text = string.Format("+{0}", m_OwnerCard.GetCardEnhance());
		}

		if(m_EnhanceTo)
		{
			m_EnhanceTo.text = string.Format("+{0}", m_ToEnhance);
		}

		if (m_EnhancePersent != null)
		{
			m_EnhancePersent.text = string.Format("{0}+[00FE00]{1}", current_point, add_enhance_point);
		}

		if(m_CardEnchantPoint != null && m_OwnerCard != null)
		{
			foreach(UILabel enchant_point in m_CardEnchantPoint)
			{
				enchant_point.text = string.Format("{0}+[00FE00]{1}", current_point, NDataManager.GetHeroEnhanceAddPoint(NSession.sm_Session.m_SelectCardInstList));
			}
		}

		if (m_NeedGold != null)
		{
			int NeedGold = NDataManager.GetPriceHeroEnhanceGold(m_OwnerCard.GetCardGrade(), NSession.sm_Session.m_SelectCardInstList);
			m_NeedGold.text = NUtil.GetMoneyString(NeedGold.ToString());
		}
	}

	public void UpdateHeroEnhanceGui()
	{
		if (m_OwnerCard == null)
			return;

		// The target point is the card's stored point plus the enhance points of every selected
		// material, while the labels keep showing the stored point with nothing added.
		int CurrentPoint = Convert.ToInt32((uint)m_OwnerCard.BaseInfo.card_enhance_point) + NDataManager.GetHeroEnhanceAddPoint(NSession.sm_Session.m_SelectCardInstList);

		m_EnhancePosiible = NCardData.IsEnhancePossible((ushort)m_OwnerCard.GetCardGrade(), (uint)CurrentPoint);

		NCardData.EnhanceCalculator((ushort)m_OwnerCard.GetCardGrade(), (uint)CurrentPoint, ref m_ToEnhance, ref m_ToPos);

		UpdateEnhanceText(Convert.ToInt32((uint)m_OwnerCard.BaseInfo.card_enhance_point), 0);

		m_EnhanceSuccess = true;
	}

	/// <summary>
	/// Unlike InitHeroEnhanceGui, the start comes from the last selected enhance point kept on
	/// NEnhanceManager, and DirectPoint tracks the point shown on the label as materials are
	/// applied.
	/// </summary>
	public void DirectStart()
	{
		NPopupNoTouchBox.OpenPopupNoTouchBox(false);

		if(NSceneEnhanceRootGui.sm_Instance)
		{
			NSceneEnhanceRootGui.sm_Instance.SetTweenFade(true);
		}

		m_OwnerCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
		if (m_OwnerCard != null)
		{
			NCardData.EnhanceCalculator((ushort)m_OwnerCard.GetCardGrade(), (uint)NEnhanceManager.sm_LastSelectEnhancePoint, ref m_FromEnhance, ref m_CurPos);
			m_ToEnhance = m_FromEnhance;
			m_ToPos = m_CurPos;
		}

		DirectPoint = NEnhanceManager.sm_LastSelectEnhancePoint;

		UpdateEnhanceText(DirectPoint, 0);

		if (m_EnhanceSlider != null)
		{
			foreach (UISlider slider in m_EnhanceSlider)
			{
				if (slider != null)
					slider.value = m_CurPos;
			}
		}
	}

	/// <summary>
	/// Adds one material's points to the target and returns m_SliderTime as the time the slider
	/// needs. Speed is the level distance over m_SliderTime: from 2 + 0.3 to 3 + 0.5 is 1.2 levels,
	/// giving 1.2 per second with a one second time, while a distance of 0.02 is raised to the 0.05
	/// minimum.
	/// </summary>
	public float DirectProcess(NCardInstance mat)
	{
		if (mat == null)
			return 0.0f;

		int MatPoint = (int)NCardData.EnhancePoint((ushort)mat.GetCardGrade(), mat.CardData.m_EnhanceAmp);

		DirectAddPoint += MatPoint;

		NCardData.EnhanceCalculator((ushort)m_OwnerCard.GetCardGrade(), (uint)(NEnhanceManager.sm_LastSelectEnhancePoint + DirectAddPoint), ref m_ToEnhance, ref m_ToPos);
		NEnhanceManager.sm_LastPersentPoint = (int)NCardData.EnhancePoint((ushort)mat.GetCardGrade(), mat.CardData.m_EnhanceAmp);

		// The label shows the point before this material plus the material's share, so 100 and 30
		// appear as 100+30, and DirectPoint then becomes 130.
		UpdateEnhanceText(DirectPoint, NEnhanceManager.sm_LastPersentPoint);

		DirectPoint += MatPoint;

		float LastPoint = (Convert.ToSingle(m_FromEnhance) + m_CurPos);
		float ToPoint = (Convert.ToSingle(m_ToEnhance) + m_ToPos);

		float MovePoint = (ToPoint - LastPoint);

		SliderSpeed = MovePoint / m_SliderTime;
		if(SliderSpeed <= m_SliderMinSpeed)
			SliderSpeed = m_SliderMinSpeed;

		return m_SliderTime;
	}
	public void DirectEnd()
	{
		NPopupNoTouchBox.ClosePopupNoTouchBox();

		if (NSceneEnhanceRootGui.sm_Instance)
		{
			NSceneEnhanceRootGui.sm_Instance.SetTweenFade(false);
		}

		InitHeroEnhanceGui();
	}

	/// <summary>
	/// True only while the animation still has a level boundary to cross; once it arrives both
	/// levels match and this is false.
	/// </summary>
	public bool IsUpEnhanced()
	{
		if (m_FromEnhance < m_ToEnhance)
			return true;

		return false;
	}
}
