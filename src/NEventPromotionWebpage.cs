/*
 * Fills a scroll view with one NEventPromotionObj per promotion entry held by the
 * NNoticeBoardInven singleton. Awake publishes the instance. Start runs the base setup first, then
 * adds an item with AddItemSelf for each non-null entry and copies four fields of the entry into
 * the item's own data. Finally it resets the scroll position.
 */
using UnityEngine;

public class NEventPromotionWebpage : NAddScrollViewItem 
{
    public static NEventPromotionWebpage sm_Instance = null;

    protected void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        // 하단 글들
        if (NNoticeBoardInven.sm_Instance != null)
        {
            System.Collections.Generic.List<NNoticeBoardInven.PROMOTION_DATA_JSON_DATA> promotionAttendlist;
            promotionAttendlist = NNoticeBoardInven.sm_Instance.GetPromotionAttendlist();
            if (promotionAttendlist != null)
            {
                for (int i = 0; i < promotionAttendlist.Count; ++i)
                {
                    NNoticeBoardInven.PROMOTION_DATA_JSON_DATA promotionData = promotionAttendlist[i];
                    if (promotionData != null)
                    {
                        GameObject add_obj = AddItemSelf();
                        if (add_obj)
                        {
                            NEventPromotionObj eventObj = add_obj.GetComponent<NEventPromotionObj>();
                            // Items lacking the component or its data object are left as added but
                            // unfilled.
                            if (eventObj != null && eventObj.m_promotionData != null)
                            {
                                // Fields are copied into the item's existing data object rather
                                // than replacing it. NEventPromotionObj reads frontImageUrl from
                                // that object in its own Start.
                                eventObj.m_promotionData.campid = promotionData.campid;
                                eventObj.m_promotionData.content = promotionData.content;
                                eventObj.m_promotionData.frontViewOrder = promotionData.frontViewOrder;
                                eventObj.m_promotionData.frontImageUrl = promotionData.frontImageUrl;
                            }
                        }
                    }
                }
            }

            // Called once after the loop, and also when the list is null, so the view is reset
            // whether or not items were added.
            ResetPosition();
        }
    }
}
