using System;

/// <summary>
/// A pvp tier step: the tier and group reached from m_MMRP_CutLine points on.
/// </summary>
public class NPvpRankPointData
{
	public int m_Index;
	public TierGroup m_TierGroup;
	public Tier m_Tier;
	public int m_MMRP_CutLine;

	/// Reads a tier by name or number; anything else is Tier.None.
	public Tier StrToTier(string str)
	{
		Tier tier;
		return Enum.TryParse(str, true, out tier) ? tier : Tier.None;
	}

	/// Reads a tier group by name or number; anything else is TierGroup.None.
	public TierGroup StrToTierGroup(string str)
	{
		TierGroup group;
		return Enum.TryParse(str, true, out group) ? group : TierGroup.None;
	}
}
