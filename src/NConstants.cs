/*
 * A Unity component that holds shared game settings: tunable numbers set in the inspector, asset
 * paths for UI prefabs and scene effects, and a few lookup and validation helpers. Awake publishes
 * the component through sm_Instance and OnDestroy clears it, so instance members can only be
 * reached while the component is alive. The const paths and static helpers need no instance. The
 * static helpers turn formation types into localized camp names, and currency or reward-repository
 * kinds into item-data indices that are resolved through NDataManager. Two instance methods check
 * nickname length and characters.
 */
using UnityEngine;


using static NConstantsCS;

/// <summary>
/// As a MonoBehaviour this must sit on a GameObject in a scene. Unity serializes its public
/// instance fields, so values saved on the scene object or prefab replace the initializers written
/// below. Editing a default here does not change an object that was already saved.
/// </summary>
public class NConstants : MonoBehaviour
{
    /// <summary>
    /// Stays null until Awake runs and again after OnDestroy, so any caller reaching instance
    /// members through it must expect null. If several instances wake, this field holds whichever
    /// ran Awake last.
    /// </summary>
    public static NConstants sm_Instance = null;

    public bool PlayGamesDebugLogsEnabled;
    public int UDW_filesetno = 0; // store 등록 할수 없어서 사용안함.
    public int UDW_ssn = 51;

    public int Helpdesk_game_name = 1470124249;

    /// <summary>
    /// The three Social_ values below default to zero here; any other value has to come from the
    /// saved scene or prefab.
    /// </summary>
    public int Social_LevelUp = 0;

    public int Social_Intro = 0;

    public int Social_Victory = 0;

    /// <summary>
    /// These object references have no default in code. They stay null unless assigned in the
    /// inspector, and this class never checks or sets them.
    /// </summary>
    public GameObject NPlayerPrefab;
    public Shader InGame_HighRimSpec;
    public Shader InGame_HighRimSpecCut;
    public Shader InGame_HighTrRimSpecShader;
    public Shader InGame_RimSpec;
    public Shader InGame_RimSpecCut;
    public Shader InGame_TrRimSpecShader;
    public Shader InGame_HighGrayRimSpec;
    public Shader InGame_HighGrayRimSpecCut;
    public Shader InGame_HighGrayTrRimSpecShader;
    public Material FadeMaterial;

    /// <summary>
    /// The enum default only applies to a newly added component; a saved object keeps its stored
    /// enum value even if this initializer changes.
    /// </summary>
    public MarketType UDW_market = MarketType.AndroidMarket;

    public float UDW_TimeOUT = 3f;//인트로는 시간이 오래걸려서 3초로 수정함 from 090123 up

    /// <summary>
    /// Private and not marked for serialization, so Unity does not store it and the inspector
    /// cannot change it. The 28 can only be changed here, and GetAttendenceDayMax is its only
    /// outlet. As a byte it cannot go above 255.
    /// </summary>
    private byte attendenceDayMax = 28;
    public byte GetAttendenceDayMax()
    {
        // Returns the fixed value above with no per-instance variation; callers still need an
        // instance, usually through sm_Instance.
        return attendenceDayMax;
    }

    /// <summary>
    /// These limits are plain serialized ints with no range checks in this class. An inspector
    /// value of zero or a negative number would pass through unchanged to whatever reads them.
    /// </summary>
    public int Card_Enhance_Mat_Max = 1;
    public int Item_Enhance_Mat_Max = 6;

    public int Castle_Level_Offering_Max = 30;
    /// <summary>
    /// Raid_Attack_Max and Castle_Level_Offering_Max follow the same rule: the literal is only the
    /// starting value before saved data applies.
    /// </summary>
    public int Raid_Attack_Max = 3;

    /// <summary>
    /// Holds three entries by default, so code indexing it with fixed positions expects indices 0
    /// to 2. Because the array is serialized, the inspector can change both its values and its
    /// length.
    /// </summary>
    public int[] m_GameFrameValue = { 15, 30, 60 };

    /// <summary>
    /// A serialized int like the others; nothing here ties it to a random generator or clamps
    /// values against it.
    /// </summary>
    public int RAND_MAX = 30000;

    //----------------------------------------------------
    // 길드 시간 변수 들
    //----------------------------------------------------
    public int Guild_Invade_Prepare_Min = 30;
    /// <summary>
    /// The minute-based guild values are stored as whole ints; converting them to seconds or
    /// another unit is left to the code that reads them.
    /// </summary>
    public int Guild_Invade_Battle_Min = 60;
    public int Guild_GateUpgrade_Minute = 10;
    public int Guild_Support_Minute = 10;
    public int Guild_Support_Gold = 1; //요청 지원 금액 수정 #7090
    /// <summary>
    /// The public support amount defaults to three times the single-request amount above; both are
    /// independent serialized values, so that ratio holds only while neither is overridden.
    /// </summary>
    public int Guild_Public_Support_Gold = 3;
    public int Guild_Support_Gold_Max = 10000;
    public int Guild_Init_Hp = 1000;
    public int Guild_gate_hp_by_Level = 1024; // 게이트에 값을하나 곱해서 나오새계산하기위해서 임시로 만든상수 app on 2016-03-31 수정된곳 : hp, 게이트업글시.
    //----------------------------------------------------

    public int Rune_Upgrade_Mat_Max = 5;
    public int Rune_EquipType_Slot = 3;

    /// <summary>
    /// HideInInspector hides the field from view, but it stays public and serialized. A string
    /// already saved on the object still overrides this path even though it cannot be seen or
    /// edited in the inspector.
    /// </summary>
    [HideInInspector]
    public string atlas_common = "bundle/gui/core/atlas_common/pfAtlas_Common00.prefab";

    //------------------------------------------------------------------------------
    // message box
    public const string NScreenFadeGui_Path = "Resources/Prefabs/UI/Etc/NScreenFadeGuiPreFab.prefab";
    /// <summary>
    /// Every _Path entry from here on is a const, so C# copies its string into each use at compile
    /// time. Code in another assembly keeps the old text until that assembly is rebuilt. Unlike the
    /// fields above, these cannot be changed per scene.
    /// </summary>
    public const string NScreenBlockGui_Path = "Resources/Prefabs/UI/Etc/NScreenBlockGuiPrefab.prefab";

    /// <summary>
    /// This group's paths begin with Resources/, while most paths further down begin with bundle/.
    /// Each string is kept exactly as written, and this class does not load any of them.
    /// </summary>
    public const string UDWBoxOk_Path = "Resources/Prefabs/UI/MsgBox/NOkUDWBoxPreFab.prefab";
    public const string MessageBoxOk_Path = "Resources/Prefabs/UI/MsgBox/NOkMessageBoxPreFab.prefab";
    /// <summary>
    /// The V2, V3 and V4 suffixes each point at a separate prefab file. Choosing a constant chooses
    /// which file is named, not a mode inside one prefab.
    /// </summary>
    public const string MessageBoxOkV2_Path = "Resources/Prefabs/UI/MsgBox/NOkMessageBoxV2PreFab.prefab";
    public const string MessageBoxOkV3_Path = "Resources/Prefabs/UI/MsgBox/NOkMessageBoxV3PreFab.prefab";
    public const string MessageBoxOkV4_Path = "Resources/Prefabs/UI/MsgBox/NOkMessageBoxV4PreFab.prefab";
    public const string NMessageBoxYN_Path = "Resources/Prefabs/UI/MsgBox/NYNMessageBoxPreFab.prefab";
    public const string NMessageBoxYNV2_Path = "Resources/Prefabs/UI/MsgBox/NYNMessageBoxV2PreFab.prefab";
    public const string NPopupMessageBox_Path = "Resources/Prefabs/UI/MsgBox/NPopupMessageBoxPreFab.prefab";
    public const string NPopupNoTouchBox_Path = "Resources/Prefabs/UI/MsgBox/NPopupNoTouchBoxPreFab.prefab";
    /// <summary>
    /// Popup, no-touch and black popup boxes are three distinct files in the same folder, so
    /// changing the look of one leaves the others untouched.
    /// </summary>
    public const string NPopupBlackMessageBox_Path = "Resources/Prefabs/UI/MsgBox/NPopupBlackMessageBoxPreFab.prefab";
    public const string NPushMessageBox_Path = "Resources/Prefabs/UI/Etc/NPushNotificationPrefab.prefab";
    public const string NLoadingBlockGui_Path = "Resources/Prefabs/UI/Etc/NLoadingBlockGuiPreFab.prefab";
    /// <summary>
    /// In the second and third loading-block paths the digit comes after PreFab in the file name. A
    /// search for names ending in PreFab.prefab would miss them.
    /// </summary>
    public const string NLoadingBlockGui2_Path = "Resources/Prefabs/UI/Etc/NLoadingBlockGuiPreFab2.prefab";
    public const string NLoadingBlockGui3_Path = "Resources/Prefabs/UI/Etc/NLoadingBlockGuiPreFab3.prefab";
    /// <summary>
    /// Unlike its neighbours, this path starts with bundle/, not Resources/, so it lives under the
    /// other root even though it sits in this group.
    /// </summary>
    public const string NAdWebPageGui_Path = "bundle/gui/etc/NAdWebPage.prefab";

    /// <summary>
    /// The ruby yes/no box and both celebration boxes sit in bundle/gui/msg, apart from the
    /// Resources/ message boxes above.
    /// </summary>
    public const string NMessageBoxYNRuby_Path = "bundle/gui/msg/NYNRubyMessageBoxPreFab.prefab";
    public const string NCeleMessageBox_Path = "bundle/gui/msg/NOkCelebrationBoxPreFab.prefab";
    public const string NCeleMessageItemBox_Path = "bundle/gui/msg/NOkCelebrationItemBoxPreFab.prefab";

    //------------------------------------------------------------------------------
    // wealth, shopping
    public const string NOkPriceDlg_Path = "bundle/gui/shop/NOkPriceDlgPreFab.prefab";
    /// <summary>
    /// Shop dialogs share the bundle/gui/shop folder; the constant names drop the shop prefix, so
    /// the folder is the only grouping in the string.
    /// </summary>
    public const string WealthChargeMsgBoxGui_Path = "bundle/gui/shop/NWealthChargeMsgBoxGuiPreFab.prefab";
    public const string NExchangeWealthDlg_Path = "bundle/gui/shop/NExchangeWealthDlgPreFab.prefab";
    public const string NSkipWealthDlg_Path = "bundle/gui/shop/NSkipWealthDlgPreFab.prefab";


    //------------------------------------------------------------------------------
    // InGame
    // ui
    public const string InGame_VitalGauge_Path = "bundle/gui/ingame/NVitalGaugePreFab.prefab";
    public const string InGame_EnemyVitalGauge_Path = "bundle/gui/ingame/NEnemyVitalGaugePreFab.prefab";
    /// <summary>
    /// Normal, AP and critical damage numbers plus recovery each have their own prefab. Picking
    /// which one to show for a hit is up to the caller.
    /// </summary>
    public const string InGame_VitalNorDamage_Path = "bundle/gui/ingame/NVitalNorDamagePreFab.prefab";
    public const string InGame_VitalApDamage_Path = "bundle/gui/ingame/NVitalApDamagePreFab.prefab";
    public const string InGame_VitalCriDamage_Path = "bundle/gui/ingame/NVitalCriDamagePreFab.prefab";
    public const string InGame_VitalRecover_Path = "bundle/gui/ingame/NVitalRecoverPreFab.prefab";

    public const string InGame_BuffIcon_Path = "bundle/gui/ingame/NBuffIconPreFab.prefab";
    public const string InGame_BuffDesc_Path = "bundle/gui/ingame/NBuffDescPreFab.prefab";
    /// <summary>
    /// The wave-purpose GUI sits in the same ingame folder as the gauges and buff icons.
    /// </summary>
    public const string InGame_WavePurpose_Path = "bundle/gui/ingame/NWavePurposeGuiPreFab.prefab";

    // panel
    public const string InGame_GameOverGui_Path = "bundle/gui/ingame/NPanelGameOverPreFab.prefab";
    /// <summary>
    /// File names mix PreFab and Prefab casing. Each string has to match its asset name exactly as
    /// written, not a normalized form.
    /// </summary>
    public const string InGame_QuestRewardSelectGui_Path = "bundle/gui/ingame/NQuestRewardSelectGuiPrefab.prefab";
    public const string InGame_RewardBattleGameClearGui_Path = "bundle/gui/ingame/NPanelBattleGameClearGuiPreFab.prefab";
    public const string InGame_RewardGameClearGui_Path = "bundle/gui/ingame/NPanelGameClearGuiPreFab.prefab";
    public const string InGame_RewardGui_Path = "bundle/gui/ingame/NPanelRewardGuiPreFab.prefab";
    public const string InGame_BossAppear_Path = "bundle/gui/ingame/NPanelBossAppearGuiPreFab.prefab";
    /// <summary>
    /// Grouped with the panels but pointing into the shape/effect folder, so this is an effect
    /// prefab, not a GUI panel.
    /// </summary>
    public const string InGame_LevelUp_Path = "bundle/shape/effect/sceneEff/fx_levelUp.prefab";
    /// <summary>
    /// These two reward-direct paths have no PreFab suffix in the file name, unlike most of their
    /// neighbours.
    /// </summary>
    public const string InGame_RewardViewDirect_Path = "bundle/gui/ingame/NPanelRewardDirectGui.prefab";
    public const string InGame_SimpleRewardViewDirect_Path = "bundle/gui/ingame/NPanelSimpleRewardDirectGui.prefab";

    /// <summary>
    /// The battle statistic dialog shares the ingame folder with the panels above.
    /// </summary>
    public const string NPanelBattleStatisticDlg_Path = "bundle/gui/ingame/NPanelBattleStatisticDlg.prefab";

    //-----------------------------------------------------------------
    //RoadTrial
    public const string NPanelRoadTrialRewardDlg_Path = "bundle/gui/roadTrial/NPanelRoadTrialRewardDlg.prefab";
    /// <summary>
    /// All RoadTrial and RoadTrialSkip paths share bundle/gui/roadTrial, whose camel-case folder
    /// name must be kept exactly.
    /// </summary>
    public const string NPanelRoadTrialResetDlg_Path = "bundle/gui/roadTrial/NPanelRoadTrialResetDlg.prefab";
    public const string NPanelRoadTrialStartDlg_Path = "bundle/gui/roadTrial/NPanelRoadTrialStartDlg.prefab";
    public const string NPanelRoadTrialRewardGui_Path = "bundle/gui/roadTrial/NPanelRoadTrialRewardGui.prefab";
    //-----------------------------------------------------------------
    // RoadTrivalSkip
    public const string NPanelRoadTrialSkipDlg_Path = "bundle/gui/roadTrial/NPanelRoadTrialSkipDlg.prefab";
    /// <summary>
    /// Skip, skip-confirm and skip-reward are three separate dialogs, one file each.
    /// </summary>
    public const string NPanelRoadTrialSkipConfirmDlg_Path = "bundle/gui/roadTrial/NPanelRoadTrialSkipConfirmDlg.prefab";
    public const string NPanelRoadTrialSkipRewardDlg_Path = "bundle/gui/roadTrial/NPanelRoadTrialSkipRewardDlg.prefab";

    public const string NPanelInvadeOver_Path = "bundle/gui/ingame/NPanelInvadeOverPreFab.prefab";

    public const string NPanelPvpGameGui_Path = "bundle/gui/ingame/NPanelPvpGameGuiPreFab.prefab";
    /// <summary>
    /// These intro and clear panels for invade and troop modes sit in the ingame folder, while the
    /// invade dialogs further down sit in bundle/gui/invade.
    /// </summary>
    public const string NPanelInvadeIntroGui_Path = "bundle/gui/ingame/NPanelInvadeIntroGuiPreFab.prefab";
    public const string NPanelTroopIntroGui_Path = "bundle/gui/ingame/NPanelTroopIntroGuiPreFab.prefab";
    public const string NPanelInvadeClearGui_Path = "bundle/gui/ingame/NPanelInvadeClearGuiPreFab.prefab";

    public const string NPanelInvadeGatherDlg_Path = "bundle/gui/invade/NPanelInvadeGatherDlg.prefab";
    /// <summary>
    /// The file name in this string is spelled Gathe, unlike the constant's name. The string, not
    /// the constant name, has to match the asset.
    /// </summary>
    public const string NPanelInvadeGatherEnhanceDlg_Path = "bundle/gui/invade/NPanelInvadeGatheEnhanceDlg.prefab";
    public const string NPanelInvadeTroopDlg_Path = "bundle/gui/invade/NPanelInvadeTroopDlg.prefab";
    public const string NPanelInvadeDefenceToolDlg_Path = "bundle/gui/invade/NPanelInvadeDefenceToolDlg.prefab";

    /// <summary>
    /// The start dialog and the reward GUI below share the invade folder with the gather and troop
    /// dialogs.
    /// </summary>
    public const string NPanelInvadeStartDlg_Path = "bundle/gui/invade/NPanelInvadeStartDlg.prefab";

    public const string NPanelInvadeRewardGui_Path = "bundle/gui/invade/NPanelInvadeRewardGui.prefab";

    public const string NPanelInvadeDefenceEnchantDlg_Path = "bundle/gui/invade/NPanelInvadeDefenceEnchantDlg.prefab";
    /// <summary>
    /// The enchant and evolve dialogs for defence are separate prefabs from the defence tool dialog
    /// above.
    /// </summary>
    public const string NPanelInvadeDefenceEvolveDlg_Path = "bundle/gui/invade/NPanelInvadeDefenceEvolveDlg.prefab";

    public const string NPanelInvadeNotifyPopup_Path = "bundle/gui/invade/NPanelInvadeNotifyPopup.prefab";
    /// <summary>
    /// Despite its invade name, this path points into the shape/effect folder rather than
    /// gui/invade.
    /// </summary>
    public const string NPanelInvadeNotifyEff_Path = "bundle/shape/effect/sceneEff/fx_bg_lobbylv1.prefab";

    //challenge
    public const string NStartChallengeDlgPrefab_Path = "bundle/gui/challenge/NStartChallengeDlgPrefab.prefab";

    public const string NPanelChallengeIntroGui_Path = "bundle/gui/challenge/NPanelChallengeIntroGuiPreFab.prefab";
    /// <summary>
    /// The challenge intro, clear and reward GUIs live in bundle/gui/challenge, not in the ingame
    /// folder used by the other intro and clear panels.
    /// </summary>
    public const string NPanelChallengeClearGui_Path = "bundle/gui/challenge/NPanelChallengeClearGuiPreFab.prefab";
    public const string NPanelChallengeRewardGui_Path = "bundle/gui/challenge/NPanelChallengeRewardGuiPreFab.prefab";

    // etc
    public const string NGameLog_Path = "bundle/gui/ingame/NGameLogPreFab.prefab";
    /// <summary>
    /// The debug info dialog shares the ingame folder with the game log.
    /// </summary>
    public const string NPlayerDebugInfoDlg_Path = "bundle/gui/ingame/NPlayerDebugInfoDlgPreFab.prefab";

    //DlgInGame Skill 정보 Popup
    public const string NInGameSkillInfoPopup_Path = "bundle/gui/ingame/NInGameSkillInfoPopup.prefab";

    // reward
    public const string InGame_BossVitalGauge_Path = "bundle/gui/ingame/NBossVitalGaugePreFab.prefab";
    
    public const string InGame_RewardCardPath = "bundle/shape/effect/sceneEff/NCardEffectPreFab.prefab";
    /// <summary>
    /// The item, gold and ruby reward chests are effect prefabs in shape/effect, alongside the card
    /// reward effect above.
    /// </summary>
    public const string InGame_RewardItem_Path = "bundle/shape/effect/sceneEff/fx_reward_item_chestBox.prefab";
    public const string InGame_RewardGold_Path = "bundle/shape/effect/sceneEff/fx_reward_gold_chestBox.prefab";
    public const string InGame_RewardRuby_Path = "bundle/shape/effect/sceneEff/fx_reward_ruby_chestBox.prefab";
    public const string InGame_RewardHonor_Path = "bundle/shape/effect/sceneEff/fx_reward_gold_chestBox.prefab";  // Honor 리워드 이펙트.
    /// <summary>
    /// Points at the same gold chest file as InGame_RewardGold_Path and InGame_RewardHonor_Path, so
    /// these three reward kinds share one effect prefab. Giving one of them its own look means
    /// pointing that constant at a different file.
    /// </summary>
    public const string InGame_RewardCrystal_Path = "bundle/shape/effect/sceneEff/fx_reward_gold_chestBox.prefab";

    // Achievement
    public const string NAchieveWindow_Path = "bundle/gui/achievement/NAchievementDlgPrefab.prefab";
    public const string NAchieveNoticeDlg_Path = "bundle/gui/achievement/NAchievementNoticeDlgPrefab.prefab";
    /// <summary>
    /// The attendance window below shares the achievement folder with these achievement dialogs.
    /// </summary>
    public const string NAchieveRewardDlg_Path = "bundle/gui/achievement/NAchieveRewardResultDlgPrefab.prefab";
    public const string NAdvSchoolDlg_Path = "bundle/gui/achievement/NPanelAdvSchoolDlgPrefab.prefab";
    public const string NAchieveDetailDlg_Path = "bundle/gui/achievement/NAchieveDetailDlgPrefab.prefab";
    public const string NAttendanceWindow_Path = "bundle/gui/achievement/NAttendanceDlgPrefab.prefab";

    // Skill
    public const string AccountSkillListDlg_Path = "bundle/gui/skill/NAccountSkillDlgPrefab.prefab";
    /// <summary>
    /// The account skill list and detail dialogs share bundle/gui/skill with the skill info dialog
    /// further down.
    /// </summary>
    public const string AccountSkillDetailDlg_Path = "bundle/gui/skill/NAccountSkillDetailDlgPrefab.prefab";

    // Post
    public const string PostDlg_Path = "bundle/gui/post/NPostBoxPrefab.prefab";

    //Battle Select
    public const string NBattleSelectDlgGui_Path = "bundle/gui/lobby/NBattleSelectDlgPrefab.prefab";

    public const string NPlayerHeadUpGui_Path = "bundle/gui/etc/NPlayerHeadUpGuiPrefab.prefab";

    //Lobby Notify
    public const string NLobbyNotify_Path = "bundle/gui/lobby/NLobbyNotifyManagerGui.prefab";

    /// <summary>
    /// The card notify prefab sits in the lobby folder beside the notify manager GUI above.
    /// </summary>
    public const string NLobbyCardNotify_Path = "bundle/gui/lobby/NLobbyCardNotify.prefab";

    //------------------------------------------------------------------------------
    // Adventure  
    public const string NStartAdventureGameDlg_Path = "bundle/gui/adventure/NStartAdventureGameDlgPreFab.prefab";
    public const string NStartCrystalDungeonDlgPreFab_Path = "bundle/gui/adventure/NStartCrystalDungeonDlgPreFab.prefab";
    /// <summary>
    /// The world depth menu shares the adventure folder with the start dialogs.
    /// </summary>
    public const string NAdvWorldDepthMenuGui_Path = "bundle/gui/adventure/NAdvWorldDepthMenuGuiPreFab.prefab";

    public const string NAdvWorldGui001_Path = "bundle/gui/adventure/NAdvWorldGui001PreFab.prefab";
    /// <summary>
    /// Each numbered world GUI has its own constant. Nothing here picks one by number, so adding a
    /// world means adding another constant.
    /// </summary>
    public const string NAdvWorldGui002_Path = "bundle/gui/adventure/NAdvWorldGui002PreFab.prefab";

    //------------------------------------------------------------------------------
    // Daily 두더지
    public const string NStartDailyGameDlgPreFab_Path = "bundle/gui/daily/NStartDailyGameDlgPreFab.prefab";

    //------------------------------------------------------------------------------
    // 무한의방 --> 수호자의 방
    public const string NStartInfiGameDlgPreFab_Path = "bundle/gui/Infinite/NStartInfiGameDlgPreFab.prefab";

    //------------------------------------------------------------------------------
    // 캐릭터 감정 
    public const string NPanelCardEmotionDlg_Path = "bundle/gui/emotion/NPanelCardEmotionDlg.prefab";
    //------------------------------------------------------------------------------
    // UI
    public string[] NPanelTopMenuList;
    //------------------------------------------------------------------------------

    public static readonly float SERVER_SYNC_WAIT_TIME = 5.0f;
    /// <summary>
    /// These are static readonly rather than const or serialized fields. They cannot be set in the
    /// inspector and are not copied into other assemblies at compile time, but they are still fixed
    /// once the class is initialized.
    /// </summary>
    public static readonly int ADVENTURE_REPEAT_COUNT_MAX = 30;
    /// <summary>
    /// Adventure allows up to 30 repeats with a failure count of 3, and challenge allows 5 repeats
    /// with 1. Each pair is independent, and nothing here checks one against the other.
    /// </summary>
    public static readonly int ADVENTURE_REPEAT_FAILED_COUNT = 3;
    public static readonly int CHALLENGE_REPEAT_COUNT_MAX = 5;
    public static readonly int CHALLENGE_REPEAT_FAILED_COUNT = 1;
    public static readonly int ITEM_WARNING_GRADE = 4;

    //item info
    public const string NSimpleItemInfoGui_Path = "bundle/gui/item/NPanelSimpleItemInfoDlgGuiPrefab.prefab";
    public const string NPanelItemInfoDlgGui_Path = "bundle/gui/item/NPanelItemInfoDlgGuiPrefab.prefab";
    public const string NPanelSimpleItemInfoDlg_Path = "bundle/gui/item/pfSimpleItemInfoDlgInBooks.prefab";
    public const string NPanelFriendItemInfoDlg_Path = "bundle/gui/item/NPanelFriendItemInfoDlg.prefab";
    /// <summary>
    /// Equip, compare and centered compare info dialogs are separate files in the item folder.
    /// </summary>
    public const string NEquipItemInfoDlgGui_Path = "bundle/gui/item/NEquipItemInfoDlgGuiPrefab.prefab";
    public const string NCompareItemInfoDlgGui_Path = "bundle/gui/item/NCompareItemInfoDlgGuiPrefab.prefab";
    public const string NCompareItemInfoDlgCenterGui_Path = "bundle/gui/item/NCompareItemInfoDlgCenterGuiPrefab.prefab";
    public const string NItemOptDescGui_Path = "bundle/gui/item/NItemOptDescGuiPrefab.prefab";
    /// <summary>
    /// The file name in this string is spelled PreGab. The constant only works if the asset carries
    /// that exact name.
    /// </summary>
    public const string NPanelEquipSelectGui_Path = "bundle/gui/item/NPanelEquipSelectGuiPreGab.prefab";
    public const string NUpdateItemInfo_Path = "bundle/gui/item/pfItemInfoInInven.prefab";

    //item filter, sort
    public const string NItemFilterMenuGui_Path = "bundle/gui/item/NItemFilterMenuGuiPreFab.prefab";
    /// <summary>
    /// Filter and sort menus are separate prefabs sharing the item folder.
    /// </summary>
    public const string NItemSortMenuGui_Path = "bundle/gui/item/NItemSortMenuGuiPreFab.prefab";
    //------------------------------------------------------------------------------
    //ItemEnhance
    public const string NItemEnhanceResult_Path = "bundle/gui/itemenhance/NItemEnhanceResultDlgPreFab.prefab";
    //------------------------------------------------------------------------------
    //ItemGradeSelect
    public const string NItemGradeSelectDlg_Path = "bundle/gui/item/ItemGradeDlgPreFab.prefab";
    //------------------------------------------------------------------------------
    //ItemAwaken
    public const string NAwakenItemGui_Path = "bundle/gui/item/NPanelAwakenItemGuiPrefab.prefab";
    //------------------------------------------------------------------------------
    //product
    public const string NProductConfirmGui_Path = "bundle/gui/shop/NProductConfirmGuiPreFab.prefab";
    /// <summary>
    /// The chance table dialog sits in etc rather than shop, although it is grouped with the
    /// product constants.
    /// </summary>
    public const string NPanelChanceTableDlg_Path = "bundle/gui/etc/NPanelChanceTableDlg.prefab";

    // 수호의 방 마일리지 교환 dlg.
    public const string NPanelShopMileageRewardHelpDlg_Path = "bundle/gui/shop/NPanelShopMileageRewardHelpDlg.prefab";
    /// <summary>
    /// The mileage help and table dialogs share the shop folder with the change dialog below.
    /// </summary>
    public const string NPanelShopMileageRewardTableDlg_Path = "bundle/gui/shop/NPanelShopMileageRewardTableDlg.prefab";
    public const string NPanelShopMileageChangeDlg_Path = "bundle/gui/shop/NPanelShopMileageChangeDlg.prefab"; //app on 2016-10-20
    //------------------------------------------------------------------------------
    //ItemCombine
    public const string NItemCombineDlg_Path = "bundle/gui/itemcombine/NItemCombineDlgPreFab.prefab";
    //------------------------------------------------------------------------------
    //Collect
    public const string NCollectDlg_Path = "bundle/gui/etc/NCollectDlgPreFab.prefab";
    //------------------------------------------------------------------------------
    //Skill
    public const string NUpdateSkillInfoDlg_Path = "bundle/gui/skill/NUpdateSkillInfoDlgPreFab.prefab";
    //------------------------------------------------------------------------------
    //HeroSealReward
    public const string NPanelHeroSealRewardDlg_Path = "bundle/gui/NPanelHeroSealRewardDlgPreFab.prefab";
    //------------------------------------------------------------------------------
    //Party

    public const string NPanelAutoDeckDlg_Path = "bundle/gui/hero/NPanelAutoDeckDlg.prefab";
    /// <summary>
    /// Both auto dialogs sit in bundle/gui/hero, like the grade select dialog below.
    /// </summary>
    public const string NPanelAutoRolDlg_Path = "bundle/gui/hero/NPanelAutoRolDlg.prefab";

    public const string NHeroGradeSelectDlg_Path = "bundle/gui/hero/NHeroGradeDlgPreFab.prefab";
    //------------------------------------------------------------------------------
    //ChallengeModRewardNotice
    public const string NChallengeRewardNoticeGui_Path = "bundle/gui/challenge/NChallengeRewardNoticeGuiPreFab.prefab";
    //------------------------------------------------------------------------------
    // ChallengeMode 
    public const string NChallengeContinueDlg_Path = "bundle/gui/challenge/NChallengeGameContinueDlgPreFab.prefab";
    /// <summary>
    /// The continue and continue-end dialogs are separate files in the challenge folder.
    /// </summary>
    public const string NChallengeContinueEndDlg_Path = "bundle/gui/challenge/NChallengeGameContinueEndDlgPreFab.prefab";
    //------------------------------------------------------------------------------
    // Scene TierImage --> 도전의탑 티어 표시
    public const string NSceneChallengeTierBronze_Path = "bundle/gui/challenge/NSceneChallengeTierBronze.prefab";
    /// <summary>
    /// Together with the bronze path above, there is one prefab per tier, six in all. No helper
    /// here maps a tier value to one of them, so callers make that choice.
    /// </summary>
    public const string NSceneChallengeTierSilver_Path = "bundle/gui/challenge/NSceneChallengeTierSilver.prefab";
    public const string NSceneChallengeTierGold_Path = "bundle/gui/challenge/NSceneChallengeTierGold.prefab";
    public const string NSceneChallengeTierPlat_Path = "bundle/gui/challenge/NSceneChallengeTierPlat.prefab";
    public const string NSceneChallengeTierDia_Path = "bundle/gui/challenge/NSceneChallengeTierDia.prefab";
    public const string NSceneChallengeTierChell_Path = "bundle/gui/challenge/NSceneChallengeTierChell.prefab";
    //------------------------------------------------------------------------------
    // 수호의 방 survival
    //------------------------------------------------------------------------------
    public const string NSurvivalRewardNoticeGui_Path = "bundle/gui/survival/NSurvivalRewardNoticeGuiPreFab.prefab";
    /// <summary>
    /// The interval GUI shares the survival folder with the reward notice GUI above.
    /// </summary>
    public const string NPanelSurvivalIntervalGui_Path = "bundle/gui/survival/NPanelSurvivalIntervalGuiPreFab.prefab";
    //------------------------------------------------------------------------------
    //Chat
    public const string NChatWindow_Path = "bundle/gui/chat/NChatWindowV2PreFab.prefab";

    public const string NPanelChatSimpleNoticeGui_Path = "bundle/gui/chat/NPanelChatSimpleNoticeGui.prefab";
    /// <summary>
    /// Simple notices and GM notices are separate prefabs in the chat folder.
    /// </summary>
    public const string NPanelChatGMNoticeGui_Path = "bundle/gui/chat/NPanelChatGMNoticeGui.prefab";

    /// <summary>
    /// The chat item, item-info, card-info, user-info and channel window prefabs all sit in
    /// bundle/gui/chat.
    /// </summary>
    public const string NChatItem_Path = "bundle/gui/chat/NChatItemPreFab.prefab";

    public const string NPanelChatItemInfoDlgGui_Path = "bundle/gui/chat/NPanelChatItemInfoDlgGuiPrefab.prefab";

    public const string NPanelChatCardInfoDlgGui_Path = "bundle/gui/chat/NPanelChatCardInfoDlgGuiPreFab.prefab";

    public const string NPanelChatUserInfoDlgGui_Path = "bundle/gui/chat/NPanelChatUserInfoDlgGuiPrefab.prefab";

    public const string NPanelChannelWindowGui_Path = "bundle/gui/chat/NPanelChannelWindowPreFab.prefab";
    //------------------------------------------------------------------------------
    //Option
    public const string OptionDlg_Path = "bundle/gui/etc/NGameOptionDlgPreFab.prefab";
    //------------------------------------------------------------------------------
    //Vip
    public const string VipDlg_Path = "bundle/gui/etc/NVIPDlg.prefab";
    //------------------------------------------------------------------------------
    // Cyber YS message box
    public const string NYSPriceDlg_Path = "bundle/gui/msg/NYSPriceDlgPreFab.prefab";
    //------------------------------------------------------------------------------
    //Sales exit selling reward! 
    public const string NSellRewardDlg_Path = "bundle/gui/etc/NSellRewardGui.prefab";

    //------------------------------------------------------------------------------
    //Forum
    public const string NForumDlg_Path = "bundle/gui/etc/NForumWebPage.prefab";
    //------------------------------------------------------------------------------
    //Review
    public const string NReviewDlg_Path = "bundle/gui/etc/NReviewPage.prefab";
    //------------------------------------------------------------------------------
    // Coupon
    public const string NGameOptionCouponDlg_Path = "bundle/gui/etc/NGameOptionCouponPopupPreFab.prefab";
    //------------------------------------------------------------------------------
    // html webbrowser
    public const string NWebPageDlg_Path = "bundle/gui/etc/NWebPage.prefab";
    //------------------------------------------------------------------------------
    // In-Game Event 
    public const string NEventWebPage_Path = "bundle/gui/etc/NEventWebPage.prefab";
    //------------------------------------------------------------------------------
    // promotion Event 
    public const string NEventPromotionWebPage_Path = "bundle/gui/etc/NEventPromotionWebPage.prefab";

    //====================================================================
    // Collection
    public const string NCollectionDlg_Path = "bundle/gui/collection/NCollectionDlgPrefab.prefab";

    // Event
    public const string NSpecialEventDlg_Path = "bundle/gui/event/NEventDlg.prefab";

    //====================================================================
    // dice game
    public const string NEventDiceRewardGui_Path = "bundle/gui/event/NEventDiceRewardGui.prefab";

    //====================================================================
    // Package
    public const string NPackage7DayDlg_Path = "bundle/gui/shopPackage/NPackage7DayDlg.prefab";
    /// <summary>
    /// The 7-day package and the general package dialog are separate files in shopPackage.
    /// </summary>
    public const string NPackageDlg_Path = "bundle/gui/shopPackage/NPackageDlg.prefab";

    // Guild

    public const string NGuildCreateDlg_Path = "bundle/gui/guild/NPanelGuildCreateDlg.prefab";
    public const string NGuildRankDlg_Path = "bundle/gui/guild/NPanelGuildRankDlg.prefab";
    public const string NPanelMyGuildRankDlg_Path = "bundle/gui/guild/NPanelMyGuildRankDlg.prefab";
    public const string NGuildJoinDlg_Path = "bundle/gui/guild/NPanelGuildJoinDlg.prefab";
    public const string NGuildRequestDlg_Path = "bundle/gui/guild/NPanelGuildRequestDlg.prefab";
    /// <summary>
    /// Detail and member-detail use the PreFab suffix, while most other guild dialogs here have
    /// none. The strings must keep each form as written.
    /// </summary>
    public const string NGuildDetailDlg_Path = "bundle/gui/guild/NPanelGuildDetailDlgPreFab.prefab";
    public const string NGuildMemberDetailDlg_Path = "bundle/gui/guild/NPanelGuildMemberDetailDlgPreFab.prefab";
    public const string NPanelGuildLobbyDlg_Path = "bundle/gui/guild/NPanelGuildLobbyDlg.prefab";
    public const string NPanelGuildMemberDlg_Path = "bundle/gui/guild/NPanelGuildMemberDlg.prefab";
    public const string NPanelGuildAttendDlg_Path = "bundle/gui/guild/NPanelGuildAttendDlg.prefab";
    public const string NPanelGuildTexHelpDlg_Path = "bundle/gui/guild/NPanelGuildTexHelpDlg.prefab";
    public const string NPanelGuildTexDlg_Path = "bundle/gui/guild/NPanelGuildTexDlg.prefab";
    public const string NPanelGuildMemberOptDlg_Path = "bundle/gui/guild/NPanelGuildMemberOptDlg.prefab";
    public const string NPanelGuildNoticeDlg_Path = "bundle/gui/guild/NPanelGuildNoticeDlg.prefab";
    public const string NPanelGuildAttendHelpDlg_Path = "bundle/gui/guild/NPanelGuildAttendHelpDlg.prefab";
    public const string NPanelGuildCommonRewardHelpDlg_Path = "bundle/gui/guild/NPanelGuildCommonRewardHelpDlg.prefab";
    public const string NPanelGuildCommonRewardDlg_Path = "bundle/gui/guild/NPanelGuildCommonRewardDlg.prefab";
    public const string NPanelGuildManagementDlg_Path = "bundle/gui/guild/NPanelGuildManagementDlg.prefab";
    public const string NPanelGuildGoldSendDlg_Path = "bundle/gui/guild/NPanelGuildGoldSendDlg.prefab";
    public const string NGuildUserLevelConditionDlg_Path = "bundle/gui/guild/NPanelGuildJoinLevelConditionDlg.prefab";//길드화면에서 유저레벨에 따른 accept or decline 화면 나옴.
    public const string NGuildBattleConditionDlg_Path = "bundle/gui/guild/NPanelGuildJoinBattleConditionDlg.prefab";//길드화면에서 전투력에 따른 accept or decline 화면 나옴.
    public const string NPanelGuildCastleDlg_Path = "bundle/gui/guild/NPanelGuildCastleDlg.prefab"; //길드 점령화면
    public const string NPanelGuildSendDeckTroopDlg_Path = "bundle/gui/guild/NPanelGuildSendDeckTroopDlgPreFab.prefab"; //길드 공격 증원 하기
    public const string NPanelSupportGoldDlg_Path = "bundle/gui/guild/NPanelSupportGoldDlgPreFab.prefab";
    public const string NPanelGuildGateManagementDlg_Path = "bundle/gui/guild/NPanelGuildGateManagementDlg.prefab";
    public const string NPanelGuildHeroDetailDlg_Path = "bundle/gui/guild/NPanelGuildHeroDetailDlg.prefab";
    /// <summary>
    /// The troop-in GUI ends in Prefab, not PreFab, unlike the send-deck and support dialogs above.
    /// </summary>
    public const string NGuildTroopInGui_Path = "bundle/gui/guild/NGuildTroopInGuiPrefab.prefab";
    public const string NPanelGuildDungeonDlg_Path = "bundle/gui/guild/NPanelGuildDungeonDlg.prefab";
    public const string NPanelGuildLaboratoryDlg_Path = "bundle/gui/guild/NPanelGuildLaboratoryDlg.prefab";
    public const string NPanelGuildShopDlg_Path = "bundle/gui/guild/NPanelGuildShopDlg.prefab";

    //길드전 관련 Dialog 추가
    public const string NPanelGuildWarHelpDlg_Path = "bundle/gui/guild/NPanelGuildWarHelpDlg.prefab";
    public const string NPanelGuildTroopSendHelpDlg_Path = "bundle/gui/guild/NPanelGuildTroopSendHelpDlg.prefab";
    public const string NPanelGuildWarMatchingDlg_Path = "bundle/gui/guild/NPanelGuildWarMatchingDlg.prefab";
    public const string NPanelGuildWarDlg_Path = "bundle/gui/guild/NPanelGuildWarDlg.prefab";
    public const string NPanelGuildDungeonCreateDlg_Path = "bundle/gui/guild/NPanelGuildDungeonCreateDlg.prefab";
    public const string NGuildWarAttackDlg_Path = "bundle/gui/guild/NGuildWarAttackDlg.prefab";
    public const string NPanelGuildTechDevelopDlg_Path = "bundle/gui/guild/NPanelGuildTechDevelopDlg.prefab";

    public const string NPanelGuildRewardGui_Path = "bundle/gui/guild/NPanelGuildRewardGui.prefab";

    /// <summary>
    /// Although it carries a guild name, this path points into the shop folder at a purchase
    /// prefab.
    /// </summary>
    public const string NGuildPurchaseGui_Path = "bundle/gui/shop/NPurchaseGuiPreFab.prefab";

    //길드전 결과 상세보기
    public const string NPanelGuildWarResultlDlg = "bundle/gui/guild/NPanelGuildWarResultlDlg.prefab";

    public const string NPanelGuildLabAssistDlg_Path = "bundle/gui/guild/NPanelGuildLabAssistDlg.prefab";

    public const string NPanelGuildSkillDevelopDlg_Path = "bundle/gui/guild/NPanelGuildSkillDevelopDlg.prefab";
    public const string NPanelGuildSkillAssistDlg_Path = "bundle/gui/guild/NPanelGuildSkillAssistDlg.prefab";

    public const string NPanelGuildTrainStopDlg_Path = "bundle/gui/guild/NPanelGuildTrainStopDlg.prefab";
    /// <summary>
    /// The constant says Train but the file name says Training. The string is what has to match the
    /// asset.
    /// </summary>
    public const string NPanelGuildTrainDlg_Path = "bundle/gui/guild/NPanelGuildTrainingDlg.prefab";
    public const string NPanelGuildSkillLabDlg_Path = "bundle/gui/guild/NPanelGuildSkillLabDlg.prefab";

    // SurvivalReward
    public const string NPanelSurvivalRewardGui_Path = "bundle/gui/survival/NPanelSurvivalRewardGui.prefab";

    // tutorial
    public const string NTutoRewardDlg_Path = "bundle/gui/tutorial/NTutoRewardDlg.prefab";
    /// <summary>
    /// The tutorial reward and skip dialogs share bundle/gui/tutorial.
    /// </summary>
    public const string NPanelSkipTutorialDlg_Path = "bundle/gui/tutorial/NPanelSkipTutorialDlg.prefab";

    // post
    public const string Post_HeroChoice_Path = "bundle/gui/post/NPostHeroChoiceRootGui.prefab";
    public const string Post_ItemChoice_Path = "bundle/gui/post/NPostItemChoiceRootGui.prefab";
    public const string Post_Send_Path = "bundle/gui/post/NPostSendBoxPrefab.prefab";
    public const string Post_Send_Select_Path = "bundle/gui/post/NPostSendSelectBoxPrefab.prefab";
    public const string Post_Read_Path = "bundle/gui/post/NPostReadBoxPrefab.prefab";
    /// <summary>
    /// Grouped with the post paths but pointing into the shop folder. The file name in the string
    /// has to be kept exactly as written.
    /// </summary>
    public const string Post_ItemOpen_Path = "bundle/gui/shop/PanelLotteryItemDiretionDlg.prefab";

    // 일정 시간 진행시 legacy 해금/사용중지
    public const string Period_UnLockPopup_Path = "bundle/gui/period/NPanelPeriodUnLockGui.prefab";

    // Raid
    public const string NPanelRaidRewardGui_Path = "bundle/gui/raid/NPanelRaidRewardGuiPreFab.prefab";
    /// <summary>
    /// The raid reward dialog and reward GUI are separate prefabs in bundle/gui/raid.
    /// </summary>
    public const string NPanelRaidRewardDlg_Path = "bundle/gui/raid/NPanelRaidRewardDlgPrefab.prefab";
    public const string NPanelGameReadyGui_Path = "bundle/gui/raid/NPanelGameReadyGuiPreFab.prefab"; //라이브러리 이상으로 사용 보류.

    // Story
    public const string NStoryInfomationDlg_Path = "bundle/gui/story/NStoryInfomationDlg.prefab";

    // Notice
    public const string NNotice_Path = "bundle/gui/notice/NPanelNoticePreFab.prefab";

    // 모험 진행중 진행내용 알림
    public const string NRewardNotice_Path = "bundle/gui/notice/NPanelRewardNoticePreFab.prefab";

    // etc
    public const string NNotifyPrefabPath = "bundle/gui/etc/NNotifyObjGuiPrefab.prefab";

    // ToolTip
    public const string NToolTip_Path = "bundle/gui/etc/NPanelToolTip.prefab";

    // AdventureContinue
    public const string NAdventureContinue_Path = "bundle/gui/adventure/NAdventureGameContinueDlgPreFab.prefab";

    // adventure drop item dlg
    public const string NAdventureDropItemDlg_Path = "bundle/gui/adventure/NAdventureDropItemDlgGuiPrefab.prefab";

    public const string Drop_Gold_Path = "bundle/shape/effect/sceneEff/fxIngame_Coin.prefab";
    public const string Drop_Nor_Card_Path = "bundle/shape/effect/sceneEff/fxIngame_Card_grey.prefab";
    /// <summary>
    /// Normal and high variants of card and item drops are separate effect files. Choosing between
    /// the Nor and High constants is left to the caller.
    /// </summary>
    public const string Drop_High_Card_Path = "bundle/shape/effect/sceneEff/fxIngame_Card_red.prefab";
    public const string Drop_Nor_Item_Path = "bundle/shape/effect/sceneEff/fxIngame_Item_grey.prefab";
    public const string Drop_High_Item_Path = "bundle/shape/effect/sceneEff/fxIngame_Item_red.prefab";

    // Hero CardInfoGui
    public const string Hero_CardInfoGui_Path = "bundle/gui/hero/pfHeroCardInfoGui.prefab";
    public const string Hero_CardInfoSmall_Path = "bundle/gui/hero/pfHeroCardInfoGuiSmall.prefab";
    /// <summary>
    /// The small card info view comes in three separate files: base, V2 and V3.
    /// </summary>
    public const string Hero_CardInfoSmallV2_Path = "bundle/gui/hero/pfHeroCardInfoGuiSmallV2.prefab";
    public const string Hero_CardInfoSmallV3_Path = "bundle/gui/hero/pfHeroCardInfoGuiSmallV3.prefab";

    // 성장하기
    public const string NPanelGrowStrongGuiPrefab_Path = "bundle/gui/growstrong/NPanelGrowStrongGuiPrefab.prefab";
    /// <summary>
    /// The image variant of the grow-strong GUI is its own prefab beside the main one.
    /// </summary>
    public const string NPanelGrowStrongImgGuiPrefab_Path = "bundle/gui/growstrong/NPanelGrowStrongImgGuiPrefab.prefab";

    // Contents UnLock
    public const string NGameContentsUnLockEffect_Path = "bundle/gui/lobby/NGameContentsUnLockEffect.prefab";


    // SkillLevelUp
    public const string NPanelSkillEnhanceBoxYesNo_Path = "bundle/gui/skillenhance/NPanelSkillEnhanceBoxYesNo.prefab";

    // Transcend --> hero composite
    public const string NTranscendCheckGui_Path = "bundle/gui/hero/NTranscendCheckGui.prefab";

    // ItemMix
    public const string NItemCombineUseMaterialGui_Path = "bundle/gui/itemmake/NItemCombineUseMaterialGui.prefab";
    /// <summary>
    /// The use-material GUI and the make-info dialog share bundle/gui/itemmake.
    /// </summary>
    public const string NPanelItemMakeInfoDlg_Path = "bundle/gui/itemmake/NPanelItemMakeInfoDlgPreFab.prefab";

    // Compose
    public const string NComposeChoice_Path = "bundle/gui/hero/NComposeChoice.prefab";

    // SpecialCompose
    public const string NSpecialComposeUseMaterialGui_Path = "bundle/gui/hero/NSpecialComposeUseMaterialGui.prefab";

    // Www (Original) Skill Level Up
    public const string NUpdateHeroSkillInfoDlg_Path = "bundle/gui/hero/NUpdateHeroSkillInfoDlg.prefab";

    // ItemComposeResult
    public const string NComposeResultDlgPreFab_Path = "bundle/gui/hero/NComposeResultDlgPreFab.prefab";

    // Shop Choice
    public const string NShopChoiceDlg_Path = "bundle/gui/shop/NShopChoiceDlg.prefab";

    // Book Choice(Book == Card, Item)
    public const string NBookChoiceDlg_Path = "bundle/gui/book/NBookChoiceDlg.prefab";

    // Book Story
    public const string NPanelBackStoryDlg_Path = "bundle/gui/book/NPanelBackStoryDlg.prefab";

    // static items decomposition
    public const string NItemDecompositionGui_Path = "bundle/gui/item/NItemDecompositionGuiPrefab.prefab";
    /// <summary>
    /// The file name in this string is spelled Choise, and it must stay that way to match the
    /// asset.
    /// </summary>
    public const string NItemDecompositionChoisePreFab_Path = "bundle/gui/item/NItemDecompositionChoisePreFab.prefab";
    public const string NItemDecompositionResultDlg_Path = "bundle/gui/item/NItemDecompositionResultDlg.prefab";

    // Hero Camp Detail Info
    public const string NPanelHeroCamp_Path = "bundle/gui/hero/NPanelHeroCamp.prefab";

    // Practice
    public const string NPanelDeckAbilityGuiDlg_Path = "bundle/gui/practice/NPanelDeckAbilityGuiDlg.prefab";
    /// <summary>
    /// The deck and player ability dialogs share bundle/gui/practice.
    /// </summary>
    public const string NPanelPlayerAbilityGuiDlg_Path = "bundle/gui/practice/NPanelPlayerAbilityGuiDlg.prefab";

    /// <summary>
    /// Static, so it needs no instance. It matches four formation values and looks up a
    /// localization key whose digits repeat the enum member's. For example, FormationType_14 calls
    /// NUtil.Localize("CampType_14_Name"). Any other value skips the switch and returns the initial
    /// string.Empty, never null.
    /// </summary>
    public static string GetCampName(NFormationType type)
    {
        string campName = string.Empty;
        switch (type)
        {
            case NFormationType.FormationType_32:
                campName = NUtil.Localize("CampType_32_Name"); // "우현열"
                break;
            case NFormationType.FormationType_23:
                campName = NUtil.Localize("CampType_23_Name"); // "좌연미"
                break;
            case NFormationType.FormationType_14:
                campName = NUtil.Localize("CampType_14_Name"); // "일자"
                break;
            case NFormationType.FormationType_41:
                campName = NUtil.Localize("CampType_41_Name"); // "역삼각"
                break;
        }
        return campName;
    }

#region ### 보상합맞출때 아이템이 그레이드,인덱스가 그레이드수로 들어가는 문제.-> 클래스 마다 각각각 만들자.-> 임시로 상수를 만들또 다음단계 추가시 이래 수치를 늘려준다.
    /// <summary>
    /// Maps a reward repository to its currency type and then calls the WealthType overload, so the
    /// index numbers live in one table. For example, GoldInven maps to WealthType.Gold and returns
    /// 1. Only six repositories are handled; any other one, including FlagInven, returns 0 without
    /// consulting the table.
    /// </summary>
    public static int GetWealthDataIndex(NRewardReposit reposit)
    {
        switch (reposit)
        {
            case NRewardReposit.GoldInven:
                return GetWealthDataIndex(WealthType.Gold);
            case NRewardReposit.RubyInven:
                return GetWealthDataIndex(WealthType.Ruby);
            case NRewardReposit.CrystalInven:
                return GetWealthDataIndex(WealthType.Crystal); //다이아
            case NRewardReposit.DiamondInven:
                return GetWealthDataIndex(WealthType.Diamond); //왕다이아.
            case NRewardReposit.HonorInven:
                return GetWealthDataIndex(WealthType.Honor);   //명예
            case NRewardReposit.ScalesInven:
                return GetWealthDataIndex(WealthType.DragonScales);    //비늘.
            default:
                return 0;
        }
    }

    /// <summary>
    /// A fixed table from currency type to item-data index, read by GetWealthData through
    /// FindItemData. Gcrystal, IronOre, PlacerGold, GuildGold and any unlisted type all return 0,
    /// so a 0 result does not say which case applied. RedKey and DragonScales both give 14.
    /// </summary>
    public static int GetWealthDataIndex(WealthType wealthType)
    {
        switch (wealthType)
        {
            case WealthType.Gold:
                return 1;
            case WealthType.Ruby:
                // Sample values from this table: Ruby gives 5, Crystal 6, Dagger 7, Diamond 2,
                // Honor 3 and Flag 8.
                return 5;
            case WealthType.Crystal:
                return 6;
            case WealthType.Dagger:
                return 7;

            case WealthType.Gcrystal: //다이아
                return 0;
            case WealthType.Diamond: //왕다이아.
                return 2;
            case WealthType.LightKey:
                return 10;
            case WealthType.Portal:
                return 11;
            case WealthType.Skull:
                return 12;
            case WealthType.Honor:   //명예
                return 3;

            case WealthType.Flag:
                return 8;
            case WealthType.Stone:
                return 13;
            case WealthType.RedKey:
                return 14;

            case WealthType.DragonScales:    //비늘.
                return 14;

            case WealthType.IronOre:
                return 0;

            case WealthType.PlacerGold:
                return 0;

            case WealthType.GuildGold:
                return 0;

            default:
                return 0;
        }

    }

    /// <summary>
    /// Uses the same repository-to-currency mapping as GetWealthDataIndex(NRewardReposit) and also
    /// handles FlagInven, which maps to WealthType.Flag and then index 8. Unmatched repositories
    /// return null rather than an index, so callers must null-check the result.
    /// </summary>
    public static NItemData GetWealthData(NRewardReposit reposit)
    {
        switch (reposit)
        {
            case NRewardReposit.GoldInven:
                return GetWealthData(WealthType.Gold);
            case NRewardReposit.RubyInven:
                return GetWealthData(WealthType.Ruby);
            case NRewardReposit.CrystalInven:
                return GetWealthData(WealthType.Crystal); //다이아
            case NRewardReposit.DiamondInven:
                return GetWealthData(WealthType.Diamond); //왕다이아.
            case NRewardReposit.HonorInven:
                return GetWealthData(WealthType.Honor);   //명예
            case NRewardReposit.ScalesInven:
                return GetWealthData(WealthType.DragonScales);    //비늘.
            case NRewardReposit.FlagInven:
                return GetWealthData(WealthType.Flag);    //의뢰

            default:
                return null;
        }
    }

    /// <summary>
    /// Resolves item data through the index table above. The test relies on
    /// NDataManager.sm_Instance converting to bool; when that is false, no lookup happens and null
    /// is returned. A type mapped to 0 still leads to FindItemData(0), and what that returns is up
    /// to NDataManager.
    /// </summary>
    public static NItemData GetWealthData(WealthType wealthType)
    {
        if (NDataManager.sm_Instance)
            return NDataManager.sm_Instance.FindItemData(GetWealthDataIndex(wealthType));
        return null;
    }

#endregion

#region 탐색비 실제 계산산식넣기
    /// <summary>
    /// Returns AdventureDefine.AUTO_CONTINUE_GAME_PRICE converted to int whenever
    /// NStageInstance.sm_Instance converts to true, and 0 otherwise. The stage instance is only
    /// tested, never read, so the cost does not vary by stage.
    /// </summary>
    public int GetAdventureCost()
    {
        int AdventureCost = 0;
        if (NStageInstance.sm_Instance)
            AdventureCost = (int)AdventureDefine.AUTO_CONTINUE_GAME_PRICE;

        return AdventureCost;
    }

    public bool AdventureContinueCheck()
    {
        int nHave = 1;
        if (NStageInstance.sm_Instance != null &&
          NStageInstance.sm_Instance.TryGameData != null &&
          NStageInstance.sm_Instance.TryGameData.TryStageData != null)
        {
            nHave = (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_NeedCrystal;  //수의개발단계에선 고정값.
        }
        return true;
    }
#endregion   

#region 도전의탑::반복횟수 계산하기.

    public bool ChallengeContinueCheck()
    {

        return true;
    }
#endregion

    //Max length 7
    public bool CheckNicknameLength(string registerID)
    {
        // Any length from 2 to 7 is accepted here before any character is examined. For example, a
        // 5-character name containing spaces returns true at this step. A null argument throws on
        // this first Length read.
        if (registerID.Length >= 2 && registerID.Length <= 7)
            return true;

        // Reached only for lengths below 2 or above 7. The loop stops at the first character
        // outside ASCII 0-9, A-Z and a-z.
        int i = 0;
        bool isOK = true;
        for (i = 0; i < registerID.Length; i++)
        {
            char c = registerID[i];

            if (c >= '0' && c <= '9')
                continue;

            if (c >= 'A' && c <= 'Z')
                continue;

            if (c >= 'a' && c <= 'z')
                continue;

            isOK = false;
            break;
        }

        // Lengths 8 to 14 pass only when every character was ASCII alphanumeric, and lengths below
        // 2 fail whatever they contain. For example, "abcdefghij" (10 characters) returns true,
        // "abcdefgh!" (9) returns false and "a" returns false.
        if (isOK == true && registerID.Length >= 2 && registerID.Length <= 14)
            return true;

        return false;
    }

    /// <summary>
    /// Checks characters only, not length. It returns true when every character is an ASCII digit
    /// or letter or falls in U+AC00 to U+D7AF, the Unicode Hangul Syllables block, and false at the
    /// first one that does not. An empty string returns true because the loop never runs; null
    /// throws on Length.
    /// </summary>
    public bool CheckNicknamePossibleChar(string registerID)
    {
        int i = 0;
        bool isOK = true;

        for (i = 0; i < registerID.Length; i++)
        {
            char c = registerID[i];

            if (c >= '0' && c <= '9')
                continue;

            if (c >= 'A' && c <= 'Z')
                continue;

            if (c >= 'a' && c <= 'z')
                continue;

            // Compares UTF-16 code units, so each precomposed Hangul syllable is one char.
            // Characters outside the Basic Multilingual Plane arrive as surrogate pairs above
            // U+D7AF, so they match no range and are rejected.
            if (c >= '\uac00' && c <= '\ud7af')
                continue;

            isOK = false;
            break;
        }

        return isOK;
    }

    /// <summary>
    /// Unity calls Awake once when the object loads, before any Start. Components reading
    /// sm_Instance in their Start therefore find it set, while reads from another Awake depend on
    /// script execution order.
    /// </summary>
    void Awake()
    {
        sm_Instance = this;
    }

    // Use this for initialization
    public void Start()
    {
    }

    /// <summary>
    /// Clears the static so code testing sm_Instance for null treats the component as gone after
    /// Destroy or a scene unload.
    /// </summary>
    protected void OnDestroy()
    {
        sm_Instance = null;
    }

    /// <summary>
    /// Returns a fixed literal rather than querying the running application. The value is the same
    /// on every platform and build and changes only by editing this line.
    /// </summary>
    public static string GetBundleIdentifier()
    {
        return "com.pelvedex.fivekings_aos";   //Original
    }
}
