/*
 * Shows one reward item. InitInfo sets the icon from the item's atlas and sprite name and writes
 * the item name followed by " x " and the count, for example "<name> x 3". It does nothing for a
 * null item.
 */
using UnityEngine;

public class NRaidRewardInfo : MonoBehaviour 
{
    public UISprite m_icon = null;
    public UILabel m_itemValue = null;

    protected NItemData m_item = null;

    //------------------------------------------------------------------------------
    void Start () 
    {
    }

    //------------------------------------------------------------------------------
    void Update () 
    {
    }

    //------------------------------------------------------------------------------
    public void InitInfo(NItemData item, int nCount)
    {
        if (item == null) return;

        if(m_icon)
        {
            m_icon.gameObject.SetActive(true);
            m_icon.atlas = item.GetItemAtlas();
            m_icon.spriteName = item.GetItemSpriteName();
        }

        if(m_itemValue != null)
        {
            m_itemValue.text = item.GetItemNameNS() + " x " + nCount;
        }
    }
}
