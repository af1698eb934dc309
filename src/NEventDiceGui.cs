using UnityEngine;

/// <summary>
/// Dice board event page. UserData1 is the dice the player has left, UserData2 the square the
/// piece stands on and UserData3 the last throw; a throw is sent to the server, whose answer
/// refreshes the page through NEventDlg.
/// </summary>
public class NEventDiceGui : NEventPage
{
	public UILabel m_TxDiceCount = null;
	public UILabel m_TxLastDice = null;
	public Transform m_Piece = null;
	public Transform[] m_BoardSlots = null;

	void Start()
	{
		UpdateGui();
	}

	public override void UpdateGui()
	{
		m_EventInfo = NEventInven.sm_Instance != null ? NEventInven.sm_Instance.GetEnableEvent(NEventType.DiceGame) : null;
		if (m_EventInfo == null)
			return;

		if (m_TxDiceCount != null)
			m_TxDiceCount.text = m_EventInfo.UserData1.ToString();
		if (m_TxLastDice != null)
			m_TxLastDice.text = m_EventInfo.UserData3 > 0 ? m_EventInfo.UserData3.ToString() : string.Empty;

		// The board is a loop, so the square wraps around its length.
		if (m_Piece != null && m_BoardSlots != null && m_BoardSlots.Length > 0)
		{
			Transform slot = m_BoardSlots[Mathf.Abs(m_EventInfo.UserData2) % m_BoardSlots.Length];
			if (slot != null)
				m_Piece.position = slot.position;
		}
	}

	public void OnClick_ThrowDice()
	{
		if (m_EventInfo == null)
			return;

		if (m_EventInfo.UserData1 < 1)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Tag_Event_Dice_No_Dice"));
			return;
		}

		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_EventThrowDice(this));
	}
}
