using UnityEngine;
using System;

/// <summary>
/// Marker that follows one gate of a guild castle (m_AttachObj, the lobby's gate mark): the gate's
/// level and hp left, and the broken mark once its hp is gone.
/// </summary>
public class NGuildCastleGateGui : NGuiAttachment
{
	public NGuildGate m_GuildGate = NGuildGate.GateDoor;
	public UILabel m_TxGateLevel;
	public UILabel m_TxGateHp;
	public UISlider m_SlGateHp;
	public GameObject m_BrokenObj;

	public void UpdateGuildCastleGateGui(UInt64 guildSeq)
	{
		NGuildInstance guildInst = NGuildInven.sm_Instance != null ? NGuildInven.sm_Instance.Find_GuildInst(guildSeq) : null;
		NGuildCastleInstance castleInst = guildInst != null ? guildInst.GuildCastleInst : null;
		if (castleInst == null) return;

		long hp = castleInst.GetGateHP(m_GuildGate);
		long hpMax = castleInst.GetGateHPMax(m_GuildGate);

		if (m_TxGateLevel != null) m_TxGateLevel.text = string.Format("Lv.{0}", castleInst.GetGateLevel(m_GuildGate));
		if (m_TxGateHp != null) m_TxGateHp.text = string.Format("{0}/{1}", hp, hpMax);
		if (m_SlGateHp != null) m_SlGateHp.value = hpMax > 0 ? (float)hp / hpMax : 0f;
		if (m_BrokenObj != null) m_BrokenObj.SetActive(hp <= 0);
	}
}
