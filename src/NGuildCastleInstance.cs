using System.Collections.Generic;

/// <summary>
/// A guild's castle: per gate its exp points, hp and formation (camp), the level of each
/// formation, and the cards posted at the gates (TroopDic, one guild troop per gate).
/// </summary>
public class NGuildCastleInstance
{
	public NetGuildCastleInfo BaseInfo = null;
	public NTroopDic TroopDic = new NTroopDic();

	protected Dictionary<NGuildGate, uint> m_GatePoint = new Dictionary<NGuildGate, uint>();
	protected Dictionary<NGuildGate, long> m_GateHp = new Dictionary<NGuildGate, long>();
	protected Dictionary<NGuildGate, long> m_GateHpMax = new Dictionary<NGuildGate, long>();
	protected Dictionary<NGuildGate, NFormationType> m_DeckCampType = new Dictionary<NGuildGate, NFormationType>();
	protected Dictionary<NFormationType, int> m_DeckCampLevel = new Dictionary<NFormationType, int>();
	// Card index shown in each slot of each gate troop; 0 is an empty slot.
	protected Dictionary<NTroopsNo, Dictionary<byte, int>> m_TroopSimple = new Dictionary<NTroopsNo, Dictionary<byte, int>>();

	public uint GetGatePoint(NGuildGate gate)
	{
		uint point;
		return m_GatePoint.TryGetValue(gate, out point) ? point : 0;
	}

	public void SetGatePoint(NGuildGate gate, uint point)
	{
		m_GatePoint[gate] = point;
	}

	public int GetGateLevel(NGuildGate gate)
	{
		return NDataManager.GetGuildGateLevel(GetGatePoint(gate));
	}

	/// <summary> Hp left; a gate the server has not reported is whole. </summary>
	public long GetGateHP(NGuildGate gate)
	{
		long hp;
		return m_GateHp.TryGetValue(gate, out hp) ? hp : GetGateHPMax(gate);
	}

	/// <summary> Full hp: the highest the server reported, at least the level's hp (level x GuildGateHPFactor). </summary>
	public long GetGateHPMax(NGuildGate gate)
	{
		long byLevel = GetGateLevel(gate) * NConstantsCS.GuildSetting.GuildGateHPFactor;
		long max;
		return m_GateHpMax.TryGetValue(gate, out max) && max > byLevel ? max : byLevel;
	}

	public void SetGateHp(NGuildGate gate, long hp)
	{
		m_GateHp[gate] = hp;
		long max;
		if (!m_GateHpMax.TryGetValue(gate, out max) || hp > max)
			m_GateHpMax[gate] = hp;
	}

	public NFormationType GetDeckCampType(NGuildGate gate)
	{
		NFormationType type;
		return m_DeckCampType.TryGetValue(gate, out type) ? type : NFormationType.FormationType_00;
	}

	public void SetDeckCampType(NGuildGate gate, NFormationType type)
	{
		m_DeckCampType[gate] = type;
	}

	public int GetDeckCampLevel(NFormationType type)
	{
		int level;
		return m_DeckCampLevel.TryGetValue(type, out level) ? level : 0;
	}

	public void SetDeckCampLevel(NFormationType type, int level)
	{
		m_DeckCampLevel[type] = level;
	}

	public void UpdateTroopSimple(NTroopsNo troop, byte slot, int cardIndex)
	{
		Dictionary<byte, int> slots;
		if (!m_TroopSimple.TryGetValue(troop, out slots))
		{
			slots = new Dictionary<byte, int>();
			m_TroopSimple.Add(troop, slots);
		}
		slots[slot] = cardIndex;
	}
}
