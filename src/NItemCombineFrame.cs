/*
 * Builds the combine screen for the item selected in the session: a grid of every recipe that uses
 * the item as a material, and a tree of material icons showing how a recipe breaks down into
 * sub-recipes. UpdateCombineGrid fills the grid and draws the tree for the recipe returned by
 * GetItemCombineDataByMaterial; grid entries and UpdateItemCombine redraw the tree for another
 * recipe. The tree is built in two passes: BuildUpItemMaterialRecur flattens the recipe into one
 * material list per depth, then UpdateItemCombineTable creates icons depth by depth, hanging each
 * under its parent recipe's icon. Two-finger pinches over the tree scale it between 1 and 2, and
 * the needed gold is computed from current inventory counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class NItemCombineFrame : MonoBehaviour
{
    /// <summary>
    /// One entry per tree depth, holding the icons created at that depth so the next depth can
    /// search them for its parent.
    /// </summary>
    public class NItemCombineStepInfo
    {
        public List<NItemCombineMaterialGui> m_MatStepList = new List<NItemCombineMaterialGui>();
    }

    /// <summary>
    /// Material data for one depth, collected before any icon exists.
    /// </summary>
    private class NMaterialStep
    {
        public List<NItemCombineData.NItemCombineMaterialData> m_MatList = new List<NItemCombineData.NItemCombineMaterialData>();
    }

    /// <summary>
    /// Table size captured in Awake and used as the minimum size when the table is resized after a
    /// build.
    /// </summary>
    private Vector2                 m_BaseSize;

    public UIGrid                   m_CombineGrid;
    public NUpdateItemInfo          m_SelectedItemInfo;

    public GameObject               m_ItemCombineInfoPreFab;
    public GameObject               m_ItemMaterialPreFab;
    public GameObject               m_CombineSideLinePrefab;

    public UIWidget                 m_ItemCombineTable;
    protected NItemCombineData      m_ItemCombineData = null;
    public NItemCombineData         ItemCombineData
    {
        get { return m_ItemCombineData; }
    }

    public int                      m_ItemMaterialWidth;
    public int                      m_ItemMaterialGapHeight;

    private NItemCombineMaterialGui m_RootIcm               = null;
    List<NItemCombineStepInfo>      m_ItemCombineStepInfoList   = null;

    public UILabel                  m_NeedGold = null;
    public UIScrollView             m_UIScrollView = null;

    public GameObject               m_NoCombineData = null;

    public static NItemCombineFrame sm_Instance = null;

    /// <summary>
    /// Scale limits for pinch zoom, applied equally on all three axes.
    /// </summary>
    private float                   m_ZoomDistMin = 1.0f;
    private float                   m_ZoomDistMax = 2.0f;

    void Awake()
    {
        sm_Instance = this;
        m_ItemCombineStepInfoList = new List<NItemCombineStepInfo>();

        // Captured here, before any build calls SetDimensions, so it reflects the layout's own
        // size.
        m_BaseSize = m_ItemCombineTable.localSize;
    }

    void Start()
    {
    }

    protected void OnDestroy()
    {
        sm_Instance = null;
        // The EasyTouch events are static, so without removing the handlers they would keep
        // calling into this destroyed object.
        UnsubscribeEvent();
    }

    void OnEnable()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchIn += On_PinchIn;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchOut += On_PinchOut;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchEnd += On_PinchEnd;
    }

    void UnsubscribeEvent()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchIn -= On_PinchIn;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchOut -= On_PinchOut;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchEnd -= On_PinchEnd;
    }

    void ClearCombineGrid()
    {
        if (m_CombineGrid == null)
        {
            Debug.Log("NItemCombineFrame m_CombineGrid is null");
            return;
        }

        // Destroy only takes effect at the end of the frame, so the children are still counted
        // here; DetachChildren then removes them from the grid at once so Reposition does not lay
        // out entries that are about to vanish.
        for (int i = 0; i < m_CombineGrid.transform.childCount; ++i)
        {
            Destroy(m_CombineGrid.transform.GetChild(i).gameObject);
        }

        m_CombineGrid.transform.DetachChildren();
    }

    void ClearCombineTalble()
    {
        // Every other icon in the tree is a descendant of the root, so destroying the root removes
        // the whole tree.
        if (m_RootIcm != null)
        {
            Destroy(m_RootIcm.gameObject);
            m_RootIcm = null;
        }

        if (m_ItemCombineStepInfoList != null)
            m_ItemCombineStepInfoList.Clear();
    }

    public void UpdateSelectedItemInfo()
    {
        if (m_SelectedItemInfo == null)
            return;

        // Reset first so that an unknown selection index leaves the display empty instead of
        // showing the previous item.
        m_SelectedItemInfo.InitItemInfo();

        NItemData itemData = NDataManager.sm_Instance.FindItemData(NSession.sm_Session.m_SelectItemDataIndex);
        if (itemData == null)
            return;

        m_SelectedItemInfo.Item_Data = itemData;
    }

    public void UpdateCombineGrid()
    {
        ClearCombineGrid();

        if (m_ItemCombineInfoPreFab == null || m_CombineGrid == null)
            return;

        NItemData itemData = NDataManager.sm_Instance.FindItemData(NSession.sm_Session.m_SelectItemDataIndex);
        if (itemData == null)
        {
            Debug.Log("UpdateCombineGrid::noItemData:: " + NSession.sm_Session.m_SelectItemDataIndex.ToString());
            return;
        }

        // Every recipe that uses this material key gets its own grid entry showing the item it
        // produces.
        List<NItemCombineData> listCombineData = NDataManager.sm_Instance.GetItemCombineDataListByMaterial(itemData.m_MaterialKey);

        foreach (NItemCombineData combineData in listCombineData )
        {
            NItemData toItemdata = combineData.m_ItemData;

            if (toItemdata == null)
                continue;

            GameObject goItemCombinInfo = NGuiBase.AddChild(m_CombineGrid.gameObject, m_ItemCombineInfoPreFab, false);
            NItemCombineInfo itemCombineInfo = goItemCombinInfo.GetComponent<NItemCombineInfo>();
            if (itemCombineInfo)
            {
                itemCombineInfo.ItemCombineData = combineData;
                itemCombineInfo.Item_Data = toItemdata;
            }
        }

        m_CombineGrid.Reposition();

        // Uses this overload to pass refresh as false, so the tree is not rebuilt when it already
        // shows the same recipe.
        UpdateItemCombineTableReset(NDataManager.sm_Instance.GetItemCombineDataByMaterial(itemData.m_MaterialKey));
    }

    public void UpdateItemCombine(NItemCombineData itemCombineData, bool refresh = false)
    {
        if (itemCombineData == null)
            return;

        if (m_SelectedItemInfo != null)
        {
            m_SelectedItemInfo.Item_Data = itemCombineData.m_ItemData;
            m_SelectedItemInfo.ReflashItem();
        }

        UpdateItemCombineTableReset(itemCombineData, refresh);
    }

    /// <summary>
    /// Scroll position is reset after the build so a new tree starts in view rather than where the
    /// old one was scrolled to.
    /// </summary>
    public void UpdateItemCombineTableReset(NItemCombineData itemCombineData, bool refresh = false)
    {
        UpdateItemCombineTable(itemCombineData, refresh);

        if (m_UIScrollView != null)
        {
            m_UIScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Rebuilds the material tree for a recipe; unless refresh is true, asking for the recipe
    /// already shown does nothing. m_ItemCombineData is updated only after the old tree is cleared,
    /// and the needed gold and table size are recomputed at the end.
    /// </summary>
    public void UpdateItemCombineTable(NItemCombineData itemCombineData, bool refresh = false)
    {
        if (itemCombineData == null)
            return;

        if (false == refresh && m_ItemCombineData == itemCombineData)
        {
            return;
        }

        ClearCombineTalble();

        if (m_ItemCombineTable == null || m_ItemMaterialPreFab == null)
            return;

        // Drops any pinch zoom left from the previous tree.
        m_ItemCombineTable.transform.localScale = Vector3.one;

        if (itemCombineData == null)
        {
            if (m_NoCombineData != null)
                m_NoCombineData.SetActive(true);

            return;
        }

        m_ItemCombineData = itemCombineData;

        if (m_NoCombineData != null)
            m_NoCombineData.SetActive(false);

        int nStep = 0;

        List<NMaterialStep> listMatStep = new List<NMaterialStep>();
        // Example: recipe A needs B, which has its own recipe needing C and D, and plain material
        // E. The result is depth 0 [A], depth 1 [B, E] and depth 2 [C, D]; B comes before E
        // because the recursion for B runs before E is appended.
        BuildUpItemMaterialRecur(nStep, null, itemCombineData, listMatStep);

        for (int i = 0; i < listMatStep.Count; ++i)
        {
            NItemCombineStepInfo metStepInfo = new NItemCombineStepInfo();
            m_ItemCombineStepInfoList.Add(metStepInfo);

            NMaterialStep matStep = listMatStep[i];

            for (int j = 0; j < matStep.m_MatList.Count; ++j)
            {
                NItemCombineData.NItemCombineMaterialData matData = matStep.m_MatList[j];

                GameObject goParent = null;

                // Depth 0 holds only the root recipe, placed in the table itself. All depth 1
                // materials belong to the root, so they go straight into its child table.
                if (0 == i)
                {
                    goParent = m_ItemCombineTable.gameObject;
                }
                else  if (1 == i)
                {
                    goParent = m_RootIcm.m_Table.gameObject;
                }
                else
                {
                    // From depth 2 on, the parent is an icon at the previous depth whose recipe
                    // index matches the material's owner recipe. An icon that already has a child
                    // with the same item index is passed over, so when one sub-recipe appears
                    // twice in the tree each copy gets its own children.
                    int nPrevStep = i - 1;

                    if (nPrevStep >= 0 && nPrevStep < m_ItemCombineStepInfoList.Count)
                    {
                        NItemCombineStepInfo parentStepInfo = m_ItemCombineStepInfoList[nPrevStep];

                        if (parentStepInfo != null)
                        {
                            foreach (NItemCombineMaterialGui uIcm in parentStepInfo.m_MatStepList)
                            {
                                if (uIcm == null || uIcm.m_ItemCombineMatData == null)
                                    continue;

                                if (uIcm.m_ItemCombineMatData.m_MaterialCombineIndex != matData.m_OwnerData.m_ItemCombineIndex)
                                    continue;

                                if (matData.m_MaterialItemData == null)
                                    continue;

                                bool bPass = false;

                                List<Transform> listTrans = uIcm.m_Table.GetChildList();
                                foreach (Transform tform in listTrans)
                                {
                                    NItemCombineMaterialGui childIcm = tform.GetComponent<NItemCombineMaterialGui>();
                                    if (childIcm == null)
                                        continue;

                                    if (childIcm.m_ItemCombineMatData == null)
                                        continue;

                                    if (childIcm.m_ItemCombineMatData.m_MaterialItemData == null)
                                        continue;

                                    if (childIcm.m_ItemCombineMatData.m_MaterialItemData.m_ItemIndex == matData.m_MaterialItemData.m_ItemIndex)
                                    {
                                        bPass = true;
                                        break;
                                    }
                                }

                                if (bPass)
                                    continue;

                                goParent = uIcm.m_Table.gameObject;
                                break;
                            }
                        }
                    }
                }

                // A material with no matching parent icon is not drawn.
                if (goParent == null)
                    continue;

                GameObject goItemMat = NGuiBase.AddChild(goParent, m_ItemMaterialPreFab, false);

                if (goItemMat != null)
                {
                    NUpdateItemInfo updateItemInfo = goItemMat.GetComponent<NUpdateItemInfo>();
                    if (updateItemInfo != null)
                        updateItemInfo.Item_Data = matData.m_MaterialItemData;

                    if (m_UIScrollView != null)
                    {
                        UIDragScrollView dragScroll = goItemMat.GetComponent<UIDragScrollView>();
                        if (dragScroll != null)
                            dragScroll.scrollView = m_UIScrollView;
                    }

                    NItemCombineMaterialGui itemCombineMat = goItemMat.GetComponent<NItemCombineMaterialGui>();
                    if (itemCombineMat != null)
                    {
                        Vector3 vtPos = Vector3.zero;

                        // The root sits at the table origin; every other icon is offset one icon
                        // width plus the gap below its parent table's origin.
                        if (0 == i)
                        {
                            vtPos.y = 0.0f;
                        }
                        else
                        {
                            vtPos.y -= m_ItemMaterialWidth + m_ItemMaterialGapHeight;
                        }

                        itemCombineMat.transform.localPosition = vtPos;
                        itemCombineMat.m_ItemCombineMatData = matData;

                        // The first icon created is the depth 0 root, which has nothing above it,
                        // so its link upward is hidden.
                        if (null == m_RootIcm)
                        {
                            m_RootIcm = itemCombineMat;

                            m_RootIcm.m_UpLink.gameObject.SetActive(false);
                        }

                        if (metStepInfo != null)
                        {
                            metStepInfo.m_MatStepList.Add(itemCombineMat);
                        }
                    }
                }
            }
        }

        // Deepest tables are repositioned first so each child table already has its final layout
        // when the table above arranges it.
        for (int i = listMatStep.Count - 1; i >= 0; --i)
        {
            NItemCombineStepInfo metStepInfo = m_ItemCombineStepInfoList[i];

            foreach (NItemCombineMaterialGui uIcm in metStepInfo.m_MatStepList)
            {
                if (uIcm.m_Table != null)
                {
                    uIcm.m_Table.Reposition();
                }
            }
        }

        if (m_RootIcm != null)
        {
            m_RootIcm.UpdateLinkSprite();
        }

        // Moving the root by the negative bounds centre centres the tree; for example, a centre of
        // (40, -120) moves the root by (-40, 120).
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(m_RootIcm.transform, false);

        m_RootIcm.transform.localPosition += bounds.center * -1.0f;

        NeedGoldUpdate();

        if (m_ItemCombineTable != null)
        {
            UIRect uiRect = m_ItemCombineTable.GetComponent<UIRect>();
            // Clearing the anchor detaches the table from its anchor targets, so the size set
            // below is not recalculated from them.
            if (uiRect != null)
                uiRect.SetAnchor((Transform)null);
        }

        // The table never shrinks below its original size: with a base of 800x600 and tree bounds
        // of 500x900 the result is 800x900, then 910x900 after the extra 110 of width.
        if (bounds.size.x < m_BaseSize.x)
        {
            bounds.size = new Vector3(m_BaseSize.x, bounds.size.y, 0.0f);
        }
               
        if (bounds.size.y < m_BaseSize.y)
        {
            bounds.size = new Vector3(bounds.size.x, m_BaseSize.y, 0.0f);
        }
        m_ItemCombineTable.SetDimensions((int)bounds.size.x + 110, (int)bounds.size.y);

        m_ItemCombineTable.ResizeCollider();
    }

    /// <summary>
    /// Counts owned items per item index, summing stacks, and passes the counts to the recipe to
    /// compute the gold still needed. For example, two instances of index 7 with counts 3 and 2
    /// give an entry of 7 to 5. Without an inventory the label shows 0.
    /// </summary>
    public void NeedGoldUpdate()
    {
        NItemData itemData = NDataManager.sm_Instance.FindItemData(NSession.sm_Session.m_SelectItemDataIndex);
        if (itemData == null)
        {
            Debug.Log("UpdateCombineGrid::noItemData:: " + NSession.sm_Session.m_SelectItemDataIndex.ToString());
            return;
        }

        NItemCombineData combineData = NDataManager.sm_Instance.GetItemCombineDataByMaterial(itemData.m_MaterialKey);
        if (m_NeedGold != null && combineData != null)
        {
            int nPrice = 0;

            if (NItemInven.sm_Instance != null)
            {
                // 아이템 아이디를 키로 몇개가 있는지 재고목록 미리 생성
                Dictionary<int, int> itemCntMap = new Dictionary<int, int>();
                foreach (NItemInstance item in NItemInven.sm_Instance.m_ItemMap )
                {
                    if (itemCntMap.ContainsKey(item.m_ItemIndex))
                    {
                        itemCntMap[item.m_ItemIndex] += item.m_ItemCount;
                    }
                    else
                    {
                        itemCntMap.Add(item.m_ItemIndex, item.m_ItemCount);
                    }
                }
                nPrice = combineData.GetItemCombineNeedGoldRecursive(itemCntMap);
            }
            
            m_NeedGold.text = NUtil.GetMoneyString(nPrice.ToString());
        }
    }

    /// <summary>
    /// Adds the current recipe as a node at depth nStep, owned by the parent recipe, then places
    /// its plain materials at nStep + 1 and recurses for each material that has its own recipe. The
    /// depth list is grown before each use, so every depth it reaches exists even if it stays
    /// empty.
    /// </summary>
    void BuildUpItemMaterialRecur(int nStep, NItemCombineData parentCombineData, NItemCombineData curCombineData, List<NMaterialStep> matSteplist)
    {
        NMaterialStep matStep = null;

        if (nStep >= matSteplist.Count)
        {
            matStep = new NMaterialStep();
            matSteplist.Add(matStep);
        }
        else
        {
            matStep = matSteplist[nStep];
        }

        NItemCombineData.NItemCombineMaterialData newMatData = new NItemCombineData.NItemCombineMaterialData();
        newMatData.m_OwnerData = parentCombineData;
        newMatData.m_MaterialItemData = curCombineData.m_ItemData;
        newMatData.m_MaterialCombineIndex = curCombineData.m_ItemCombineIndex;
        // The node stands for the crafted item itself, so it counts once.
        newMatData.m_MaterialItemCount = 1;

        matStep.m_MatList.Add(newMatData);

        nStep++;

        if (nStep >= matSteplist.Count)
        {
            matStep = new NMaterialStep();
            matSteplist.Add(matStep);
        }
        else
        {
            matStep = matSteplist[nStep];
        }

        for (int i = 0; i < curCombineData.m_ItemCombineMaterialList.Count; ++i)
        {
            NItemCombineData.NItemCombineMaterialData matData = curCombineData.m_ItemCombineMaterialList[i];
            // A positive index marks a material that has its own recipe; if that recipe cannot be
            // found, the material is left out of the tree entirely.
            if (matData.m_MaterialCombineIndex > 0)
            {
                // 조합식이 존재 하면
                NItemCombineData nextCombineData = NDataManager.sm_Instance.FindItemCombineDataMap(matData.m_MaterialCombineIndex);
                if (nextCombineData != null)
                {
                    BuildUpItemMaterialRecur(nStep, curCombineData, nextCombineData, matSteplist);
                }
            }
            else
            {
                matStep.m_MatList.Add(matData);
            }
        }
    }

    /// <summary>
    /// Starting a two-finger touch on the tree turns pinch on and twist off so the gesture is read
    /// as zoom; On_PinchEnd turns twist back on.
    /// </summary>
    private void On_TouchStart2Fingers(HedgehogTeam.EasyTouch.Gesture gesture)
    {
        if (gesture.pickedObject == null)
            return;

        if (m_ItemCombineTable != null && gesture.pickedObject.transform.IsChildOf(m_ItemCombineTable.transform) == true)
        {
            HedgehogTeam.EasyTouch.EasyTouch.SetEnableTwist(false);
            HedgehogTeam.EasyTouch.EasyTouch.SetEnablePinch(true);
        }
    }

    private void On_PinchIn(HedgehogTeam.EasyTouch.Gesture gesture)
    {
        if (gesture.pickedObject == null)
            return;

        if (m_ItemCombineTable != null && gesture.pickedObject.transform.IsChildOf(m_ItemCombineTable.transform) == true)
        {
            // Example: deltaTime 0.02 and deltaPinch 50 give 0.1, so a scale of 1.5 drops to 1.4;
            // anything at or below 1 is clamped to 1.
            float applyValue = Time.deltaTime * gesture.deltaPinch * 0.1f;
            Vector3 baseScale = m_ItemCombineTable.transform.localScale;
            
            if (m_ZoomDistMin >= baseScale.x - applyValue)
            {
                m_ItemCombineTable.transform.localScale = new Vector3(m_ZoomDistMin, m_ZoomDistMin, m_ZoomDistMin);
            }
            else
            {
                m_ItemCombineTable.transform.localScale = new Vector3(baseScale.x - applyValue, baseScale.y - applyValue, baseScale.z - applyValue);
            }
        }
    }

    private void On_PinchOut(HedgehogTeam.EasyTouch.Gesture gesture)
    {
        if (gesture.pickedObject == null)
            return;

        if (m_ItemCombineTable != null && gesture.pickedObject.transform.IsChildOf(m_ItemCombineTable.transform) == true)
        {
            float applyValue = Time.deltaTime * gesture.deltaPinch * 0.1f;
            Vector3 baseScale = m_ItemCombineTable.transform.localScale;

            // Growth stops at the maximum: a scale of 1.95 plus 0.1 is clamped to 2.
            if (m_ZoomDistMax <= baseScale.x + applyValue)
            {
                m_ItemCombineTable.transform.localScale = new Vector3(m_ZoomDistMax, m_ZoomDistMax, m_ZoomDistMax);
            }
            else
            {
                m_ItemCombineTable.transform.localScale = new Vector3(baseScale.x + applyValue, baseScale.y + applyValue, baseScale.z + applyValue);
            }
        }
    }

    private void On_PinchEnd(HedgehogTeam.EasyTouch.Gesture gesture)
    {
        if (gesture.pickedObject == null)
            return;

        if (m_ItemCombineTable != null && gesture.pickedObject.transform.IsChildOf(m_ItemCombineTable.transform) == true)
        {
            HedgehogTeam.EasyTouch.EasyTouch.SetEnableTwist(true);
        }
    }
}
