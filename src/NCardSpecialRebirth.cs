using System.Collections.Generic;

/// <summary>
/// A special rebirth recipe: the cards it applies to and the cards, items and goods it takes.
/// </summary>
public class NCardSpecialRebirth
{
	/// One material: a card, item or goods index and how many.
	public class ComposeMatInfo
	{
		public int index;
		public int count;
	}

	public int m_Index;
	public int m_Grade;
	public List<int> m_CheckIndexList = new List<int>();
	public List<ComposeMatInfo> m_MatCardList = new List<ComposeMatInfo>();
	public List<ComposeMatInfo> m_MatItemList = new List<ComposeMatInfo>();
	public List<ComposeMatInfo> m_MatGoodsList = new List<ComposeMatInfo>();
}
