/*
 * Runs the item trade stage end to end against one fake server that serves both the game and the
 * trade URL. Singletons are kept across scene loads, Resources.Register builds minimal row and
 * dialog prefabs, and the scene builder wires the manager, market list and my-trade panel into a
 * root GUI. ChangeStage loads the scene, which asks for the weapon list. A row tap and the buy
 * dialog then buy listing 2, and the my-listings tab loads a sold listing whose tap collects its
 * profit. Each step waits on a visible change, such as gold or a row count, before asserting.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The item trade stage as the program joins it: the market list the screen asks for, buying
// a listing from the screen, and collecting a sold listing's gold from the "my listings" tab.
public class ItemTradeStageTests
{
	/// <summary>
	/// false for worldPositionStays keeps the child's local transform rather than its world
	/// position.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static NetTradeProductInfo Listing(string seq, uint price, byte sold = 0)
	{
		// Every listing wraps the same item, seq 1 of index 100, and expires one day after it is
		// made.
		return new NetTradeProductInfo { ProductSeq = seq, ProductPrice = price, SalesCompleted = sold, ExpireDate = DateTime.Now.AddDays(1), ItemInfo = new NetItemInfo { item_seq = 1, item_index = 100, item_count = 1 } };
	}

	[Fact]
	public void BuyingFromTheMarketScreenAndCollectingASoldListing()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			// The trade server URL is set apart from the game server's; here both point at the
			// same fake.
			session.SetTradeServerUrl(server.Url);
			Frames.Spawn<NDataManager>();
			Frames.Spawn<NUserInstance>();
			Frames.Spawn<NItemInven>();
			NItemTradeInven trade = Frames.Spawn<NItemTradeInven>();
			DialogShell.Open();
			// Keeps these objects alive through the scene load that ChangeStage triggers.
			foreach (Component c in new Component[] { session, NDataManager.sm_Instance, NUserInstance.sm_Instance, NItemInven.sm_Instance, trade, AssetLoader.sm_Instance })
				UnityEngine.Object.DontDestroyOnLoad(c.gameObject);
			NDataManager.sm_Instance.DATA_ITEM_MAP[100] = new NItemData { m_ItemIndex = 100, m_MaterialKey = 100, m_ItemType = NItemType.Weapon, m_ItemGrade = 1, m_ItemUseType = NItemUseType.Permanent, m_ItemCountMax = 1 };
			NUserInstance.sm_Instance.Gold = 1000;
			// Two listings, at 300 and 500; the second row is the one bought.
			server.On("TradeProductList", req => new { count = 2, productList = new[] { Listing("1", 300), Listing("2", 500) } });
			server.On("TradeProductBuy", req => new { after_gold = 500 });
			server.On("TradeProductMyList", req => new { productList = new[] { Listing("9", 700, 1) } });
			// The profit reply gives 630 after 70 tax, and the test expects gold to go from 500 to
			// 500 + 630 = 1130. getGold is therefore added, unlike the buy reply's after_gold,
			// which sets gold.
			server.On("TradeProductProfit", req => new { getGold = 630, tax = 70 });

			Resources.Register("test/TradeRow", () =>
			{
				GameObject row = new GameObject("TradeRow");
				// A market row needs NUpdateItemInfo with a price label and a UIButton, since the
				// test reads the price text and fires onClick.
				row.AddComponent<NUpdateItemInfo>().m_TxSellPrice = Child(row, "Price").AddComponent<UILabel>();
				row.AddComponent<UIButton>();
				return row;
			});
			Resources.Register("test/TradeBuyDlg", () => new GameObject("BuyDlg").AddComponent<NPanelItemTradeProductInfoDlg>().gameObject);
			Resources.Register("test/MyTradeRow", () =>
			{
				NMyItemTradeObjectGui row = new GameObject("MyRow").AddComponent<NMyItemTradeObjectGui>();
				row.m_SoldObj = Child(row.gameObject, "Sold");
				return row.gameObject;
			});
			Resources.Register("test/MyTradeList", () =>
			{
				NPanelMyItemTradeListGui list = new GameObject("MyList").AddComponent<NPanelMyItemTradeListGui>();
				list.mGrid = Child(list.gameObject, "Grid").AddComponent<UIGrid>();
				// The list loads the row prefab registered just above, so that registration must
				// come first.
				list.mChildPrefab = (GameObject)Resources.Load("test/MyTradeRow", typeof(GameObject));
				return list.gameObject;
			});
			Resources.Register("test/ProfitDlg", () =>
			{
				NPanelItemTradeProfitRewardDlg dlg = new GameObject("Profit").AddComponent<NPanelItemTradeProfitRewardDlg>();
				dlg.txtObtainGold = Child(dlg.gameObject, "Obtain").AddComponent<UILabel>();
				return dlg.gameObject;
			});
			NSceneItemTradeRootGui root = null;
			SceneManager.RegisterScene("sceneItemTrade", () =>
			{
				// The manager gets the profit dialog prefab whose label the last assert reads.
				new GameObject("ItemTrade").AddComponent<NItemTradeManager>().m_ProfitRewardDlgPrefab = (GameObject)Resources.Load("test/ProfitDlg", typeof(GameObject));
				NItemTradeListGui list = new GameObject("Market").AddComponent<NItemTradeListGui>();
				list.mGrid = Child(list.gameObject, "Grid").AddComponent<UIGrid>();
				list.mChildPrefab = (GameObject)Resources.Load("test/TradeRow", typeof(GameObject));
				list.m_ProductInfoDlgPrefab = (GameObject)Resources.Load("test/TradeBuyDlg", typeof(GameObject));
				NMyTradeInfoGui my = new GameObject("MyTrade").AddComponent<NMyTradeInfoGui>();
				my.m_ItemTradeInfoGuiFrame = Child(my.gameObject, "Frame").AddComponent<UIWidget>();
				my.m_PanelMyTradeListObj = (GameObject)Resources.Load("test/MyTradeList", typeof(GameObject));
				root = new GameObject("TradeRoot").AddComponent<NSceneItemTradeRootGui>();
				root.m_ItemTradeList = list;
				root.m_MyTradeInfo = my;
			});

			// The lobby's trade button.
			session.CurrentStage = NSceneStage.SceneStage_Lobby;
			// With the lobby as the current stage, this loads sceneItemTrade; the wait needs both
			// the root and the two rows built from the list reply.
			NManagerBase.ChangeStage(NSceneStage.SceneStage_ItemTrade);
			Func<NUpdateItemInfo[]> marketRows = () => root.m_ItemTradeList.mGrid.GetComponentsInChildren<NUpdateItemInfo>();
			Frames.RunUntil(() => root != null && marketRows().Length == 2);
			Assert.Equal(NSceneStage.SceneStage_ItemTrade, session.CurrentStage);
			Assert.Equal((int)NItemTradeCategory.Weapons, (int)server.Request("TradeProductList")["itemTradeCategory"]);
			Assert.Equal("500", marketRows()[1].m_TxSellPrice.text);

			// Tapping the second listing opens the buy dialog; buying takes it off the screen.
			EventDelegate.Execute(marketRows()[1].GetComponent<UIButton>().onClick);
			// The buy goes through the dialog singleton opened by the row tap. after_gold of 500
			// sets gold (1000 - 500), and the bought listing leaves both the rows and
			// m_ItemTradeProductMap.
			NPanelItemTradeProductInfoDlg.sm_Instance.OnClick_BuyTradeProduct();
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 500 && marketRows().Length == 1);
			Assert.Equal(2L, (long)server.Request("TradeProductBuy")["product_seq"]);
			Assert.Equal(new[] { "1" }, trade.m_ItemTradeProductMap.Select(p => p.ProductSeq));

			// The "my listings" tab shows the sold listing; tapping it collects the sale.
			root.OnChangeToggle_TradePage((int)NSceneItemTradeRootGui.TabPage.MyTradePage);
			Func<NMyItemTradeObjectGui[]> myRows = () => root.m_MyTradeInfo.m_ItemTradeInfoGuiFrame.GetComponentsInChildren<NMyItemTradeObjectGui>();
			Frames.RunUntil(() => myRows().Length == 1);
			// SalesCompleted of 1 turns on the row's sold marker.
			Assert.True(myRows()[0].m_SoldObj.activeSelf);
			myRows()[0].OnClick_TradeProduct();
			Frames.RunUntil(() => NUserInstance.sm_Instance.Gold == 1130);
			Assert.Equal(9L, (long)server.Request("TradeProductProfit")["product_seq"]);
			Assert.Equal(0, trade.GetMyTradeCount());
			// Collecting removes the listing from the trade inventory's count and from the tab's
			// rows; the dialog label shows 630 formatted by NUtil.GetMoneyString.
			Assert.Empty(myRows());
			Assert.Equal(NUtil.GetMoneyString("630"), UnityEngine.Object.FindObjectOfType<NPanelItemTradeProfitRewardDlg>().txtObtainGold.text);
		}
	}
}
