/*
 * Drives a daily package shop page. The page sells a product, then lets the buyer claim one
 * attendance reward per day and a diamond bonus once seven rewards have been claimed. Init picks
 * the product for the given page index from the daily shop list and chooses one of two control
 * slots. It resets that slot to the buy view through InitButton. When the shop holds both a
 * product instance and cash product info for that index, it switches the slot to the claim view
 * using the user's attendance record. That record is kept in m_NetAttendenceInfo and shared with
 * Update, UpdateTime, IsRewardDiamon and OnClick_Get, so Init has to run before they can show or
 * send anything. OnClick_Buy opens the purchase dialog, and OnClick_Get starts a server claim
 * coroutine.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPackageRubyGui : MonoBehaviour 
{
	/// <summary>
	/// Page index given by the scene root; Init only accepts a product whose product index equals
	/// it, so it doubles as the product index.
	/// </summary>
	int m_Index;
	public int Index { get { return m_Index; } }
	public GameObject m_ObjRuby;
	public GameObject m_ObjGold;
	public UILabel m_TxPackageDesc;
	public UILabel m_TxRewardDesc;

	public UILabel m_TxRewardCount;
	public UISlider m_slRewardProgress;

	public UILabel m_TxPolicy;
	public GameObject m_PrefabProductContainer;
	GameObject m_ObjProductIcon;

	/// <summary>
	/// Slot 0 serves product index 80111 and slot 1 every other product. GetControlType returns
	/// null when the list is too short for the needed slot, and the code that receives null skips
	/// that slot's work.
	/// </summary>
	public List<NPackageRubyControlType> m_ControlTypeList = new List<NPackageRubyControlType>();

	NProductData m_ProductData = null;
	/// <summary>
	/// Stays null unless Init finds the product bought and an attendance record for it; UpdateTime
	/// returns at once while it is null.
	/// </summary>
	NetAttendenceInfo m_NetAttendenceInfo;

	public void Init(int index)
	{
		// Registers this page with the scene root first, so the root's PackageRuvyGui refers to
		// whichever page was initialised most recently.
		NSceneShopPackageRootGui.sm_Instance.PackageRuvyGui = this;
		m_Index = index;
		// Both fields are cleared before the search, so an index with no matching product leaves
		// no old product or attendance data behind and UpdateTime stops refreshing.
		m_ProductData = null;
		m_NetAttendenceInfo = null;

		if (NShopInven.sm_Instance != null)
		{
			if(m_TxPolicy != null)NShopInven.sm_Instance.UpdatePolicyGui(m_TxPolicy);
		}

		List<NProductData> productDataList = NDataManager.sm_Instance.FindProductDataList(NShopPage.ShopPage_Daily);
		if(productDataList != null)
		{
			foreach(NProductData productData in productDataList)
			{
				// A product is taken only if it has a selling state, matches this page's index and
				// has a positive cash price. If several match, the body runs for each and the last
				// one wins for m_ProductData, the slot texts and the icon.
				if(productData == null) continue;
				if(productData.m_SellingState == NSellingState.None) continue;
				if(productData.m_ProductIndex != m_Index) continue;   // 현재 페이지 인덱스 아니면 스킵
				if(productData.GetCashPrice() <= 0.0f)continue;
				m_ProductData = productData;

				if (m_ObjRuby != null) m_ObjRuby.SetActive(false);
				if (m_ObjGold != null) m_ObjGold.SetActive(false);

				NPackageRubyControlType controlType = GetControlType(productData);

				// Both currency objects are hidden just above, so exactly one is shown when
				// present: ruby for 80111, gold otherwise.
				if (productData.m_ProductIndex == 80111)
				{
					if (m_ObjRuby != null) m_ObjRuby.SetActive(true);
				}
				else
				{
					if (m_ObjGold != null) m_ObjGold.SetActive(true);
				}

				// Defaults for the not-bought view; the count, slot text and description are
				// replaced below only when the matching data exists.
				m_TxRewardCount.text = string.Format( "{0}/{1}", 0, 7 ); // 7 = 일주일
				if (controlType != null) controlType.m_TxCount.text = string.Empty;
				m_TxRewardDesc.text = string.Empty;

				InitButton( productData );


				// The product's attendance id selects the reward table. When it has a bonus under
				// key 7 whose first reward goes to the diamond inventory, the description shows
				// that reward's minimum count.
				NAttendanceData attendenceData = NDataManager.sm_Instance.FindAttendanceDataMap((uint)m_ProductData.m_Attendence);
				if ( attendenceData != null )
				{
					if( attendenceData.m_Bonus.ContainsKey( 7 ) )
					{
						int count = 0;
                        NRewardData.NRewardBase rewardBase = attendenceData.m_Bonus[7].m_RewardData.m_Rewards[0];
						if(rewardBase.Reposit == NRewardReposit.DiamondInven)
						{
							count = rewardBase.GetCount(NRewardData.NRewardBase.CountType.Min);
							m_TxRewardDesc.text = string.Format( NUtil.Localize("Product_Desc_Diamond_Bonus"), count);
						}
					}
				}

				// Bought state means the shop has both a product instance and cash product info
				// for this index; without both, the page keeps the buy view set by InitButton.
				NProductInstance productInst = NShopInven.sm_Instance.FindProductInst(m_Index);
				NetCashProductInfo cashProductInfo = NShopInven.sm_Instance.FindCashProductInfo(m_Index);
				if(productInst != null && cashProductInfo != null)
				{
					m_NetAttendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo( (uint)m_ProductData.m_Attendence );

					if ( m_NetAttendenceInfo != null && controlType != null )
					{
                        // controlType is null-checked above, so a missing slot skips this
                        // bought-state view.
                        controlType.m_BtnBuy.gameObject.SetActive(false);
                        controlType.m_wgBtnGet.SetActive(true);

                        if (m_NetAttendenceInfo.TodayRewarded)
                        {
                            controlType.m_BtnGet.enabled = false;
                            controlType.m_BtnGet.SetState(UIButtonColor.State.Disabled, true);
                        }
                        else
                        {
                            controlType.m_BtnGet.enabled = true;
                            controlType.m_BtnGet.SetState(UIButtonColor.State.Normal, true);
                        }

                        // Remaining days count today while it is still unclaimed. With a maximum
                        // of 7 and Day 3, this gives 4 after today's claim and 5 before it.
                        int remainDay = 0;
                        if(m_NetAttendenceInfo.TodayRewarded == true)
                        {
                            remainDay = ( NConstants.sm_Instance.GetAttendenceDayMax() - m_NetAttendenceInfo.Day );
                        }
                        else
                        {
                            remainDay = ( NConstants.sm_Instance.GetAttendenceDayMax() - m_NetAttendenceInfo.Day ) + 1;
                        }

                        // Before the last day it shows the remaining days. On the last day it
                        // shows completion once claimed, otherwise the remaining days. Past the
                        // last day it shows the period-end text.
                        if( m_NetAttendenceInfo.Day < NConstants.sm_Instance.GetAttendenceDayMax() )
                        {
                            controlType.m_TxRemainTime.text = string.Format(NUtil.Localize("FormatShopDaily_PeriodTime"), remainDay );
                        }
                        else if( m_NetAttendenceInfo.Day == NConstants.sm_Instance.GetAttendenceDayMax() )
                        {
                            if(m_NetAttendenceInfo.TodayRewarded == true)
                            {
                                controlType.m_TxRemainTime.text = NUtil.Localize("FormatShopDaily_PeriodComplete");
                            }
                            else
                            {
                                controlType.m_TxRemainTime.text = string.Format(NUtil.Localize("FormatShopDaily_PeriodTime"), remainDay );
                            }
                        }
                        else
                        {
                            controlType.m_TxRemainTime.text = NUtil.Localize("FormatShopDaily_PeriodEnd");
                        }

                        // Progress is claims over 7, clamped to 1; for example 3 claims fill about
                        // 0.43 of the bar, while 9 claims show a full bar.
                        m_slRewardProgress.value = Mathf.Clamp( m_NetAttendenceInfo.GetRewardedCnt / 7.0f,  0.0f, 1.0f );
                        m_TxRewardCount.text = string.Format( "{0}/{1}", NUtil.GetMoneyString( m_NetAttendenceInfo.GetRewardedCnt.ToString() ), 7 ); // 7 = 일주일

                        if ( attendenceData != null )
                        {
                            // Picks the step to preview: the record's current step, moved on by
                            // one when today is already claimed. A result beyond the step count,
                            // such as 8 in a 7-step table, wraps back to 1.
                            ushort currentID = m_NetAttendenceInfo.Attendence;

                            if ( m_NetAttendenceInfo.TodayRewarded == true )
                            {
                                currentID = (ushort) ( currentID + 1 );
                            }

                            if( currentID > attendenceData.m_Step.Count )
                                currentID = 1;


                            // A step id missing from the table leaves the slot in the claim view
                            // with its claim button disabled.
                            if ( attendenceData.m_Step.ContainsKey( currentID ) )
                            {
                                if( attendenceData.m_Step[currentID].m_RewardData.m_Rewards.Count > 0 )
                                {
                                    NItemData itemData = null;
                                    int count = 0;
                                    NRewardData.NRewardBase rewardBase = attendenceData.m_Step[currentID].m_RewardData.m_Rewards[0];
                                    // Only ruby or gold step rewards are displayed. The sprite is
                                    // set only while the bonus is not yet due, because the bonus
                                    // block below uses the diamond sprite.
                                    if(rewardBase.Reposit == NRewardReposit.RubyInven || rewardBase.Reposit == NRewardReposit.GoldInven)
                                    {
                                        itemData = NConstants.GetWealthData(rewardBase.Reposit);
                                        count = rewardBase.GetCount(NRewardData.NRewardBase.CountType.Min);

                                        if ( IsRewardDiamon() == false )
                                        {
                                            if (rewardBase.Reposit == NRewardReposit.RubyInven)
                                            {
                                                controlType.m_SpRewardImage.spriteName = "jewel";
                                            }
                                            else if (rewardBase.Reposit == NRewardReposit.GoldInven)
                                            {
                                                controlType.m_SpRewardImage.spriteName = "gold";
                                            }
                                        }

                                        controlType.m_TxCount.text = string.Format("{0}  수령", NUtil.GetMoneyString(count.ToString()));
                                    }
                                }
                            }
                            else
                            {
                                controlType.m_BtnBuy.gameObject.SetActive(false);
                                controlType.m_wgBtnGet.SetActive(true);
                                controlType.m_BtnGet.enabled = false;
                                controlType.m_BtnGet.SetState(UIButtonColor.State.Disabled, true);
                            }

                            // Once seven rewards are claimed, the diamond bonus overrides the
                            // slot's sprite and count and re-enables the claim button, even when
                            // today's daily reward was already taken.
                            if( attendenceData.m_Bonus.ContainsKey( 7 ) )
                            {
                                NItemData itemData = null;
                                int count = 0;
                                NRewardData.NRewardBase rewardBase = attendenceData.m_Bonus[7].m_RewardData.m_Rewards[0];
                                if(rewardBase.Reposit == NRewardReposit.DiamondInven)
                                {
                                    itemData = NConstants.GetWealthData(rewardBase.Reposit);
                                    count = rewardBase.GetCount(NRewardData.NRewardBase.CountType.Min);

                                    if( IsRewardDiamon() == true )
                                    {
                                        controlType.m_SpRewardImage.spriteName = "diamond";
                                        controlType.m_TxCount.text = string.Format("{0}  수령", NUtil.GetMoneyString(count.ToString()));

                                        controlType.m_BtnBuy.gameObject.SetActive(false);
                                        controlType.m_wgBtnGet.SetActive(true);

                                        controlType.m_BtnGet.enabled = true;
                                        controlType.m_BtnGet.SetState(UIButtonColor.State.Normal, true);
                                    }
                                }
                            }
                        }
					}
				}

                // The previous icon is destroyed before a new one is created from the product's
                // prefab path, so repeated Init calls keep a single icon in the container.
                if ( m_PrefabProductContainer != null )
                {
                    if(m_ObjProductIcon != null)
                    {
                        GameObject.Destroy(m_ObjProductIcon);
                        m_ObjProductIcon = null;
                    }
                    if ( productData != null )
                    {
						m_ObjProductIcon = NManagerBase.sm_BaseInstance.CreateGui(productData.m_ProductPrefabPath, m_PrefabProductContainer, GameLoad.CachingType.Mortality_LoadStep );
                    }
                }
			}
		}
	}

    /// <summary>
    /// Maps product index 80111 to slot 0 and any other index to slot 1, returning null when the
    /// list has no such slot.
    /// </summary>
    NPackageRubyControlType GetControlType(NProductData productData )
    {
        NPackageRubyControlType controlType = null;
        if(productData.m_ProductIndex == 80111)
        {
            if(m_ControlTypeList.Count > 0)
            {
                controlType = m_ControlTypeList[0];
            }
            
        }
        else
        {
            if(m_ControlTypeList.Count > 1)
            {
                controlType = m_ControlTypeList[1];
            }
        }

        return controlType;
    }

	/// <summary>
	/// Resets the slot for this product to the buy view: buy button shown and enabled, claim widget
	/// hidden, progress empty and count at 0 of 7. Korean language shows the won price with a won
	/// sign; any other language shows the float cash price with a dollar sign. Does nothing when no
	/// slot exists.
	/// </summary>
	void InitButton( NProductData productData )
	{
        NPackageRubyControlType controlType = GetControlType(productData);
        if(controlType == null)return;

		controlType.m_BtnBuy.gameObject.SetActive(true);
        controlType.m_wgBtnGet.SetActive(false);
		controlType.m_BtnBuy.enabled = true;
		controlType.m_BtnBuy.SetState( UIButtonColor.State.Normal, true );
		
		m_slRewardProgress.value = 0;
		m_TxRewardCount.text = string.Format( "{0}/{1}", 0, 7 ); // 7 = 일주일

        if( NApplication.GetLanguageCode() == LanguageCode.ko )
        {
            if(controlType.m_TxPrice)controlType.m_TxPrice.text = string.Format("{0} {1} 구입", "￦", NUtil.GetMoneyString(productData.m_CashPrice_Kr.ToString() ));
        }
        else
        {
            if(controlType.m_TxPrice)controlType.m_TxPrice.text = string.Format("{0} {1}", "＄", NEncoder.FloatToStr(productData.m_CashPrice));
        }
	}

	/// <summary>
	/// Countdown in seconds; starting at 0 makes the first Update call UpdateDay at once.
	/// </summary>
	float m_LastUpdateTime = 0;
	
	void Update ()
	{
		// After each UpdateDay the countdown is reset to 1 and reduced by unscaled delta time, so
		// UpdateDay runs about once per real second whatever the time scale. UpdateTime still runs
		// every frame.
		if(m_LastUpdateTime <= 0)
		{
			m_LastUpdateTime = 1.0f;   //1초에 한번 실행
			UpdateDay();
		}
		
		m_LastUpdateTime -= NUtil.UnscaledDeltaTime();
		
		UpdateTime();
	}	
	
	/// <summary>
	/// Uses server time when a session exists, otherwise local time. A date change since the last
	/// login is passed to the user instance. While the package inventory marks the day dirty and
	/// this page has a product, that product index is stored as the last tab, which the scene root
	/// reselects when it rebuilds. Attendance processing runs afterwards.
	/// </summary>
	void UpdateDay()
	{
		System.DateTime now = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		if(NUserInstance.sm_Instance != null )
		{
			if(NUserInstance.sm_Instance.LastLoginTime.Date != now.Date)
			{
				NUserInstance.sm_Instance.OnChangeLoginTime();
			}
		}
		
		if(NShopPackageInven.sm_Instance.DirtyDay == true && m_ProductData != null)
		{
			NShopPackageInven.sm_Instance.LastTabIndex = m_ProductData.m_ProductIndex;
		}
		
		NShopPackageInven.sm_Instance.ProcessAttendenceUpdate();
	}
	
	/// <summary>
	/// Refreshes every control slot, not just the one Init chose, from the attendance record. While
	/// the bonus is not due, it sets the claim button from TodayRewarded and sets the
	/// remaining-days text. On the last day unclaimed, that text uses the maximum minus Day without
	/// the extra day.
	/// </summary>
	void UpdateTime()
	{
		if(m_NetAttendenceInfo == null)return;

		int remainDay = 0;
		if(m_NetAttendenceInfo.TodayRewarded == true)
		{
			remainDay = ( NConstants.sm_Instance.GetAttendenceDayMax() - m_NetAttendenceInfo.Day );
		}
		else
		{
			remainDay = ( NConstants.sm_Instance.GetAttendenceDayMax() - m_NetAttendenceInfo.Day ) + 1;
		}

        if ( !IsRewardDiamon() )
        {
		    for (int i = 0; i < m_ControlTypeList.Count; i++ )
		    {
			    NPackageRubyControlType controlType = m_ControlTypeList[i];
			    if(controlType == null) continue;


                if (m_NetAttendenceInfo.TodayRewarded)
                {
                    controlType.m_BtnGet.enabled = false;
                    controlType.m_BtnGet.SetState(UIButtonColor.State.Disabled, true);
                }
                else
                {
                    controlType.m_BtnGet.enabled = true;
                    controlType.m_BtnGet.SetState(UIButtonColor.State.Normal, true);
                }

			    if(m_NetAttendenceInfo.Day < NConstants.sm_Instance.GetAttendenceDayMax())
			    {
				    controlType.m_TxRemainTime.text = string.Format(NUtil.Localize("FormatShopDaily_PeriodTime"), remainDay );
			    }
			    else if( m_NetAttendenceInfo.Day == NConstants.sm_Instance.GetAttendenceDayMax() )
			    {
				    if(m_NetAttendenceInfo.TodayRewarded == true)
				    {
					    controlType.m_TxRemainTime.text = NUtil.Localize("FormatShopDaily_PeriodComplete");
				    }
				    else
				    {
					    controlType.m_TxRemainTime.text = string.Format(NUtil.Localize("FormatShopDaily_PeriodTime"), ( NConstants.sm_Instance.GetAttendenceDayMax() - m_NetAttendenceInfo.Day ) );
				    }
			    }
			    else
			    {
				    controlType.m_TxRemainTime.text = NUtil.Localize("FormatShopDaily_PeriodEnd");
			    }
            
            }
        }

        // From the last day onward this runs whether or not the bonus is due. Past the maximum,
        // each enabled claim button is disabled and the text is left as it was. On the last day
        // the completion or remaining text is rewritten.
        if ( m_NetAttendenceInfo.Day >= NConstants.sm_Instance.GetAttendenceDayMax() )
        {
            for (int i = 0; i < m_ControlTypeList.Count; i++)
            {
                NPackageRubyControlType controlType = m_ControlTypeList[i];
                if(controlType == null) continue;

                if(m_NetAttendenceInfo.Day > NConstants.sm_Instance.GetAttendenceDayMax())
                {
                    if(controlType.m_BtnGet.enabled)
                    {
                        controlType.m_BtnGet.enabled = false;
                        controlType.m_BtnGet.SetState(UIButtonColor.State.Disabled, true);
                    }
                }
                else if( m_NetAttendenceInfo.Day == NConstants.sm_Instance.GetAttendenceDayMax() )
                {
                    if(m_NetAttendenceInfo.TodayRewarded == true)
                    {
                        controlType.m_TxRemainTime.text = NUtil.Localize("FormatShopDaily_PeriodComplete");
                    }
                    else
                    {
                        controlType.m_TxRemainTime.text = string.Format(NUtil.Localize("FormatShopDaily_PeriodTime"), remainDay );
                    }

                }
                else
                {
                    controlType.m_TxRemainTime.text = NUtil.Localize("FormatShopDaily_PeriodEnd");
                }
            }
        }
	}
	
	
	/// <summary>
	/// The scene root calls this right after Init; it has no body, so all refresh work happens in
	/// Init and Update.
	/// </summary>
	public void UpdateGui()
	{
		
	}
	
	/// <summary>
	/// Goes on only for Selling or ApproachingSoldOut products. SoldOut and Ready show a notice,
	/// and any other state returns without one. A fresh product instance built from the data is
	/// handed to the pushed purchase dialog, and only while the package scene root exists.
	/// </summary>
	public void OnClick_Buy()
	{
		if(m_ProductData == null)
		{
			Debug.LogError("OnClick_Purchase::m_ProductData is null.");
			return;
		}

		if(m_ProductData.m_SellingState != NSellingState.Selling && m_ProductData.m_SellingState != NSellingState.ApproachingSoldOut)
		{
			if(m_ProductData.m_SellingState == NSellingState.SoldOut)
			{
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_SoldOut"), null, string.Empty);
			}
			else if(m_ProductData.m_SellingState == NSellingState.Ready)
			{
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_Ready"), null, string.Empty);
			}
			return; // 판매 시작 전이거나 품절인 경우에는 구매를 시도하지 않는다 !
		}

        NProductInstance productInst = new NProductInstance(m_ProductData);

        if(NSceneShopPackageRootGui.sm_Instance != null)
        {
            GameObject dialog = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/shop/NPurchaseGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if(dialog != null)
            {
                NPanelProductPurchaseGui purchaseGui = dialog.GetComponent<NPanelProductPurchaseGui>();
                if(purchaseGui != null)
                {
                    purchaseGui.InitProductPurchaseGui(productInst, false);
                }
            }
        }
	}
	
	/// <summary>
	/// True once seven or more daily rewards are claimed; Init, UpdateTime and OnClick_Get switch
	/// to the diamond bonus path on this test.
	/// </summary>
	bool IsRewardDiamon()
	{
		if( m_NetAttendenceInfo.GetRewardedCnt >= 7 )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// On the bonus path the bonus claim is sent unless the day is past the maximum. Otherwise the
	/// daily claim is sent only when a record exists, today is unclaimed and the day is within the
	/// maximum. Both run as coroutines on this component, so they stop if the page object is
	/// deactivated or destroyed.
	/// </summary>
	public void OnClick_Get()
	{
        if ( IsRewardDiamon() )
        {
			if ( m_NetAttendenceInfo.Day > NConstants.sm_Instance.GetAttendenceDayMax() )
			{
				return;
			}			

			StartCoroutine( NSession.sm_Session.Process_AttendenceBonusCheck( m_NetAttendenceInfo.AttendenceIndex ));
		}
		else
		{
			if ( m_NetAttendenceInfo != null )
			{
				if (m_NetAttendenceInfo.TodayRewarded) return;
				if ( m_NetAttendenceInfo.Day > NConstants.sm_Instance.GetAttendenceDayMax() )
				{
					return;
				}
				StartCoroutine( NSession.sm_Session.Process_AttendenceCheck( m_NetAttendenceInfo.AttendenceIndex ) );
			}
		}
		
	}
	
  }
