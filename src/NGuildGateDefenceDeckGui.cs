using UnityEngine;

/// <summary>
/// The enemy guild's defence troop at one castle gate, shown in the guild war attack dialog: the
/// cards in their slots, the formation and the troop's total power.
/// </summary>
public class NGuildGateDefenceDeckGui : MonoBehaviour
{
	public NUpdateCardInstInfo[] m_CardInfos;
	public UILabel m_TxFormation;
	public UILabel m_TxBattlePower;

	public void UpdateGateDefenceDeckGui(NGuildGate gate)
	{
		NGuildInstance guildInst = NGuildInven.sm_Instance != null ? NGuildInven.sm_Instance.Find_GuildInst(NGuildInven.sm_Instance.EnemyGuildSeq) : null;
		NGuildCastleInstance castleInst = guildInst != null ? guildInst.GuildCastleInst : null;
		if (castleInst == null) return;

		NCardInstance[] deck = castleInst.TroopDic.GetDeckCardArray(TroopType.Troop_Guild, (NTroopsNo)gate);

		if (m_CardInfos != null)
		{
			foreach (NUpdateCardInstInfo info in m_CardInfos)
			{
				if (info != null) info.InitCardInfo();
			}

			if (deck != null)
			{
				foreach (NCardInstance card in deck)
				{
					if (card == null) continue;
					// Deck slot positions are 1-based.
					int slot = card.GetDeckSlotPos(TroopType.Troop_Guild) - 1;
					if (slot >= 0 && slot < m_CardInfos.Length && m_CardInfos[slot] != null)
						m_CardInfos[slot].Card_Inst = card;
				}
			}
		}

		NFormationType formation = castleInst.GetDeckCampType(gate);
		if (formation == NFormationType.FormationType_00) formation = NFormationType.FormationType_32;

		if (m_TxFormation != null) m_TxFormation.text = NConstants.GetCampName(formation);
		if (m_TxBattlePower != null) m_TxBattlePower.text = NCardManager.GetTotalDeckBattleAbility(deck, null, true, NTeamFlag.Enemy).ToString();
	}
}
