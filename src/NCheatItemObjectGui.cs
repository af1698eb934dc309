/*
 * One row of the cheat item list. Assigning ITEM_DATA immediately refreshes the row's name label,
 * key label and icon from that item.
 */
using UnityEngine;

public class NCheatItemObjectGui : MonoBehaviour {

    public UILabel mTxItemName;
    public UILabel mTxItemKey;
    public UISprite mSpItemIcon;

    private NItemData mItemData = null;
    /// <summary>
    /// The setter is the only thing that triggers a refresh; changing fields of the assigned
    /// NItemData later doesn't update the row.
    /// </summary>
    public NItemData ITEM_DATA
    {
        get { return mItemData; }
        set
        {
            mItemData = value;
            UpdateItemData();
        }
    }

    void Start ()
    {
    }

    private void UpdateItemData()
    {
        string l_ItemName = string.Empty;
        string l_ItemKey = string.Empty;
        UIAtlas l_ItemAtlas = null;
        string l_ItemSpriteName = string.Empty;

        // Null data blanks both labels and clears the icon's atlas and sprite.
        if (mItemData != null)
        {
            l_ItemName = mItemData.GetItemNameNS();
            l_ItemKey = NEncoder.Int32ToStr(mItemData.m_ItemIndex);

            // If the atlas object fails to load, the icon gets a null atlas while still receiving
            // the sprite name.
            GameObject l_AtlasGo = AssetLoader.LoadAsset<GameObject>(mItemData.m_IconAtlasPath, true, GameLoad.CachingType.Mortality_LoadStep);
            if (l_AtlasGo)
            { 
                l_ItemAtlas = l_AtlasGo.GetComponent<UIAtlas>();
            }           
            l_ItemSpriteName = mItemData.m_IconSpriteName;
        }
         
        if (mTxItemName)
        {
            mTxItemName.text = l_ItemName;
        }

        if (mTxItemKey)
        {
            mTxItemKey.text = l_ItemKey;
        }

        if (mSpItemIcon)
        { 
            mSpItemIcon.atlas = l_ItemAtlas;
            mSpItemIcon.spriteName = l_ItemSpriteName;
        }
    }
}
