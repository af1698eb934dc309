/*
 * Shows the item rewards of one product, chosen by the static sm_MileageProductIndex, in a grid.
 * Callers set the index before the dialog starts. Start registers the singleton and runs a
 * coroutine that waits for the end of the frame before filling the grid. Existing children are
 * deactivated and reused before new ones are created from m_ChildPrefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class NShopMileageRewardTableDlg : NGuiBase
{
	/// <summary>
	/// Defaults to 0 and is read only when the grid is filled, so it must be set before Start runs.
	/// </summary>
	public static int sm_MileageProductIndex = 0;

	public UILabel m_RewardTitle;

	public UIGrid m_Grid;
	public UIScrollView m_ScrollView;

	public GameObject m_ChildPrefab;

	static public NShopMileageRewardTableDlg sm_Instance = null;

	#region MonoBehaviour Methods
	// Use this for initialization
	protected override void Start () {
		base.Start();

		sm_Instance = this;

		StartCoroutine(UpdateGuiCo());
	}

	protected override void OnDestroy()
	{
		sm_Instance = null;

		base.OnDestroy();
	}
	#endregion

	#region GUI Update Coroutine

	public IEnumerator UpdateGuiCo()
	{
		if(NDataManager.sm_Instance == null)
			yield break;

		// The grid is built after the current frame finishes.
		yield return new WaitForEndOfFrame();

		UpdateMileageReward();
	}

	internal void UpdateMileageReward()
	{
		if(m_Grid == null)
			return;

		if(m_ChildPrefab == null)
			return;

		// All existing children are hidden first, so entries from an earlier fill never stay
		// visible.
		UnActiveChild(m_Grid);

		NProductData productData = NDataManager.sm_Instance.FindProductData(sm_MileageProductIndex);

		if(productData != null && productData.m_RewardData != null)
		{
			if(m_RewardTitle != null)
			{
                m_RewardTitle.text = productData.GetProductNameNS();
			}

            // Only rewards given through the shop into the item inventory are listed.
            NRewardData.RewardInfo[] rewards = productData.m_RewardData.GetRewards(NRewardWay.Shop, new NRewardReposit[] { NRewardReposit.ItemInven });

			if (rewards != null)
			{
                foreach (NRewardData.RewardInfo reward in rewards)
				{
                    NItemData itemData = NDataManager.sm_Instance.FindItemData(reward.index);
					if(itemData != null)
					{
						// Reuses a hidden child when one exists and instantiates the prefab only
						// when none is left.
						GameObject go = GetUnActiveChild<NUpdateItemInfo>(m_Grid.transform);
						if (go == null)
							go = AddChild(m_Grid.gameObject, m_ChildPrefab, false);

						if(go == null)
							continue;

						NItemInstance itemInst = new NItemInstance(itemData);
                        // The count shown is the reward's minimum amount.
                        itemInst.m_ItemCount = reward.min;

						NUpdateItemInfo updateItem = go.GetComponent<NUpdateItemInfo>();
						if(updateItem != null)
						{
							updateItem.Item_Inst = itemInst;
						}
					}
				}
			}
		}

		// The grid is laid out again even when no entries were added.
		m_Grid.Reposition();
	}
	#endregion
}
