/*
 * Drives the lobby's event dialog through a hand-built dialog prefab and a fake game server. The
 * test registers the prefabs and seeds the event inventory with two in-date events before the
 * lobby opens the dialog. It then arms the EventClear and EventThrowDice replies, taps each page's
 * button and waits until the reply's numbers show on that page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The event dialog opened from the lobby, its tabs and pages, and their requests.
public class EventDialogTests
{
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the child's local transform as set, rather than its world position.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// The dialog prefab (a tab template wired to OnClick_Tab as in the prefab) and the prefab files of the two pages used here.
	static void RegisterPrefabs()
	{
		// The factory builds the dialog each time its path is loaded: a tab grid, a page parent, a
		// caption and a tab template.
		Resources.Register("bundle/gui/event/NEventDlg.prefab", () =>
		{
			GameObject dlg = new GameObject("NEventDlg");
			NEventDlg gui = dlg.AddComponent<NEventDlg>();
			gui.m_TabParent = Child(dlg, "Tabs").AddComponent<UIGrid>();
			gui.m_PageParent = Child(dlg, "Pages").transform;
			gui.m_TxCaption = Child(dlg, "Caption").AddComponent<UILabel>();
			GameObject tabObj = Child(dlg, "Tab");
			UIToggle toggle = tabObj.AddComponent<UIToggle>();
			// All tabs share toggle group 7, so turning one on turns the others off.
			toggle.group = 7;
			NEventTab tab = tabObj.AddComponent<NEventTab>();
			// UIToggle.current is the toggle whose change is firing, so each tab reports its own
			// Index to the dialog.
			EventDelegate.Add(toggle.onChange, () => NEventDlg.sm_Instance.OnClick_Tab(UIToggle.current.GetComponent<NEventTab>().Index));
			gui.m_TabPrefab = tabObj;
			return dlg;
		});
		Frames.PrefabFiles("bundle/gui/event/NEventCollection", "bundle/gui/event/NEventDiceGui");
	}

	static NetEventInfo Event(NEventType type, uint num)
	{
		// Begins yesterday and ends tomorrow, so the event is in date whenever the test runs.
		return new NetEventInfo { eventType = type, eventNum = num, beginDate = DateTime.Today.AddDays(-1), endDate = DateTime.Today.AddDays(1), endHour = 23 };
	}

	// The lobby opens the dialog on the first tab's page; exchanging a tier sends EventClear and the
	// reply refreshes the count and the buttons; the dice tab's throw sends EventThrowDice and its
	// reply refreshes the dice left.
	[Fact]
	public void TheDialogOpensTheEventPagesAndTheirRepliesRefreshThem()
	{
		Frames.Reset();
		using (GameServerFake server = new GameServerFake())
		{
			NSession session = Frames.Spawn<NSession>();
			session.Set_UDW_Gameserver(server.Url);
			DialogShell.Open();
			RegisterPrefabs();
			Frames.Spawn<NDataManager>();
			NDataManager.sm_Instance.DATA_ITEM_MAP[7001] = new NItemData { m_ItemIndex = 7001 };
			NEventInven inven = Frames.Spawn<NEventInven>();
			NetEventInfo exchange = Event(NEventType.ExchangeObject, 4);
			// UserData1 is the item count the page shows: 3 items let tier 1 (2 needed) be
			// exchanged but not tier 2 (5 needed).
			exchange.UserData1 = 3;
			exchange.Data7 = 2; exchange.Data8 = 50; // tier 1: 2 items
			exchange.Data11 = 5; exchange.Data12 = 51; // tier 2: 5 items
			NetEventInfo dice = Event(NEventType.DiceGame, 2);
			// The dice page shows this value as the dice left.
			dice.UserData1 = 2;
			inven.EventInfoList = new List<NetEventInfo> { dice, exchange };

			// The reply leaves 1 item, below both tiers, so after the exchange the first row's
			// button turns off as well.
			NetEventInfo cleared = Event(NEventType.ExchangeObject, 4);
			cleared.UserData1 = 1;
			cleared.Data7 = 2; cleared.Data11 = 5;
			server.On("EventClear", req => new { netEventInfo = cleared });
			NetEventInfo thrown = Event(NEventType.DiceGame, 2);
			thrown.UserData1 = 1; thrown.UserData3 = 4;
			server.On("EventThrowDice", req => new { netEventInfo = thrown });

			Frames.Spawn<NSceneLobbyRootGui>().OnClick_SpecialEvent();
			// The wait also covers the count label, because the page fills it in after the dialog
			// appears.
			Frames.RunUntil(() => NEventDlg.sm_Instance != null && NEventDlg.sm_Instance.GetPage<NEventCollection>(NEventType.ExchangeObject) != null
				&& NEventDlg.sm_Instance.GetPage<NEventCollection>(NEventType.ExchangeObject).m_TxEventItemCount.text == "3");
			NEventDlg dlg = NEventDlg.sm_Instance;
			NEventCollection collection = dlg.GetPage<NEventCollection>(NEventType.ExchangeObject);
			Assert.True(collection.gameObject.activeSelf); // ExchangeObject (1005) sorts before DiceGame (1008)
			NEventCollectionItem[] rows = collection.m_GridItem.GetComponentsInChildren<NEventCollectionItem>();
			Assert.Equal(new[] { true, false }, rows.Select(r => r.m_BtnExchange.isEnabled));

			rows[0].OnClick_Exchange();
			Frames.RunUntil(() => collection.m_TxEventItemCount.text == "1");
			Frames.RunUntil(() => !rows[0].m_BtnExchange.isEnabled);
			var request = server.Request("EventClear");
			Assert.Equal(new[] { (int)NEventType.ExchangeObject, 4, 1 }, new[] { (int)request["eventType"], (int)request["eventNum"], (int)request["clearStep"] });

			UIToggle diceTab = dlg.m_TabParent.GetComponentsInChildren<UIToggle>().Single(t => t.GetComponent<NEventTab>().EventType == NEventType.DiceGame);
			// Turning the toggle on fires its onChange, which calls OnClick_Tab and swaps the
			// shown page.
			diceTab.value = true;
			NEventDiceGui dicePage = dlg.GetPage<NEventDiceGui>(NEventType.DiceGame);
			Assert.False(collection.gameObject.activeSelf);
			Frames.RunUntil(() => dicePage.m_TxDiceCount.text == "2");
			dicePage.OnClick_ThrowDice();
			// The throw reply's UserData1 of 1 replaces the 2 shown before.
			Frames.RunUntil(() => dicePage.m_TxDiceCount.text == "1");
			Assert.NotNull(server.Request("EventThrowDice"));
		}
	}
}
