/*
 * Builds two Unity views by hand and checks what they show: a raid boss info panel given a raid's
 * seq and index, and the survival select screen, whose Start button opens a ready panel. Each test
 * resets the frame world, opens the dialog shell, spawns only the managers its view reads and
 * registers the prefab files before instantiating from Resources.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Versus and PvE fights from their screens: the raid boss named by its stage's troop, the survival screen's start.
public class PvpFightTests
{
	[Fact]
	public void TheRaidBossIsTheClassNineCardOfItsStagesFirstTroop()
	{
		// Reset clears whatever earlier tests spawned, so singletons such as the session start
		// fresh.
		Frames.Reset();
		DialogShell.Open();
		Frames.Spawn<NSession>();
		Frames.PrefabFiles("bundle/gui/raid/NUpdateRaidBossInfoPreFab");
		Frames.LoadTables(); // Raid.xml names stage 8001, whose first troop holds the boss

		NUpdateRaidBossInfo boss = ((GameObject)Object.Instantiate(Resources.Load("bundle/gui/raid/NUpdateRaidBossInfoPreFab", typeof(GameObject)))).GetComponent<NUpdateRaidBossInfo>();
		// The assertion follows with no frame run, so the boss card is expected to be in place
		// once this setter returns.
		boss.RaidInfo = new NetRaidInfo { RaidSeq = 501, RaidIdx = 1, EndDateTime = System.DateTime.Now.AddDays(1) };
		Assert.Equal("Red Dragon", boss.m_CardInfo.Card_Data.GetCardNameNS());
	}

	[Fact]
	public void TheSurvivalScreensStartOpensTheGameReadyPanel()
	{
		Frames.Reset();
		DialogShell.Open();
		Frames.Spawn<NDataManager>();
		Frames.Spawn<NSurvivalInven>();
		// Card index 1 is put in the data map before the card instance that names it is built.
		NDataManager.sm_Instance.DATA_CARD_MAP[1] = new NCardData { m_CardIndex = 1, m_InitGrade = 1 };
		NCardTroopInven troops = Frames.Spawn<NCardTroopInven>();
		troops.TroopDic.TroopJoin(new NCardInstance(new NCardInfo { card_seq = 50, card_index = 1,
			card_troop_info = new System.Collections.Generic.List<NetCardTroopInfo> { new NetCardTroopInfo { troop_type = TroopType.Troop_DeathTemple, troop_no = NTroopsNo.TroopsNo_1, troop_slot = 1 } } }));
		Frames.PrefabFiles("bundle/gui/survival/NSceneSurvivalSelectRootGuiPreFab", "bundle/gui/survival/NSurvivalRankObjGuiPreFab", "bundle/gui/raid/NPanelGameReadyGuiPreFab");
		GameObject root = (GameObject)Object.Instantiate(Resources.Load("bundle/gui/survival/NSceneSurvivalSelectRootGuiPreFab", typeof(GameObject)));

		// The button is found by name among all buttons, inactive ones included, and clicked
		// directly; one frame lets the panel appear, and Single requires exactly one ready panel.
		root.GetComponentsInChildren<UIButton>(true).First(b => b.name == "Start").OnClick();
		EngineLoop.RunFrame();
		NPanelGameReadyGui ready = Object.FindObjectsOfType<NPanelGameReadyGui>().Single();
		Assert.Equal("Label_Survival_Ready", ready.GetComponentsInChildren<UILabel>(true).First(l => l.name == "Title").text);
	}
}
