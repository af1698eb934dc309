/*
 * Fills NDataManager's lookup tables for troops, traps, AI profiles, towers, guild skills, guild
 * dungeons, guild rewards and tutorials, each keyed by the record's integer id. Every loader walks
 * its path list, calls AddLoadingProgress once per path, and parses each XML text asset: each
 * child of the root element becomes one record, and each child element of a record is matched by
 * name onto a field, with unknown names ignored. When m_ReadFromBin is set, the troop, AI, tower
 * and guild loaders instead deserialize one prebuilt dictionary from a .bytes asset derived from
 * the first path. Those six loaders clear and null their path list on success, while the trap and
 * tutorial loaders leave theirs in place. Trap and tutorial records resolve card and reward
 * references through FindCardData and FindRewardData while they parse.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization.Formatters.Binary;

/*
/////////////////////////////////////////////////////////////////
// [ NDataManager ]
// 데이터를 모두 로드해서 메모리에 적재하는 역할
/////////////////////////////////////////////////////////////////
*/
public partial class NDataManager : MonoBehaviour 
{
	//---------------------------------------------------------------
	void LoadTroopData()
	{
		// In binary mode AddLoadingProgress is still called once per listed path, so the progress
		// count matches the XML branch. Only the first path is opened, after NUtil.ReplaceExt
		// turns its ".xml" into ".bytes".
		if(m_ReadFromBin)
		{
			// load
			for(int i = 0; i < m_TroopDataPaths.Count; i++)
				AddLoadingProgress();

			string asset_path = NUtil.ReplaceExt(m_TroopDataPaths[0], ".xml", ".bytes");
			var path_asset = AssetLoader.LoadAsset<TextAsset>(asset_path, false, GameLoad.CachingType.Mortality_LoadStep);
			StreamReader reader = new StreamReader(new MemoryStream(path_asset.bytes));

			BinaryFormatter bf = new BinaryFormatter();

			// The deserialized dictionary replaces m_TroopDataMap outright, so any entries already
			// in the map are discarded. The cast throws InvalidCastException if the stream holds
			// any other type.
			m_TroopDataMap = (Dictionary<int, NTroopData>)bf.Deserialize(reader.BaseStream);
			reader.Close();

			// The list is emptied and then dropped. A later call to this loader needs the list
			// reassigned first, because its first step reads m_TroopDataPaths.Count.
			m_TroopDataPaths.Clear();
			m_TroopDataPaths = null;

			return;
		}

		// In XML mode every path is read in list order, and all files add to the same map.
		foreach( string path in m_TroopDataPaths )
		{
			AddLoadingProgress();

			//---------------------------------------------------------------
			var path_asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			// A missing asset, or one with empty text, ends the whole method. Later paths are not
			// read, and the list is not cleared or nulled at the end.
			if( path_asset == null )
			{
				Debug.LogError("LoadTroopData::xml" + path + " not exist.");
				return;
			}

			if(string.IsNullOrEmpty(path_asset.text))
			{
				Debug.LogError("LoadTroopData::xml" + path + " not exist.");
				return;
			}

			//---------------------------------------------------------------
			XmlDocument xml_doc = new XmlDocument();
			// LoadXml throws XmlException on malformed text. Records added from earlier files stay
			// in the map.
			xml_doc.LoadXml( path_asset.text );
			XmlNode xml_root_node = xml_doc.DocumentElement;

			// Each child node of the root becomes one record. A comment node under the root has no
			// children, so it still adds a record that keeps the id NTroopData starts with.
			for(XmlNode xml_data_node = xml_root_node.FirstChild;xml_data_node != null;xml_data_node = xml_data_node.NextSibling)
			{
				var n_troop_data = new NTroopData();

				for(XmlNode node = xml_data_node.FirstChild;node != null;node = node.NextSibling)
				{
					switch(node.Name)
					{
						// XmlConvert parses with invariant rules. It throws FormatException on
						// non-numeric text and OverflowException outside the int range.
						case "id"		: n_troop_data.m_TroopIndex = XmlConvert.ToInt32(node.InnerText); 	break;
						case "campType"	: n_troop_data.m_CampType = n_troop_data.StrToCampType(node.InnerText); break;
						case "classList"	:
						{
							// Split always returns at least one entry. An empty element therefore
							// yields one empty string, and XmlConvert.ToInt32 rejects it with
							// FormatException.
							var strs = node.InnerText.Split(',');

							if(strs.Length > 0)
							{
								int[] classes = new int[strs.Length];
								for(int j = 0; j < strs.Length; j++)
								{
									classes[j] = XmlConvert.ToInt32(strs[j]);
								}

								// Only five slots exist, and every entry is parsed before this
								// point. For example, "11,12,13,14,15,16" sets Id0–Id4 to 11–15
								// and drops 16. "3,7" sets Id0=3 and Id1=7 and leaves Id2–Id4 as
								// NTroopData initialised them.
								if(0 < classes.Length)             	n_troop_data.m_ClassListId0 = classes[0];
								if(1 < classes.Length)             	n_troop_data.m_ClassListId1 = classes[1];
								if(2 < classes.Length)             	n_troop_data.m_ClassListId2 = classes[2];
								if(3 < classes.Length)             	n_troop_data.m_ClassListId3 = classes[3];
								if(4 < classes.Length)             	n_troop_data.m_ClassListId4 = classes[4];
							}
						}
						break;
						case "cardList"	:
						{
							var strs = node.InnerText.Split(',');

							if(strs.Length > 0)
							{
								int[] cards = new int[strs.Length];
								for(int j = 0; j < strs.Length; j++)
								{
									cards[j] = XmlConvert.ToInt32(strs[j]);
								}

								// Cards follow the same five-slot rule as classList: extra entries
								// are parsed but dropped, and missing ones leave their slot
								// untouched.
								if(0 < cards.Length)             	n_troop_data.m_CardListId0 = cards[0];
								if(1 < cards.Length)             	n_troop_data.m_CardListId1 = cards[1];
								if(2 < cards.Length)             	n_troop_data.m_CardListId2 = cards[2];
								if(3 < cards.Length)             	n_troop_data.m_CardListId3 = cards[3];
								if(4 < cards.Length)             	n_troop_data.m_CardListId4 = cards[4];
							}
						}
						break;

						case "equipList"	:
						{
							// nEquipIdx is the slot (0–4) that the current equip child fills.
							int nEquipIdx = 0;
							for(XmlNode equip = node.FirstChild;equip != null;equip = equip.NextSibling)
							{
								if(equip.Name == "equip")
								{
									for(XmlNode card = equip.FirstChild;card != null;card = card.NextSibling)
									{
										switch(card.Name)
										{
											case "card"	:
												switch(nEquipIdx)
												{
													// A card element creates a fresh NEquip for its slot
													// and replaces any earlier one. Within one equip,
													// the card must therefore come before itemList, or
													// the items written first are lost with the old
													// object.
													case 0	: 	n_troop_data.m_Equip0 = new NTroopData.NEquip(); n_troop_data.m_Equip0.m_CardIndex = XmlConvert.ToInt32(card.InnerText);	break;
													case 1	: 	n_troop_data.m_Equip1 = new NTroopData.NEquip(); n_troop_data.m_Equip1.m_CardIndex = XmlConvert.ToInt32(card.InnerText);	break;
													case 2	: 	n_troop_data.m_Equip2 = new NTroopData.NEquip(); n_troop_data.m_Equip2.m_CardIndex = XmlConvert.ToInt32(card.InnerText);	break;
													case 3	: 	n_troop_data.m_Equip3 = new NTroopData.NEquip(); n_troop_data.m_Equip3.m_CardIndex = XmlConvert.ToInt32(card.InnerText);	break;
													case 4	: 	n_troop_data.m_Equip4 = new NTroopData.NEquip(); n_troop_data.m_Equip4.m_CardIndex = XmlConvert.ToInt32(card.InnerText);	break;
												}
												break;
											case "itemList"	:
											{
												var strs = card.InnerText.Split(',');

												if(strs.Length > 0)
												{
													int[] items = new int[strs.Length];
													for(int j = 0; j < strs.Length; j++)
													{
														items[j] = XmlConvert.ToInt32(strs[j]);
													}

													// Items go into the NEquip for the current slot,
													// which is the one a preceding card element created.
													// Only the first two items are kept, and a slot
													// index of 5 or more matches no case, so nothing is
													// stored.
													switch(nEquipIdx)
													{
														case 0	:
															if(0 < items.Length)           	n_troop_data.m_Equip0.m_Item0 = items[0];
															if(1 < items.Length)           	n_troop_data.m_Equip0.m_Item1 = items[1];
														break;
														case 1	:
															if(0 < items.Length)            n_troop_data.m_Equip1.m_Item0 = items[0];
															if(1 < items.Length)            n_troop_data.m_Equip1.m_Item1 = items[1];
														break;
														case 2	:
															if(0 < items.Length)            n_troop_data.m_Equip2.m_Item0 = items[0];
															if(1 < items.Length)            n_troop_data.m_Equip2.m_Item1 = items[1];
														break;
														case 3	:
															if(0 < items.Length)            n_troop_data.m_Equip3.m_Item0 = items[0];
															if(1 < items.Length)            n_troop_data.m_Equip3.m_Item1 = items[1];
														break;
														case 4	:
															if(0 < items.Length)            n_troop_data.m_Equip4.m_Item0 = items[0];
															if(1 < items.Length)            n_troop_data.m_Equip4.m_Item1 = items[1];
														break;
													}
												}
											}
											break;
										}
									}
								}

								// The index advances for every child of equipList, not only those
								// named "equip". A comment between two equip elements therefore
								// moves the second one into slot 2.
								nEquipIdx++;
							}
						}
						break;
					}
				}

				NTroopData Temp = null;
				// If an id is already in the map, the first record read is kept, and each later
				// one is logged and discarded.
				if( false == m_TroopDataMap.TryGetValue( n_troop_data.m_TroopIndex, out Temp ) )
				{
					m_TroopDataMap.Add( n_troop_data.m_TroopIndex, n_troop_data );
				}
				else
				{
					Debug.LogError("LoadTroopData" + n_troop_data.m_TroopIndex + " duplicated.");
				}
			} // for
			xml_doc = null;
		}
		//---------------------------------------------------------------

		m_TroopDataPaths.Clear();
		m_TroopDataPaths = null;
	}
	//---------------------------------------------------------------
	void LoadTrapData()
	{
		// Traps have no binary branch, and m_TrapDataPaths is left filled after loading.
		foreach( string path in m_TrapDataPaths )
		{
			AddLoadingProgress();

			//---------------------------------------------------------------
			var path_asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			if( path_asset == null )
			{
				Debug.LogError("LoadTrapData::xml" + path + " not exist.");
				return;
			}

			if(string.IsNullOrEmpty(path_asset.text))
			{
				Debug.LogError("LoadTrapData::xml" + path + " not exist.");
				return;
			}

			//---------------------------------------------------------------
			XmlDocument xml_doc = new XmlDocument();
			xml_doc.LoadXml( path_asset.text );
			XmlNode xml_root_node = xml_doc.DocumentElement;

			for(XmlNode xml_data_node = xml_root_node.FirstChild;xml_data_node != null;xml_data_node = xml_data_node.NextSibling)
			{
				var n_trap_data = new NTrapData();

				for(XmlNode node = xml_data_node.FirstChild;node != null;node = node.NextSibling)
				{
					switch(node.Name)
					{
						case "id"			: n_trap_data.m_TrapIndex = XmlConvert.ToInt32(node.InnerText); break;

						case "epicCardList":
						{
							var strs = node.InnerText.Split(',');

							if(strs.Length > 0)
							{
								// The array has one slot per listed entry. Indexes of zero or less
								// store null, so positions stay aligned with the other epic lists;
								// for example, "0,105" gives [null, FindCardData(105)]. Each slot
								// holds whatever FindCardData returns when this line runs.
								n_trap_data.m_EpicDataList = new NCardData[strs.Length];
								for(int j = 0; j < strs.Length; j++)
								{
									int n_card_index = XmlConvert.ToInt32(strs[j]);
									if( n_card_index <= 0 )
										n_trap_data.m_EpicDataList[j] = null;
									else
										n_trap_data.m_EpicDataList[j] = FindCardData(n_card_index);
								}
							}
						}
						break;

						case "epicSocialList":
						{
							var strs = node.InnerText.Split(',');

							if(strs.Length > 0)
							{
								// Social values are stored as parsed. Nothing here checks that
								// this list matches the length of epicCardList or epicLevelList.
								n_trap_data.m_EpicSocialList = new int[strs.Length];
								for(int j = 0; j < strs.Length; j++)
								{
									n_trap_data.m_EpicSocialList[j] = XmlConvert.ToInt32(strs[j]);
								}
							}
						}
						break;

						case "epicLevelList":
						{
							var strs = node.InnerText.Split(',');

							if(strs.Length > 0)
							{
								// Level values are stored as parsed, with the same length rule as
								// the social list: nothing compares the lengths.
								n_trap_data.m_EpicLevelList = new int[strs.Length];
								for(int j = 0; j < strs.Length; j ++)
								{
									n_trap_data.m_EpicLevelList[j] = XmlConvert.ToInt32(strs[j]);
								}
							}
						}
						break;

						case "trapCard"		:
						{
							int n_card_index = XmlConvert.ToInt32(node.InnerText);
							// A card index of zero or less leaves m_TrapData as NTrapData
							// initialised it.
							if( n_card_index > 0 )
								n_trap_data.m_TrapData = FindCardData(n_card_index);
						}
						break;

						case "trapLevel"	: n_trap_data.m_TrapLevel = XmlConvert.ToInt32(node.InnerText); break;

						// The cine path is stored as raw element text, without trimming or checks.
						case "trapCinePath"	: n_trap_data.m_TrapCinePath = node.InnerText; break;
					}
				}

				NTrapData Temp = null;
				if( false == m_TrapDataMap.TryGetValue( n_trap_data.m_TrapIndex, out Temp ) )
				{
					m_TrapDataMap.Add( n_trap_data.m_TrapIndex, n_trap_data );
				}
				else
				{
					// Duplicate trap ids keep the first record and log each later one.
					Debug.LogError("LoadTrapData" + n_trap_data.m_TrapIndex + " duplicated.");
				}
			} // for
			xml_doc = null;
		} // for (each file)
	}

	//---------------------------------------------------------------
	void LoadAiData()
	{
		// Binary mode works as in LoadTroopData: progress is counted per path, only the first
		// path's .bytes asset is read, and the whole map is replaced.
		if(m_ReadFromBin)
		{
			// load
			for(int i = 0; i < m_AiDataPaths.Count; i++)
				AddLoadingProgress();

			string asset_path = NUtil.ReplaceExt(m_AiDataPaths[0], ".xml", ".bytes");
			var path_asset = AssetLoader.LoadAsset<TextAsset>(asset_path, false, GameLoad.CachingType.Mortality_LoadStep);
			StreamReader reader = new StreamReader(new MemoryStream(path_asset.bytes));

			BinaryFormatter bf = new BinaryFormatter();

			m_AiDataMap = (Dictionary<int, NAiData>)bf.Deserialize(reader.BaseStream);
			reader.Close();

			m_AiDataPaths.Clear();
			m_AiDataPaths = null;

			return;
		}


		// Each XML record is parsed and inserted in the same way as troops. A failed asset ends
		// the method before the list is cleared.
		foreach( string path in m_AiDataPaths )
		{
			AddLoadingProgress();

			//---------------------------------------------------------------
			var path_asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			if( path_asset == null )
			{
				Debug.LogError("LoadAiData::xml" + path + " not exist.");
				return;
			}

			if(string.IsNullOrEmpty(path_asset.text))
			{
				Debug.LogError("LoadAiData::xml" + path + " not exist.");
				return;
			}

			//---------------------------------------------------------------
			XmlDocument xml_doc = new XmlDocument();
			xml_doc.LoadXml( path_asset.text );
			XmlNode xml_root_node = xml_doc.DocumentElement;

			for(XmlNode xml_data_node = xml_root_node.FirstChild;xml_data_node != null;xml_data_node = xml_data_node.NextSibling)
			{
				var n_ai_data = new NAiData();

				for(XmlNode node = xml_data_node.FirstChild;node != null;node = node.NextSibling)
				{
					switch(node.Name)
					{
						case "id"				: n_ai_data.m_AiIndex = XmlConvert.ToInt32(node.InnerText); break;

						// XmlConvert.ToSingle uses invariant formatting, so "0.5" parses the same
						// on any device locale. The min and max cooldowns are stored as given,
						// with no check that min ≤ max.
						case "evadeChance"		: n_ai_data.m_EvadeChance = XmlConvert.ToSingle(node.InnerText); break;
						case "evadeCoolMin"		: n_ai_data.m_EvadeCoolMin = XmlConvert.ToSingle(node.InnerText); break;
						case "evadeCoolMax"		: n_ai_data.m_EvadeCoolMax = XmlConvert.ToSingle(node.InnerText); break;

						case "skillChance"		: n_ai_data.m_SkillChance = XmlConvert.ToSingle(node.InnerText); break;
						case "skillCoolMin"		: n_ai_data.m_SkillCoolMin = XmlConvert.ToSingle(node.InnerText); break;
						case "skillCoolMax"		: n_ai_data.m_SkillCoolMax = XmlConvert.ToSingle(node.InnerText); break;
					}
				}

				NAiData Temp = null;
				// A duplicate AI id is dropped silently and the first record stays, with no log,
				// unlike the troop and trap loaders.
				if( false == m_AiDataMap.TryGetValue( n_ai_data.m_AiIndex, out Temp ) )
				{
					m_AiDataMap.Add( n_ai_data.m_AiIndex, n_ai_data );
				}
			} // for
			xml_doc = null;
		}

		//---------------------------------------------------------------
		m_AiDataPaths.Clear();
		m_AiDataPaths = null;
	}

	//---------------------------------------------------------------
	void LoadTowerData()
	{
		// Binary mode works as in LoadTroopData and replaces m_TowerDataMap with the deserialized
		// dictionary.
		if(m_ReadFromBin)
		{
			// load
			for(int i = 0; i < m_TowerDataPaths.Count; i++)
				AddLoadingProgress();

			string asset_path = NUtil.ReplaceExt(m_TowerDataPaths[0], ".xml", ".bytes");
			var path_asset = AssetLoader.LoadAsset<TextAsset>(asset_path, false, GameLoad.CachingType.Mortality_LoadStep);
			StreamReader reader = new StreamReader(new MemoryStream(path_asset.bytes));

			BinaryFormatter bf = new BinaryFormatter();

			m_TowerDataMap = (Dictionary<int, NTowerData>)bf.Deserialize(reader.BaseStream);
			reader.Close();

			m_TowerDataPaths.Clear();
			m_TowerDataPaths = null;

			return;
		}

		// The XML path follows the same per-file steps, with early return on a missing or empty
		// asset.
		foreach( string path in m_TowerDataPaths )
		{
			AddLoadingProgress();

			//---------------------------------------------------------------
			var path_asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			if( path_asset == null )
			{
				Debug.LogError("LoadTowerData::xml" + path + " not exist.");
				return;
			}

			if(string.IsNullOrEmpty(path_asset.text))
			{
				Debug.LogError("LoadTowerData::xml" + path + " not exist.");
				return;
			}

			//---------------------------------------------------------------
			XmlDocument xml_doc = new XmlDocument();
			xml_doc.LoadXml( path_asset.text );
			XmlNode xml_root_node = xml_doc.DocumentElement;

			for(XmlNode xml_data_node = xml_root_node.FirstChild;xml_data_node != null;xml_data_node = xml_data_node.NextSibling)
			{
				var n_tower_data = new NTowerData();

				for(XmlNode node = xml_data_node.FirstChild;node != null;node = node.NextSibling)
				{
					switch(node.Name)
					{
						case "id"				: n_tower_data.m_TowerIndex = XmlConvert.ToInt32(node.InnerText); break;
						case "nameNs"			: n_tower_data.m_TowerNameNs = node.InnerText; break;
						case "attribute"		: n_tower_data.m_Attribute = NCardData.StrToAttribute(node.InnerText); break;
						// Both stage-begin values are stored as parsed ints, with no range or
						// order check.
						case "angelStageBegin"	: n_tower_data.m_AngelStageBegin = XmlConvert.ToInt32(node.InnerText); break;
						case "dragonStageBegin"	: n_tower_data.m_DragonStageBegin = XmlConvert.ToInt32(node.InnerText); break;
					}
				}

				NTowerData Temp = null;
				// Duplicate tower ids keep the first record, and later ones are dropped without a
				// log.
				if( false == m_TowerDataMap.TryGetValue( n_tower_data.m_TowerIndex, out Temp ) )
				{
					m_TowerDataMap.Add( n_tower_data.m_TowerIndex, n_tower_data );
				}
			} // for
			xml_doc = null;
		}

		//---------------------------------------------------------------
		m_TowerDataPaths.Clear();
		m_TowerDataPaths = null;
	}
	//---------------------------------------------------------------

	void LoadGuildSkillData()
	{
		// Binary mode works as in LoadTroopData and replaces m_GuildSkillMap.
		if(m_ReadFromBin)
		{
			// load
			for(int i = 0; i < m_GuildSkillPaths.Count; i++)
				AddLoadingProgress();

			string asset_path = NUtil.ReplaceExt(m_GuildSkillPaths[0], ".xml", ".bytes");
			var path_asset = AssetLoader.LoadAsset<TextAsset>(asset_path, false, GameLoad.CachingType.Mortality_LoadStep);
			StreamReader reader = new StreamReader(new MemoryStream(path_asset.bytes));

			BinaryFormatter bf = new BinaryFormatter();

			m_GuildSkillMap = (Dictionary<int, NGuildSkillData>)bf.Deserialize(reader.BaseStream);
			reader.Close();

			m_GuildSkillPaths.Clear();
			m_GuildSkillPaths = null;

			return;
		}

		foreach( string path in m_GuildSkillPaths )
		{
			AddLoadingProgress();

			//---------------------------------------------------------------
			var path_asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			if( path_asset == null )
			{
				Debug.LogError("LoadGuildSkillData::xml" + path + " not exist.");
				return;
			}

			if(string.IsNullOrEmpty(path_asset.text))
			{
				Debug.LogError("LoadGuildSkillData::xml" + path + " not exist.");
				return;
			}

			//---------------------------------------------------------------
			XmlDocument xml_doc = new XmlDocument();
			xml_doc.LoadXml( path_asset.text );
			XmlNode xml_root_node = xml_doc.DocumentElement;

			for(XmlNode xml_data_node = xml_root_node.FirstChild;xml_data_node != null;xml_data_node = xml_data_node.NextSibling)
			{
				var n_guild_skill_data = new NGuildSkillData();

				for(XmlNode node = xml_data_node.FirstChild;node != null;node = node.NextSibling)
				{
					switch(node.Name)
					{
						case "id"				: n_guild_skill_data.m_GuildSkillIndex = XmlConvert.ToInt32(node.InnerText); break;
						// Enum.Parse matches member names case-sensitively and throws
						// ArgumentException on an unknown name. It also accepts a numeric string,
						// even one with no matching member.
						case "skillType"		: n_guild_skill_data.m_GuildSkillType = (NGuildSkillType) Enum.Parse(typeof(NGuildSkillType), node.InnerText); break;
						case "parentId"			: n_guild_skill_data.m_ParentId = XmlConvert.ToInt32(node.InnerText); break;
						case "parentEnhance"	: n_guild_skill_data.m_ParentEnhance = XmlConvert.ToInt32(node.InnerText); break;
						case "buff"				: n_guild_skill_data.m_Buff = XmlConvert.ToInt32(node.InnerText); break;
						case "step"				: n_guild_skill_data.m_Step = XmlConvert.ToInt32(node.InnerText); break;
					}
				}

				NGuildSkillData Temp = null;
				// Duplicate guild skill ids keep the first record and drop the rest silently.
				if( false == m_GuildSkillMap.TryGetValue( n_guild_skill_data.m_GuildSkillIndex, out Temp ) )
				{
					m_GuildSkillMap.Add( n_guild_skill_data.m_GuildSkillIndex, n_guild_skill_data );
				}
			} // for
			xml_doc = null;
		}

		//---------------------------------------------------------------
		m_GuildSkillPaths.Clear();
		m_GuildSkillPaths = null;
	}

	//---------------------------------------------------------------
	void LoadGuildDungeonData()
	{
		// Binary mode works as in LoadTroopData and replaces m_GuildDungeonMap.
		if(m_ReadFromBin)
		{
			// load
			for(int i = 0; i < m_GuildDungeonPaths.Count; i++)
				AddLoadingProgress();

			string asset_path = NUtil.ReplaceExt(m_GuildDungeonPaths[0], ".xml", ".bytes");
			var path_asset = AssetLoader.LoadAsset<TextAsset>(asset_path, false, GameLoad.CachingType.Mortality_LoadStep);
			StreamReader reader = new StreamReader(new MemoryStream(path_asset.bytes));

			BinaryFormatter bf = new BinaryFormatter();

			m_GuildDungeonMap = (Dictionary<int, NGuildDungeonData>)bf.Deserialize(reader.BaseStream);
			reader.Close();

			m_GuildDungeonPaths.Clear();
			m_GuildDungeonPaths = null;

			return;
		}

		foreach( string path in m_GuildDungeonPaths )
		{
			AddLoadingProgress();

			//---------------------------------------------------------------
			var path_asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			if( path_asset == null )
			{
				Debug.LogError("LoadGuildDungeonData::xml" + path + " not exist.");
				return;
			}

			if(string.IsNullOrEmpty(path_asset.text))
			{
				Debug.LogError("LoadGuildDungeonData::xml" + path + " not exist.");
				return;
			}

			//---------------------------------------------------------------
			XmlDocument xml_doc = new XmlDocument();
			xml_doc.LoadXml( path_asset.text );
			XmlNode xml_root_node = xml_doc.DocumentElement;

			for(XmlNode xml_data_node = xml_root_node.FirstChild;xml_data_node != null;xml_data_node = xml_data_node.NextSibling)
			{
				var n_guild_dungeon_data = new NGuildDungeonData();

				for(XmlNode node = xml_data_node.FirstChild;node != null;node = node.NextSibling)
				{
					switch(node.Name)
					{
						case "id"			: n_guild_dungeon_data.m_GuildDungeonIndex = XmlConvert.ToInt32(node.InnerText); break;
						case "attribute"	: n_guild_dungeon_data.m_Attribute = NCardData.StrToAttribute(node.InnerText); break;

						case "stageList"	:
						{
							var strs = node.InnerText.Split(',');

							if(strs.Length > 0)
							{
								// Only the first four entries are stored, and later entries match
								// no case and are never parsed. For example, "101,102,103,104,x"
								// stores 101–104 and does not throw on "x", unlike classList,
								// which parses every entry.
								for(int j = 0; j < strs.Length; j++)
								{
									switch(j)
									{
										case 0	: n_guild_dungeon_data.m_StageIndex0 = XmlConvert.ToInt32(strs[j]); break;
										case 1	: n_guild_dungeon_data.m_StageIndex1 = XmlConvert.ToInt32(strs[j]); break;
										case 2	: n_guild_dungeon_data.m_StageIndex2 = XmlConvert.ToInt32(strs[j]); break;
										case 3	: n_guild_dungeon_data.m_StageIndex3 = XmlConvert.ToInt32(strs[j]); break;
									}
								}
							}
						}
						break;

						case "dunPic"		: n_guild_dungeon_data.m_SpriteName = node.InnerText; break;
						// The atlas index and gold cost are plain ints, with no range check.
						case "atlas"		: n_guild_dungeon_data.m_AtlasIndex = XmlConvert.ToInt32(node.InnerText); break;
						case "needGold"		: n_guild_dungeon_data.m_NeedGold = XmlConvert.ToInt32(node.InnerText); break;
					}
				}

				NGuildDungeonData Temp = null;
				// Duplicate dungeon ids keep the first record and drop the rest silently.
				if( false == m_GuildDungeonMap.TryGetValue( n_guild_dungeon_data.m_GuildDungeonIndex, out Temp ) )
				{
					m_GuildDungeonMap.Add( n_guild_dungeon_data.m_GuildDungeonIndex, n_guild_dungeon_data );
				}
			} // for
			xml_doc = null;
		}

		//---------------------------------------------------------------
		m_GuildDungeonPaths.Clear();
		m_GuildDungeonPaths = null;
	}

	//---------------------------------------------------------------
	void LoadGuildRewardData()
	{
		// Binary mode works as in LoadTroopData and replaces m_GuildRewardDataMap.
		if(m_ReadFromBin)
		{
			// load
			for(int i = 0; i < m_GuildRewardPaths.Count; i++)
				AddLoadingProgress();

			string asset_path = NUtil.ReplaceExt(m_GuildRewardPaths[0], ".xml", ".bytes");
			var path_asset = AssetLoader.LoadAsset<TextAsset>(asset_path, false, GameLoad.CachingType.Mortality_LoadStep);
			StreamReader reader = new StreamReader(new MemoryStream(path_asset.bytes));

			BinaryFormatter bf = new BinaryFormatter();

			m_GuildRewardDataMap = (Dictionary<int, NGuildRewardData>)bf.Deserialize(reader.BaseStream);
			reader.Close();

			m_GuildRewardPaths.Clear();
			m_GuildRewardPaths = null;

			return;
		}

		foreach( string path in m_GuildRewardPaths )
		{
			AddLoadingProgress();

			//---------------------------------------------------------------
			var path_asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			if( path_asset == null )
			{
				Debug.LogError("LoadGuildRewardData::xml" + path + " not exist.");
				return;
			}

			if(string.IsNullOrEmpty(path_asset.text))
			{
				Debug.LogError("LoadGuildRewardData::xml" + path + " not exist.");
				return;
			}

			//---------------------------------------------------------------
			XmlDocument xml_doc = new XmlDocument();
			xml_doc.LoadXml( path_asset.text );
			XmlNode xml_root_node = xml_doc.DocumentElement;

			for(XmlNode xml_data_node = xml_root_node.FirstChild;xml_data_node != null;xml_data_node = xml_data_node.NextSibling)
			{
				var n_guild_reward_data = new NGuildRewardData();

				for(XmlNode node = xml_data_node.FirstChild;node != null;node = node.NextSibling)
				{
					switch(node.Name)
					{
						case "id"				: n_guild_reward_data.m_Id = XmlConvert.ToInt32(node.InnerText);		break;
						// ToByte accepts 0–255. For example, "256" throws OverflowException and
						// "-1" also fails.
						case "pointType"		: n_guild_reward_data.m_PointType = XmlConvert.ToByte(node.InnerText);	break;
						// rankMin and rankMax are stored as given; nothing checks that min ≤ max.
						case "rankMin"			: n_guild_reward_data.m_RankMin = XmlConvert.ToInt32(node.InnerText);	break;
						case "rankMax"			: n_guild_reward_data.m_RankMax = XmlConvert.ToInt32(node.InnerText);	break;
						case "rewardId"			: n_guild_reward_data.m_RewardId = XmlConvert.ToInt32(node.InnerText);	break;
					}
				}

				NGuildRewardData Temp = null;
				// Rewards are keyed by m_Id. Duplicate ids keep the first record and drop the rest
				// silently.
				if( false == m_GuildRewardDataMap.TryGetValue( n_guild_reward_data.m_Id, out Temp ) )
				{
					m_GuildRewardDataMap.Add( n_guild_reward_data.m_Id, n_guild_reward_data );
				}
			} // for
			xml_doc = null;
		}

		//---------------------------------------------------------------
		m_GuildRewardPaths.Clear();
		m_GuildRewardPaths = null;
	}

	//---------------------------------------------------------------
	void LoadTutoData()
	{
		// Tutorials have no binary branch, and m_TutoDataPaths is left filled after loading.
		foreach( string path in m_TutoDataPaths )
		{
			AddLoadingProgress();

			//---------------------------------------------------------------
			var path_asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			if( path_asset == null )
			{
				Debug.LogError("LoadTutoData::xml" + path + " not exist.");
				return;
			}

			if(string.IsNullOrEmpty(path_asset.text))
			{
				Debug.LogError("LoadTutoData::xml" + path + " not exist.");
				return;
			}

			//---------------------------------------------------------------
			XmlDocument xml_doc = new XmlDocument();
			xml_doc.LoadXml( path_asset.text );
			XmlNode xml_root_node = xml_doc.DocumentElement;

			for(XmlNode xml_data_node = xml_root_node.FirstChild;xml_data_node != null;xml_data_node = xml_data_node.NextSibling)
			{
				var n_tuto_data = new NTutoData();

				for(XmlNode node = xml_data_node.FirstChild;node != null;node = node.NextSibling)
				{
					switch(node.Name)
					{
						case "id"			: n_tuto_data.m_TutoIndex = XmlConvert.ToInt32(node.InnerText); break;
						case "rewardId"		:
							// A reward id of zero or less leaves m_TutoReward unset. The break
							// after the if runs in both cases, so it does not fall into the next
							// case.
							int nItemindex = XmlConvert.ToInt32(node.InnerText);
							if(nItemindex > 0)
								n_tuto_data.m_TutoReward = FindRewardData(nItemindex); break;

						case "tutoStepList"	:
						{
							// A step object is added for every child of tutoStepList, so list
							// positions match child positions. Only children named "tutoStep" have
							// their guiPath read; any other child adds a step with default fields.
							for(XmlNode step = node.FirstChild;step != null;step = step.NextSibling)
							{
								var n_tuto_step = new NTutoData.NTutoStep();

								if(step.Name == "tutoStep")
								{
									for(XmlNode sub = step.FirstChild;sub != null;sub = sub.NextSibling)
									{
										switch(sub.Name)
										{
											case "guiPath"	: n_tuto_step.m_GuiPath = sub.InnerText; break;
										}
									}
								}

								n_tuto_data.m_TutoStepList.Add(n_tuto_step);
							}
						}
						break;

						case "tutoName"		: n_tuto_data.m_TutoNameNs = node.InnerText; break;
					}
				}

				// Dictionary.Add throws ArgumentException on a repeated tutorial id, unlike the
				// other loaders, which check first. The exception leaves this method and stops
				// loading the remaining records and files.
				m_TutoDataMap.Add( n_tuto_data.m_TutoIndex, n_tuto_data );
			} // for
			xml_doc = null;
		}
	}
}
