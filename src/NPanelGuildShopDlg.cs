/*
 * Fills the guild shop list when the panel starts, through a coroutine that waits for the end of a
 * frame before reading data. It hides the existing product entries, then adds one entry per
 * guild-page product whose selling state isn't None. Each entry shows the player's product
 * instance when the shop inventory has one, and the catalog data otherwise. After laying out the
 * grid it waits another frame end before resetting the scroll view and refreshing its panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPanelGuildShopDlg : NGuiBase
{
    public static NPanelGuildShopDlg sm_Instance = null;
    
    public NShopProductFrameGui m_ShopProductFrameGui;
    public UIWidget     m_ScrollWidget;

    protected virtual void Awake() {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(UpdateGuildShopDlg());
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
    
    private IEnumerator UpdateGuildShopDlg()
    {
        // 우선 WaitForEndOfFrame가 있어야 Guild 인벤토리 정보를 받을수 있다.
        yield return new WaitForEndOfFrame();
        
        if (m_ShopProductFrameGui == null) {
            yield break;
        }
        
        m_ShopProductFrameGui.UnActiveChild();
        
        // A null list skips both the filling and the layout steps, leaving all earlier entries
        // hidden.
        List<NProductData>  prodList = NDataManager.sm_Instance.FindProductDataList(NShopPage.ShopPage_Guild);
        if (prodList != null) {
            foreach(NProductData cur in prodList) {
                // Products whose selling state is None get no entry.
                if (cur.m_SellingState == NSellingState.None) {
                    continue;
                }
                
                NProductInstance prodInst = NShopInven.sm_Instance.FindProductInst(cur.m_ProductIndex);
                
                GameObject goItem = m_ShopProductFrameGui.AddItemSelf();
                if (goItem == null) {
                    // A null new entry ends the loop, so later products are not listed.
                    break;
                }
                
                NShopProductGui shopProductGui = goItem.GetComponent<NShopProductGui>();
                if (shopProductGui != null) {
                    // Each entry is cleared before UpdateProduct fills it.
                    shopProductGui.Clear();
                    if (prodInst != null) {
                        shopProductGui.UpdateProduct(prodInst);
                    }
                    else {
                        shopProductGui.UpdateProduct(cur);
                    }
                }
            }
            
            if (m_ShopProductFrameGui.mGrid != null) {
                m_ShopProductFrameGui.mGrid.repositionNow = true;
                m_ShopProductFrameGui.mGrid.Reposition();
            }
            
            // Waiting a frame after Reposition means the scroll reset and panel refresh see the
            // grid's new layout.
            yield return new WaitForEndOfFrame();
            
            if (m_ShopProductFrameGui.mScrollView != null) {
                m_ShopProductFrameGui.mScrollView.ResetPosition();
                if (m_ShopProductFrameGui.mScrollView.panel != null) {
                    m_ShopProductFrameGui.mScrollView.panel.Refresh();
                }
            }                     
        }
    }
}
