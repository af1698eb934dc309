/*
 * Drives the rune conversion panel from NRuneManager's material list. Each time the panel is
 * enabled, it blanks the material slots, the result slot and the price label, then refills them.
 * Material slot i shows the i-th material item, and the result slot is emptied whenever any
 * material is present. The label shows the conversion price of the first material. UpdateGui is
 * public and can be rerun when the list changes; it does nothing while the object is inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class NRuneConversion : MonoBehaviour 
{
    public NUpdateItemInfo[] runeMaterials;
    public NUpdateItemInfo runeRuseltItem;

    public UILabel m_TxNeedPrice;

	void OnEnable() 
	{
        InitGui();
        UpdateGui();
    }

    public void InitGui()
    {
        // Only the result slot's instance is reset here; OnEnable's following UpdateGui call then
        // clears its Item_Data, because the instance is now null.
        if( runeRuseltItem != null )
        {
            runeRuseltItem.Item_Inst = null;
        }

        if( runeMaterials != null )
        {
            for ( int i = 0; i < runeMaterials.Length; ++i )
            {
                if ( runeMaterials[i] != null )
                {
                    runeMaterials[i].Item_Inst = null;
                    runeMaterials[i].Item_Data = null;
                }
            }
        }

        if( m_TxNeedPrice != null )
        {
            m_TxNeedPrice.text = "0";
        }
    }

    public void UpdateGui()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        List<NItemInstance> materialItems = null;
        if (NRuneManager.sm_Instance != null)
        {
            materialItems = NRuneManager.sm_Instance.m_MaterialItems;
        }

        if (runeMaterials != null)
        {
            for (int i = 0; i < runeMaterials.Length; ++i)
            {
                if (runeMaterials[i] == null)
                {
                    continue;
                }

                NItemInstance itemInst = null;
                // Slots past the material count get a null instance and lose their data: with one
                // material, only slot 0 shows an item.
                if( materialItems != null && materialItems.Count > i )
                {
                    itemInst = materialItems[i];
                }

                runeMaterials[i].Item_Inst = itemInst;
                if (runeMaterials[i].Item_Inst == null)
                {
                    runeMaterials[i].Item_Data = null;
                }

                runeMaterials[i].ReflashItem();
            }
        }

        if( runeRuseltItem != null )
        {
            if( materialItems != null && materialItems.Count > 0 )
            {
                runeRuseltItem.Item_Inst = null;
            }

            if( runeRuseltItem.Item_Inst == null )
            {
                runeRuseltItem.Item_Data = null;
            }
        }

        // The label stays at 0 until at least one material exists; the price comes from the first
        // material alone.
        if (m_TxNeedPrice != null && NRuneManager.sm_Instance != null)
        {
            string strNeedPrice = "0";
            if( NRuneManager.sm_Instance != null && NRuneManager.sm_Instance.m_MaterialItems.Count > 0 )
            {
                strNeedPrice = string.Format("{0}", NRuneManager.GetRuneConversionNeedPrice(NRuneManager.sm_Instance.m_MaterialItems[0]));
            }
            m_TxNeedPrice.text = strNeedPrice;
        }
    }
}
