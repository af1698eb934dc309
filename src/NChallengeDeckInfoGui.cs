#region NChllengeDeckInfoGui

// Challenge Deck View
public class NChallengeDeckInfoGui : NHeroDeckInfoGui
{
	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Selects the PvP troop type for the inherited deck view.
	/// </summary>
	public override TroopType GetTroopType() { return TroopType.Troop_Pvp; }
}
#endregion
