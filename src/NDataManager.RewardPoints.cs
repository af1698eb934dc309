/*
 * Loads reward tables and rank-point tables from XML text assets into dictionaries that live on
 * the NDataManager partial class, with one loader per table family. Each loader walks its list of
 * asset paths and calls AddLoadingProgress once per path. It parses every child of the document
 * root into one record and adds that record to a map keyed by its index with Dictionary.Add, so a
 * repeated index throws. LoadRewardData builds reward records whose item lists, chance lists and
 * currency amounts are attached through AddReward. The PvP and death-temple reward loaders resolve
 * their rewardId through FindRewardData, so whatever that lookup reads must already be filled when
 * they run. The two rank-point loaders can instead deserialize a prebuilt .bytes dictionary when
 * m_ReadFromBin is set, and both drop their path list once loading finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public partial class NDataManager : MonoBehaviour
{
	#region Load Xml Functions.
	/// <summary>
	/// Parses every path in m_RewardDataPaths into NRewardData records in m_RewardDataMap. Each
	/// record gets its scalar fields first, then base items, chance lists, chance items, select
	/// items and ten currency-style amount lists, each gathered under its own list element.
	/// </summary>
	void LoadRewardData()
	{
		foreach (string xmlPath in m_RewardDataPaths)
		{
			AddLoadingProgress();

			// 리소스 읽기
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
			// A missing or empty asset returns from the whole method, not just this path. Records
			// from earlier paths stay in the map, and later paths are neither loaded nor counted
			// in the progress.
			if (xml == null || string.IsNullOrEmpty(xml.text))
			{
				Debug.LogError("LoadRewardData::xml" + xmlPath + " not exist.");
				return;
			}

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml.text);

			XmlNode root = doc.DocumentElement;
			// Each direct child of the root is one reward record. Element names that no case
			// matches are ignored. XmlConvert throws FormatException on malformed numbers, which
			// aborts the rest of the load.
			for (XmlNode xmlNode = root.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
			{
				// Fields with no matching element keep whatever value a new NRewardData starts
				// with.
				NRewardData newData = new NRewardData();
				foreach (XmlNode node in xmlNode.ChildNodes)
				{
					switch (node.Name)
					{
						case "id": newData.m_RewardIndex = XmlConvert.ToInt32(node.InnerText); break;
						case "representativeItem": newData.m_RepresentativeItemIndex = XmlConvert.ToInt32(node.InnerText); break;
						case "rewardAccountExp": newData.m_RewardAccountExp = XmlConvert.ToInt32(node.InnerText); break;
						case "rewardCardExp": newData.m_RewardCardExp = XmlConvert.ToInt32(node.InnerText); break;
                    }
				}

				// Reward Base Item
				XmlNode rewardItemsNode = xmlNode.SelectSingleNode("rewardBaseItemList");
				// SelectSingleNode with a bare name returns only the first direct child of that
				// name, so any later rewardBaseItemList in the same record is not read.
				if (rewardItemsNode != null)
				{
					for (XmlNode itemsNode = rewardItemsNode.FirstChild; itemsNode != null; itemsNode = itemsNode.NextSibling)
					{
						// A fresh entry is built for every sibling, including comments or elements
						// with other names. Those skip the switch and keep a new entry's default
						// obtain path, so only the check below decides whether they are added.
						NRewardData.NRewardBaseItem baseItemInfo = new NRewardData.NRewardBaseItem();
						switch (itemsNode.Name)
						{
							case "rewardBaseItem":
								{
									foreach (XmlNode node in itemsNode.ChildNodes)
									{
										switch (node.Name)
										{
											case "obtainPath": baseItemInfo.m_RewardObtain = NRewardData.ToRewardObtain(node.InnerText); break;
											case "itemIndex": baseItemInfo.m_RewardItem = FindItemData(XmlConvert.ToInt32(node.InnerText)); break;
											case "obtainChance": baseItemInfo.m_ObtainChance = XmlConvert.ToSingle(node.InnerText); break;
											case "countMin": baseItemInfo.m_CountMin = XmlConvert.ToInt32(node.InnerText); break;
											case "countMax": baseItemInfo.m_CountMax = XmlConvert.ToInt32(node.InnerText); break;
										}
									}
								}
								break;
						}

						// The obtain path is the only gate. An entry whose obtainPath is absent,
						// or converts to None through ToRewardObtain, is dropped whatever its
						// other fields hold.
						if (baseItemInfo.m_RewardObtain != NRewardData.NRewardObtain.None)
						{
							newData.AddReward(baseItemInfo);
						}
					}
				}

				// 보상 확률 리스트
				XmlNode rewardChanceListNode = xmlNode.SelectSingleNode("rewardChanceList");
				if (rewardChanceListNode != null)
				{
					for (XmlNode rewardChanceNode = rewardChanceListNode.FirstChild; rewardChanceNode != null; rewardChanceNode = rewardChanceNode.NextSibling)
					{
						NRewardData.NRewardChance rewardChanceInfo = new NRewardData.NRewardChance();
						switch (rewardChanceNode.Name)
						{
							case "rewardChance":
								{
									foreach (XmlNode node in rewardChanceNode.ChildNodes)
									{
										switch (node.Name)
										{
											case "obtainPath": rewardChanceInfo.m_RewardObtain = NRewardData.ToRewardObtain(node.InnerText); break;
											case "obtainChance": rewardChanceInfo.m_ObtainChance = XmlConvert.ToSingle(node.InnerText); break;
											// chanceId is turned into a table reference at load
											// time, so the entry holds whatever FindChanceTable
											// returns at this moment rather than the raw id.
											case "chanceId": rewardChanceInfo.m_ChanceTable = FindChanceTable(XmlConvert.ToInt32(node.InnerText)); break;
											case "countMin": rewardChanceInfo.m_CountMin = XmlConvert.ToInt32(node.InnerText); break;
											case "countMax": rewardChanceInfo.m_CountMax = XmlConvert.ToInt32(node.InnerText); break;
										}
									}
								}
								break;
						}

						if (rewardChanceInfo.m_RewardObtain != NRewardData.NRewardObtain.None)
						{
							newData.AddReward(rewardChanceInfo);
						}
					}
				}

				// 보상 확률 아이템 리스트
				XmlNode rewardChanceItemList = xmlNode.SelectSingleNode("rewardChanceItemList");
				if (rewardChanceItemList != null)
				{
					for (XmlNode rewardChanceItemNode = rewardChanceItemList.FirstChild; rewardChanceItemNode != null; rewardChanceItemNode = rewardChanceItemNode.NextSibling)
					{
						// Reset for each entry, so it only ever describes the itemIndex of the
						// entry being parsed.
						string errorKeyinfo = string.Empty;
						NRewardData.NRewardChanceItem rewardChanceItem = new NRewardData.NRewardChanceItem();
						switch (rewardChanceItemNode.Name)
						{
							case "rewardChanceItem":
								{
									foreach (XmlNode node in rewardChanceItemNode.ChildNodes)
									{
										switch (node.Name)
										{
											case "obtainPath": rewardChanceItem.m_RewardObtain = NRewardData.ToRewardObtain(node.InnerText); break;
											case "itemIndex":
												rewardChanceItem.m_RewardChanceItem = FindItemData(XmlConvert.ToInt32(node.InnerText));
												// When the index does not resolve, the raw text is
												// kept so the failing column value can be
												// identified.
												if (rewardChanceItem.m_RewardChanceItem == null)
												{
													errorKeyinfo = "column itemIndex " + node.InnerText;
												}
												break;
											case "count": rewardChanceItem.m_Count = XmlConvert.ToInt32(node.InnerText); break;
										}
									}
								}
								break;
						}

						if (rewardChanceItem.m_RewardObtain != NRewardData.NRewardObtain.None)
						{
							newData.AddReward(rewardChanceItem);
						}
					}
				}

				// 선택상자 
				XmlNode rewardSelectItemList = xmlNode.SelectSingleNode("rewardSelectItemList");
				if (rewardSelectItemList != null)
				{
					for (XmlNode rewardSelectItemNode = rewardSelectItemList.FirstChild; rewardSelectItemNode != null; rewardSelectItemNode = rewardSelectItemNode.NextSibling)
					{
						// Select-box entries use the same NRewardChanceItem type as
						// rewardChanceItemList entries and reach AddReward through the same
						// overload. Only their field values, such as the obtain path, can set them
						// apart.
						NRewardData.NRewardChanceItem rewardChanceItem = new NRewardData.NRewardChanceItem();
						switch (rewardSelectItemNode.Name)
						{
							case "rewardSelectItem":
								{
									foreach (XmlNode node in rewardSelectItemNode.ChildNodes)
									{
										switch (node.Name)
										{
											case "obtainPath": rewardChanceItem.m_RewardObtain = NRewardData.ToRewardObtain(node.InnerText); break;
											case "itemIndex": rewardChanceItem.m_RewardChanceItem = FindItemData(XmlConvert.ToInt32(node.InnerText)); break;
											case "count": rewardChanceItem.m_Count = XmlConvert.ToInt32(node.InnerText); break;
										}
									}
								}
								break;
						}

						if (rewardChanceItem.m_RewardObtain != NRewardData.NRewardObtain.None)
						{
							newData.AddReward(rewardChanceItem);
						}
					}
				}


				// 게임 머니
				LoadRewardData_RewardAmountInfo(xmlNode, ref newData, "rewardGoldList", "rewardGoldInfo", NRewardReposit.GoldInven);
				// 게임 머니
				LoadRewardData_RewardAmountInfo(xmlNode, ref newData, "rewardRubyList", "rewardRubyInfo", NRewardReposit.RubyInven);
				// 유료 재화
				LoadRewardData_RewardAmountInfo(xmlNode, ref newData, "rewardDiamondList", "rewardDiamondInfo", NRewardReposit.DiamondInven);
				// 깃발
				LoadRewardData_RewardAmountInfo(xmlNode, ref newData, "rewardFlagList", "rewardFlagInfo", NRewardReposit.FlagInven);
				// 수정
				LoadRewardData_RewardAmountInfo(xmlNode, ref newData, "rewardCrystalList", "rewardCrystalInfo", NRewardReposit.CrystalInven);
				// 명예
				LoadRewardData_RewardAmountInfo(xmlNode, ref newData, "rewardHonorList", "rewardHonorInfo", NRewardReposit.HonorInven);
				// 위압
				LoadRewardData_RewardAmountInfo(xmlNode, ref newData, "rewardScalesList", "rewardScalesInfo", NRewardReposit.ScalesInven);
				// 단도
				LoadRewardData_RewardAmountInfo(xmlNode, ref newData, "rewardDaggerList", "rewardDaggerInfo", NRewardReposit.None);
				// 열쇠
				LoadRewardData_RewardAmountInfo(xmlNode, ref newData, "rewardLightKeyList", "rewardLightKeyInfo", NRewardReposit.None);
				// 해골
				LoadRewardData_RewardAmountInfo(xmlNode, ref newData, "rewardSkullList", "rewardSkullInfo", NRewardReposit.None);

				// Every path adds to the same map, so an id repeated within one file or across
				// files throws ArgumentException. Records that lack an id all keep the starting
				// index of a new NRewardData and collide the same way.
				m_RewardDataMap.Add(newData.m_RewardIndex, newData);
			}

			// Drops the parsed document before the next path is loaded.
			doc = null;
		}
	}

	/// <summary>
	/// Reads one currency-style list for a reward record. Every entry is tagged with the given
	/// repository before its child elements are parsed. The dagger, key and skull lists pass
	/// NRewardReposit.None, so their entries carry None as repository while still being added if
	/// their obtain path is set.
	/// </summary>
	void LoadRewardData_RewardAmountInfo(XmlNode node_1, ref NRewardData data, string amountNodeName, string amountInfoName, NRewardReposit Reposit)
	{
		if (data == null)
			return;

		XmlNode rewardGoldList = node_1.SelectSingleNode(amountNodeName);
		if (rewardGoldList != null)
		{
			for (XmlNode rewardGoldInfoNode = rewardGoldList.FirstChild; rewardGoldInfoNode != null; rewardGoldInfoNode = rewardGoldInfoNode.NextSibling)
			{
				// Only children with the expected info name count. For example, under
				// rewardGoldList only rewardGoldInfo children become entries tagged GoldInven, and
				// any other sibling is skipped.
				if (!string.Equals(rewardGoldInfoNode.Name, amountInfoName))
					continue; 

				NRewardData.NRewardAmountInfo amountInfo = new NRewardData.NRewardAmountInfo();
				amountInfo.m_Reposit = Reposit;
				foreach (XmlNode node in rewardGoldInfoNode.ChildNodes)
				{
					switch (node.Name)
					{
						case "obtainPath": amountInfo.m_RewardObtain = NRewardData.ToRewardObtain(node.InnerText); break;
						case "obtainChance": amountInfo.m_ObtainChance = XmlConvert.ToSingle(node.InnerText); break;
						case "countMin": amountInfo.m_CountMin = XmlConvert.ToInt32(node.InnerText); break;
						case "countMax": amountInfo.m_CountMax = XmlConvert.ToInt32(node.InnerText); break;
					}
				}

				if (amountInfo.m_RewardObtain != NRewardData.NRewardObtain.None)
				{
					data.AddReward(amountInfo);
				}
			}
		}
	}

	/// <summary>
	/// Builds NRewardPvpData records keyed by id. Each record carries a rank range, a point range
	/// and an optional reward resolved to an existing reward record.
	/// </summary>
	void LoadRewardPvpData()
	{
		foreach (string xmlPath in m_RewardPvpDataPaths)
		{
			AddLoadingProgress();

			// 리소스 읽기
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
			if (xml == null || string.IsNullOrEmpty(xml.text))
			{
				Debug.LogError("LoadRewardPvpData::xml" + xmlPath + " not exist.");
				return;
			}

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml.text);

			XmlNode root = doc.DocumentElement;
			for (XmlNode xmlNode = root.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
			{
				NRewardPvpData newData = new NRewardPvpData();
				foreach (XmlNode node in xmlNode.ChildNodes)
				{
					switch (node.Name)
					{
						case "id": newData.m_Index = XmlConvert.ToInt32(node.InnerText); break;
						case "rewardType": newData.m_RewardType = XmlConvert.ToInt32(node.InnerText); break;
						case "rankMin": newData.m_RankMin = XmlConvert.ToUInt32(node.InnerText); break;
						case "rankMax": newData.m_RankMax = XmlConvert.ToUInt32(node.InnerText); break;
						case "pointMin": newData.m_PointMin = XmlConvert.ToUInt32(node.InnerText); break;
						// XML element names are case-sensitive, so the upper point bound is read
						// only from an element spelled exactly pointmax, unlike pointMin.
						case "pointmax": newData.m_PointMax = XmlConvert.ToUInt32(node.InnerText); break;
						case "rewardId":
							{
								int rewardId = XmlConvert.ToInt32(node.InnerText);
								// A rewardId of zero or below means no reward, and m_RewardData
								// keeps its starting value.
								if (rewardId > 0)
								{
									newData.m_RewardData = FindRewardData(rewardId);
								}
							}
							break;
					}
				}
				// A repeated id across any of the PvP paths throws here.
				m_RewardPvpDataMap.Add(newData.m_Index, newData);
			}
		}
	}

	/// <summary>
	/// Same shape as the PvP loader, with a rank range but no point range. Only a null asset is
	/// caught here, so an asset with empty text reaches LoadXml, which throws XmlException.
	/// </summary>
	void LoadRewardDeathTempleData()
	{
		foreach (string xmlPath in m_RewardDeathTempleDataPaths)
		{
			AddLoadingProgress();

			// 리소스 읽기
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
			if (xml == null)
			{
				Debug.LogError("LoadRewardData::xml" + xmlPath + " not exist.");
				return;
			}

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml.text);

			XmlNode root = doc.DocumentElement;
			for (XmlNode xmlNode = root.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
			{
				NRewardDeathTempleData newData = new NRewardDeathTempleData();
				foreach (XmlNode node in xmlNode.ChildNodes)
				{
					switch (node.Name)
					{
						case "id": newData.m_Index = XmlConvert.ToInt32(node.InnerText); break;
						case "rewardType": newData.m_RewardType = XmlConvert.ToInt32(node.InnerText); break;
						case "rankMin": newData.m_RankMin = XmlConvert.ToUInt32(node.InnerText); break;
						case "rankMax": newData.m_RankMax = XmlConvert.ToUInt32(node.InnerText); break;
						case "rewardId":
							{
								int rewardId = XmlConvert.ToInt32(node.InnerText);
								if (rewardId > 0)
								{
									newData.m_RewardData = FindRewardData(rewardId);
								}
							}
							break;
					}
				}
				m_RewardDeathTempleDataMap.Add(newData.m_Index, newData);
			}
		}
	}

	/// <summary>
	/// Maps each tier group and tier to an MMR point value for the death temple. The two tier
	/// strings are converted by the new record's own StrToTierGroup and StrToTier.
	/// </summary>
	void LoadDeathTempleMmrPointData()
	{
		foreach (string xmlPath in m_DeathTempleMmrPointDataPaths)
		{
			AddLoadingProgress();

			// 리소스 읽기
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
			if (xml == null)
			{
				Debug.LogError("LoadDeathTempleMmrPointData::xml" + xmlPath + " not exist.");
				return;
			}

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml.text);

			XmlNode root = doc.DocumentElement;
			for (XmlNode xmlNode = root.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
			{
				NDeathTempleRankPointData newData = new NDeathTempleRankPointData();
				foreach (XmlNode node in xmlNode.ChildNodes)
				{
					switch (node.Name)
					{
						case "id": newData.m_Index = XmlConvert.ToInt32(node.InnerText); break;
						case "TierGroup": newData.m_TierGroup = newData.StrToTierGroup(node.InnerText); break;
						case "Tier": newData.m_Tier = newData.StrToTier(node.InnerText); break;
						case "mmrPoint": newData.m_MmrPoint = XmlConvert.ToInt32(node.InnerText); break;
					}
				}
				m_DeathTempleRankPointDataMap.Add(newData.m_Index, newData);
			}
		}
	}

	// Load PvpRankPointData Xml
	void LoadPvpRankPointData()
	{
		// The binary branch still advances progress once per listed path, so both branches report
		// the same count. It then reads only the first path, with its .xml extension swapped for
		// .bytes by NUtil.ReplaceExt.
		if (m_ReadFromBin == true)
		{
			foreach (string xmlPath in m_PvpMMRPointDataPaths)
			{
				AddLoadingProgress();
			}

			string path = NUtil.ReplaceExt(m_PvpMMRPointDataPaths[0], ".xml", ".bytes");
			TextAsset asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
			StreamReader stream = new StreamReader(new MemoryStream(asset.bytes));
			BinaryFormatter bin = new BinaryFormatter();
			// Deserialize replaces the whole map object, so anything it held before is discarded
			// rather than merged.
			m_PvpRankPointDataMap = (Dictionary<int, NPvpRankPointData>)bin.Deserialize(stream.BaseStream);
			// The StreamReader exists only to reach its BaseStream; closing it also closes the
			// MemoryStream underneath.
			stream.Close();

			// After this the path list no longer exists, so later code must not read
			// m_PvpMMRPointDataPaths.
			m_PvpMMRPointDataPaths.Clear();
			m_PvpMMRPointDataPaths = null;
		}
		else
		{
			foreach (string xmlPath in m_PvpMMRPointDataPaths)
			{
				AddLoadingProgress();
			
				// 리소스 읽기
				TextAsset xml = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
				
				// Returning here skips the Clear and null at the end, so the path list stays in
				// place after a failed load.
				if (xml == null || string.IsNullOrEmpty(xml.text))
				{
					Debug.LogError("LoadPvpRankPointData::xml" + xmlPath + " not exist.");
					return;
				}
			
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml.text);

				XmlNode root = doc.DocumentElement;
				for (XmlNode xmlNode = root.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
				{
					NPvpRankPointData newData = new NPvpRankPointData();
					foreach (XmlNode node in xmlNode.ChildNodes)
					{
						switch (node.Name)
						{
							case "id": newData.m_Index = XmlConvert.ToInt32(node.InnerText); break;
							case "TierGroup": newData.m_TierGroup = newData.StrToTierGroup(node.InnerText); break;
							case "Tier": newData.m_Tier = newData.StrToTier(node.InnerText); break;
							// The mmrPoint element fills the cut-line field, the value a player's
							// MMR is compared against for this tier.
							case "mmrPoint": newData.m_MMRP_CutLine = XmlConvert.ToInt32(node.InnerText); break;
						}
					}
					m_PvpRankPointDataMap.Add(newData.m_Index, newData);
				}
			}

			m_PvpMMRPointDataPaths.Clear();
			m_PvpMMRPointDataPaths = null;
		}
	}

	// 침공 점수
	void LoadInvadeComsumePointData()
	{
		// 바이너리로 읽기
		if (m_ReadFromBin == true)
		{
			// Same binary pattern as the PvP rank loader: one progress step per path, then a
			// single .bytes file derived from the first path replaces m_InvadeRankPointDataMap.
			foreach (string xmlPath in m_InvadeConsumePointDataPaths)
			{
				AddLoadingProgress();
			}
			
			string path = NUtil.ReplaceExt(m_InvadeConsumePointDataPaths[0], ".xml", ".bytes");
			TextAsset asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
			StreamReader stream = new StreamReader(new MemoryStream(asset.bytes));
			BinaryFormatter bin = new BinaryFormatter();
			m_InvadeRankPointDataMap = (Dictionary<int, NInvadeRankPointData>)bin.Deserialize(stream.BaseStream);
			stream.Close();
			m_InvadeConsumePointDataPaths.Clear();
			m_InvadeConsumePointDataPaths = null;
		}
		else
		{
			foreach (string xmlPath in m_InvadeConsumePointDataPaths)
			{
				AddLoadingProgress();
				
				// 리소스 읽기
				TextAsset xml = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
				
				// As in the PvP rank loader, this early return leaves
				// m_InvadeConsumePointDataPaths set, because the clear below is never reached.
				if (xml == null || string.IsNullOrEmpty(xml.text))
				{
					Debug.LogError("LoadInvadeComsumePointData::xml" + xmlPath + " not exist.");
					return;
				}
				
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml.text);
				
				XmlNode root = doc.DocumentElement;
				for (XmlNode xmlNode = root.FirstChild; xmlNode != null; xmlNode = xmlNode.NextSibling)
				{
					NInvadeRankPointData newData = new NInvadeRankPointData();
					foreach (XmlNode node in xmlNode.ChildNodes)
					{
						switch (node.Name)
						{
							case "id": newData.m_Index = XmlConvert.ToInt32(node.InnerText); break;
							case "TierGroup": newData.m_TierGroup = newData.StrToTierGroup(node.InnerText); break;
							case "Tier": newData.m_Tier = newData.StrToTier(node.InnerText); break;
							// Reads the invade cost from ConsumePoint, spelled with a capital C,
							// unlike the camel-case names used elsewhere in this file.
							case "ConsumePoint": newData.m_ConsumePoint = XmlConvert.ToInt32(node.InnerText); break;
						}
					}
					m_InvadeRankPointDataMap.Add(newData.m_Index, newData);
				}
			}
			m_InvadeConsumePointDataPaths.Clear();
			m_InvadeConsumePointDataPaths = null;
		}
	}
	#endregion
}
