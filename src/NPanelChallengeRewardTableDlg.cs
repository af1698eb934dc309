/*
 * Shows a tabbed table of PvP rewards. Toggles pick a tab by index, and the same index selects
 * that tab's grid and row prefab. Start fills the point-threshold labels, and each toggle change
 * reruns a coroutine that waits for the end of the frame and rebuilds the selected grid from the
 * reward data map. Tab 0 lists Top10 and Top100 rewards and tab 1 lists first-win rewards, with
 * rows reused from the grid before new ones are instantiated.
 */
using UnityEngine;
using System.Collections;

public class NPanelChallengeRewardTableDlg : NGuiBase
{
	// static static static static static static static static static static static static static static static 
	public static NPanelChallengeRewardTableDlg sm_Instance = null;

	// public public public public public public public public public public public public public public public 
	public UIGrid[]			m_Grids;
	public UIScrollView[]	m_ScrollViews;

	public GameObject[]		m_ChildPrefabs;
	
	public UIToggle[]		m_Toggles;
	public UILabel[]		m_PointLabels;

	// private private private private private private private private private private private private private private private private
	private int				m_SelectIndex = -1;

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();

		sm_Instance = this;

		// Labels are filled from Champion downward: each non-null label gets the threshold for the
		// current tier, then the tier drops five enum steps, so labels 0, 1 and 2 show Champion,
		// Champion-5 and Champion-10; a null label does not advance the tier.
		Tier rankTier = Tier.Champion;
		int count = m_PointLabels.Length;
		NDataManager dataManager = NDataManager.sm_Instance;
		for( int i = 0; i < count; ++i )
		{
			if( null != m_PointLabels[ i ] )
			{
				m_PointLabels[ i ].text = string.Format( NUtil.Localize( "Format_PointOver" ), dataManager.FindPvpLpPointForTier( rankTier ) );
				rankTier -= 5;
			}
		}
	}
	
	protected override void OnDestroy () 
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	// HUD - Event events
	// =========================================================================================================
	public void OnChange_Toggle( int index )
	{
		// Reacts only to a toggle that is now on and differs from the current tab; m_SelectIndex
		// starts at -1, so the first selection always rebuilds, while reselecting the same tab
		// does nothing.
		if( null != m_Toggles  &&  index < m_Toggles.Length )
		{
			if( null != m_Toggles[ index ]  &&  m_Toggles[ index ].value  &&  m_SelectIndex != index )
			{
				m_SelectIndex = index;
				StartCoroutine( UpdateGuiCo() );
			}
		}
	}
	// HUD - Event events
	// =========================================================================================================
	
	public IEnumerator UpdateGuiCo()
	{
		if( null == NDataManager.sm_Instance )
			yield break;

		// The rebuild waits for the end of the frame, and any index other than 0 or 1 rebuilds
		// nothing.
		yield return new WaitForEndOfFrame();
		switch( m_SelectIndex )
		{
		case 0 : // 시즌
			UpdateSeasonReward();
			break;
		case 1 : // 티어최초
			UpdateTierFirstReward();
			break;
		}
	}

	internal void UpdateSeasonReward()
	{
		// Returns without changes if the selected tab has no grid or no prefab.
		if( null == m_Grids
			||  m_SelectIndex >= m_Grids.Length
			||  null == m_Grids[ m_SelectIndex ]
			)
		{
			return;
		}

		if( null == m_ChildPrefabs  
			||  m_SelectIndex >= m_ChildPrefabs.Length
			||  null == m_ChildPrefabs[ m_SelectIndex ]
			)
		{
			return;
		}

		NGuiBase.UnActiveChild( m_Grids[ m_SelectIndex ] );

		var rewardMap = NDataManager.sm_Instance.DATA_REWARD_PVP_MAP;
		if( null != rewardMap )
		{
			foreach( var rd in rewardMap )
			{
				if(  rd.Value.m_RewardType != ( int )ResultRewardType.Top10  &&
					 rd.Value.m_RewardType != ( int )ResultRewardType.Top100
					) 
				{
					continue;
				}

				// An inactive row from this grid is reused when GetUnActiveChild returns one;
				// otherwise a new row is added from this tab's prefab. Entries are placed in the
				// map's enumeration order.
				GameObject singleObj = NGuiBase.GetUnActiveChild< NChallengeRewardObjectGui >( m_Grids[ m_SelectIndex ].transform );
				if( null == singleObj )
				{
					singleObj = NGuiBase.AddChild( m_Grids[ m_SelectIndex ].gameObject, m_ChildPrefabs[ m_SelectIndex ], false );
				}

				if( null == singleObj )
					continue;

				NChallengeRewardObjectGui comp = singleObj.GetComponent< NChallengeRewardObjectGui >();
				if( null != comp )
					comp.RewardData = rd.Value;
			}
		}

		// Lays out the rows after all of them are assigned, and runs even when the map is null.
		m_Grids[ m_SelectIndex ].Reposition();
	}

	internal void UpdateTierFirstReward()
	{
		if( null == m_Grids
			||  m_SelectIndex >= m_Grids.Length
			||  null == m_Grids[ m_SelectIndex ]
			)
		{
			return;
		}

		if( null == m_ChildPrefabs  
			||  m_SelectIndex >= m_ChildPrefabs.Length
			||  null == m_ChildPrefabs[ m_SelectIndex ]
			)
		{
			return;
		}

		NGuiBase.UnActiveChild( m_Grids[ m_SelectIndex ] );

		var rewardMap = NDataManager.sm_Instance.DATA_REWARD_PVP_MAP;
		if( null != rewardMap )
		{
			foreach( var rd in rewardMap )
			{
				// The same rebuild as UpdateSeasonReward, keeping only FirstWin entries.
				if(  rd.Value.m_RewardType != ( int )ResultRewardType.FirstWin ) 
				{
					continue;
				}

				GameObject singleObj = NGuiBase.GetUnActiveChild< NChallengeRewardObjectGui >( m_Grids[ m_SelectIndex ].transform );
				if( null == singleObj )
				{
					singleObj = NGuiBase.AddChild( m_Grids[ m_SelectIndex ].gameObject, m_ChildPrefabs[ m_SelectIndex ], false );
				}

				if( null == singleObj )
					continue;

				NChallengeRewardObjectGui comp = singleObj.GetComponent< NChallengeRewardObjectGui >();
				if( null != comp )
					comp.RewardData = rd.Value;
			}
		}
						
		m_Grids[ m_SelectIndex ].Reposition();
	}
}
