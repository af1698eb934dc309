/*
 * Fills one row of the invasion history list from a NetInvadeHistory record, and sends a revenge
 * request for that record. Assigning NetHistory stores the record and redraws the row at once
 * through UpdateHistory. The row shows the target's card portrait, nickname and guild. An entry
 * with invade_type 0 then shows an outcome text and gold ore with a plus sign. An entry with
 * invade_type 1 shows gold ore with a minus sign and either a revenge button or a revenge result
 * label. OnClick_Revenge sends the stored record's history_seq, so it relies on NetHistory having
 * been set first.
 */
using UnityEngine;

public class NInvadeHistoryGui : MonoBehaviour
{
	public UISprite		m_SpTitleCard;

	public UILabel		m_TxNickName;
	public UILabel		m_TxGuildName;

	public UILabel		m_TxGoldOreName;
	public UILabel		m_TxGoldOre;

	public GameObject	m_BtnRevenge;
	public UILabel		m_TxRevengeResult;
	public UILabel		m_TxResult;

	NetInvadeHistory	m_NetHistory;
	public NetInvadeHistory NetHistory
	{
		get { return m_NetHistory; }
		set { m_NetHistory = value; UpdateHistory(); }
	}

	public void UpdateHistory()
	{
		if (m_SpTitleCard != null && NDataManager.sm_Instance != null)
		{
			NCardData cardData = NDataManager.sm_Instance.FindCardData(m_NetHistory.target_master_card_index);
			if (cardData != null)
			{
				m_SpTitleCard.atlas = cardData.GetCardAtlas();
				m_SpTitleCard.spriteName = cardData.GetCardSpriteName();
			}
		}

		// Nickname and guild are written only when both labels are assigned; with either one
		// missing, both keep their old text.
		if (m_TxNickName != null && m_TxGuildName != null)
		{
			m_TxNickName.text = m_NetHistory.target_nick_name;
			m_TxGuildName.text = m_NetHistory.target_guild_name;
		}

		// These defaults are applied before the type branches, so a record whose invade_type is
		// neither 0 nor 1 still shows the result label and hides both revenge widgets.
		if (m_TxResult != null)
		{
			m_TxResult.gameObject.SetActive(true);
		}

		if (m_BtnRevenge != null)
		{
			m_BtnRevenge.SetActive(false);
		}

		if (m_TxRevengeResult != null)
		{
			m_TxRevengeResult.gameObject.SetActive(false);
		}

		// 공격
		if (m_NetHistory.invade_type == 0)
        {
			if (m_BtnRevenge != null && m_TxResult != null && m_TxGoldOre != null)
			{
				m_BtnRevenge.SetActive(false);
				m_TxResult.gameObject.SetActive(true);

				if (m_TxRevengeResult != null)
				{
					m_TxRevengeResult.gameObject.SetActive(false);
				}

                // Thresholds are tested from the highest down and the first match wins. For
                // example, clear_step 80 fails the 100 test and passes 76, giving
                // Label_Invade_Clear_Step_2, while anything below 6 gives Label_Invade_Fail.
                if (m_NetHistory.clear_step >= 100)
                    m_TxResult.text = NUtil.Localize("Label_Invade_Clear_Step_1");
                else if (m_NetHistory.clear_step >= 76)
                    m_TxResult.text = NUtil.Localize("Label_Invade_Clear_Step_2");
                else if (m_NetHistory.clear_step >= 54)
                    m_TxResult.text = NUtil.Localize("Label_Invade_Clear_Step_3");
                else if (m_NetHistory.clear_step >= 30)
                    m_TxResult.text = NUtil.Localize("Label_Invade_Clear_Step_4");
                else if (m_NetHistory.clear_step >= 6)
                    m_TxResult.text = NUtil.Localize("Label_Invade_Clear_Step_5");
                else
                    m_TxResult.text = NUtil.Localize("Label_Invade_Fail");

                // A zero amount is shown without a sign so the row never reads +0; any other
                // amount gets a leading plus.
                if (m_NetHistory.invade_gold_ore == 0)
                {
                    m_TxGoldOre.text = string.Format("{0}", NUtil.GetMoneyString(m_NetHistory.invade_gold_ore.ToString()));
                }
				else
				{
					m_TxGoldOre.text = string.Format("+{0}", NUtil.GetMoneyString(m_NetHistory.invade_gold_ore.ToString()));
				}
			}
		}
		// 복수
		else if (m_NetHistory.invade_type == 1)
		{
			if (m_BtnRevenge != null && m_TxResult != null && m_TxGoldOre != null)
			{
				// An is_revenge of 0 offers the revenge button; any other value hides the button
				// and shows the revenge result label instead.
				if (m_NetHistory.is_revenge == 0)
				{
					m_BtnRevenge.SetActive(true);

					if (m_TxRevengeResult != null)
					{
						m_TxRevengeResult.gameObject.SetActive(false);
					}
				}
				else
				{
					m_BtnRevenge.SetActive(false);

					if (m_TxRevengeResult != null)
					{
						m_TxRevengeResult.gameObject.SetActive(true);
					}
				}

				
				m_TxResult.gameObject.SetActive(false);

				if (m_NetHistory.invade_gold_ore == 0)
				{
					m_TxGoldOre.text = string.Format("{0}", NUtil.GetMoneyString(m_NetHistory.invade_gold_ore.ToString()));
				}
				else
				{
					// Non-zero amounts here get a minus sign, the mirror of the plus used for
					// invade_type 0, and zero again stays unsigned.
					m_TxGoldOre.text = string.Format("-{0}", NUtil.GetMoneyString(m_NetHistory.invade_gold_ore.ToString()));
				}

			}
		}
	}

	public void OnClick_Revenge()
	{
        // While the season is being calculated, only a notice box is shown and no revenge request
        // is started.
        if (NInvadeInven.sm_Instance.IsSeasonCalculate())
        {
            NOkMessageBox.OpenMessageBox(
                NUtil.Localize("Label_Common_Notify"),
                NUtil.Localize("Message_Invade_Mine_Season_NotRevenge"),
                null,
                string.Empty
            );
            return;
        }

		if (m_NetHistory == null)
			return;

		if (NInvadeInven.sm_Instance != null)
			NInvadeInven.sm_Instance.PacketInvadeDeck();

		if (NSession.sm_Session != null)
		{
			// The coroutine is started on the session object rather than on this row, so its
			// lifetime is not tied to this row being active.
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_InvadeRevenge( m_NetHistory.history_seq ) );
		}
	}
}
