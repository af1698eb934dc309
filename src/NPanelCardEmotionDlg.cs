/*
 * Lists the emotions of one card together with the cards that activate them. Setting CardInst
 * rebuilds the panel: it fills the card info and level, looks up emotion data by the card's group,
 * adds one icon per target card group and counts those found in the selected base troop. It then
 * adds one NCardEmotionObj per emotion, sorted by level, and passes it the card, that count and
 * the emotion. sm_Instance points to the live panel from Awake until OnDestroy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

#region NPanelCardEmotionDlg
public class NPanelCardEmotionDlg : NGuiBase
{
	public static NPanelCardEmotionDlg sm_Instance = null;

	public UIScrollView		m_CardUIScrollView;
	public UIGrid			m_CardUIGrid;
	public GameObject		m_CardUIObject;
	public UIScrollView		m_EmotionUIScrollView;
	public UIGrid			m_EmotionUIGrid;
	public GameObject		m_EmotionUIObject;
	public NUpdateCardInstInfo m_UpdateCardInstInfo;
	public UILabel m_txLevel;

	protected NCardInstance m_CardInst;

	public NCardInstance CardInst
	{
		set
		{
			m_CardInst = value;
			if (m_CardInst != null)
			{
				UpdatePanelCardEmotionDlg();
			}
		}
		get { return m_CardInst; }
	}

	#region Unity_Event
	protected virtual void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	#endregion

	private void UpdatePanelCardEmotionDlg()
	{
		if (m_CardInst == null) return;

		if (m_UpdateCardInstInfo != null)
		{
			m_UpdateCardInstInfo.Card_Inst = m_CardInst;
		}

		if(m_txLevel!=null)
		{
			m_txLevel.text = string.Format("LV. {0}", m_CardInst.Level);
		}

		NCardEmotionData cardEmotionData = null;

		if (NDataManager.sm_Instance != null)
		{
			// Emotion data is keyed by card group, so every card of a group shares the same
			// emotions; without it the panel stops after the card info and level.
			cardEmotionData = NDataManager.sm_Instance.FindCardEmotionData(m_CardInst.CardData.m_CardGroup);
		}

		if (cardEmotionData == null)
		{
			return;
		}

		var nActiveCardCnt = 0;
		if (cardEmotionData.m_TargetCardGroupList != null && m_CardUIObject != null && m_CardUIGrid != null)
		{
			for (var i = 0; i < cardEmotionData.m_TargetCardGroupList.Length; i++)
			{
                int cardGroupID = cardEmotionData.m_TargetCardGroupList[i];

                // Target ids are looked up as card data; ids without data get no icon and never
                // count toward activation.
                NCardData cardData = NDataManager.sm_Instance.FindCardData(cardGroupID);

                if(cardData == null)
                {
                    continue;
                }

				GameObject targetCardUIObject = AddChild(m_CardUIGrid.gameObject, m_CardUIObject);
                if(targetCardUIObject == null)
                {
                    continue;
                }

                // drag and drop
                {
					// Each clone's drag views are pointed at the card scroll view so dragging an
					// icon scrolls the list.
					var dragViews = targetCardUIObject.GetComponentsInChildren<UIDragScrollView>();
					if (dragViews != null)
					{
						foreach (var drag in dragViews)
						{
							drag.scrollView = m_CardUIScrollView;
						}
					}
				}

				NUpdateCardInstInfo cardinstinfo = targetCardUIObject.GetComponent<NUpdateCardInstInfo>();

                if(cardinstinfo != null)
                {
                    cardinstinfo.Card_Data = cardData;
                }

				// Confirm whether the card is wearing it. If you are wearing it, count the activation card count.
				if (m_CardInst != null && NCardTroopInven.sm_Instance != null && m_CardInst.GetDeckSlotPos(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo) > 0)
				{
					// Counting happens only when this card itself has a positive slot position in
					// the selected base troop. Each target group adds at most one because of the
					// break: with targets A, B and C and a deck holding A and C, the count is 2.
					NCardInstance[] deckCardInst = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);
					if (deckCardInst != null)
					{
						for (var j = 0; j < deckCardInst.Length; j++)
						{
							if (deckCardInst[j] != null &&
								deckCardInst[j].CardData.m_CardGroup == cardGroupID)
							{
								if (cardinstinfo != null)
								{
									cardinstinfo.SetSelected(true);
								}
								nActiveCardCnt++;
								break;
							}
						}
					}
				}
			}

			m_CardUIGrid.Reposition();
			if (m_CardUIScrollView)
			{
				m_CardUIScrollView.ResetPosition();
			}
		}

		if (m_EmotionUIObject != null && m_EmotionUIGrid != null)
		{
			List<NCardEmotionData.NCardEmotion> dataList = cardEmotionData.m_EmotionList;
			// Sorts by level, then by emotion enum value, so lower-level emotions come first. This
			// reorders cardEmotionData.m_EmotionList itself, since dataList refers to the same
			// list.
			dataList.Sort((NCardEmotionData.NCardEmotion e1, NCardEmotionData.NCardEmotion e2) =>
			{
				if (e1 == null || e2 == null) return 0;
				if (e1.m_Level > e2.m_Level) return 1;
				if (e1.m_Level < e2.m_Level) return -1;
				if (e1.m_Emotion > e2.m_Emotion) return 1;
				if (e1.m_Emotion < e2.m_Emotion) return -1;
				return 0;
			});

			for (var i = 0; i < dataList.Count; i++)
			{
				NCardEmotionData.NCardEmotion emotion = dataList[i];
				if (emotion == null)
				{
					continue;
				}

				GameObject clone = AddChild(m_EmotionUIGrid.gameObject, m_EmotionUIObject);

				if(clone == null)
				{
					continue;
				}

				{
					var dragViews = clone.GetComponentsInChildren<UIDragScrollView>();
					if (dragViews != null)
					{
						foreach(var drag in dragViews)
						{
							drag.scrollView = m_EmotionUIScrollView;
						}
					}
				}

				NCardEmotionObj emotionObj = clone.GetComponent<NCardEmotionObj>();
				if (emotionObj != null)
				{
					// CardEmotion is assigned last because its setter redraws the entry using the
					// card and count set before it.
					emotionObj.CardInst = m_CardInst;
					emotionObj.ActiveCardCnt = nActiveCardCnt;
					emotionObj.CardEmotion = emotion;
				}
			}

			// Reposition lays out the new children and ResetPosition returns the scroll view to
			// its start.
			m_EmotionUIGrid.Reposition();
			if (m_EmotionUIScrollView != null)
			{
				m_EmotionUIScrollView.ResetPosition();
			}
		}		
	}

	public void OnClick_OpenHelp()
	{
		if (NHelpInven.sm_Instance != null)
		{
			NHelpInven.sm_Instance.OpenHelp(NHelpLeftTabType.Emotion);
		}
	}
}
#endregion
