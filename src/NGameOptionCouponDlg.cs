/*
 * Lets the player type a coupon code and hands it to a session coroutine for redemption, together
 * with a coupon platform value derived from the login platform and an OS name. The static instance
 * is set on Awake and cleared on destroy, so other code can reach the open dialog. SetResultMsg
 * shows an outcome in white for code 0 and in red for any other code.
 */
using UnityEngine;

/// <summary>
/// 옵션
/// </summary>
public class NGameOptionCouponDlg : NGuiBase
{
	public static NGameOptionCouponDlg sm_Instance = null;
	
	public UIInput m_UiCoupon = null;
	public UILabel m_TxResult = null;


	// Unity Function //////////////////////////////////////////////////////

	protected virtual void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
        
		if (null != m_TxResult)
		{
			m_TxResult.text = string.Empty;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}


	// User Function ////////////////////////////////////
	public void SetResultMsg(int code, string msg)
    {
		if (null != m_TxResult)
        {
			if (code == 0)
			{
				m_TxResult.color = Color.white;
			}
			else
			{
				m_TxResult.color = Color.red;
			}
			
			m_TxResult.text = msg;
        }
    }

	public void OnClick_Submit()
	{
		// A missing input field or blank text sends nothing.
		if(null == m_UiCoupon || string.IsNullOrEmpty(m_UiCoupon.value))
        {
            return;
        }

		// Starts as None, so Guest and any login code not listed below are submitted with no
		// coupon platform.
		Coupon_platformCode platform = Coupon_platformCode.None;
		PlatformCode platformCode = (PlatformCode)NConfigManager.LoginPlatformCode;
		switch (platformCode)
		{
			case PlatformCode.AOS:
				platform = Coupon_platformCode.GooglePlay;
				break;
			case PlatformCode.Kakao:
				platform = Coupon_platformCode.forKakao;
				break;
			case PlatformCode.Line:
			// Both login codes map to the same coupon platform value.
			case PlatformCode.Band:
				platform = Coupon_platformCode.withNaver;
				break;
			case PlatformCode.FaceBook:
				platform = Coupon_platformCode.Facebook;
				break;
			case PlatformCode.Dev:
				platform = Coupon_platformCode.OneAccount;
				break;
			case PlatformCode.IOS:
				platform = Coupon_platformCode.GameCenter;
				break;
			case PlatformCode.Guest:
				platform = Coupon_platformCode.None;
				break;
		}


		string coupon = m_UiCoupon.value;
		string os = "Etc";
		// OS codes not listed below keep the default "Etc".
		OSCode os_code = NApplication.GetOScode();
		switch (os_code)
		{
			case OSCode.Android:
				os = "Android";
				break;
			case OSCode.iOs:
				os = "iOS";
				break;
			case OSCode.Tizen:
				os = "Tizen";
				break;
			case OSCode.Windows:
				os = "Windows";
				break;
			case OSCode.Etc:
				os = "Etc";
				break;
		}

		if (null != NSession.sm_Session)
		{
			// The coroutine runs on the session object, so it is not tied to this dialog's
			// lifetime. Nothing is sent if no session exists.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CouponReward(coupon, platform, os));
		}
	}
}
