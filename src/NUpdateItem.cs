/*
 * Binds an item's data to optional NGUI widgets: icon, name, sell price, grade text or grade pips,
 * and enhance and amplify labels. Assigning Item_Data or Item_Inst, or calling ReflashItem, runs
 * UpdateByItemInst. That method takes the data from the instance when one is held, then fills each
 * assigned widget. The icon comes from GetItemIconInfo, which swaps in a currency sprite and a
 * separately loaded atlas for currency item types. ClearItemInfo drops the references and
 * InitItemInfo blanks the widgets, and neither calls the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NUpdateItem : MonoBehaviour
{
    protected NItemData mItemData;

	protected NItemInstance mItemInst;

	public NItemData Item_Data
	{
		get { return mItemData; }
		// An assigned instance's ItemData replaces mItemData during the update, so a value set
		// here is overwritten while Item_Inst is non-null.
		set
		{
			mItemData = value;
			UpdateByItemInst();
		}
	}

	public NItemInstance Item_Inst
	{
		get { return mItemInst; }
		set
		{
			mItemInst = value;
			UpdateByItemInst();
		}
	}

	public int m_ItemSpriteWidth = 140;

	public bool m_UseWealthOverride = false;

	public int m_WealthAtalsIndex = 0;
	public string[] m_WealthOverrideSprite = null;

	//--추가항목--
	public UILabel TxName;
	public UILabel TxEnchant;
	public UILabel TxAmplify;
	public UILabel TxSellPrice;
	public UILabel TxGrad;

	public UISprite SpIcon;
	public UIGrid GrGrad;

	/// <summary>
	/// Leaves widget contents as they are; pair it with InitItemInfo to blank the display.
	/// </summary>
	public virtual void ClearItemInfo()
	{
		mItemData = null;
		mItemInst = null;
	}

	public virtual void InitItemInfo()
	{
		if (SpIcon)
		{
			SpIcon.atlas = null;
			SpIcon.spriteName = string.Empty;
		}

		if (TxName)
		{
			TxName.text = string.Empty;
		}

		if (TxEnchant)
		{
			TxEnchant.text = string.Empty;
		}

		if (TxAmplify)
		{
			TxAmplify.text = string.Empty;
		}

		if (TxSellPrice)
		{
			TxSellPrice.text = string.Empty;
		}

		if (GrGrad)
		{
			// Hides every grade pip; UpdateByItemInst turns them back on according to grade.
			for (int i = 0; i < GrGrad.transform.childCount; i++)
			{
				GrGrad.transform.GetChild(i).gameObject.SetActive(false);
			}
		}

		if (TxGrad)
		{
			TxGrad.text = string.Empty;
		}
	}

	/// <summary>
	/// Does all its work on the first MoveNext and then ends, so when started as a coroutine the
	/// update runs in the same frame.
	/// </summary>
	protected System.Collections.IEnumerator UpdateByItemInstCo()
	{
		UpdateByItemInst();
		yield break;
	}

	protected virtual void UpdateByItemInst()
    {
		// The instance takes priority, and its data replaces any directly assigned data.
		if(mItemInst != null)
		{
			mItemData = mItemInst.ItemData;
		}

		// With no data, every widget keeps whatever it showed before.
		if(mItemData == null)
        {
			return;
        }

		if (SpIcon != null)
		{
			string spriteName = string.Empty;
			UIAtlas uia = null;

			GetItemIconInfo(out uia, out spriteName);
			SpIcon.atlas = uia;
			SpIcon.spriteName = spriteName;
		}

		if (TxName)
		{
			TxName.text = GetItemName();
		}

		// The sell price depends on the instance's enhance level, so it is shown only when an
		// instance exists.
		if (TxSellPrice != null && mItemInst != null)
		{
			int sellprice = NDataManager.GetPricItemSellGold(this.mItemData.m_ItemGrade, this.mItemInst.GetItemEnhance());
			TxSellPrice.text = sellprice.ToString();
		}

		if (TxGrad != null && mItemData != null)
		{
			TxGrad.text = mItemData.GetItemGradeNameNS();
			TxGrad.gradientTop = mItemData.GetItemGradeColor();
			TxGrad.gradientBottom = mItemData.GetItemGradeColor();

			if (GrGrad != null)
			{
				GrGrad.gameObject.SetActive(false);
			}
		}
		else if (GrGrad != null)
		{
			// Pips are used only when TxGrad is unassigned. The first m_ItemGrade children are
			// activated, so grade 3 with five children shows the first three, and Reposition lays
			// the grid out again.
			int gradeIndex = mItemData.m_ItemGrade;
			for (int i = 0; i < GrGrad.transform.childCount; i++)
			{
				bool active = false;
				if (i < gradeIndex)
				{
					active = true;
				}
				
				GrGrad.transform.GetChild(i).gameObject.SetActive(active);
			}

			GrGrad.Reposition();
		}

		if (TxEnchant != null && mItemInst != null)
		{
			// An enhance of zero or less shows an empty label instead of "+0".
			if (mItemInst.GetItemEnhance() > 0)
			{
				TxEnchant.text = "+" + mItemInst.GetItemEnhance().ToString();
			}
			else
			{
				TxEnchant.text = string.Empty;
			}
		}

		if (TxAmplify != null && mItemInst != null)
		{
			if (mItemInst.GetItemAmplify() > 0)
			{
				TxAmplify.text = "+" + mItemInst.GetItemAmplify().ToString();
			}
			else
			{
				TxAmplify.text = string.Empty;
			}
		}
	}

	public void ReflashItem()
	{
		UpdateByItemInst();
	}

	/// <summary>
	/// Maps a currency index to a sprite name; indices with no sprite, or outside 1 to 13, give an
	/// empty string.
	/// </summary>
	protected string GetWealthSprite(int index)
	{
		string spName = string.Empty;
		switch (index)
		{
			case 1:			//골드
				spName = "rewardItem_Gold";
				break;
			case 2:			//루비
				spName = "rewardItem_Ruby";
				break;
			case 3:			//결정석
				spName = "RewardCrystal";
				break;
			case 4:			//명예 점수
				spName = string.Empty;
				break;
			case 5:			//캐쉬
				spName = string.Empty;
				break;
			case 6:			//코인
				spName = string.Empty;
				break;
			case 7:			//큰 골드
				spName = "RewardCoin";
				break;
			case 8:			//스테미너 포션 소
				spName = string.Empty;
				break;
			case 9:			//스테미너 포션 대
				spName = string.Empty;
				break;
			case 10:		//근력 포션 대
				spName = string.Empty;
				break;
			case 11:		//공적포인트
				spName = "rewardItem_Honor";
				break;
			case 12:		//명예포인트
				spName = "rewardItem_Honor";
				break;
			case 13:		//용의비늘
				spName = "dragonscales";
				break;
		}

		return spName;
	}

	protected virtual string GetItemName()
    {
		if(mItemData == null)
        {
			return string.Empty;
        }

		return mItemData.GetItemNameNS();
	}

	protected void GetItemIconInfo(out UIAtlas atlas, out string spriteName)
	{
		atlas = null;
		spriteName = string.Empty;

		if (mItemData == null)
		{
			return;
		}
		else
		{
			// With the override on, the item's own atlas and sprite are skipped here, so only
			// currency types get a sprite at this stage.
			if (!m_UseWealthOverride)
			{
				atlas = mItemData.GetItemAtlas();
				spriteName = mItemData.GetItemSpriteName();
			}
		}


		// For example, Ruby maps to index 2 and gives "rewardItem_Ruby". Honor uses index 10 and
		// Scales uses index 14, and both return empty, so they fall back to the item's own sprite
		// below.
		bool isWealth = true;
		switch (mItemData.m_ItemType)
		{
			case NItemType.Ruby:
                spriteName = GetWealthSprite(2);
				break;
			case NItemType.Gold:
                spriteName = GetWealthSprite(1);
				break;
			case NItemType.Crystal:
                spriteName = GetWealthSprite(3);
				break;
			case NItemType.Honor:
                spriteName = GetWealthSprite(10);
				break;
			case NItemType.Scales:
				spriteName = GetWealthSprite(14);
				break;
		}

		// An empty name means no currency sprite applies, and the item is handled as a normal
		// item.
		if (string.IsNullOrEmpty(spriteName))
		{
			spriteName = mItemData.GetItemSpriteName();
			isWealth = false;
		}

		// Non-currency items always end with the item's own atlas and sprite, whatever
		// m_UseWealthOverride says.
		if (!isWealth)
		{
			atlas = mItemData.GetItemAtlas();
			spriteName = mItemData.GetItemSpriteName();
		}
		else
		{
			// Currency sprites come from the atlas whose asset path is the string-table entry at
			// m_WealthAtalsIndex. If the manager or the asset is missing, atlas keeps its earlier
			// value: the item's own atlas, or null when the override is on.
			if (NDataManager.sm_Instance != null)
			{
				GameObject atlasObj = AssetLoader.LoadAsset<GameObject>(NDataManager.sm_Instance.FindStringDataMap(m_WealthAtalsIndex), true, GameLoad.CachingType.Mortality_LoadStep);
				if (atlasObj != null)
				{
					atlas = atlasObj.GetComponent<UIAtlas>();
				}
			}
		}

	}
}
