/*
 * Shows a crystal dungeon chapter's charge percent and its entry countdown next to a crystal slot.
 * UpdateCrystalChargeGui must run first to set the chapter and enter time. After that, Update
 * compares them each frame with the server time, or with local time when there is no session.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NCrystalChargeGui : NGuiAttachment 
{
	public UISlider m_SliderCharge;
	public UILabel m_txCharge;
	public UILabel m_txEnterTitme;

	int m_ChapterIndex = 0;
	System.DateTime m_EnterTime;

	protected override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		// A chapter index of 0 means it has not been set up yet, so the text is left alone.
		if (m_ChapterIndex > 0 && m_txEnterTitme != null)
		{
			DateTime timeNow;
			if (NSession.sm_Session)
			{
				timeNow  = NSession.sm_Session.GetServerTimeNow();
			}
			else
			{
				timeNow = System.DateTime.Now;
			}

			if (timeNow < m_EnterTime)
			{
				TimeSpan span = m_EnterTime - timeNow;
				// Only the Minutes and Seconds parts are shown, so a remaining time of 1 hour 5
				// minutes reads as 5 minutes.
				string time1		=  String.Format(NUtil.Localize("Time_Value_D2_Minute"), span.Minutes);
				string time2		=  String.Format(NUtil.Localize("Time_Value_D2_Second"), span.Seconds);
				string time			= time1 + " " + time2;
				string remaind		= String.Format(NUtil.Localize("Format_Remaind"), time);

				m_txEnterTitme.text = NUtil.Localize("Label_EpicDungeon_Opened") + "\n" + remaind;
			}
			else
			{
				m_txEnterTitme.text = NUtil.Localize("Label_EpicDungeon_Charge");
			}
		}
	}

	public virtual void UpdateCrystalChargeGui(NStageCrystalSlot crystalSlot, int nChapterIndex)
	{
		if (NCrystalInven.sm_Instance == null)
			return;

		m_AttachObj = crystalSlot.gameObject;

		int chargePoint = NCrystalInven.sm_Instance.GetCrystalChargePoint(nChapterIndex);

		if (m_txCharge != null)
			m_txCharge.text = String.Format("{0}%", chargePoint);

		if (m_SliderCharge != null)
		{
			// For example, a charge of 75 sets the slider to 0.75.
			float slider =  chargePoint / 100f;
			m_SliderCharge.value = slider;
		}

		m_ChapterIndex = nChapterIndex;
		m_EnterTime = NCrystalInven.sm_Instance.GetCrystalEnterTime(nChapterIndex);
	}
}
