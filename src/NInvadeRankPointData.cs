using System;

/// <summary>
/// An invasion tier step: the tier and group reached from m_ConsumePoint points on.
/// </summary>
public class NInvadeRankPointData
{
	public int m_Index;
	public TierGroup m_TierGroup;
	public Tier m_Tier;
	public int m_ConsumePoint;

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
