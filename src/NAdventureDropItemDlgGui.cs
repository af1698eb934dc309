/*
 * Lists the cards and items a stage can drop. SetDropItem stores the stage, writes its title and
 * starts the UpdateGui coroutine, which waits for the end of the frame, deactivates the grid's
 * current children and builds the reward list from the stage's reward data filtered by the two tag
 * arrays. It then sorts cards and items and fills the grid, trying GetUnActiveChild before
 * instantiating a prefab for each entry. sm_Instance holds the live dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class NAdventureDropItemDlgGui : NGuiBase {
    public static NAdventureDropItemDlgGui sm_Instance = null;

    public NRewardWay[] m_RewardWayTags;
    public NRewardReposit[] m_NRewardRepositTags;
    public GameObject m_prefabItem;
    public GameObject m_prefabCard;
    public UIGrid m_grid;
    public UIScrollView m_scrollView;
    public UILabel m_StageName;

    NStageData  m_StageData;
	bool		m_bCard;

    protected void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

	public void SetDropItem( NStageData stageData, bool cardView = true )
    {
        m_StageData = stageData;
		m_bCard = cardView;

		string TstageName = string.Empty;
		if( null != m_StageData ) {
			// Epic stages show chapter name and difficulty only; others append chapter and slot,
			// so chapter 3 slot 5 gives "<chapter> [<difficulty>]3-5".
			if( m_StageData.CheckEpic() ) {
				TstageName = string.Format("{0} [{1}]"
											, m_StageData.GetChapterName()
											, m_StageData.GetLevelOfDifficultyName(true)
											);
			}
			else {
				TstageName = string.Format("{0} [{1}]{2}-{3}"
											, m_StageData.GetChapterName()
											, m_StageData.GetLevelOfDifficultyName(false)
											, m_StageData.m_Chapter
											, m_StageData.m_Slot
											);
			}
		}
		if( null != m_StageName ) {
			m_StageName.text = TstageName;
		}

        StopCoroutine("UpdateGui");
        StartCoroutine(UpdateGui());
    }

    System.Collections.IEnumerator UpdateGui()
    {
        // The grid is rebuilt at the end of the frame in which SetDropItem was called.
        yield return new WaitForEndOfFrame();

        if (null == m_grid)
            yield break;

        // Existing entries are deactivated first, and each loop below tries GetUnActiveChild
        // before adding a new child from a prefab.
        UnActiveChild(m_grid);

        if ((null == NDataManager.sm_Instance) ||
            (null == m_StageData) ||
            (null == m_prefabItem) ||
            (null == m_prefabCard))
            yield break;

        NRewardData rewardData = m_StageData.m_RewardData;
        if (null == rewardData)
            yield break;

        NRewardData.RewardInfo[] rewards = rewardData.GetRewards(m_RewardWayTags, m_NRewardRepositTags);
        if (null == rewards)
            yield break;

		List<NCardData> cards = new List<NCardData>();
		List<NItemInstance> items = new List<NItemInstance>();

		for( int i=0; i<rewards.Length; ++i )
		{
			if (null == rewards[i]) continue;

			switch( rewards[i].reposit )
			{
			case NRewardReposit.CardInven:
			{
				NCardData cardData = NDataManager.sm_Instance.FindCardData( rewards[i].index );
				if( null == cardData )
					continue;
				
				// Each card is listed once however many rewards name it; items are not
				// de-duplicated, and each shows the reward's minimum count.
				if( !cards.Contains(cardData) )
					cards.Add( cardData );		
			}
				break;
			case NRewardReposit.ItemInven:
			{
				NItemData itemData = NDataManager.sm_Instance.FindItemData( rewards[i].index );
				if( null == itemData )
					continue;
				
				NItemInstance itemInstance = new NItemInstance(itemData);					
				itemInstance.m_ItemCount = rewards[i].min;

				items.Add( itemInstance );
			}
				break;
			}
		}

		// 정렬
		if( 1 < cards.Count ) 
		{
			// Cards order by initial grade, highest first, then by higher card index, then by
			// name; items below use the same scheme with item grade and index. Example: grades 5
			// and 3 put the grade-5 card first, and equal grades with indexes 7 and 4 put index 7
			// first.
			cards.Sort( ( NCardData c1, NCardData c2 ) => {
				if (null == c1 || null == c2)
					return 0;
				
				if( c1.m_InitGrade > c2.m_InitGrade )
					return -1;
				if( c1.m_InitGrade < c2.m_InitGrade )
					return 1;
				if (c1.m_CardIndex > c2.m_CardIndex)
					return -1;
				if (c1.m_CardIndex < c2.m_CardIndex)
					return 1;

				return string.Compare( c1.GetCardNameNS(), c2.GetCardNameNS() );
			});
		}

		if( 1 < items.Count ) 
		{
			items.Sort( ( NItemInstance i1, NItemInstance i2 ) => {
				if (null == i1 || null == i2)
					return 0;
				
				if (i1.GetItemGrade() > i2.GetItemGrade())
					return -1;
				if (i1.GetItemGrade() < i2.GetItemGrade())
					return 1;
				if (i1.ItemIndex > i2.ItemIndex)
					return -1;
				if (i1.ItemIndex < i2.ItemIndex)
					return 1;
				
				return string.Compare( i1.GetItemName(), i2.GetItemName() );
			});
		}


		// All cards are added to the grid before any item.
		for( int i=0; i<cards.Count; ++i ) 
		{
			if (null == cards[i])
				continue;	

            GameObject clone = GetUnActiveChild<NUpdateCardInstInfo>(m_grid.transform);

            if ( null == clone )
                clone = AddChild(m_grid.gameObject, m_prefabCard, false);

            NUpdateCardInstInfo cii = clone.GetComponent<NUpdateCardInstInfo>();
            if ( null != cii )            
                cii.Card_Data = cards[i];					
		}

		for( int i=0; i<items.Count; ++i )
		{			
			if (null == items[i])
				continue;			

            GameObject clone = GetUnActiveChild<NUpdateItemInfo>(m_grid.transform);

            if ( null == clone )
                clone = AddChild(m_grid.gameObject, m_prefabItem, false);

            NUpdateItemInfo iii = clone.GetComponent<NUpdateItemInfo>();
            if ( null != iii )
                iii.Item_Inst = items[i];		
		}

        // After the content changes, the grid is laid out again and the scroll view is returned to
        // its start.
        m_grid.Reposition();
        if (null != m_scrollView)
            m_scrollView.ResetPosition();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }



}
