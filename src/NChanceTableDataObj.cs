/*
 * Draws one reward entry from a chance table: its id, picture and grade, looked up as a card or as
 * an item depending on the reward kind. The kind and id are kept in fields after each update.
 */
using UnityEngine;

public class NChanceTableDataObj : MonoBehaviour
{
	public UISprite m_SpPic = null;
	public UILabel m_TxDataId = null;
	public UILabel m_TxGrade = null;
	public GameObject m_StarObj = null;

	protected NRewardReposit m_RewardReposit;
	protected int m_DataId;

	private void Start()
	{
	}

	//=====================================================================================
	// UI
	//=====================================================================================

	public void OnClick_ChanceTableData()
	{
	}

	/// <summary>
	/// Only CardInven and ItemInven change the picture, star and grade; any other kind updates just
	/// the id label.
	/// </summary>
	public void UpdateChanceTableData(NRewardReposit rewardReposit, int dataId)
	{
		m_RewardReposit = rewardReposit;
		m_DataId = dataId;

		if (m_TxDataId != null)
		{
			m_TxDataId.text = dataId.ToString();
		}

		switch (rewardReposit)
		{
			case NRewardReposit.CardInven:
				{
					NCardData cardData = NDataManager.sm_Instance.FindCardData(dataId);
					// If the lookup finds no data, the picture and grade keep their old values,
					// yet the star is still switched on for cards and off for items.
					if (m_SpPic != null && cardData != null)
					{
						m_SpPic.atlas = cardData.GetCardAtlas();
						m_SpPic.spriteName = cardData.GetCardSpriteName();
					}

					if (m_StarObj != null)
					{
						m_StarObj.SetActive(true);
					}

					if (m_TxGrade != null && cardData != null)
					{
						// Cards show their initial grade as a count after "x ", for example "x 3"
						// next to the star.
						m_TxGrade.text = "x " + cardData.m_InitGrade.ToString();
					}
				}
				break;

			case NRewardReposit.ItemInven:
				{
					NItemData itemData = NDataManager.sm_Instance.FindItemData(dataId);
					if (m_SpPic != null && itemData != null)
					{
						m_SpPic.atlas = itemData.GetItemAtlas();
						m_SpPic.spriteName = itemData.GetItemSpriteName();
					}

					if (m_StarObj != null)
					{
						m_StarObj.SetActive(false);
					}

					if (m_TxGrade != null && itemData != null)
					{
						// Items show a grade name instead of a number, and the star is hidden
						// because it is only meant for cards.
						m_TxGrade.text = itemData.GetItemGradeNameNS();
					}
				}
				break;
		}
	}
}
