/*
 * Loads every game data table at startup, spreading the work over frames so a progress display can
 * update. LoadDataCo first calls LoadXmlList, which reads a manifest XML and appends the file
 * paths it lists to one path list per table kind. It then adds up the sizes of those lists to set
 * the progress total and runs each table loader in a fixed order, yielding one frame after each.
 * Every loader reports one progress tick per path it owns. LoadStringData and LoadSlangData, shown
 * here, either parse each listed XML file or, in binary mode, deserialize a single pre-built
 * .bytes file. They then drop their path lists, so each may run only once per load.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


public partial class NDataManager : MonoBehaviour
{
	/// <summary>
	/// Unity coroutine that drives the whole load. When it finishes it sets both completion flags,
	/// notifies the session if one exists, and optionally writes the MD5 list. Starting it twice on
	/// one instance would append the manifest paths again and call the loaders a second time.
	/// </summary>
	public IEnumerator LoadDataCo()
	{
		// Cleared first so anything polling this instance sees loading in progress during the
		// frames the coroutine spans.
		m_LoadComplete = false;
		// Runs synchronously before the sum below because every Count in it comes from the lists
		// this call fills. If the manifest cannot be loaded, the lists keep whatever they held
		// before, usually nothing, and the loaders have no paths to walk.
		LoadXmlList();

		// Total number of progress ticks expected, one per listed data file. For example, 3 item
		// paths plus 2 card paths and no others gives 5. The sum covers only the lists named here.
		// Paths that LoadXmlList puts in m_SkillFactorDataPaths, m_QuestDataPaths,
		// m_xmlRaidRewardDataPath or m_DeathTempleMmrPointDataPaths are not counted.
		int loadingMax = 
			m_ItemDataPaths.Count +
			m_CardDataPaths.Count +
			m_CardEmotionPaths.Count +
			m_SkillDataPaths.Count +
			m_TroopDataPaths. Count +
			m_StageDataPaths.Count +
			m_BuffDataPaths.Count +
			m_ProductDataPaths.Count +
			m_ChanceTablePaths.Count +
			m_ChanceTableDataPaths.Count + 
			m_CardFactorDataPaths.Count +
			m_ItemCombineDataPaths.Count +
			m_CutSceneDataPaths.Count +
			m_ProjectileDataPaths.Count +
			m_ExplosionDataPaths.Count +
			m_BuffTypeDataPaths.Count +
			m_ItemRecommandDataPaths.Count +
			m_AbilityDataPaths.Count + 
			m_AchievementDataPaths.Count + 
			m_AchievementDetailDataPaths.Count + 
			m_AttendanceDataPaths.Count +  
			m_StringDataPaths.Count +
			m_SlangDataPaths.Count +
			m_ChapterDataPaths.Count +
			m_WorldDataPaths.Count +
			m_OnHitDataPaths.Count +
			m_StoryDataPaths.Count +
			m_TrapDataPaths.Count +
			m_TowerDataPaths.Count +
			m_AiDataPaths.Count +
			m_TutoDataPaths.Count +
			m_RewardDataPaths.Count +
			m_RewardPvpDataPaths.Count +
			m_PvpMMRPointDataPaths.Count +
			m_InvadeConsumePointDataPaths.Count +	
			m_xmlItemAmplifyDataPath.Count +
			m_xmlDailyDungeonDataPath.Count +
			m_xmlEpicDungeonDataPath.Count +
			m_xmlPostSendePaths.Count +
			m_xmlRaidDataPath.Count +
			m_xmlBookInfoPaths.Count +
			m_xmlSpecialBookInfoPaths.Count +
			m_xmlCardSpecialRebirthDataPath.Count + 
			m_xmlInvadeDefenceToolDataPath.Count + 
			m_xmlAccountSkillDataPath.Count + 
			m_xmlDiceEventDataPath.Count + 
			m_xmlRouletteEventDataPath.Count +
			m_GuildDungeonPaths.Count +
			m_GuildSkillPaths.Count +
			m_GuildRewardPaths.Count +
			m_RewardDeathTempleDataPaths.Count +
			m_CollectDataPaths.Count + 
			m_PriceItemUnEquipDataPaths.Count + 
			m_ContentsDataPaths.Count;

		// Sets the progress maximum. Each loader then moves progress forward through
		// AddLoadingProgress, once per path in its list.
		SetDataLoadingProgress(loadingMax);

		// 내장되는 데이터들.
		LoadStringData();
		// Yields one frame so Unity can render between loaders. The load therefore takes one frame
		// per loader, plus the extra empty yield after the guild loaders.
		yield return null;
		LoadSlangData();
		yield return null;
		LoadCardFactorData();
		yield return null;
		LoadAbilityData();
		yield return null;
		LoadAiData();
		yield return null;
		LoadProjectileData();
		yield return null;
		LoadExplosionData();
		yield return null;
		LoadBuffTypeData();
		yield return null;
		LoadBuffData();
		yield return null;
		LoadOnHitData();
		yield return null;
		LoadSkillData();
		yield return null;
		LoadItemData();
		yield return null;
		LoadCardData();
		yield return null;

		// The chance table data loader runs before the chance table loader. The remaining loaders
		// also run strictly one after another in the order written.
		LoadChanceTableData();
		yield return null;

		LoadChanceTable();
		yield return null;

		LoadBookInfoData();
		yield return null;

		LoadSpecialBookInfoData();
		yield return null;

		LoadCardEmotionData();
		yield return null;

		LoadTrapData();
		yield return null;

		LoadTroopData();
		yield return null;

		LoadCutSceneData();
		yield return null;

		LoadRewardData();
		yield return null;

		LoadRewardPvpData();
		yield return null;

		LoadPvpRankPointData();
		yield return null;

		LoadChapterData();
		yield return null;

		LoadWorldData();
		yield return null;

		LoadStageData();
		yield return null;

		// The three guild loaders run back to back, each followed by its own frame yield.
		LoadGuildDungeonData();
		yield return null;
		LoadGuildSkillData();
		yield return null;
		LoadGuildRewardData();
		yield return null;

		// An additional empty frame with no loader in it.
		yield return null;

		LoadStoryData();
		yield return null;

		LoadShopData();
		yield return null;

		LoadItemCombineData();
		yield return null;

		LoadItemRecommandData();
		yield return null;

		LoadAchievementDetailData();
		yield return null;

		LoadAchievementData();
		yield return null;

		LoadAttendanceData();
		yield return null;

		LoadTowerData();
		yield return null;

		LoadTutoData();
		yield return null;

		LoadRaidData();
		yield return null;

		LoadRaidRewardData();
		yield return null;

		LoadRewardDeathTempleData();
		yield return null;

		LoadDeathTempleMmrPointData();
		yield return null;

		LoadInvadeDefenceToolData();
		yield return null;

		LoadInvadeComsumePointData();
		yield return null;

		LoadAccountSkillData();
		yield return null;

		LoadPostSenderData();
		yield return null;

		LoadItemAmplifyData();
		yield return null;

		LoadDailyDungeonData();
		yield return null;

		LoadEpicDungeonData();
		yield return null;

		LoadRouletteEventData();
		yield return null;

		LoadDiceEventData();
		yield return null;

		LoadCardSpecialRebirthData();
		yield return null;

		LoadCollectData();
		yield return null;

		LoadPriceItemUnEquipData();
		yield return null;

		LoadContentsData();
		yield return null;

		// Set only after the final loader and its frame yield, so it never reads true while tables
		// are still being filled.
		m_LoadComplete = true;

		// Static counterpart of m_LoadComplete, readable without a reference to this instance.
		sm_LoadedComplete = true;
		// The session is told about completion only if one exists at this point. A session created
		// later does not receive this call from here.
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.OnXmlLoadComplete();
		}

		// In write-to-bin mode, the MD5 list is written after all tables have loaded.
		if (m_WriteToBin) WriteXmlMd5List();
	}

	/// <summary>
	/// Parses the manifest at m_XmlLoadingPath. Each child of the root names a table kind, and each
	/// of its xmlPath children holds one file path. For example, an ItemPathData element with two
	/// xmlPath children appends both texts to m_ItemDataPaths in document order. Paths are
	/// appended, never replaced.
	/// </summary>
	private void LoadXmlList()
	{
		TextAsset xmlTextAsset = AssetLoader.LoadAsset<TextAsset>(m_XmlLoadingPath, false, GameLoad.CachingType.Mortality_LoadStep);
		// A missing asset or empty text is logged and ends the method. Nothing is added to any
		// list and no exception is raised.
		if( xmlTextAsset == null || string.IsNullOrEmpty(xmlTextAsset.text) )
		{
			Debug.LogError("LoadXmlList::" + m_XmlLoadingPath + " cant loading.");
			return;
		}

		XmlDocument xDoc = new XmlDocument();
		// LoadXml throws XmlException on malformed text. That exception propagates out of
		// LoadDataCo and stops the coroutine.
		xDoc.LoadXml(xmlTextAsset.text);

		XmlNode docNode = xDoc.DocumentElement;
		// Walks the root's direct children. Comment and text nodes carry names such as "#comment",
		// match no case, and are skipped, as are unknown element names.
		for (XmlNode parameter = docNode.FirstChild; parameter != null; parameter = parameter.NextSibling)
		{
			// Tag names must match these strings exactly and are case-sensitive. Several do not
			// follow the *PathData pattern, for example ItemRecommandData, TutoData,
			// RewardDataPaths and GuildDungeonPath.
			switch (parameter.Name)
			{
				case "ItemPathData":
					{
						// Inside each category, only children named xmlPath are kept, and their
						// full InnerText becomes the path. Other child names are ignored.
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_ItemDataPaths.Add(data.InnerText);
										break;
									}
							}
						}

						break;
					}
				case "SkillPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_SkillDataPaths.Add(data.InnerText);
										break;
									}
							}
						}

						break;
					}
				// Fills m_SkillFactorDataPaths. This list is not part of the progress sum in
				// LoadDataCo.
				case "SkillFactorPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_SkillFactorDataPaths.Add(data.InnerText);
										break;
									}
							}
						}

						break;
					}

				case "CardPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_CardDataPaths.Add(data.InnerText);
										break;
									}
							}
						}

						break;
					}

				case "CardEmotionPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_CardEmotionPaths.Add(data.InnerText);
										break;
									}
							}
						}

						break;
					}

				case "StagePathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_StageDataPaths.Add(data.InnerText);
										break;
									}
							}
						}

						break;
					}

				case "TroopPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_TroopDataPaths.Add(data.InnerText);
										break;
									}
							}
						}

						break;
					}

				case "BuffPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_BuffDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "ProductPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_ProductDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "ChanceTablePathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_ChanceTablePaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				// A separate tag from ChanceTablePathData above, feeding its own list.
				case "ChanceTableDataPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_ChanceTableDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "CardFactorPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_CardFactorDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "ItemCombinePathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_ItemCombineDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "CutScenePathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_CutSceneDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "ProjectilePathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_ProjectileDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "ExplosionPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_ExplosionDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "BuffTypePathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_BuffTypeDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				// The tag here is ItemRecommandData, without "Path", yet it fills
				// m_ItemRecommandDataPaths.
				case "ItemRecommandData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_ItemRecommandDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "AbilityPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_AbilityDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "AchievementPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_AchievementDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "AchievementDetailPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_AchievementDetailDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "AttendancePathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_AttendanceDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "StringPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_StringDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "SlangPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_SlangDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}


				case "ChapterPathData":
				{
					for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
					{
						switch (data.Name)
						{
							case "xmlPath":
							{
								m_ChapterDataPaths.Add(data.InnerText);
								break;
							}
						}
					}
					break;
				}

				case "WorldPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_WorldDataPaths.Add(data.InnerText);
										break;
									}
							}
						}

						break;
					}

				case "OnHitPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_OnHitDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				// Fills m_QuestDataPaths, which no loader in LoadDataCo is named after and which
				// is not counted in the progress total.
				case "QuestPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_QuestDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}


				case "StoryPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_StoryDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "TrapPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_TrapDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "TowerPathData":
				{
					for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
					{
						switch (data.Name)
						{
							case "xmlPath":
							{
								m_TowerDataPaths.Add(data.InnerText);
								break;
							}
						}
					}
					break;
				}

				case "AiPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_AiDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}	
				// This and the cases below mostly fill lists with the m_xml prefix. The manifest
				// tag names (ItemAmplifyData, DailyDungeonDataPath and so on) differ from the list
				// names.
				case "ItemAmplifyData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlItemAmplifyDataPath.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "DailyDungeonDataPath":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlDailyDungeonDataPath.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "EpicDungeonDataPath":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlEpicDungeonDataPath.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				// The tutorial tag is TutoData, with no Path suffix.
				case "TutoData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_TutoDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "RewardDataPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_RewardDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "RewardPvpDataPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_RewardPvpDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "PvpMMRPointDataPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_PvpMMRPointDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "PostSenderData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlPostSendePaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}

				case "RaidDataPath":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlRaidDataPath.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				// Fills m_xmlRaidRewardDataPath. This list is read by no sum term in LoadDataCo,
				// so its files add no progress ticks to the total.
				case "RaidRewardDataPath":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlRaidRewardDataPath.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "BookInfoDataPath":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlBookInfoPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "SpecialBookInfoDataPath":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlSpecialBookInfoPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "CardSpecialRebirthDataPath":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlCardSpecialRebirthDataPath.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "InvadeDefenceToolPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlInvadeDefenceToolDataPath.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "InvadeConsumePointDataPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_InvadeConsumePointDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "AccountSkillPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlAccountSkillDataPath.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "DiceEventPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlDiceEventDataPath.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "RouletteEventPathData":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_xmlRouletteEventDataPath.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "GuildDungeonPath":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_GuildDungeonPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				// The break after the case block ends the switch just as the break inside the
				// block does in the other cases.
				case "GuildSkillPath":
					{
						for(XmlNode data=parameter.FirstChild; data!=null; data = data.NextSibling)
						{
							switch(data.Name)
							{
							case "xmlPath":
								{
									m_GuildSkillPaths.Add(data.InnerText);
								}break;
							}
						}
					}break;
				case "GuildRewardPath":
					{
						for(XmlNode data=parameter.FirstChild; data!=null; data = data.NextSibling)
						{
							switch(data.Name)
							{
							case "xmlPath":
								{
									m_GuildRewardPaths.Add(data.InnerText);
								}break;
							}
						}
					}break;
				case "RewardDeathTempleDataPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_RewardDeathTempleDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				// Fills m_DeathTempleMmrPointDataPaths, which is not counted in the progress
				// total.
				case "DeathTempleMmrPointDataPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_DeathTempleMmrPointDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "CollectDataPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_CollectDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "PriceItemUnEquipDataPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_PriceItemUnEquipDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
				case "ContentsDataPaths":
					{
						for (XmlNode data = parameter.FirstChild; data != null; data = data.NextSibling)
						{
							switch (data.Name)
							{
								case "xmlPath":
									{
										m_ContentsDataPaths.Add(data.InnerText);
										break;
									}
							}
						}
						break;
					}
			}
		}

		// Drops the document reference once all paths have been copied into the lists.
		xDoc = null;
	}

	/// <summary>
	/// Fills m_StringDataMap, which maps an integer id to its text. It must run at most once per
	/// load because it ends by setting m_StringDataPaths to null.
	/// </summary>
	private void LoadStringData()
	{

		// 바이너리 형태로 로드하는 경우.
		if (m_ReadFromBin)
		{
			// Binary mode still ticks progress once per listed path, even though only one file is
			// read. This keeps the total set from loadingMax reachable.
			for(int i = 0; i < m_StringDataPaths.Count; ++i)
			{
				AddLoadingProgress();
			}

			// 확장자 변경.
			string path = NUtil.ReplaceExt(m_StringDataPaths[0], ".xml", ".bytes");

			// The asset is used without a null check, so a missing .bytes file throws when .bytes
			// is read on the next line.
			TextAsset binData = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			 //바이너리로 변경.
			StreamReader sr = new StreamReader(new MemoryStream(binData.bytes));
			BinaryFormatter bf = new BinaryFormatter();						

			// Replaces the whole map with the deserialized dictionary. XML mode instead adds into
			// the existing map. The file must hold a serialized Dictionary<int, string>, or the
			// cast throws InvalidCastException.
			m_StringDataMap = (Dictionary<int, string>)bf.Deserialize(sr.BaseStream);
			// Closing the reader also closes the MemoryStream it wraps.
			sr.Close();

			// Empties and then releases the path list. A second call would throw when reading
			// Count on null.
			m_StringDataPaths.Clear();
			m_StringDataPaths = null;

			return;
		}

		// 기존 XML 로드 방식.
		foreach (string dataPath in m_StringDataPaths)
		{
			// One progress tick per XML file, taken before the file is loaded. A missing file
			// still counts.
			AddLoadingProgress();

			TextAsset xmlTextAsset = AssetLoader.LoadAsset<TextAsset>(dataPath, false, GameLoad.CachingType.Mortality_LoadStep);
			// A missing or empty file logs an error and returns from the whole method. Later paths
			// are skipped and the list is not cleared or set to null.
			if( xmlTextAsset == null || string.IsNullOrEmpty(xmlTextAsset.text) )
			{
				Debug.LogError("LoadStringData::xml" + dataPath + " not exist.");
				return;
			}
			// One record holder per file, reused for every record in it. Its fields keep the
			// previous record's values until a record overwrites them.
			TempStringData pTempData = new TempStringData();

			XmlDocument xDoc = new XmlDocument();

			xDoc.LoadXml(xmlTextAsset.text);

			XmlNode docNode = xDoc.DocumentElement;
			// Each child of the root is one record. Its own children named id and string supply
			// the index and the text, and other children are ignored.
			for (XmlNode parameter = docNode.FirstChild; parameter != null; parameter = parameter.NextSibling)
			{
				// param
				for (XmlNode param = parameter.FirstChild; param != null; param = param.NextSibling)
				{
					switch (param.Name)
					{
						case "id":
							{
								// XmlConvert.ToInt32 throws FormatException on text that is not an
								// integer, and that exception ends the load.
								pTempData.m_Index = XmlConvert.ToInt32(param.InnerText);
								break;
							}
						case "string":
							{
								pTempData.m_StringData = param.InnerText;
								break;
							}
					}
				}

				// A record whose string text is empty adds nothing. This check is the only filter
				// before the entry is stored.
				if (string.IsNullOrEmpty(pTempData.m_StringData)) continue;

				
				// 데이타 복사
				string StringData;
				// The first entry stored for an id wins. For example, id 10 with "A" and then id
				// 10 with "B" keeps "A" and logs "LoadStringData: 10 duplicated."
				if (m_StringDataMap.TryGetValue(pTempData.m_Index, out StringData) == false)
				{
					m_StringDataMap.Add(pTempData.m_Index, pTempData.m_StringData);
				}
				else
				{
					Debug.LogError("LoadStringData: " + pTempData.m_Index + " duplicated." );
				}

			}
		}

		// This cleanup runs only when every listed file loaded. The early return above skips it.
		m_StringDataPaths.Clear();
		m_StringDataPaths = null;
	}

	/// <summary>
	/// Fills m_SlangDataList from the slang files and then passes the list to the bad word manager
	/// if one exists. Like LoadStringData, it leaves its path list null and so runs at most once
	/// per load.
	/// </summary>
	private void LoadSlangData()
	{
		// 바이너리 형태로 로드하는 경우.
		if (m_ReadFromBin)
		{
			// One progress tick per listed path, even though binary mode reads a single file.
			for (int i = 0; i < m_SlangDataPaths.Count; ++i)
			{
				AddLoadingProgress();
			}

			// 확장자 변경.
			string path = NUtil.ReplaceExt(m_SlangDataPaths[0], ".xml", ".bytes");

			TextAsset binData = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			 //바이너리로 변경.
			StreamReader sr = new StreamReader(new MemoryStream(binData.bytes));
			BinaryFormatter bf = new BinaryFormatter();						

			// Replaces the list with the deserialized one, which must be a serialized
			// List<string>. XML mode appends to the existing list instead.
			m_SlangDataList = (List<string>)bf.Deserialize(sr.BaseStream);
			sr.Close();

			m_SlangDataPaths.Clear();
			m_SlangDataPaths = null;

			// The bad word manager is fed only if its instance is present at this moment, and then
			// receives the complete list.
			if (NBadWordManager.sm_Instance)
			{
				NBadWordManager.sm_Instance.InitBadWordList(m_SlangDataList);
			}
			return;
		}

		// 기존 XML 로드 방식.
		foreach (string dataPath in m_SlangDataPaths)
		{
			// Ticks before loading, so a missing file still advances progress.
			AddLoadingProgress();
			
			TextAsset xmlTextAsset = AssetLoader.LoadAsset<TextAsset>(dataPath, false, GameLoad.CachingType.Mortality_LoadStep);
			// A missing file ends the method here. Remaining paths, the list cleanup and the bad
			// word manager setup are all skipped.
			if( xmlTextAsset == null || string.IsNullOrEmpty(xmlTextAsset.text) )
			{
				Debug.LogError("LoadSlangData::xml" + dataPath + " not exist.");
				return;
			}

			XmlDocument xDoc = new XmlDocument();

			xDoc.LoadXml(xmlTextAsset.text);

			XmlNode docNode = xDoc.DocumentElement;
			// Each child of the root is one slang record, and only its child named string is read.
			for (XmlNode parameter = docNode.FirstChild; parameter != null; parameter = parameter.NextSibling)
			{
				// param
				string slang = string.Empty;
				// slang is reset to empty for every record, so a record with no string child is
				// skipped rather than repeating the previous word.
				for (XmlNode param = parameter.FirstChild; param != null; param = param.NextSibling)
				{
					switch (param.Name)
					{
						case "string":
							{
								slang = param.InnerText;
								break;
							}
					}
				}

				// Empty entries are dropped. Duplicate words are kept, because the list does no
				// lookup.
				if (string.IsNullOrEmpty(slang)) continue;


				// 데이타 복사
				m_SlangDataList.Add(slang);				
			}
		}

		// Runs only after all listed files loaded, because a missing file returns earlier.
		m_SlangDataPaths.Clear();
		m_SlangDataPaths = null;

		// Passes the list, now built from every file, to the bad word manager when one is present.
		// Without an instance the list is still kept in m_SlangDataList.
		if (NBadWordManager.sm_Instance)
		{
			NBadWordManager.sm_Instance.InitBadWordList(m_SlangDataList);
		}
	}
}
