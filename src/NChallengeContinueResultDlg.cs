/*
 * Summarizes a finished series of repeated challenge matches. UpdateGui copies the stored PvP
 * results and fills one row per slot, up to the repeat maximum, with the opponent's card picture,
 * nickname and win or loss mark, then writes the totals. Rows with no result are hidden, and every
 * per-row array is bounds- and null-checked, so any of them can be shorter than the maximum.
 */
using UnityEngine;


#region NPanelChallengeContinueResultDlg
public class NChallengeContinueResultDlg : NGuiBase
{
	public GameObject[]			m_Objects;
	public UISprite[]			m_Pictures;
	public UILabel[]			m_Names;
	public GameObject[]			m_Wins;
	public GameObject[]			m_Loses;

	public UILabel				m_WinningRate;
	public UILabel				m_TotalCount;
	public UILabel				m_WinCount;
	public UILabel				m_LoseCount;

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void UpdateGui()
	{
		NRepeatGameInven.RepeatPvpResult[] repeatResults = null;
		if (NRepeatGameInven.sm_Instance != null)
		{
			// ToArray gives the loop a fixed snapshot of the results list.
			repeatResults = NRepeatGameInven.sm_Instance.m_RepeatPvpResults.ToArray();
		}

		int winCount = 0;
		int loseCount = 0;

		// totalCount is the full length of the copied results, while the wins and losses count
		// only non-null entries within the slot limit.
		int totalCount = repeatResults != null ? repeatResults.Length : 0;
		for (int i = 0; i < NConstants.CHALLENGE_REPEAT_COUNT_MAX; i++)
		{
			bool valid = false;
			if (repeatResults != null && i < repeatResults.Length && repeatResults[i] != null)
			{
				valid = true;

				NCardData cardData = null;
				if (NDataManager.sm_Instance != null)
				{
					cardData = NDataManager.sm_Instance.FindCardData(repeatResults[i].master_card);
				}

				if(cardData != null && m_Pictures != null && i < m_Pictures.Length &&m_Pictures[i] != null)
				{
					m_Pictures[i].atlas = cardData.GetCardAtlas();
					m_Pictures[i].spriteName = cardData.GetCardSpriteName();
				}

				if(m_Names != null && i < m_Names.Length && m_Names[i] != null)
				{
					m_Names[i].text = repeatResults[i].nick_name;
				}

				bool isWin = (repeatResults[i].result == NGameResult.WIN);
				if(isWin)
				{
					winCount++;
				}
				else
				{
					loseCount++;
				}

				if(m_Wins != null && i < m_Wins.Length && m_Wins[i] != null)
				{
					m_Wins[i].SetActive(isWin);
				}

				if(m_Loses != null && i < m_Loses.Length && m_Loses[i] != null)
				{
					m_Loses[i].SetActive(!isWin);
				}
			}

			if(m_Objects != null && i < m_Objects.Length && m_Objects[i] != null)
			{
				m_Objects[i].SetActive(valid);
			}
		}

		if (m_WinningRate != null)
		{
			// Win rate is wins over totalCount, clamped to 0..1 and shown with no decimals: 3 wins
			// of 4 gives 0.75, shown as 75%.
			m_WinningRate.text = string.Format("{0:0%}", Mathf.Clamp((float)winCount / totalCount, 0f, 1f));
		}

		if (m_TotalCount != null)
		{
			m_TotalCount.text = string.Format("{0}", totalCount);
		}

		if (m_WinCount != null)
		{
			m_WinCount.text = string.Format("{0}", winCount);
		}

		if (m_LoseCount != null)
		{
			m_LoseCount.text = string.Format("{0}", loseCount);
		}
	}
}
#endregion
