using System.Collections.Generic;

/// <summary>
/// The rewards of a finished game.
/// </summary>
public class NetGameResultInfo
{
	public List<NetRewardData> reward_data_list;
	public uint guild_tax_gold;
}
