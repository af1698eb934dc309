/*
 * Game code runs in-process here: Frames.Reset clears the scene, GameServerFake answers each
 * request by name and records it, and DialogShell collects notices. In the server tests, NSession
 * is pointed at the fake's Url before any request, so every call reaches it.
 */
using UnityEngine;
using Xunit;

// Options. Coupons, the push switches sent to the server, and the settings kept in PlayerPrefs.
public class OptionTests
{
	[Fact]
	public void CouponSubmitSendsTheLoginPlatformAndShowsTheServersVerdict()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			DialogShell.Open();
			// The platform is set as a login code, and the request is expected to carry
			// Coupon_platformCode.forKakao, which is a different enum.
			NConfigManager.LoginPlatformCode = (int)PlatformCode.Kakao;
			NGameOptionCouponDlg dlg = Frames.Spawn<NGameOptionCouponDlg>();
			dlg.m_UiCoupon = Frames.Spawn<UIInput>();
			dlg.m_TxResult = Frames.Spawn<UILabel>();
			dlg.m_UiCoupon.value = "GIFT-1";
			// OutputString is itself JSON text. A nonzero Code puts Msg in the result label in
			// red.
			server.On("CouponReward", req => new { OutputString = "{\"Code\":3,\"Msg\":\"Used already\"}" });

			dlg.OnClick_Submit();
			// Submitting does not finish at once, so frames are pumped until the reply has been
			// handled.
			Frames.RunUntil(() => dlg.m_TxResult.text == "Used already");
			Assert.Equal(Color.red, dlg.m_TxResult.color);
			Assert.Equal("GIFT-1", (string)server.Request("CouponReward")["coupon"]);
			Assert.Equal((int)Coupon_platformCode.forKakao, (int)server.Request("CouponReward")["platform_code"]);

			// Code 0 is a success: the localized text, in white, and a notice.
			server.On("CouponReward", req => new { OutputString = "{\"Code\":0,\"Msg\":\"ok\"}" });
			dlg.OnClick_Submit();
			Frames.RunUntil(() => dlg.m_TxResult.text == "Label_Coupon_Success");
			Assert.Equal(Color.white, dlg.m_TxResult.color);
			Assert.Contains("Label_Coupon_Success", DialogShell.Notices());
		}
	}

	[Fact]
	public void PushSwitchesAreSentAsOneCodeForPushAndSms()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			DialogShell.Open();
			NConfigManager.pushDay = 0;
			NConfigManager.pushNight = 1;

			// Process_PushOption is a coroutine, so it needs StartCoroutine and pumped frames. Its
			// end shows as the single notice.
			session.StartCoroutine(session.Process_PushOption(NConfigManager.pushNight));
			Frames.RunUntil(() => DialogShell.Notices().Length == 1);

			// With day off and night on, push and sms both get OnlyNight.
			Assert.Equal((int)PushRecvCode.OnlyNight, (int)server.Request("PushOption")["push"]);
			Assert.Equal((int)PushRecvCode.OnlyNight, (int)server.Request("PushOption")["sms"]);
			Assert.Equal("Message_Push_Accept", DialogShell.Notices()[0]);
		}
	}

	[Fact]
	public void SettingsAreKeptAsTextAndNumbersAndReadBackInRange()
	{
		Frames.Reset();
		NConfigManager.MuteEffect = true;
		// The flag is stored as the text "True", and the stored text "0" reads back as false.
		Assert.Equal("True", PlayerPrefs.GetString("N_EFFECT_MUTE"));
		Assert.True(NConfigManager.MuteEffect);
		PlayerPrefs.SetString("N_EFFECT_MUTE", "0");
		Assert.False(NConfigManager.MuteEffect);
		// On freshly reset prefs, the user is not logged in and auto sign-in is on.
		Assert.False(NConfigManager.IsUserLogined);
		Assert.True(NConfigManager.IsAutoSignIn);

		// The last deck stays a troop number 1..4 both ways.
		NConfigManager.LastDeck = 9;
		Assert.Equal(4, NConfigManager.LastDeck);
		PlayerPrefs.SetInt("N_LAST_DECK", -3);
		Assert.Equal(1, NConfigManager.LastDeck);

		NConfigManager.LastClinetV = 1203;
		// The version is kept as text, and text that is not a number reads back as 0.
		Assert.Equal(1203ul, NConfigManager.LastClinetV);
		PlayerPrefs.SetString("N_CLIENT_V", "x12");
		Assert.Equal(0ul, NConfigManager.LastClinetV);
	}
}
