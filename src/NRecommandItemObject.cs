/*
 * Shows one recommended item set in six item slots. SetRecommandData sends each item to a fixed
 * slot by type: Weapon 0, Armor 1, Gloves 2, Shose 3, Necklace 4, Ring 5. Enabling the object
 * refreshes every slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class NRecommandItemObject : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so with several objects it holds the last one, and any destroy
    /// clears it.
    /// </summary>
    public static NRecommandItemObject sm_Instance = null;
    
    [SerializeField]
    private int _RecommandIndex = 0;
    public int RecommandIndex
    {
        get
        {
            return _RecommandIndex;
        }
    }
   

    public NUpdateItemInfo[] m_ItemInfos = new NUpdateItemInfo[6];
    private void Awake()
    {
        sm_Instance = this;
    }
    protected virtual void Start()
    {
       
    }
    protected virtual void OnDestroy()
    {
        sm_Instance = null;
    }

    private void OnEnable()
    {
        foreach (var info in m_ItemInfos)
        {
            if (info != null)
            {
                info.ReflashItem();
            }
        }
    }
        
    public void SetRecommandData(NItemRecommandData value)
    {
        if (value == null)
            return;
       
        List<NItemData> Info = null;

        Info = value.m_ItemData;
        
        if (Info == null)
            return;
        // Types outside the six are ignored, and a second item of one type overwrites the first.
        // Slots the set does not fill keep their earlier Item_Data.
        foreach (var itemData in Info)
        {
            if (itemData == null)
                continue;
            switch(itemData.m_ItemType)
            {
                case NItemType.Weapon:
                    if (m_ItemInfos[0] != null)
                        m_ItemInfos[0].Item_Data = itemData;
                    break;
                case NItemType.Armor:
                    if (m_ItemInfos[1] != null)
                        m_ItemInfos[1].Item_Data = itemData;
                    break;
                case NItemType.Gloves:
                    if (m_ItemInfos[2] != null)
                        m_ItemInfos[2].Item_Data = itemData;
                    break;
                case NItemType.Shose:
                    if (m_ItemInfos[3] != null)
                        m_ItemInfos[3].Item_Data = itemData;
                    break;
                case NItemType.Necklace:
                    if (m_ItemInfos[4] != null)
                        m_ItemInfos[4].Item_Data = itemData;
                    break;
                case NItemType.Ring:
                    if (m_ItemInfos[5] != null)
                        m_ItemInfos[5].Item_Data = itemData;
                    break;

            }
        }
     }
}
