/*
 * Holds the game's data tables in memory. For each kind of table it keeps a list of source file
 * paths and a dictionary or list of parsed records. Many of these are exposed through read-only
 * properties that hand out the live collections. Awake publishes the component through the shared
 * sm_Instance static, and OnDestroy clears that static and then calls ClearData, which drops the
 * references held in the path lists and data maps. SetDataLoadingProgress and AddLoadingProgress
 * drive the static AssetLoader progress counters: the first resets them to a given maximum and the
 * second advances them by one per call.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

public partial class NDataManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared across every NDataManager instance and survives the component's
    /// destruction; neither OnDestroy nor ClearData resets it.
    /// </summary>
    public static bool sm_LoadedComplete = false;
    /// <summary>
    /// Public fields on a MonoBehaviour are serialized, so these flags can be set per instance in
    /// the Unity Inspector, and a saved Inspector value replaces the false initializer.
    /// </summary>
    public bool m_ReadFromBin = false;
    public bool m_WriteToBin = false;
    /// <summary>
    /// Backing field for LoadComplete; outside code can read it through that property but cannot
    /// assign it.
    /// </summary>
    private bool m_LoadComplete = false;

    /// <summary>
    /// Default relative paths of the loading-list XML files; as serialized public fields, a value
    /// saved on the scene object takes precedence over these initializers.
    /// </summary>
    public string m_XmlLoadingPath = "bundle/xml/xmlLoadingList.xml";
    public string m_XmlCheckLoadingPath = "bundle/xml/xmlCheckLoadingList.xml";
    public string m_XmlMd5CheckLoadingPath = "bundle/xml/md5CheckLoadingList.xml";

    /// <summary>
    /// One list of source paths per table kind, each starting empty; ClearData later sets many of
    /// them to null, so code that appends to them must run before that.
    /// </summary>
    List<string> m_ItemDataPaths = new List<string>();
    List<string> m_CardDataPaths = new List<string>();
    List<string> m_CardEmotionPaths = new List<string>();
    List<string> m_SkillDataPaths = new List<string>();
    List<string> m_SkillFactorDataPaths = new List<string>();
    List<string> m_TroopDataPaths = new List<string>();
    List<string> m_StageDataPaths = new List<string>();
    List<string> m_BuffDataPaths = new List<string>();
    List<string> m_ProductDataPaths = new List<string>();
    List<string> m_ChanceTablePaths = new List<string>();
    List<string> m_ChanceTableDataPaths = new List<string>();
    List<string> m_CardFactorDataPaths = new List<string>();
    List<string> m_ItemCombineDataPaths = new List<string>();
    List<string> m_CutSceneDataPaths = new List<string>();
    List<string> m_ProjectileDataPaths = new List<string>();
    List<string> m_ExplosionDataPaths = new List<string>();
    List<string> m_BuffTypeDataPaths = new List<string>();
    List<string> m_ItemRecommandDataPaths = new List<string>();
    List<string> m_AbilityDataPaths = new List<string>();
    List<string> m_AchievementDataPaths = new List<string>();
    List<string> m_AchievementDetailDataPaths = new List<string>();
    List<string> m_AttendanceDataPaths = new List<string>();
    List<string> m_StringDataPaths = new List<string>();
    List<string> m_SlangDataPaths = new List<string>();
    List<string> m_ChapterDataPaths = new List<string>();
    List<string> m_WorldDataPaths = new List<string>();
    List<string> m_OnHitDataPaths = new List<string>();
    List<string> m_QuestDataPaths = new List<string>();
    List<string> m_StoryDataPaths = new List<string>();
    List<string> m_TrapDataPaths = new List<string>();
    List<string> m_TowerDataPaths = new List<string>();
    List<string> m_AiDataPaths = new List<string>();
    List<string> m_TutoDataPaths = new List<string>();
    List<string> m_RewardDataPaths = new List<string>();
    List<string> m_RewardPvpDataPaths = new List<string>();
    List<string> m_PvpMMRPointDataPaths = new List<string>();
    List<string> m_xmlPostSendePaths = new List<string>();
    List<string> m_GuildDungeonPaths = new List<string>();
    List<string> m_GuildSkillPaths = new List<string>();
    List<string> m_GuildRewardPaths = new List<string>();
    List<string> m_RewardDeathTempleDataPaths = new List<string>();
    List<string> m_DeathTempleMmrPointDataPaths = new List<string>();
    List<string> m_CollectDataPaths = new List<string>();
    List<string> m_InvadeConsumePointDataPaths = new List<string>();
    List<string> m_xmlBookInfoPaths = new List<string>();
    List<string> m_xmlSpecialBookInfoPaths = new List<string>();
    List<string> m_xmlItemAmplifyDataPath = new List<string>();
    List<string> m_xmlDailyDungeonDataPath = new List<string>();
    List<string> m_xmlEpicDungeonDataPath = new List<string>();
    List<string> m_xmlRaidDataPath = new List<string>();
    List<string> m_xmlRaidRewardDataPath = new List<string>();
    List<string> m_xmlCardSpecialRebirthDataPath = new List<string>();
    List<string> m_xmlInvadeDefenceToolDataPath = new List<string>();
    List<string> m_xmlAccountSkillDataPath = new List<string>();
    List<string> m_PriceItemUnEquipDataPaths = new List<string>();
    List<string> m_ContentsDataPaths = new List<string>();
    List<string> m_xmlDiceEventDataPath = new List<string>();
    List<string> m_xmlRouletteEventDataPath = new List<string>();

    /// <summary>
    /// Parsed records keyed by int, one dictionary per table; a Dictionary holds one record per
    /// key, so adding an existing id with Add throws, while assigning through the indexer
    /// overwrites it.
    /// </summary>
    Dictionary<int, NItemData> m_ItemDataMap = new Dictionary<int, NItemData>();
    Dictionary<int, NCardData> m_CardDataMap = new Dictionary<int, NCardData>();
    /// <summary>
    /// Maps an int key to a list of ints rather than to one record, so a single key can gather
    /// several values.
    /// </summary>
    Dictionary<int, List<int>> m_CardKindMap = new Dictionary<int, List<int>>();
    Dictionary<int, NCardEmotionData> m_CardEmotionDataMap = new Dictionary<int, NCardEmotionData>();
    Dictionary<int, NSkillData> m_SkillDataMap = new Dictionary<int, NSkillData>();
    Dictionary<int, NTroopData> m_TroopDataMap = new Dictionary<int, NTroopData>();
    Dictionary<int, NTrapData> m_TrapDataMap = new Dictionary<int, NTrapData>();
    Dictionary<int, NTowerData> m_TowerDataMap = new Dictionary<int, NTowerData>();
    Dictionary<int, NAiData> m_AiDataMap = new Dictionary<int, NAiData>();
    Dictionary<int, NStageData> m_StageDataMap = new Dictionary<int, NStageData>();
    Dictionary<int, NBuffData> m_BuffDataMap = new Dictionary<int, NBuffData>();
    Dictionary<int, NProductData> m_ProductDataMap = new Dictionary<int, NProductData>();
    Dictionary<int, NChanceTable> m_ChanceTableMap = new Dictionary<int, NChanceTable>();
    Dictionary<int, NChanceTableData> m_ChanceTableDataMap = new Dictionary<int, NChanceTableData>();
    Dictionary<int, NCardFactorData> m_CardFactorDataMap = new Dictionary<int, NCardFactorData>();
    Dictionary<int, NItemCombineData> m_ItemCombineDataMap = new Dictionary<int, NItemCombineData>();
    Dictionary<int, NCutSceneData> m_CutSceneDataMap = new Dictionary<int, NCutSceneData>();
    Dictionary<int, NProjectileData> m_ProjectileDataMap = new Dictionary<int, NProjectileData>();
    Dictionary<int, NExplosionData> m_ExplosionDataMap = new Dictionary<int, NExplosionData>();
    Dictionary<int, NBuffTypeData> m_BuffTypeDataMap = new Dictionary<int, NBuffTypeData>();
    Dictionary<int, NItemRecommandData> m_ItemRecommandDataMap = new Dictionary<int, NItemRecommandData>();
    Dictionary<int, NAbilityData> m_AbilityDataMap = new Dictionary<int, NAbilityData>();
    /// <summary>
    /// The string table stores plain strings per int key instead of a record type.
    /// </summary>
    Dictionary<int, string> m_StringDataMap = new Dictionary<int, string>();
    Dictionary<int, NAchieveDetailData> m_AchieveDetailDataMap = new Dictionary<int, NAchieveDetailData>();
    /// <summary>
    /// Attendance is the only table here keyed by uint, so lookups must pass a uint; an int id has
    /// no implicit conversion to it.
    /// </summary>
    Dictionary<uint, NAttendanceData> m_AttendanceDataMap = new Dictionary<uint, NAttendanceData>();
    Dictionary<int, NBookInfoData> m_BookInfoDataMap = new Dictionary<int, NBookInfoData>();
    Dictionary<int, NSpecialBookInfoData> m_SpecialBookInfoDataMap = new Dictionary<int, NSpecialBookInfoData>();
    Dictionary<int, NCollectData> m_CollectDataMap = new Dictionary<int, NCollectData>();
    Dictionary<int, NAchieveData> m_AchieveDataMap = new Dictionary<int, NAchieveData>();
    Dictionary<int, NChapterData> m_ChapterDataMap = new Dictionary<int, NChapterData>();
    Dictionary<int, NWorldData> m_WorldDataMap = new Dictionary<int, NWorldData>();
    Dictionary<int, NOnHitData> m_OnHitDataMap = new Dictionary<int, NOnHitData>();
    Dictionary<int, NQuestData> m_QuestDataMap = new Dictionary<int, NQuestData>();
    Dictionary<int, NStoryData> m_StoryDataMap = new Dictionary<int, NStoryData>();
    Dictionary<int, NTutoData> m_TutoDataMap = new Dictionary<int, NTutoData>();
    Dictionary<int, NRewardData> m_RewardDataMap = new Dictionary<int, NRewardData>();
    Dictionary<int, NRewardPvpData> m_RewardPvpDataMap = new Dictionary<int, NRewardPvpData>();
    Dictionary<int, NPvpRankPointData> m_PvpRankPointDataMap = new Dictionary<int, NPvpRankPointData>();
    Dictionary<int, NRewardDeathTempleData> m_RewardDeathTempleDataMap = new Dictionary<int, NRewardDeathTempleData>();
    Dictionary<int, NDeathTempleRankPointData> m_DeathTempleRankPointDataMap = new Dictionary<int, NDeathTempleRankPointData>();
    /// <summary>
    /// Post sender records sit in a List, not a Dictionary, so finding one means scanning in order,
    /// and duplicates are allowed.
    /// </summary>
    List<NPostSenderData> m_PostSenderData = new List<NPostSenderData>();
    Dictionary<int, NEpicDungeonData> m_EpicDungeonDataMap = new Dictionary<int, NEpicDungeonData>();
    Dictionary<int, NInvadeDefenceToolData> m_InvadeDefenceToolDataMap = new Dictionary<int, NInvadeDefenceToolData>();
    Dictionary<int, NInvadeRankPointData> m_InvadeRankPointDataMap = new Dictionary<int, NInvadeRankPointData>();
    Dictionary<int, NAccountSkillData> m_AccountSkillDataMap = new Dictionary<int, NAccountSkillData>();
    /// <summary>
    /// Amplify, daily dungeon and card ability records are kept in lists, so they are reached by
    /// position or by search rather than by key.
    /// </summary>
    List<NItemAmplifyData> m_NItemAmplifyData = new List<NItemAmplifyData>();
    List<NDailyDungeonData> m_DailyDungeonDataList = new List<NDailyDungeonData>();
    List<CradAbilityList> m_CardAbilityList = new List<CradAbilityList>();
    Dictionary<int, NRaidInfoData> m_RaidInfoData = new Dictionary<int, NRaidInfoData>();
    /// <summary>
    /// Raid rewards are grouped by NLevelOfDifficulty, each key holding the list of rewards for
    /// that difficulty.
    /// </summary>
    Dictionary<NLevelOfDifficulty, List<NRaidRewardData>> m_RaidRewardData = new Dictionary<NLevelOfDifficulty, List<NRaidRewardData>>();
    Dictionary<int, NCardSpecialRebirth> m_CardSpecialRebirthDataMap = new Dictionary<int, NCardSpecialRebirth>();
    Dictionary<int, NGuildDungeonData> m_GuildDungeonMap = new Dictionary<int, NGuildDungeonData>();
    Dictionary<int, NGuildRewardData> m_GuildRewardDataMap = new Dictionary<int, NGuildRewardData>();
    Dictionary<int, NGuildSkillData> m_GuildSkillMap = new Dictionary<int, NGuildSkillData>();
    Dictionary<int, NPriceItemUnEquip> m_PriceItemUnEquipDataMap = new Dictionary<int, NPriceItemUnEquip>();
    /// <summary>
    /// Policy data is a single object rather than a table and is created once when the component is
    /// constructed.
    /// </summary>
    NPolicyData m_PolicyData = new NPolicyData();
    Dictionary<int, NDiceEventData> m_DiceEventDataMap = new Dictionary<int, NDiceEventData>();
    /// <summary>
    /// Slang entries are plain strings in a list, with no key.
    /// </summary>
    List<string> m_SlangDataList = new List<string>();

    /// <summary>
    /// Reads the private completion flag; there is no setter.
    /// </summary>
    public bool LoadComplete
    {
        get { return m_LoadComplete; }
    }

    /// <summary>
    /// These getters return the live collections, not copies, so a caller that adds or removes
    /// entries changes the data every other caller sees; after ClearData, many of them return null.
    /// </summary>
    public Dictionary<int, NItemData> DATA_ITEM_MAP
    {
        get { return m_ItemDataMap; }
    }

    public Dictionary<int, NCardData> DATA_CARD_MAP
    {
        get { return m_CardDataMap; }
    }

    public Dictionary<int, NStageData> DATA_STAGE_MAP
    {
        get { return m_StageDataMap; }
    }

    public Dictionary<int, NItemCombineData> DATA_ITEMCOMBINE_MAP
    {
        get { return m_ItemCombineDataMap; }
    }

    public Dictionary<uint, NAttendanceData> DATA_ATTENDANCE_MAP
    {
        get { return m_AttendanceDataMap; }
    }

    public Dictionary<int, NCollectData> DATA_COLLECT_MAP
    {
        get { return m_CollectDataMap; }
    }

    public Dictionary<int, NTutoData> DATA_TUTODATA_MAP
    {
        get { return m_TutoDataMap; }
    }

    public Dictionary<int, NRewardPvpData> DATA_REWARD_PVP_MAP
    {
        get { return m_RewardPvpDataMap; }
    }

    public Dictionary<int, NPvpRankPointData> DATA_PVP_RANK_POINT_MAP
    {
        get { return m_PvpRankPointDataMap; }
    }

    public Dictionary<int, NRewardDeathTempleData> DATA_DEATHTEMPLE_MAP
    {
        get { return m_RewardDeathTempleDataMap; }
    }

    public Dictionary<int, NDeathTempleRankPointData> DATA_DEATHTEMPLE_RANK_POINT_MAP
    {
        get { return m_DeathTempleRankPointDataMap; }
    }

    public Dictionary<int, NAchieveData> DATA_ACHIEVE_MAP
    {
        get { return m_AchieveDataMap; }
    }


    /// <summary>
    /// Builds a new array from the achievement values on every call, so each read copies the whole
    /// map. The array order follows the dictionary's enumeration order, and replacing slots in the
    /// array does not change the map. It requires m_AchieveDataMap to be set, since reading Values
    /// on a null map throws NullReferenceException, as it would after ClearData.
    /// </summary>
    public NAchieveData[] DATA_ACHIEVE_ARRAY
    {
        get { return m_AchieveDataMap.Values.ToArray(); }
    }
    /// <summary>
    /// Method form of the same live-reference access the properties give; it returns null after
    /// ClearData.
    /// </summary>
    public Dictionary<int, NChapterData> GetChapterDataMap()
    {
        return m_ChapterDataMap;
    }

    public Dictionary<int, NInvadeDefenceToolData> InvadeDefenceToolDataMap
    {
        get { return m_InvadeDefenceToolDataMap; }
    }

    public Dictionary<int, NAccountSkillData> AccountSkillDataMap
    {
        get { return m_AccountSkillDataMap; }
    }

    public Dictionary<int, NRaidInfoData> DATA_RAIDINFO_MAP
    {
        get { return m_RaidInfoData; }
    }

    /// <summary>
    /// The reward map hands out the per-difficulty lists themselves, so callers can change a
    /// difficulty's rewards in place.
    /// </summary>
    public Dictionary<NLevelOfDifficulty, List<NRaidRewardData>> DATA_RAID_REWARD_MAP
    {
        get { return m_RaidRewardData; }
    }

    public List<NDailyDungeonData> DATA_DAILY_DUNGEON_LIST
    {
        get { return m_DailyDungeonDataList; }
    }

    public Dictionary<int, NCardSpecialRebirth> DATA_CARDPECIALREBIRTHDATA_MAP
    {
        get { return m_CardSpecialRebirthDataMap; }
    }

    public Dictionary<int, NGuildDungeonData> GuildDungeonMap
    {
        get { return m_GuildDungeonMap; }
    }

    public Dictionary<int, NGuildRewardData> GuildRewardDataMap
    {
        get { return m_GuildRewardDataMap; }
    }

    public Dictionary<int, NGuildSkillData> GuildSkillMap
    {
        get { return m_GuildSkillMap; }
    }

    public Dictionary<int, NPriceItemUnEquip> PriceItemUnEquipDataMap
    {
        get { return m_PriceItemUnEquipDataMap; }
    }

    /// <summary>
    /// Returns the single policy object; ClearData does not touch this field, so it remains after
    /// the tables are released.
    /// </summary>
    public NPolicyData PolicyData
    {
        get { return m_PolicyData; }
    }



    /// <summary>
    /// Registers this component as the shared instance; if several NDataManager objects exist, the
    /// one whose Awake runs last holds the static.
    /// </summary>
    private void Awake()
    {
        sm_Instance = this;
    }

    protected void Start()
    {
    }

    /// <summary>
    /// Clears the shared static before releasing data, so after destruction sm_Instance no longer
    /// refers to this component through this path.
    /// </summary>
    protected void OnDestroy()
    {
        sm_Instance = null;

        // Runs on every destroy, so the component's own references to its tables are dropped along
        // with it.
        ClearData();
    }

    /// <summary>
    /// Drops references instead of emptying the collections, so a holder that got a map earlier
    /// through a getter keeps its own reference and contents, while later getter calls return null.
    /// A second call only assigns null again.
    /// </summary>
    public void ClearData()
    {
        m_ItemDataPaths = null;
        m_CardDataPaths = null;
        m_CardEmotionPaths = null;
        m_SkillDataPaths = null;
        m_SkillFactorDataPaths = null;
        m_TroopDataPaths = null;
        m_StageDataPaths = null;
        m_BuffDataPaths = null;
        m_ProductDataPaths = null;
        m_ChanceTablePaths = null;
        m_ChanceTableDataPaths = null;
        m_CardFactorDataPaths = null;
        m_ItemCombineDataPaths = null;
        m_CutSceneDataPaths = null;
        m_ProjectileDataPaths = null;
        m_ExplosionDataPaths = null;
        m_BuffTypeDataPaths = null;
        m_ItemRecommandDataPaths = null;
        m_AbilityDataPaths = null;
        m_AchievementDataPaths = null;
        m_AchievementDetailDataPaths = null;
        m_AttendanceDataPaths = null;
        m_StringDataPaths = null;
        m_SlangDataPaths = null;
        m_ChapterDataPaths = null;
        m_WorldDataPaths = null;
        m_OnHitDataPaths = null;
        m_QuestDataPaths = null;
        m_StoryDataPaths = null;
        m_TrapDataPaths = null;
        m_TowerDataPaths = null;
        m_AiDataPaths = null;
        m_GuildDungeonPaths = null;
        m_GuildSkillPaths = null;
        m_GuildRewardPaths = null;
        m_xmlBookInfoPaths = null;
        m_xmlSpecialBookInfoPaths = null;
        m_xmlItemAmplifyDataPath = null;
        m_xmlDailyDungeonDataPath = null;
        m_xmlEpicDungeonDataPath = null;
        m_xmlRaidDataPath = null;
        m_xmlRaidRewardDataPath = null;
        m_xmlCardSpecialRebirthDataPath = null;
        m_xmlInvadeDefenceToolDataPath = null;
        m_xmlAccountSkillDataPath = null;
        m_xmlDiceEventDataPath = null;
        m_xmlRouletteEventDataPath = null;
        m_ItemDataMap = null;
        m_CardDataMap = null;
        m_CardEmotionDataMap = null;
        m_SkillDataMap = null;
        m_TroopDataMap = null;
        m_TrapDataMap = null;
        m_TowerDataMap = null;
        m_AiDataMap = null;
        m_StageDataMap = null;
        m_BuffDataMap = null;
        m_ProductDataMap = null;
        m_ChanceTableMap = null;
        m_ChanceTableDataMap = null;
        m_CardFactorDataMap = null;
        m_ItemCombineDataMap = null;
        m_CutSceneDataMap = null;
        m_ProjectileDataMap = null;
        m_ExplosionDataMap = null;
        m_BuffTypeDataMap = null;
        m_ItemRecommandDataMap = null;
        m_AbilityDataMap = null;
        m_AchieveDataMap = null;
        m_StringDataMap = null;
        m_ChapterDataMap = null;
        m_WorldDataMap = null;
        m_OnHitDataMap = null;
        m_TutoDataMap = null;
        m_RewardDataMap = null;
        m_RewardPvpDataMap = null;
        m_PostSenderData = null;
        m_DailyDungeonDataList = null;
        m_EpicDungeonDataMap = null;
        m_InvadeDefenceToolDataMap = null;
        m_AccountSkillDataMap = null;
        m_CardSpecialRebirthDataMap = null;
        m_GuildDungeonMap = null;
        m_GuildRewardDataMap = null;
        m_QuestDataMap = null;
        m_StoryDataMap = null;
        m_SlangDataList = null;
        m_CollectDataMap = null;
        m_NItemAmplifyData = null;
        m_DailyDungeonDataList = null;
        m_CardAbilityList = null;
        m_RaidInfoData = null;
        m_RaidRewardData = null;
        m_CardSpecialRebirthDataMap = null;
        m_GuildDungeonMap = null;
        m_GuildRewardDataMap = null;
        m_GuildSkillMap = null;
        m_DiceEventDataMap = null;
    }

    /// <summary>
    /// Switches the shared AssetLoader progress to the LoadCoroutines step and resets the counter,
    /// so it must run before the AddLoadingProgress calls it measures; with maxCnt 40, progress
    /// starts at 0 of 40.
    /// </summary>
    public void SetDataLoadingProgress(int maxCnt)
    {
        AssetLoader.CurrentStep = GameLoad.LoadAndDownloadStep.LoadCoroutines;
        AssetLoader.Current = 0;
        AssetLoader.Max = maxCnt;
    }

    /// <summary>
    /// Advances the shared counter by one with no upper bound: with Max 40, ten calls give Current
    /// 10, and a 41st call would leave Current at 41, above Max.
    /// </summary>
    public void AddLoadingProgress()
    {
        AssetLoader.Current++;
    }
}
