/*
 * Groups a list of item data entries under one recommendation index.
 */
using UnityEngine;
using System.Collections.Generic;

public class NItemRecommandData
{
    public int m_ItemRecommandIndex;
    public List<NItemData> m_ItemData = new List<NItemData>();
}
