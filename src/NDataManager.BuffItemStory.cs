/*
 * Loads seven game data tables (buffs, projectiles, explosions, buff types, items, on-hit effects
 * and stories) into integer-keyed dictionaries held by the shared NDataManager partial class.
 * Every loader follows one pattern, and the m_ReadFromBin flag picks the branch: either one
 * BinaryFormatter file replaces the whole map, or each listed XML file is parsed and its records
 * are merged into the existing map. Both branches call AddLoadingProgress once per listed path. On
 * success both branches clear the path list and set it to null, so the list must be filled again
 * before the same loader can run a second time. The XML branch calls TryGetValue and Add on the
 * map, so the map must already exist when that branch runs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

//-----------------------------------------------------------
/// <summary>
/// 데이터를 관리하는 매니저
/// </summary>
public partial class NDataManager : MonoBehaviour {

	#region BuffData--------------------------------
	/// <summary>
	/// Fills m_BuffDataMap from m_BuffDataPaths. Each record carries the buff id, the id of its
	/// buff type record and the value, percent, time, act-time and condition numbers.
	/// </summary>
	void LoadBuffData()
	{
		// The flag decides between one prebuilt binary dump and parsing every XML path in order.
		if (m_ReadFromBin)
		{
			// Progress goes up once per listed path even though only one file is read, so the
			// progress total matches the XML branch.
			for( int i = 0; i < m_BuffDataPaths.Count; ++i )
			{
				AddLoadingProgress();
			}
			
			// Only the first path is used; its ".xml" extension is swapped for ".bytes". The list
			// must hold at least one entry, or the [0] index throws.
			string readPath = NUtil.ReplaceExt(m_BuffDataPaths[0], ".xml", ".bytes");
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(readPath, false, GameLoad.CachingType.Mortality_LoadStep);

			MemoryStream stream = new MemoryStream(xml.bytes);

			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// The deserialized dictionary replaces the map outright, so earlier entries are
			// dropped. The cast needs the stored object to be exactly Dictionary<int, NBuffData>.
			m_BuffDataMap = (Dictionary<int, NBuffData>)formatter.Deserialize(stream);

			stream.Close();

			// The list is cleared first and then released, so a later call needs a new list.
			m_BuffDataPaths.Clear();
			m_BuffDataPaths = null;
		}
		else
		{
			// Records from all files go into the same map, in file order and then in document
			// order.
			foreach (string path in m_BuffDataPaths)
			{
				AddLoadingProgress();

				TextAsset xml = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
				// A missing or empty asset logs and returns at once. Later paths are skipped,
				// records from earlier files stay in the map, and the path list is left in place.
				if (xml == null || String.IsNullOrEmpty(xml.text))
				{
					Debug.LogError("LoadBuffData::xml" + path + " not exist.");
					return;
				}

				XmlDocument doc = new XmlDocument();
				// LoadXml throws XmlException on malformed text, which ends the whole loader.
				doc.LoadXml(xml.text);

				XmlNode root = doc.DocumentElement;
				// Each child node of the root element becomes one record.
				for (XmlNode dataNode = root.FirstChild ; dataNode != null ; dataNode = dataNode.NextSibling)
				{
					NBuffData data = new NBuffData();

					// Child element names are matched case-sensitively. Unknown names are ignored,
					// and a field whose element is absent keeps the NBuffData default. If an
					// element repeats, the last value wins.
					for (XmlNode itemNode = dataNode.FirstChild ; itemNode != null ; itemNode = itemNode.NextSibling)
					{
						switch (itemNode.Name)
						{
						case "id":
							// XmlConvert parses with invariant rules and throws FormatException on
							// empty or non-numeric text, so an empty id element aborts the load.
							data.m_BuffIndex = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "buffTypeData":
							data.m_BuffTypeDataId = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "buffValue":
							// XmlConvert.ToSingle always expects '.' as the decimal point whatever
							// the device locale, so "0.25" reads as 0.25f.
							data.m_BuffValue = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						case "buffPer":
							data.m_BuffPersent = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						case "buffTime":
							data.m_BuffTime = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						case "buffActTime":
							data.m_BuffActTime = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						case "buffCondition":
							data.m_BuffCondition = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						}
					}

					NBuffData beforeBuffData;
					// The first record with a given id wins. For example, if two rows both have id
					// 101, the earlier one stays and the later one is only logged.
					if (m_BuffDataMap.TryGetValue(data.m_BuffIndex, out beforeBuffData) == false)
					{
						m_BuffDataMap.Add(data.m_BuffIndex, data);
					}
					else
					{
						Debug.LogError("LoadBuffData: " + data.m_BuffIndex + " duplicated.");
					}
				}
			}

			m_BuffDataPaths.Clear();
			m_BuffDataPaths = null;
		}
	}
	#endregion

	#region ProjectileData
	/// <summary>
	/// Fills m_ProjectileDataMap, keyed by projectile id. Each record holds only the id and a
	/// prefab string.
	/// </summary>
	void LoadProjectileData()
	{
		if (m_ReadFromBin)
		{
			for( int i = 0; i < m_ProjectileDataPaths.Count; ++i )
			{
				AddLoadingProgress();
			}
			
			// The binary branch reads just the first path with ".xml" replaced by ".bytes"; an
			// empty list throws here.
			string readPath = NUtil.ReplaceExt(m_ProjectileDataPaths[0], ".xml", ".bytes");
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(readPath, false, GameLoad.CachingType.Mortality_LoadStep);
			
			MemoryStream stream = new MemoryStream(xml.bytes);
			
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// This replaces the whole map; the stored object must be a Dictionary<int,
			// NProjectileData>.
			m_ProjectileDataMap = (Dictionary<int, NProjectileData>)formatter.Deserialize(stream);
			
			stream.Close();
			
			m_ProjectileDataPaths.Clear();
			m_ProjectileDataPaths = null;
		}
		else
		{
			foreach (string path in m_ProjectileDataPaths)
			{
				AddLoadingProgress();

				TextAsset xml = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
				// On a missing or empty file the method returns without clearing the path list,
				// and records already added from earlier files remain.
				if (xml == null || String.IsNullOrEmpty(xml.text))
				{
					Debug.LogError("LoadProjectileData::xml" + path + " not exist.");
					return;
				}

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml.text);

				XmlNode root = doc.DocumentElement;
				for (XmlNode dataNode = root.FirstChild ; dataNode != null ; dataNode = dataNode.NextSibling)
				{
					NProjectileData data = new NProjectileData();

					for (XmlNode itemNode = dataNode.FirstChild ; itemNode != null ; itemNode = itemNode.NextSibling)
					{
						switch (itemNode.Name)
						{
						case "id":
							data.m_ProjectileIndex = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "projectilePrefab":
							// The prefab text is stored exactly as written; an empty element
							// stores an empty string.
							data.m_ProjectilePrefab = itemNode.InnerText;
							break;
						}
					}

					NProjectileData beforeProjData;
					// Duplicate ids keep the first record and log the rest.
					if (m_ProjectileDataMap.TryGetValue(data.m_ProjectileIndex, out beforeProjData) == false)
					{
						m_ProjectileDataMap.Add(data.m_ProjectileIndex, data);
					}
					else
					{
						Debug.LogError("LoadProjectileData" + data.m_ProjectileIndex + " duplicated.");
					}
				}

				// Drops the parsed document before the next file is read; the loaded data does not
				// change.
				doc = null;
			}
			
			m_ProjectileDataPaths.Clear();
			m_ProjectileDataPaths = null;
		}
	}
	#endregion

	#region ExplosionData
	/// <summary>
	/// Fills m_ExplosionDataMap with an explosion id and a prefab string per record, using the same
	/// binary-or-XML pattern as the projectile table.
	/// </summary>
	void LoadExplosionData()
	{
		if (m_ReadFromBin)
		{
			for( int i = 0; i < m_ExplosionDataPaths.Count; ++i )
			{
				AddLoadingProgress();
			}
			
			// Only the first listed path matters in binary mode, renamed from ".xml" to ".bytes".
			string readPath = NUtil.ReplaceExt(m_ExplosionDataPaths[0], ".xml", ".bytes");
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(readPath, false, GameLoad.CachingType.Mortality_LoadStep);
			
			MemoryStream stream = new MemoryStream(xml.bytes);
			
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// The deserialized dictionary replaces any existing map contents.
			m_ExplosionDataMap = (Dictionary<int, NExplosionData>)formatter.Deserialize(stream);
			
			stream.Close();
			
			m_ExplosionDataPaths.Clear();
			m_ExplosionDataPaths = null;
		}
		else
		{
			foreach (string path in m_ExplosionDataPaths)
			{
				AddLoadingProgress();

				TextAsset xml = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
				// An absent or empty asset stops the whole loader here; later files are not read.
				if (xml == null || String.IsNullOrEmpty(xml.text))
				{
					Debug.LogError("LoadExplosionData::xml" + path + " not exist.");
					return;
				}

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml.text);

				XmlNode root = doc.DocumentElement;
				for (XmlNode dataNode = root.FirstChild ; dataNode != null ; dataNode = dataNode.NextSibling)
				{
					NExplosionData data = new NExplosionData();

					for (XmlNode itemNode = dataNode.FirstChild ; itemNode != null ; itemNode = itemNode.NextSibling)
					{
						switch (itemNode.Name)
						{
						case "id":
							data.m_ExplosionIndex = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "explosionPrefab":
							// The prefab name is kept as raw text with no lookup or check.
							data.m_ExplosionPrefab = itemNode.InnerText;
							break;
						}
					}

					NExplosionData beforeExpData;
					// An id seen before is rejected, so the first definition is the one kept.
					if (m_ExplosionDataMap.TryGetValue(data.m_ExplosionIndex, out beforeExpData) == false)
					{
						m_ExplosionDataMap.Add(data.m_ExplosionIndex, data);
					}
					else
					{
						Debug.LogError("LoadExplosionData: " + data.m_ExplosionIndex + " duplicated.");
					}
				}

				doc = null;
			}
			
			m_ExplosionDataPaths.Clear();
			m_ExplosionDataPaths = null;
		}
	}
	#endregion

	#region BuffTypeData--------------------------------
	/// <summary>
	/// Fills m_BuffTypeDataMap, the largest record here. It combines enum fields converted by
	/// NBuffTypeData helpers, numeric limits, boolean flags, and optional ids of other records.
	/// </summary>
	void LoadBuffTypeData()
	{
		if (m_ReadFromBin)
		{
			for( int i = 0; i < m_BuffTypeDataPaths.Count; ++i )
			{
				AddLoadingProgress();
			}
			
			// As in the other tables, binary mode reads only the first path's ".bytes"
			// counterpart.
			string readPath = NUtil.ReplaceExt(m_BuffTypeDataPaths[0], ".xml", ".bytes");
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(readPath, false, GameLoad.CachingType.Mortality_LoadStep);
			
			MemoryStream stream = new MemoryStream(xml.bytes);
			
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// The map is replaced wholesale by the deserialized Dictionary<int, NBuffTypeData>.
			m_BuffTypeDataMap = (Dictionary<int, NBuffTypeData>)formatter.Deserialize(stream);
			
			stream.Close();
			
			m_BuffTypeDataPaths.Clear();
			m_BuffTypeDataPaths = null;
		}
		else
		{
			foreach (string path in m_BuffTypeDataPaths)
			{
				AddLoadingProgress();

				TextAsset xml = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
				// If the asset is missing or has no text, the method logs and returns, leaving the
				// path list uncleared.
				if (xml == null || String.IsNullOrEmpty(xml.text))
				{
					Debug.LogError("LoadBuffTypeData::xml" + path + " not exist.");
					return;
				}

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml.text);

				XmlNode root = doc.DocumentElement;
				for (XmlNode dataNode = root.FirstChild ; dataNode != null ; dataNode = dataNode.NextSibling)
				{
					NBuffTypeData data = new NBuffTypeData();

					for (XmlNode itemNode = dataNode.FirstChild ; itemNode != null ; itemNode = itemNode.NextSibling)
					{
						switch (itemNode.Name)
						{
						case "id":
							data.m_BuffTypeIndex = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "buffType":
							// The buff type text goes through NBuffTypeData.StrToBuffType rather
							// than XmlConvert.
							data.m_BuffType = NBuffTypeData.StrToBuffType(itemNode.InnerText);
							break;
						case "buffDescType":
							data.m_BuffDescType = NBuffTypeData.StrToBuffDescType(itemNode.InnerText);
							break;
						case "buffTypeDesc":
							data.m_BuffTypeDesc = itemNode.InnerText;
							break;
						case "buffMaxValue":
							data.m_BuffMaxValue = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						case "buffPriority":
							data.m_BuffPriority = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "buffOverlapCount":
							data.m_BuffOverlapCount = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "cleanAble":
							// XmlConvert.ToBoolean accepts only "true", "false", "1" or "0", so
							// "True" throws FormatException and ends the load.
							data.m_CleanAble = XmlConvert.ToBoolean(itemNode.InnerText);
							break;
						case "actCleanAble":
							data.m_ActCleanAble = XmlConvert.ToBoolean(itemNode.InnerText);
							break;
						case "stackAble":
							data.m_StackAble = XmlConvert.ToBoolean(itemNode.InnerText);
							break;
						case "levelFactor":
							data.m_LevelFactor = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						case "levelOverlap":
							data.m_LevelOverlap = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						case "levelMax":
							data.m_LevelMax = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						case "beginBuffPathId":
							// The three path ids are optional: an empty element leaves the field
							// at its default instead of throwing, as "id" would.
							if (!String.IsNullOrEmpty(itemNode.InnerText))
							{
								data.m_BeginBuffPath = XmlConvert.ToInt32(itemNode.InnerText);
							}
							break;
						case "actBuffPathId":
							if (!String.IsNullOrEmpty(itemNode.InnerText))
							{
								data.m_ActBuffPath = XmlConvert.ToInt32(itemNode.InnerText);
							}
							break;
						case "endBuffPathId":
							if (!String.IsNullOrEmpty(itemNode.InnerText))
							{
								data.m_EndBuffPath = XmlConvert.ToInt32(itemNode.InnerText);
							}
							break;
						// Unlike the path ids, expData has no empty check, so an empty element
						// throws.
						case "expData":
							data.m_ExpDataId = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						// An empty expExpire element leaves the flag at its default.
						case "expExpire":
							if (!String.IsNullOrEmpty(itemNode.InnerText))
							{
								data.m_ExpExpire = XmlConvert.ToBoolean(itemNode.InnerText);
							}
							break;
						case "projData":
							data.m_ProjDataId = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						// The buff and debuff texts are stored unparsed.
						case "buffNs":
							data.m_BuffDescNs = itemNode.InnerText;
							break;
						case "deBuffNs":
							data.m_DeBuffDescNs = itemNode.InnerText;
							break;
						case "buffUse":
							data.m_BuffUse = NBuffTypeData.StrToBuffUse(itemNode.InnerText);
							break;
						}
					}

					NBuffTypeData beforeBuffTypeData;
					// Only the first record for each buff type id is kept.
					if (m_BuffTypeDataMap.TryGetValue(data.m_BuffTypeIndex, out beforeBuffTypeData) == false)
					{
						m_BuffTypeDataMap.Add(data.m_BuffTypeIndex, data);
					}
					else
					{
						Debug.LogError("LoadBuffTypeData: " + data.m_BuffTypeIndex + " duplicated.");
					}
				}

				doc = null;
			}
			
			m_BuffTypeDataPaths.Clear();
			m_BuffTypeDataPaths = null;
		}
	}
	#endregion
	
	#region ItemData
	/// <summary>
	/// Fills m_ItemDataMap. Besides plain fields it converts enum texts through NItemData and
	/// NCardData helpers, resolves two path indexes through FindStringDataMap, and gathers a nested
	/// list of buff ids.
	/// </summary>
	void LoadItemData()
	{
		if (m_ReadFromBin)
		{
			for( int i = 0; i < m_ItemDataPaths.Count; ++i )
			{
				AddLoadingProgress();
			}

			// The binary path again depends on the list's first entry with ".xml" swapped for
			// ".bytes".
			string readPath = NUtil.ReplaceExt(m_ItemDataPaths[0], ".xml", ".bytes");
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(readPath, false, GameLoad.CachingType.Mortality_LoadStep);

			MemoryStream stream = new MemoryStream(xml.bytes);

			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// Any items loaded earlier are discarded, because the deserialized dictionary takes
			// the map's place.
			m_ItemDataMap = (Dictionary<int, NItemData>)formatter.Deserialize(stream);

			stream.Close();

			m_ItemDataPaths.Clear();
			m_ItemDataPaths = null;
		}
		else
		{
			foreach (string path in m_ItemDataPaths)
			{
				AddLoadingProgress();
				
				TextAsset xml = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
				// One missing item file ends loading for all remaining item files.
				if (xml == null || String.IsNullOrEmpty(xml.text))
				{
					Debug.LogError("LoadItemData::xml" + path + " not exist.");

					return;
				}

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml.text);

				XmlNode root = doc.DocumentElement;
				for (XmlNode dataNode = root.FirstChild ; dataNode != null ; dataNode = dataNode.NextSibling)
				{
					NItemData data = new NItemData();

					for (XmlNode itemNode = dataNode.FirstChild ; itemNode != null ; itemNode = itemNode.NextSibling)
					{
						switch (itemNode.Name)
						{
						case "id":
							data.m_ItemIndex = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "itemName":
							data.m_ItemName = itemNode.InnerText;
							break;
						case "itemDesc":
							data.m_ItemDesc = itemNode.InnerText;
							break;
						case "materialKey":
							data.m_MaterialKey = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "itemCount":
							data.m_ItemCount = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "itemCountMax":
							data.m_ItemCountMax = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "enhanceAmp":
							data.m_EnhanceAmp = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						case "show":
							data.m_bShow = XmlConvert.ToBoolean(itemNode.InnerText);
							break;
						case "grade":
							// XmlConvert.ToByte accepts only 0 to 255, so "300" throws
							// OverflowException.
							data.m_ItemGrade = XmlConvert.ToByte(itemNode.InnerText);
							break;
						case "itemGroup":
							data.m_ItemGroup = NItemData.StrToTiemGroup(itemNode.InnerText);
							break;
						case "chanceId":
							data.m_ChanceId = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "mountName":
							data.m_MountName = itemNode.InnerText;
							break;
						case "itemImagePathIndex":
							if (String.IsNullOrEmpty(itemNode.InnerText) == false)
							{
								// The field receives whatever FindStringDataMap returns for the
								// parsed integer, not the integer itself; the lookup runs at load
								// time.
								data.m_ItemImagePath = FindStringDataMap(XmlConvert.ToInt32(itemNode.InnerText));
							}
							break;
						case "iconSpriteName":
							data.m_IconSpriteName = itemNode.InnerText;
							break;
						case "iconAtlasPathIndex":
							if (String.IsNullOrEmpty(itemNode.InnerText) == false)
							{
								// Same handling as the image path: an empty index skips the lookup
								// and leaves the field at its default.
								data.m_IconAtlasPath = FindStringDataMap(XmlConvert.ToInt32(itemNode.InnerText));
							}
							break;
						case "itemType":
							data.m_ItemType = NItemData.StrToItemType(itemNode.InnerText);
							break;
						case "itemUseType":
							data.m_ItemUseType = NItemData.StrToItemUseType(itemNode.InnerText);
							break;
						case "JobType":
							// The element name is capitalized and matching is case-sensitive, so a
							// "jobType" element would be ignored.
							data.m_JobType = NCardData.StrToJobType(itemNode.InnerText);
							break;
						case "itemTrade":
							data.m_Trade = NItemData.StrToTradeType(itemNode.InnerText);
							break;
						// The expected nesting is itemBuffList > buffData > buffIndex. Every
						// buffIndex is appended in document order, so two buffData entries with 5
						// and 7 give [5, 7], and repeated ids are all kept.
						case "itemBuffList":
						{
							for (XmlNode buffNode = itemNode.FirstChild ; buffNode != null ; buffNode = buffNode.NextSibling)
							{
								switch (buffNode.Name)
								{
								case "buffData":
								{
									for (XmlNode childNode = buffNode.FirstChild ; childNode != null ; childNode = childNode.NextSibling)
									{
										switch (childNode.Name)
										{
										case "buffIndex":
											int buffId = XmlConvert.ToInt32(childNode.InnerText);
											// The list is created only when the first buff id
											// appears, so items without buffs keep the NItemData
											// default for m_Buffs.
											if (data.m_Buffs == null)
											{
												data.m_Buffs = new List<int>();
											}
											data.m_Buffs.Add(buffId);
											break;
										}
									}
								}
								// This break leaves the "buffData" case of the inner switch, not
								// the item loop.
								break;
								}
							}
						}
						// Ends the "itemBuffList" case of the outer switch.
						break;
						case "skillIndex":
							data.m_SkillDataId = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						}
					}

					NItemData beforeItemData;
					// A repeated item id is logged and the later record is dropped.
					if (m_ItemDataMap.TryGetValue(data.m_ItemIndex, out beforeItemData) == false)
					{
						m_ItemDataMap.Add(data.m_ItemIndex, data);
					}
					else
					{
						Debug.LogError("LoadItemData" + data.m_ItemIndex + " duplicated.");
					}
				}

				doc = null;
			}

			m_ItemDataPaths.Clear();
			m_ItemDataPaths = null;
		}
	}
	#endregion
	
	#region OnHitData
	/// <summary>
	/// Fills m_OnHitDataMap with an on-hit id, an animation value, a buff id and a float stop
	/// chance per record.
	/// </summary>
	void LoadOnHitData()
	{
		if (m_ReadFromBin)
		{
			for( int i = 0; i < m_OnHitDataPaths.Count; ++i )
			{
				AddLoadingProgress();
			}
			
			// Binary mode uses only the first path, converted to its ".bytes" name.
			string readPath = NUtil.ReplaceExt(m_OnHitDataPaths[0], ".xml", ".bytes");
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(readPath, false, GameLoad.CachingType.Mortality_LoadStep);
			
			MemoryStream stream = new MemoryStream(xml.bytes);
			
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// The deserialized dictionary becomes the map, replacing anything already in it.
			m_OnHitDataMap = (Dictionary<int, NOnHitData>)formatter.Deserialize(stream);
			
			stream.Close();
			
			m_OnHitDataPaths.Clear();
			m_OnHitDataPaths = null;
		}
		else
		{
			foreach (string path in m_OnHitDataPaths)
			{
				AddLoadingProgress(); 

				TextAsset xml = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
				// Returning here skips later files and leaves m_OnHitDataPaths intact.
				if (xml == null || String.IsNullOrEmpty(xml.text))
				{
					Debug.LogError("LoadOnHitData::xml" + path + " not exist.");
					return;
				}

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml.text);

				XmlNode root = doc.DocumentElement;
				for (XmlNode dataNode = root.FirstChild ; dataNode != null ; dataNode = dataNode.NextSibling)
				{
					NOnHitData data = new NOnHitData();

					for (XmlNode itemNode = dataNode.FirstChild ; itemNode != null ; itemNode = itemNode.NextSibling)
					{
						switch (itemNode.Name)
						{
						case "id":
							data.m_OnHitIndex = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "mecanim":
							data.m_Mecanim = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "onHitBuffIndex":
							data.m_OnHitBuffId = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "stopAbleBaseChance":
							// The stop chance is parsed with invariant float rules, for example
							// "0.3" gives 0.3f.
							data.m_StopableBaseChance = XmlConvert.ToSingle(itemNode.InnerText);
							break;
						}
					}

					NOnHitData beforeData;
					// The first record for an id is kept and duplicates are only logged.
					if (m_OnHitDataMap.TryGetValue(data.m_OnHitIndex, out beforeData) == false)
					{
						m_OnHitDataMap.Add(data.m_OnHitIndex, data);
					}
					else
					{
						Debug.LogError("LoadOnHitData" + data.m_OnHitIndex + " duplicated.");
					}
				}

				doc = null;
			}

			m_OnHitDataPaths.Clear();
			m_OnHitDataPaths = null;
		}
	}
	#endregion

	#region StoryData
	/// <summary>
	/// Fills m_StoryDataMap. Text fields are copied as written, and two comma-separated hero lists
	/// are spread into five numbered fields each.
	/// </summary>
	void LoadStoryData()
	{
		if (m_ReadFromBin)
		{
			for( int i = 0; i < m_StoryDataPaths.Count; ++i )
			{
				AddLoadingProgress();
			}
			
			// The binary branch needs at least one listed path and reads that path's ".bytes"
			// version.
			string readPath = NUtil.ReplaceExt(m_StoryDataPaths[0], ".xml", ".bytes");
			TextAsset xml = AssetLoader.LoadAsset<TextAsset>(readPath, false, GameLoad.CachingType.Mortality_LoadStep);
			
			MemoryStream stream = new MemoryStream(xml.bytes);
			
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// The map is replaced with the deserialized Dictionary<int, NStoryData>.
			m_StoryDataMap = (Dictionary<int, NStoryData>)formatter.Deserialize(stream);
			
			stream.Close();
			
			m_StoryDataPaths.Clear();
			m_StoryDataPaths = null;
		}
		else
		{
			foreach (string path in m_StoryDataPaths)
			{
				AddLoadingProgress();

				TextAsset xml = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
				// A missing or blank story file ends the load early and keeps the path list.
				if (xml == null || String.IsNullOrEmpty(xml.text))
				{
					Debug.LogError("LoadStoryData::xml" + path + " not exist.");
					return;
				}

				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xml.text);

				XmlNode root = doc.DocumentElement;
				for (XmlNode dataNode = root.FirstChild ; dataNode != null ; dataNode = dataNode.NextSibling)
				{
					NStoryData data = new NStoryData();

					for (XmlNode itemNode = dataNode.FirstChild ; itemNode != null ; itemNode = itemNode.NextSibling)
					{
						switch (itemNode.Name)
						{
						case "id":
							data.m_StoryIndex = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "subject":
							data.m_Subject = itemNode.InnerText;
							break;
						case "story":
							data.m_Story = itemNode.InnerText;
							break;
						case "storySprite":
							data.m_StorySprite = itemNode.InnerText;
							break;
						case "needAdv":
							data.m_NeedAdv = XmlConvert.ToInt32(itemNode.InnerText);
							break;
						case "lockHeros":
                            // An empty element leaves all five lock fields at their defaults.
                            // Otherwise each comma-separated value fills the field matching its
                            // position: "3,8,12" sets fields 0 to 2 to 3, 8 and 12, leaves 3 and 4
                            // untouched, and ignores any values after the fifth.
                            if (!String.IsNullOrEmpty(itemNode.InnerText))
                            {
                                string[] strArray = itemNode.InnerText.Split(',');
                                if (strArray.Length > 0)
                                {
                                    for (int i = 0; i < strArray.Length; ++i)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                // An empty piece, as in "3,,8", makes ToInt32 throw
                                                // and stops the load.
                                                data.m_LockHeros0 = XmlConvert.ToInt32(strArray[i]);
                                                break;
                                            case 1:
                                                data.m_LockHeros1 = XmlConvert.ToInt32(strArray[i]);
                                                break;
                                            case 2:
                                                data.m_LockHeros2 = XmlConvert.ToInt32(strArray[i]);
                                                break;
                                            case 3:
                                                data.m_LockHeros3 = XmlConvert.ToInt32(strArray[i]);
                                                break;
                                            case 4:
                                                data.m_LockHeros4 = XmlConvert.ToInt32(strArray[i]);
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                        // Parsed the same way as lockHeros. Only the first five comma-separated
                        // ids are stored, in order, in m_NeedHeros0 to m_NeedHeros4.
                        case "needHeros":
                            if (!String.IsNullOrEmpty(itemNode.InnerText))
                            {
                                string[] strArray = itemNode.InnerText.Split(',');
                                if (strArray.Length > 0)
                                {
                                    for (int i = 0; i < strArray.Length; ++i)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                data.m_NeedHeros0 = XmlConvert.ToInt32(strArray[i]);
                                                break;
                                            case 1:
                                                data.m_NeedHeros1 = XmlConvert.ToInt32(strArray[i]);
                                                break;
                                            case 2:
                                                data.m_NeedHeros2 = XmlConvert.ToInt32(strArray[i]);
                                                break;
                                            case 3:
                                                data.m_NeedHeros3 = XmlConvert.ToInt32(strArray[i]);
                                                break;
                                            case 4:
                                                data.m_NeedHeros4 = XmlConvert.ToInt32(strArray[i]);
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                        case "storyAtlas":
                            // The atlas id has no empty check, so a blank element throws.
                            data.m_Atlas = XmlConvert.ToInt32(itemNode.InnerText);
                            break;
						}
					}

					NStoryData beforeData;
					// Duplicate story ids keep the first record and log the others.
					if (m_StoryDataMap.TryGetValue(data.m_StoryIndex, out beforeData) == false)
					{
						m_StoryDataMap.Add(data.m_StoryIndex, data);
					}
					else
					{
						Debug.LogError("LoadStoryData" + data.m_StoryIndex + " duplicated.");
					}
				}

				doc = null;
			}

			// After every file is parsed, the path list is cleared and released as in the other
			// loaders.
			m_StoryDataPaths.Clear();
			m_StoryDataPaths = null;
		}
	}
	#endregion
}
