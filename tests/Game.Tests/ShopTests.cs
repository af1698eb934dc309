/*
 * Tests of the shop against a fake game server: Start resets the frame world, points the session
 * at the fake and spawns the data, user and shop singletons. Each test registers canned replies by
 * request name, then seeds product rows (Product) or owned instances (Owned). It then starts a
 * session coroutine and pumps frames until some shop or user state changes. Assertions read the
 * requests the fake recorded and the balances or flags left on the singletons. Start must run
 * first, since Product and Owned reach the singletons through sm_Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

// Shop, gold exchange and cash billing. Package shop. Summon shop and lottery.
public class ShopTests
{
	// Product rows as LoadShopData would add them to its (private) product table.
	static NProductData Product(int index, NProductType type, NShopPage page = NShopPage.ShopPage_Jewel, int waitMin = 0, int maxBuy = 0)
	{
		NProductData data = new NProductData { m_ProductIndex = index, m_ProductType = type, m_ShopPage = page, m_waitMin = waitMin, m_maxBuy = maxBuy };
		// Reads the private map off the NDataManager spawned by Start; assigning by index replaces
		// any row already there, so a repeated index keeps only the last.
		var map = (Dictionary<int, NProductData>)typeof(NDataManager).GetField("m_ProductDataMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NDataManager.sm_Instance);
		map[index] = data;
		return data;
	}

	static GameServerFake Start()
	{
		// Reset drops the previous test's objects; the session gets the fake's URL before the
		// managers spawn, so their requests reach the fake.
		Frames.Reset();
		GameServerFake server = new GameServerFake();
		Frames.Spawn<NSession>().Set_UDW_Gameserver(server.Url);
		Frames.Spawn<NConstants>();
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NUserInstance>();
		Frames.Spawn<NShopInven>();
		Frames.Spawn<NShopPackageInven>();
		return server;
	}

	static NProductInstance Owned(int index, int buyCount = 0)
	{
		// Builds the instance from a NetShopInfo row and stores it under its index without any
		// request; an existing instance at that index is replaced.
		NProductInstance inst = new NProductInstance(new NetShopInfo { ProductId = index, BuyCount = buyCount });
		NShopInven.sm_Instance.ProductInstMap[index] = inst;
		return inst;
	}

	[Fact]
	public void ShopLoadsItsProductsAndAPurchaseSetsBalancesAndRefetchesLimitedOnes()
	{
		using (GameServerFake server = Start())
		{
			Product(500, NProductType.LimitCountDay, NShopPage.ShopPage_Jewel, maxBuy: 3);
			// The reply lists 500 and 501, but only 500 has a product row, so the keys check below
			// shows a row without data is left out.
			server.On("ShopProductInfo", req => new { mileage = 40, shopInfo = new[] { new { ProductId = 500, BuyCount = 1 }, new { ProductId = 501, BuyCount = 0 } } });
			server.On("ShopPurchase", req => new { product_id = 500, after_gold = 1200, after_jewel = 30, productInfo = new { ProductId = 500, BuyCount = 2 } });

			Frames.Spawn<NShopManager>();
			// DirtyFlag is cleared once the ShopProductInfo reply has been applied.
			Frames.RunUntil(() => !NShopInven.sm_Instance.DirtyFlag);
			Assert.Equal(new[] { 500 }, NShopInven.sm_Instance.ProductInstMap.Keys);
			Assert.Equal(40u, NUserInstance.sm_Instance.Mileage);

			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(NShopInven.sm_Instance.FindProductInst(500), false));
			// Buying the LimitCountDay product sends a second ShopProductInfo; waiting for that
			// count of 2 with the flag clear means the refetch has finished before balances are
			// read.
			Frames.RunUntil(() => server.Requests.Count(r => r.Key == "ShopProductInfo") == 2 && !NShopInven.sm_Instance.DirtyFlag);

			Assert.Equal(500, (int)server.Request("ShopPurchase")["product_id"]);
			Assert.Equal(1200u, (uint)NUserInstance.sm_Instance.Gold);
			Assert.Equal(30u, NUserInstance.sm_Instance.Ruby);
		}
	}

	[Fact]
	public void ExchangeGoldTakesBothBalancesFromTheServer()
	{
		using (GameServerFake server = Start())
		{
			NUserInstance.sm_Instance.Ruby = 100;
			server.On("ExchangeGold", req => new { userRuby = 90, userGold = 5000 });

			// Spends 10 rubies; the wait ends when gold matches the reply's userGold of 5000.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ExchangeGold(10, null));
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 5000);

			Assert.Equal(10, (int)server.Request("ExchangeGold")["spendRubyNum"]);
			Assert.Equal(90u, NUserInstance.sm_Instance.Ruby);
		}
	}

	[Fact]
	public void CashPurchaseReachesTheServerOnlyOnceTheStoreHasBeenPaid()
	{
		using (GameServerFake server = Start())
		{
			// Runs before the purchase ID request so the billing manager is set up when the
			// store's completion arrives.
			NInAppBillingManager.init();
			server.On("ShopRequestPurchaseID", req => new { purchase_seq = 77, market_productid = "ruby_pack" });
			server.On("ShopPurchase", req => new { after_jewel = 600 });

			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopRequestPurchaseID(900));
			Frames.RunUntil(() => server.Request("ShopRequestPurchaseID") != null);
			int frames = 0;
			// A bounded wait of 30 frames; no ShopPurchase in that time shows the server call
			// waits on the store's payment.
			Frames.RunUntil(() => ++frames > 30);
			Assert.Null(server.Request("ShopPurchase"));
			Assert.Equal(0u, NUserInstance.sm_Instance.Ruby);

			// DeveloperPayload "77" and SKU "ruby_pack" match the purchase_seq and
			// market_productid from ShopRequestPurchaseID; the ShopPurchase below carries them as
			// purchase_seq and store_prod_id.
			AndroidInAppPurchaseManager.CompletePurchaseForTest(new GooglePurchaseTemplate { SKU = "ruby_pack", DeveloperPayload = "77", OrderId = "order-1" });
			Frames.RunUntil(() => NUserInstance.sm_Instance.Ruby == 600);

			var purchase = server.Request("ShopPurchase")["purchase"];
			Assert.Equal(77, (int)purchase["purchase_seq"]);
			Assert.Equal("ruby_pack", (string)purchase["store_prod_id"]);
		}
	}

	[Fact]
	public void FailedCashPurchaseKeepsTheReceiptUnlessTheServerAlreadyHoldsIt()
	{
		using (GameServerFake server = Start())
		{
			// Emptied so the inventory holds only this test's two receipts.
			AndroidInAppPurchaseManager.Client.Inventory.Purchases.Clear();
			NInAppBillingManager.init();
			// The error reply opens the game's message box, so its prefab file is there to load.
			Frames.Spawn<AssetLoader>().m_TotalPackage = true;
			Frames.PrefabFiles("Prefabs/UI/MsgBox/NOkMessageBoxPreFab");
			Frames.Spawn<NShopManager>();
			GooglePurchaseTemplate refused = new GooglePurchaseTemplate { SKU = "gem_a", DeveloperPayload = "5", OrderId = "order-a" };
			GooglePurchaseTemplate held = new GooglePurchaseTemplate { SKU = "gem_b", DeveloperPayload = "6", OrderId = "order-b" };
			// This error reply also carries after_jewel 999; ruby staying 0 at the end shows that
			// value is not applied.
			server.On("ShopPurchase", req => new { ret_code = (int)WebResultCode.ERROR_SHOP_RECEIPT_KEY, after_jewel = 999 });

			AndroidInAppPurchaseManager.CompletePurchaseForTest(refused);
			Frames.RunUntil(() => server.Request("ShopPurchase") != null);
			int frames = 0;
			Frames.RunUntil(() => ++frames > 30);
			// The reply is swapped before the second receipt; with ERROR_SHOP_OVERLAP_RECEIPT the
			// held receipt leaves the inventory, ending the wait, while the refused one stays.
			server.On("ShopPurchase", req => new { ret_code = (int)WebResultCode.ERROR_SHOP_OVERLAP_RECEIPT });
			AndroidInAppPurchaseManager.CompletePurchaseForTest(held);
			Frames.RunUntil(() => !AndroidInAppPurchaseManager.Client.Inventory.Purchases.Contains(held));

			Assert.Contains(refused, AndroidInAppPurchaseManager.Client.Inventory.Purchases);
			Assert.Equal(0u, NUserInstance.sm_Instance.Ruby);
		}
	}

	[Fact]
	public void RestrictCountRefetchesShopInfoOnlyForLimitedProducts()
	{
		using (GameServerFake server = Start())
		{
			Product(1, NProductType.Normal);
			Product(2, NProductType.LimitCountWeek, maxBuy: 1);
			// Index 3 exists only in the cash list, with no product row, and DirtyFlag starts
			// false so any refetch would show.
			NShopInven.sm_Instance.NetCashProductInfoList = new List<NetCashProductInfo> { new NetCashProductInfo { shop_index = 3, sell_restrict_cnt = 0 } };
			NShopInven.sm_Instance.DirtyFlag = false;

			NShopInven.sm_Instance.UpdateRestrictCount(1);
			NShopInven.sm_Instance.UpdateRestrictCount(3);
			// Neither a Normal product nor a cash-only index marks the shop info for a refetch.
			Assert.False(NShopInven.sm_Instance.DirtyFlag);

			NShopInven.sm_Instance.UpdateRestrictCount(2);
			// The LimitCountWeek product sets DirtyInfoFlag; the following wait sees a
			// ShopProductInfo request go out and DirtyFlag clear.
			Assert.True(NShopInven.sm_Instance.DirtyInfoFlag);
			Frames.RunUntil(() => server.Request("ShopProductInfo") != null && !NShopInven.sm_Instance.DirtyFlag);
		}
	}

	[Fact]
	public void PackageShopCountsTheArchivePackagesAsBoughtOnceThePurchaseAddsTheLast()
	{
		using (GameServerFake server = Start())
		{
			int[] packages = { NShopPackageInven.PRODUCT_ADVENTURE, NShopPackageInven.PRODUCT_LEVEL, NShopPackageInven.PRODUCT_DAILY_RUBY, NShopPackageInven.PRODUCT_DAILY_GOLD, NShopPackageInven.PRODUCT_7DAY };
			foreach (int index in packages)
				Product(index, NProductType.Cash, NShopPage.ShopPage_Package);
			// Only the first four of the five packages are owned, so the archive check is false
			// until the purchase reply adds PRODUCT_7DAY.
			foreach (int index in packages.Take(4))
				Owned(index);
			Assert.False(NShopPackageInven.sm_Instance.IsBuyArchivePackage());
			server.On("ShopPurchase", req => new { product_id = NShopPackageInven.PRODUCT_7DAY, productInfo = new { ProductId = NShopPackageInven.PRODUCT_7DAY, BuyCount = 1 } });

			// The instance is built from the data row, not taken from the inventory; the reply's
			// productInfo is what puts it there.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(new NProductInstance(NDataManager.sm_Instance.FindProductData(NShopPackageInven.PRODUCT_7DAY)), false));
			Frames.RunUntil(() => NShopInven.sm_Instance.FindProductInst(NShopPackageInven.PRODUCT_7DAY) != null);

			Assert.True(NShopPackageInven.sm_Instance.IsBuyArchivePackage());
		}
	}

	[Fact]
	public void SummonShopLoadsFreeSummonsAndTenCardPurchaseOpensTheTenCardLottery()
	{
		using (GameServerFake server = Start())
		{
			// Cooldown 240 minutes; the reply below starts it 241 minutes back, so the free hero
			// summon is ready.
			Product(NShopInven.m_HighHero_1_Free_Index, NProductType.CoolTimeFirstBuy, NShopPage.ShopPage_CardLottery, waitMin: 240);
			Product(NShopInven.m_HighHero_10_Index, NProductType.Normal, NShopPage.ShopPage_CardLottery);
			// A card row for 3001 so the ten reward packages below can be turned into cards.
			NDataManager.sm_Instance.DATA_CARD_MAP[3001] = new NCardData { m_CardIndex = 3001 };
			DateTime now = DateTime.Now;
			server.On("ShopProductInfo", req => new { shopInfo = new[] {
				new { ProductId = NShopInven.m_HighHero_1_Free_Index, BuyCount = 1, StartCooltime = now.AddMinutes(-241).ToUniversalTime() },
				new { ProductId = NShopInven.m_HighHero_10_Index, BuyCount = 0, StartCooltime = now.ToUniversalTime() } } });
			server.On("ShopPurchase", req => new { product_id = NShopInven.m_HighHero_10_Index,
				packages = Enumerable.Range(1, 10).Select(i => new { RewardReposit = (int)NRewardReposit.CardInven, RewardIndex = 3001, RewardGuid = i, RewardCount = 1 }) });

			Frames.Spawn<NSummonShopManager>();
			Frames.RunUntil(() => NShopInven.sm_Instance.FindProductInst(NShopInven.m_HighHero_10_Index) != null);

			Assert.True(NShopInven.sm_Instance.IsFreeSummonHeroProduct());
			// No item summon product exists in this test, so the item check is false.
			Assert.False(NShopInven.sm_Instance.IsFreeSummonItemProduct());

			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(NShopInven.sm_Instance.FindProductInst(NShopInven.m_HighHero_10_Index), false));
			// Ten CardInven rewards with guids 1 to 10 fill m_TryShopCards, and the purchase sets
			// the ten-card lottery as the next scene.
			Frames.RunUntil(() => NShopInven.sm_Instance.m_TryShopCards.Count == 10);

			Assert.Equal(NSceneStage.SceneStage_LotteryCard_10, NSession.sm_Session.ToSceneStage);
		}
	}

	[Fact]
	public void FreeSummonIsReadyExactlyWhenTheCooldownEnds()
	{
		using (GameServerFake server = Start())
		{
			Product(NShopInven.m_LowItem_1_Free_Index, NProductType.CoolTimeFirstBuy, waitMin: 60);
			Product(NShopInven.m_LowDevil_Free_Index, NProductType.CoolTimeFirstBuy, waitMin: 60);
			NProductInstance item = Owned(NShopInven.m_LowItem_1_Free_Index);
			NProductInstance devil = Owned(NShopInven.m_LowDevil_Free_Index);
			// Cooldown starts are set relative to the session's server time and stored as UTC.
			DateTime now = NSession.sm_Session.GetServerTimeNow();

			// With a 60-minute wait, 59 minutes elapsed is not ready and 61 is; the overall check
			// stays false while the item summon is not ready, even with the devil one ready.
			item.BaseInfo.StartCooltime = now.AddMinutes(-59).ToUniversalTime();
			devil.BaseInfo.StartCooltime = now.AddMinutes(-61).ToUniversalTime();
			Assert.False(NShopInven.sm_Instance.IsFreeSummonItemProduct());
			Assert.True(NShopInven.sm_Instance.IsFreeSummonDevilProduct());
			Assert.False(NShopInven.sm_Instance.IsFreeSummonProduct());

			// 60 minutes and one second elapsed makes the item summon ready, and with it the
			// overall check.
			item.BaseInfo.StartCooltime = now.AddMinutes(-60).AddSeconds(-1).ToUniversalTime();
			Assert.True(NShopInven.sm_Instance.IsFreeSummonItemProduct());
			Assert.True(NShopInven.sm_Instance.IsFreeSummonProduct());
		}
	}
}
