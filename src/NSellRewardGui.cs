/*
 * Sell result panel showing gold before and after a sale and the difference; Start registers it in
 * sm_Instance and OnDestroy clears it.
 */
using UnityEngine;

public class NSellRewardGui : NPanelGuiBase
{
	public static NSellRewardGui		sm_Instance = null;	// singleton 인스턴스 포인터
	public	UILabel	txtOldUserGold;							// 판매 전 소지금
	public	UILabel	txtNewUserGold;							// 판매 후 소지금
	public	UILabel	txtOptainUserGold;						// 판매로 얻는 소지금

	public	long m_oldGold;                                 // 판매 전 보유 소지금 획득
	
	protected override void Start() 
	{
		base.Start();
		sm_Instance = this;
	}

	protected override void OnDestroy() 
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	// 이후:판매 전 소지금, 이후:판매 후 획득 소지금
	public void UpdateSellItemResult(long oldUserGold, long newUserGold)
	{
		// Kept for the one-argument overload. Gained gold is new minus old, e.g. 1000 to 1500
		// shows 500, and a drop shows a negative amount.
		m_oldGold = oldUserGold;
		long sellResultGold = newUserGold - m_oldGold;
      
		if( txtOldUserGold != null )
		{
			txtOldUserGold.text = NUtil.GetMoneyString(oldUserGold.ToString());
		}
		if( txtNewUserGold != null )
		{
			txtNewUserGold.text = NUtil.GetMoneyString(newUserGold.ToString());
		}
		if( txtOptainUserGold != null )
		{
			txtOptainUserGold.text = NUtil.GetMoneyString(sellResultGold.ToString());
		}
	}

	/// <summary>
	/// Uses m_oldGold from the last two-argument call, which is 0 if that call never ran.
	/// </summary>
	public void UpdateSellItemResult(long newUserGold)
	{
		long sellResultGold = newUserGold - m_oldGold;
      
		if( txtOldUserGold != null )
		{
			txtOldUserGold.text = NUtil.GetMoneyString(m_oldGold.ToString());
		}
		if( txtNewUserGold != null )
		{
			txtNewUserGold.text = NUtil.GetMoneyString(newUserGold.ToString());
		}
		if( txtOptainUserGold != null )
		{
			txtOptainUserGold.text = NUtil.GetMoneyString(sellResultGold.ToString());
		}
	}
}
