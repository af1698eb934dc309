/*
 * Shows a sale's gold breakdown. UpdateItemTradeProfitReward formats each of its five amounts as
 * money text into its own label and skips any label that is not set.
 */
using UnityEngine;

public class NPanelItemTradeProfitRewardDlg : NPanelGuiBase 
{
	public UILabel txtoldGold = null;
	public UILabel txtTradeGold = null;
	public UILabel txtTaxGold = null;
	public UILabel txtObtainGold = null;
	public UILabel txtNewUserGold = null;
	
	
	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
	}

	protected  void OnDestroy()
	{
	
	}


	/// <summary>
	/// The argument order differs from the label order: new gold comes second but is written last.
	/// </summary>
	public void UpdateItemTradeProfitReward(uint oldGold,uint newGold,uint tradeGold,uint taxGold,uint getGold)
	{
		if (txtoldGold != null)
		{
			txtoldGold.text = NUtil.GetMoneyString(oldGold.ToString());
		}
		
		if (txtTradeGold != null)
		{
			txtTradeGold.text = NUtil.GetMoneyString(tradeGold.ToString());
		}
		
		if (txtTaxGold != null)
		{
			txtTaxGold.text = NUtil.GetMoneyString(taxGold.ToString());
		}
		
		if (txtObtainGold != null)
		{
			txtObtainGold.text = NUtil.GetMoneyString(getGold.ToString());
		}

		if (txtNewUserGold != null)
		{
			txtNewUserGold.text = NUtil.GetMoneyString(newGold.ToString());
		}
	}
}
