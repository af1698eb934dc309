/*
 * Lists guild training slots in a scroll view next to a hero card inventory used to pick cards for
 * training. The live view is held in sm_Instance. Start asks the guild inventory for training data
 * and draws at once only when that call returns false. UpdateGuildTrainingGui returns early when
 * lab info has to be requested first. Slot rows come from the Training lab's level, are filled by
 * index from TrainingInfoList, and get cards later through SetTrainning.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGuildTrainingGui : NAddScrollViewItem
{
	public GameObject m_HeroDeckInvenGuiParent = null;
	public GameObject m_HeroDeckInvenGuiPrefab = null;
	public GameObject m_HeroDeckInvenGuiObj = null;
    public static NGuildTrainingGui sm_Instance = null;


    protected virtual void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start ()
    {
        base.Start ();

		if(NGuildInven.sm_Instance != null)
		{
			// When the request returns true, the list is not drawn here.
			if(!NGuildInven.sm_Instance.Request_GuildTrainingInfo(false))
			{
				UpdateGuildTrainingGui();
			}
		}
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Scans the grid children in order for the slot whose card has this Card_Seq, returning null
    /// if none does.
    /// </summary>
    NGuildTrainingGuiObj FindGuildTrainingGuiObj(ulong cardSeq)
	{
		if(mGrid != null)
		{
            for (int j = 0; j < mGrid.transform.childCount; ++j)
			{
				Transform t = mGrid.transform.GetChild(j);
				if(t == null) continue;

				NGuildTrainingGuiObj kTrainingGui = t.GetComponent<NGuildTrainingGuiObj>();
				if(kTrainingGui != null && kTrainingGui.CardInst != null && kTrainingGui.CardInst.Card_Seq == cardSeq)
				{
					return kTrainingGui;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Refreshes a single slot with the latest info for its card without rebuilding the list.
	/// </summary>
	public void UpdateGuildTrainingGui(ulong cardSeq)
	{
		NGuildTrainingGuiObj obj = FindGuildTrainingGuiObj(cardSeq);
		if(obj != null && NGuildInven.sm_Instance != null)
		{
			obj.GuildTrainingInfo = NGuildInven.sm_Instance.FindGuildTraininfo(cardSeq);
		}
	}

	public void UpdateGuildTrainingGui()
	{
		if(m_HeroDeckInvenGuiParent != null)
		{
			UIRect guiRect = m_HeroDeckInvenGuiParent.GetComponent<UIRect>();
			if(guiRect != null)
			{
				guiRect.SetAnchor(null);
			}

			// The inventory is instantiated once and reused on later refreshes.
			if(m_HeroDeckInvenGuiObj == null && m_HeroDeckInvenGuiPrefab != null && m_HeroDeckInvenGuiPrefab != null && m_HeroDeckInvenGuiParent != null)
			{
				m_HeroDeckInvenGuiObj = NGuiBase.AddChild(m_HeroDeckInvenGuiParent, m_HeroDeckInvenGuiPrefab, false);
			}
		}

		if(m_HeroDeckInvenGuiObj != null)
		{
			NHeroDeckInvenGui invenGui = m_HeroDeckInvenGuiObj.GetComponent<NHeroDeckInvenGui>();
			if(invenGui != null)
			{
				// The filters are set before UpdateHeroDeckInven so the list leaves out cards
				// already sent to the guild or to training, time-limited cards and max-level
				// cards.
				invenGui.SetPoupList(GameSort.SortTool.CardInvenDefault);
				invenGui.SetExceptMasterCard(false);
				invenGui.SetExceptSendGuild(true);
				invenGui.SetExceptSendTraining(true);
				invenGui.SetGroupCheck(false);
				invenGui.SetExceptPeriod(true);
				invenGui.SetExceptionTroop(false);
				invenGui.SetExceptLockCard(false);
				invenGui.SetExceptionMaxLevel(true);
				invenGui.UpdateHeroDeckInven();
			}
		}

		int slotCnt = 0;
		if(NGuildInven.sm_Instance != null)
		{
			// If lab info has to be requested, the slots are left untouched; otherwise the slot
			// count is the trainee count for the Training lab's level, or 0 when there is no
			// Training lab.
			if(!NGuildInven.sm_Instance.Request_GuildLabInfo(false, NGuildLaboratory.Max))
			{
				NetGuildLabInfo info = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Training);
				if(info != null)
					slotCnt = NGuildInven.GetLabAbility_Training_TrainMemberCnt(info.labLevel);
			}
			else
			{
				return;
			}
		}

        ClearScrollView();

		// 저장된 길드 트레이닝 정보
		List<NetGuildTrainingInfo> listInfo = null;
		if(NGuildInven.sm_Instance != null)
		{
			listInfo = NGuildInven.sm_Instance.TrainingInfoList;
		}

		// 길드 보유슬롯보다 정보가 많을 일은 없지만 혹시 몰라 상시 슬롯 표시(+1)
		// 길드 보유 슬롯 + 1개 여분 보낸 후 실제 길드보유슬롯 초과하면 멈추도록 변경
		int nMax = slotCnt < NConstantsCS.GuildLaboratory.ABILITY_TRAINING_SLOT_MAX ? slotCnt+1 : slotCnt;
		for(int i=0; i<nMax; ++i)
		{
            GameObject goItemObj = AddItemSelf();
			if(goItemObj == null)
				continue;

			NGuildTrainingGuiObj kTrainingGui = goItemObj.GetComponent<NGuildTrainingGuiObj>();
			if(kTrainingGui != null)
			{
				// Each row is stretched to the scroll view's width, then its anchors are resolved
				// once and cleared so the grid can position it freely.
				UIRect guiRect = kTrainingGui.GetComponent<UIRect>();
				guiRect.leftAnchor.target = mScrollView.transform;
				guiRect.rightAnchor.target = mScrollView.transform;
				guiRect.ResetAnchors();
				guiRect.UpdateAnchors();
				guiRect.SetAnchor(null);

				NetGuildTrainingInfo kInfo = null;
				// Rows past the end of the saved list get null info and show as empty slots.
				if(listInfo != null && i < listInfo.Count)
				{
					kInfo = listInfo[i];
				}

				kTrainingGui.SlotIndex = i;
				kTrainingGui.GuildTrainingInfo = kInfo;
            }
        }

		RePosition(false);
	}

	/// <summary>
	/// Returns the first empty slot in grid order, or null when every slot is taken.
	/// </summary>
	public NGuildTrainingGuiObj GetEmptyTrainingSlot()
	{
		if(mGrid != null)
		{
            for (int j = 0; j < mGrid.transform.childCount; ++j)
			{
				Transform t = mGrid.transform.GetChild(j);
				if(t == null) continue;

				NGuildTrainingGuiObj kTrainingGui = t.GetComponent<NGuildTrainingGuiObj>();
				if(kTrainingGui == null)
					continue;

				if(kTrainingGui.IsEmpty)
					return kTrainingGui;
			}
		}

		return null;
	}

	public bool IsSetTrainning(NCardInstance card_inst)
	{
		if (card_inst == null)
		    return false;

		if(mGrid != null)
		{
            for (int j = 0; j < mGrid.transform.childCount; ++j)
			{
				Transform t = mGrid.transform.GetChild(j);
				if(t == null) continue;

				NGuildTrainingGuiObj kTrainingGui = t.GetComponent<NGuildTrainingGuiObj>();
				if(kTrainingGui == null)
					continue;

				// Cards are matched by reference here, not by Card_Seq.
				if(kTrainingGui.CardInst == card_inst)
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Puts the card into the first empty slot and clears that slot's training info; returns false
	/// when every slot is full.
	/// </summary>
	public bool SetTrainning(NCardInstance cardInst)
	{
		NGuildTrainingGuiObj obj = GetEmptyTrainingSlot();
		if(obj == null)
			return false;

		obj.GuildTrainingInfo = null;
		obj.CardInst = cardInst;
		obj.UpdateGui();

		return true;
	}

	public void OnClick_OpenHelp()
	{
		if(NHelpInven.sm_Instance != null)
		{
			NHelpInven.sm_Instance.OpenHelp(NHelpLeftTabType.Guild, 1);	// 길드 TAB, 훈련 항목
		}
	}
}
