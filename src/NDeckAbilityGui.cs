/*
 * Keeps a scroll view of ability entries in step with a list of players. Each call hides entries
 * whose player is gone from the list and adds one entry for each listed player not yet shown. It
 * then restarts the update coroutine of every active entry and resets the scroll position if any
 * entry was hidden or added. Entries are matched by CardInst.Card_Seq; hidden entries stay
 * children of mGrid, so each lookup skips inactive children.
 */
using UnityEngine;
using System.Collections.Generic;
public class NDeckAbilityGui : NAddScrollViewItem 
{
	float						m_ProcTime;

	protected override void Start()
	{
		base.Start();

		m_ProcTime = 0.0f;
	}

	// m_FieldPlayerList<N> 다 가져와야함.
	public void UpdateDeckAbilityGui(List<NPlayerStateInfo> playerList)
	{
		// scrollview정보 리셋해줘야만 하는 순간이 있느냐.
		if(mGrid == null)
			return;

		bool bReset = false;

		// 제외된 카드가 있나
		for(int i=0; i<mGrid.transform.childCount; i++)
		{
			NUpdateAbilityInfo gui = mGrid.transform.GetChild(i).GetComponent<NUpdateAbilityInfo>();
		
			if(gui != null && gui.gameObject.active)
			{
				// An entry that has lost its ability or player also counts as removed.
				if(gui.Ability == null || gui.Ability.m_Player == null || FindPlayerInList(gui.Ability.m_Player.CardInst.Card_Seq, playerList) == null)
				{
					gui.gameObject.SetActive(false);
					bReset = true;
				}
			}
		}

		// 추가된 카드가 있나
		for(int i=0; i<playerList.Count; i++)
		{
			NPlayerStateInfo player = playerList[i];

			// Players with a null m_Player are skipped and never get an entry.
			if(player.m_Player != null && FindAbilityInfoInGrid(player.m_Player.CardInst.Card_Seq) == null)
			{
				GameObject guiObj = AddItemSelf();

				if(guiObj != null)
				{
					NUpdateAbilityInfo gui = guiObj.GetComponent<NUpdateAbilityInfo>();
					if(gui != null)
						gui.Ability = player.m_Player.m_Ability;
				}
				bReset = true;
			}
		}

		m_ProcTime += Time.deltaTime;
		m_ProcTime = 0.0f;

		for(int i=0; i<mGrid.transform.childCount; i++)
		{
			NUpdateAbilityInfo gui = mGrid.transform.GetChild(i).GetComponent<NUpdateAbilityInfo>();
			
			if(gui != null && gui.gameObject.active)
			{
				gui.StartUpdateGuiCo();
			}
		}

		// Example: swapping one player both hides an entry and adds one, and either change alone
		// is enough to reset the position.
		if(bReset)
		{
			ResetPosition();
		}
	}

	NUpdateAbilityInfo FindAbilityInfoInGrid(ulong card_seq)
	{
		for(int i=0; i < mGrid.transform.childCount; i++)
		{
			NUpdateAbilityInfo cardInfo = mGrid.transform.GetChild(i).GetComponent<NUpdateAbilityInfo>();
			
			if(cardInfo != null && cardInfo.gameObject.active && cardInfo.Ability != null && cardInfo.Ability.m_Player != null && cardInfo.Ability.m_Player.CardInst.Card_Seq == card_seq)
			{
				return cardInfo;
			}
		}

		return null;
	}

	/// <summary>
	/// Scans the whole list and returns the last match, or null when none; callers only test for
	/// null.
	/// </summary>
	NPlayerStateInfo FindPlayerInList(ulong card_seq, List<NPlayerStateInfo> playerList)
	{
		NPlayerStateInfo player = null;
		for(int i=0; i<playerList.Count; i++)
		{
			if(playerList[i].m_Player != null && playerList[i].m_Player.CardInst.Card_Seq == card_seq)
				player = playerList[i];
		}
		return player;
	}
}
