/*
 * Shows the localized back story for the assigned card's group, or the "BackStory_None" text when
 * no card is set or the lookup is empty; CardData must be set before Start.
 */
using UnityEngine;

// for 유물이야기

public class NPanelBackStoryDlg : NGuiBase
{
	protected NCardData m_CardData = null;

	public	UILabel	m_TxBackStory = null;

	public	NCardData	CardData
	{
		set
		{
			m_CardData = value;
		}
	}

	protected void	Start()
	{
		// must call
		base.Start();

		UpdateBackStoryDlg();
	}

	void UpdateBackStoryDlg()
	{
		if (m_TxBackStory != null)
		{
			string	szBuf = string.Empty;
			if (m_CardData != null)
			{
				// Group 12 gives the key "BackStory_12".
				string	strBackStoryKey = string.Format("BackStory_{0}", m_CardData.m_CardGroup);
				szBuf = NUtil.Localize(strBackStoryKey);
			}

			if (string.IsNullOrEmpty(szBuf) == true)
			{
				string	noneString = NUtil.Localize("BackStory_None");
				m_TxBackStory.text = noneString;
			}
			else
			{
				m_TxBackStory.text = szBuf;
			}	
		}
	}
}
