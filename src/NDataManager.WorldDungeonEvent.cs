/*
 * Fills lookup tables on NDataManager with game data for abilities, chapters, worlds, mail
 * senders, item amplification, daily and epic dungeons, raids, raid rewards, defence tools and
 * dice events. Each loader walks its own list of asset paths, loads each one as a TextAsset
 * through AssetLoader and calls AddLoadingProgress once per path, so overall loading progress
 * tracks the number of table files. Where m_ReadFromBin is set, five loaders instead deserialize
 * one prebuilt binary file that replaces the whole table. Every XML table is read the same way:
 * each child of the root element is a record, and each child of a record is a field chosen by
 * element name. Several loaders clear and null their path list when they finish, so each of those
 * must run only once.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

#region 追加インポート
using System.Runtime.Serialization.Formatters.Binary;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Xml.XPath;
#endregion

public partial class NDataManager : MonoBehaviour {

	/// <summary>
	/// Builds m_AbilityDataMap, keyed by ability index, either from one serialized binary file or
	/// by parsing every XML file in m_AbilityDataPaths in order.
	/// </summary>
	private void LoadAbilityData()
	{
        #region [mod]Binary
        // In binary mode the whole dictionary comes from a single file, so the entries after the
        // first in the path list are used only to count progress.
        if (m_ReadFromBin == true)
		{
			// Progress is counted once per listed path, as in the XML branch. For example, three
			// paths give three AddLoadingProgress calls, even though only one file is read.
			for (int i = 0; i < m_AbilityDataPaths.Count; ++i) {
				AddLoadingProgress();
			}
			// The binary file sits next to the first XML path, with its .xml extension swapped for
			// .bytes.
			string path = NUtil.ReplaceExt(m_AbilityDataPaths[0], ".xml", ".bytes");
			TextAsset text = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
			
			// Only the reader's BaseStream is used. Closing the reader also closes the
			// MemoryStream that wraps the asset's bytes.
			StreamReader reader = new StreamReader(new MemoryStream(text.bytes));
			BinaryFormatter bf = new BinaryFormatter();
			// The deserialized object replaces the existing map outright rather than merging into
			// it. If the stored graph is not exactly this dictionary type, the cast throws
			// InvalidCastException.
			m_AbilityDataMap = (Dictionary<int, NAbilityData>)bf.Deserialize(reader.BaseStream);
			reader.Close();

            // After this the path list is null, so a second call to this method throws a
            // NullReferenceException when it reads the list's Count.
            m_AbilityDataPaths.Clear();
            m_AbilityDataPaths = null;
        }
        #endregion
        else
		#region [mod]XML
		{
			foreach( string xmlPath in m_AbilityDataPaths ) {
				AddLoadingProgress();

				TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath , false, GameLoad.CachingType.Mortality_LoadStep );
				// A missing or empty file stops the whole load at this point. Records already
				// added stay in the map, later paths are skipped, and the path list is not
				// cleared.
				if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
					Debug.LogError( "LoadAbilityData::xml" + xmlPath + " not exist."   );
					return;
				}
				
				XmlDocument xmldocTable = new XmlDocument();
				xmldocTable.LoadXml( xmlText.text );
				
				XmlNode tableNodeList = xmldocTable.DocumentElement;

				// Each child of the root element is one ability record. The sibling walk visits
				// them in document order.
				for( XmlNode row = tableNodeList.FirstChild; row != null; row = row.NextSibling ) {
					NAbilityData data = new NAbilityData();
					
					// Fields are matched by exact, case-sensitive element name. Unknown elements
					// are ignored, and a missing field keeps the NAbilityData default, so a row
					// with no id is stored under index 0. Text that is not a number makes
					// XmlConvert throw FormatException.
					for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
						switch( col.Name ) {
							// Numeric values are wrapped in the anti-cheat ObscuredInt and
							// ObscuredFloat types before they are stored on the record.
							case "id"                  : data.m_AbilityIndex   = ( ObscuredInt )( XmlConvert.ToInt32 (col.InnerText ) );        	                                      	break;
							case "initStrength"        : data.m_InitStrength   = ( ObscuredInt )( XmlConvert.ToInt32 (col.InnerText ) );	                      	break;
							case "initAgility"          : data.m_InitAgility      = ( ObscuredInt )( XmlConvert.ToInt32 (col.InnerText ) );        	                      	break;
							case "initIntelligence"	    : data.m_InitIntelligence  = ( ObscuredInt )( XmlConvert.ToInt32 (col.InnerText ) );        	break;
							case "initStamina"          : data.m_InitStamina    = ( ObscuredInt )( XmlConvert.ToInt32 (col.InnerText ) );        	                      	    break;

							case "initHP"               : data.m_InitHP         = ( ObscuredInt )( XmlConvert.ToInt32 (col.InnerText ) );       	break;
							case "initMana"             : data.m_InitMana       = ( ObscuredInt )( XmlConvert.ToInt32 (col.InnerText ) );        	                      	break;
							case "initHpRegen"         : data.m_InitHpRegen    = ( ObscuredFloat )( XmlConvert.ToSingle( col.InnerText ) );              	      	break;
							case "initManaRegen"      : data.m_InitManaRegen  = ( ObscuredFloat )( XmlConvert.ToSingle( col.InnerText ) );		                    break;

							case "initArmor"   		    : data.m_InitArmor   = ( ObscuredInt )( XmlConvert.ToInt32( col.InnerText ) );        	                    break;
							case "initAttackSec"    	: data.m_InitAttackSec  = ( ObscuredFloat )( XmlConvert.ToSingle( col.InnerText ) );              	  	break;
							case "initFatalChance" 	    : data.m_InitFatalChance = ( ObscuredFloat )( XmlConvert.ToSingle( col.InnerText ) );              	  	break;
							case "initFataDamagePersent"	: data.m_InitFatalDamagePersent = ( ObscuredFloat )( XmlConvert.ToSingle( col.InnerText ) );        		  	break;
							case "initAD"			    : data.m_InitAD  = ( ObscuredInt )( XmlConvert.ToInt32( col.InnerText ) );        	                      	    break;
							case "initAP"			    : data.m_InitAP      = ( ObscuredInt )( XmlConvert.ToInt32( col.InnerText ) );        	                      	    break;
							case "initResist"			: data.m_InitResist  = ( ObscuredInt )( XmlConvert.ToInt32( col.InnerText ) );        	                      	    break;	
							case "initSpeed"            : data.m_InitSpeed      = ( ObscuredFloat )( XmlConvert.ToSingle( col.InnerText ) );             	      	break;
						}
					}				
					// The first record for an index wins. If two rows across any of the files both
					// use id 5, the second is parsed and then dropped.
					NAbilityData preData = null;
					if( !m_AbilityDataMap.TryGetValue( ( int )data.m_AbilityIndex, out preData ) ) {
						m_AbilityDataMap.Add( ( int )data.m_AbilityIndex, data );						
					}
				}
			}
			// The path list is released only when every file loaded; an early return above leaves
			// it intact.
			m_AbilityDataPaths.Clear();
			m_AbilityDataPaths = null;
		}
		#endregion
	}


	/// <summary>
	/// Reads chapter records into m_ChapterDataMap, keyed by chapter index. The path list is left
	/// in place afterwards, so repeat calls are possible; rows repeating an index are then skipped.
	/// </summary>
	private void LoadChapterData()
	{
		foreach( string xmlPath in m_ChapterDataPaths ) {
			AddLoadingProgress();

			TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath ,false, GameLoad.CachingType.Mortality_LoadStep);
			if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
				Debug.LogError( "LoadChapterData::xml" + xmlPath + " not exist."   );
				return;
			}
			
			XmlDocument xmldocTable = new XmlDocument();
			xmldocTable.LoadXml( xmlText.text );
			
			XmlNode tableNodeList = xmldocTable.DocumentElement;

			for( XmlNode row = tableNodeList.FirstChild; row != null; row = row.NextSibling ) {
				NChapterData data = new NChapterData();
				
				for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
					switch( col.Name ) {
						case "id"           	: data.m_ChapterIndex = XmlConvert.ToInt32( col.InnerText ) ;	break;
						// Enum.Parse is case-sensitive here. A world name that does not match an
						// NAdvStageDepth member throws ArgumentException and aborts the load.
						case "world"        	: data.m_World = (NAdvStageDepth)Enum.Parse( typeof(NAdvStageDepth), col.InnerText  );	break;
						case "chapter"	        : data.m_Chapter = XmlConvert.ToInt32( col.InnerText);	break;
						case "chapterName"	    : data.m_ChapterName = col.InnerText;		break;

						// Easy用の星報酬.
						case "starRewardId01"	: data.m_StarReward_Easy.Add( XmlConvert.ToInt32( col.InnerText));		break;
						// Normal用の星報酬.
						case "starRewardId02"	: data.m_StarReward_Normal.Add( XmlConvert.ToInt32( col.InnerText));		break;
						// Hell用の星報酬.
						case "starRewardId03"	: data.m_StarReward_Hell.Add( XmlConvert.ToInt32( col.InnerText));		break;
					}
				}

				// A duplicate chapter index keeps the first record and discards this one.
				NChapterData preData = null;
				if( !m_ChapterDataMap.TryGetValue( data.m_ChapterIndex, out preData ) ) {
					m_ChapterDataMap.Add( data.m_ChapterIndex, data );
				}
			}

		}
	}

	/// <summary>
	/// Reads world records into m_WorldDataMap, keyed by world index. The first row seen for an
	/// index is kept.
	/// </summary>
	private void LoadWorldData()
	{
		foreach( string xmlPath in m_WorldDataPaths ) {
			AddLoadingProgress();
			
			TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath, false, GameLoad.CachingType.Mortality_LoadStep );
			if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
				Debug.LogError( "LoadWorldData::xml" + xmlPath + " not exist."   );
				return;
			}

			XmlDocument xmldocTable = new XmlDocument();
			xmldocTable.LoadXml( xmlText.text );
			
			XmlNode tableNode = xmldocTable.DocumentElement;
			
			for( XmlNode row = tableNode.FirstChild; row != null; row = row.NextSibling ) {
				NWorldData data = new NWorldData();
				
				for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
					switch( col.Name ) {
						case "id"			: data.m_WorldIndex = XmlConvert.ToInt32( col.InnerText );	break;
						case "worldName"	: data.m_WorldName = col.InnerText;	break;
						// XmlConvert.ToBoolean accepts only "true", "false", "1" or "0", after
						// trimming surrounding whitespace. Any other text throws FormatException.
						case "lockWorkd"	: data.m_LockWorkd = XmlConvert.ToBoolean( col.InnerText );	break;
					}
				}
				NWorldData preData = null;
				if( !m_WorldDataMap.TryGetValue( data.m_WorldIndex, out preData ) ) {
					m_WorldDataMap.Add( data.m_WorldIndex, data );
				}
			}
		}
	}

	/// <summary>
	/// Fills m_PostSenderData, either by replacing it with a deserialized list from the .bytes file
	/// next to the first path, or by appending one entry per XML row.
	/// </summary>
	private void LoadPostSenderData() {
        #region [mod]Binary
        if (m_ReadFromBin == true)
		{
			for (int i = 0; i < m_xmlPostSendePaths.Count; ++i) {
				AddLoadingProgress();
			}
			string path = NUtil.ReplaceExt(m_xmlPostSendePaths[0], ".xml", ".bytes");
			TextAsset text = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep );

			StreamReader reader = new StreamReader(new MemoryStream(text.bytes));
			BinaryFormatter bf = new BinaryFormatter();
			// The binary branch swaps in a whole new list, while the XML branch below adds to
			// whatever list already exists.
			m_PostSenderData = (List<NPostSenderData>)bf.Deserialize(reader.BaseStream);
			reader.Close();
			m_xmlPostSendePaths.Clear();
			m_xmlPostSendePaths = null;
		}
        #endregion
        else
		#region [mod]XML
		{
			foreach( string xmlPath in m_xmlPostSendePaths ) {
				AddLoadingProgress();

				TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath ,false, GameLoad.CachingType.Mortality_LoadStep);
				if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
					Debug.LogError( "LoadPostSenderData::xml" + xmlPath + " not exist."   );
					return;
				}

				XmlDocument xmldocTable = new XmlDocument();
				xmldocTable.LoadXml( xmlText.text );

				XmlNode tableNodeList = xmldocTable.DocumentElement;

				for( XmlNode row = tableNodeList.FirstChild; row != null; row = row.NextSibling ) {
					NPostSenderData data = new NPostSenderData();

					for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
						switch( col.Name ) {
							case "id"                  : data.m_SenderIndex   = XmlConvert.ToInt32 (col.InnerText );        	        	break;
							case "senderNs"        : data.m_SenderNs   = col.InnerText;	                      	break;
							case "senderSpriteName"          : data.m_SenderSpriteName = col.InnerText;        	                      	break;
						}
					}				
					// Rows are appended with no check on the sender index, so repeated ids all
					// stay in the list, in file order.
					m_PostSenderData.Add(data);
				}
				xmldocTable = null;
			}
			m_xmlPostSendePaths.Clear();
			m_xmlPostSendePaths = null;
		}
#endregion
	}

	/// <summary>
	/// Fills m_NItemAmplifyData, from a binary list or from XML rows. This is public, but the path
	/// list is nulled at the end, so only the first call succeeds.
	/// </summary>
	public void LoadItemAmplifyData() {
        #region [mod]Binary
        if (m_ReadFromBin == true)
		{
			for (int i = 0; i < m_xmlItemAmplifyDataPath.Count; ++i) {
				AddLoadingProgress();
			}
			string path = NUtil.ReplaceExt(m_xmlItemAmplifyDataPath[0], ".xml", ".bytes");
			TextAsset text = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep );

			StreamReader reader = new StreamReader(new MemoryStream(text.bytes));
			BinaryFormatter bf = new BinaryFormatter();
			// The deserialized list replaces the current one in full.
			m_NItemAmplifyData = (List<NItemAmplifyData>)bf.Deserialize(reader.BaseStream);
			reader.Close();
			m_xmlItemAmplifyDataPath.Clear();
			m_xmlItemAmplifyDataPath = null;
		}
        #endregion
        else
		#region [mod]XML
		{
			foreach( string xmlPath in m_xmlItemAmplifyDataPath ) {
				AddLoadingProgress();

				TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath ,false, GameLoad.CachingType.Mortality_LoadStep);
				if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
					Debug.LogError( "LoadItemAmplifyData::xml" + xmlPath + " not exist."   );
					return;
				}

				XmlDocument xmldocTable = new XmlDocument();
				xmldocTable.LoadXml( xmlText.text );

				XmlNode tableNodeList = xmldocTable.DocumentElement;

				for( XmlNode row = tableNodeList.FirstChild; row != null; row = row.NextSibling ) {
					NItemAmplifyData data = new NItemAmplifyData();

					for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
						switch( col.Name ) {
							// Every rate and id field is parsed as an integer, so fractional text
							// such as 12.5 throws FormatException.
							case "id"                  : data.id   = XmlConvert.ToInt32 (col.InnerText );        	                      	break;
							case "amplifyId"    : data.amplifyId   = XmlConvert.ToInt32 (col.InnerText );	                      	break;
							case "successRate"          : data.successRate   = XmlConvert.ToInt32 (col.InnerText );        	                      	break;
							case "failRate"	    : data.failRate   = XmlConvert.ToInt32 (col.InnerText );        	        	break;
							case "downRate"        : data.downRate   = XmlConvert.ToInt32 (col.InnerText );        	                      	    break;
							case "resetRate": data.resetRate = XmlConvert.ToInt32(col.InnerText); break;
							case "destroyRate" : data.destroyRate   = XmlConvert.ToInt32( col.InnerText );        	                      	break;
							// The XML element protectTicket fills the useProtectTicket field.
							case "protectTicket": data.useProtectTicket = XmlConvert.ToInt32(col.InnerText); break;
						}
					}
					// No de-duplication: each row becomes one list entry, so a list index does not
					// match the row's id.
					m_NItemAmplifyData.Add(data);
				}
				xmldocTable = null;
			}
			m_xmlItemAmplifyDataPath.Clear();
			m_xmlItemAmplifyDataPath = null;
		}
#endregion
	}

    /// <summary>
    /// Appends one NDailyDungeonData per row to m_DailyDungeonDataList. Each row may nest several
    /// stage entries under dailyDungeon. The path list is kept, so a second call appends every row
    /// again.
    /// </summary>
    public void LoadDailyDungeonData()
	{		
		foreach( string xmlPath in m_xmlDailyDungeonDataPath ) {
			AddLoadingProgress();

			TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath ,false, GameLoad.CachingType.Mortality_LoadStep);
			if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
				Debug.LogError( "LoadDailyDungeonData::xml" + xmlPath + " not exist."   );
				return;
			}

			XmlDocument xmldocTable = new XmlDocument();
			xmldocTable.LoadXml( xmlText.text );

			XmlNode tableNodeList = xmldocTable.DocumentElement;

			for( XmlNode row = tableNodeList.FirstChild; row != null; row = row.NextSibling ) {
				NDailyDungeonData data = new NDailyDungeonData();

				for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
					switch( col.Name ) {
						case "id" : data.id	= XmlConvert.ToInt32( col.InnerText );  break;

						// Each child of dailyDungeon becomes one stage entry.
						case "dailyDungeon":
						{
							for( XmlNode col2 = col.FirstChild; col2 != null; col2 = col2.NextSibling ) {
								// A stage object is made for every child node, but only
								// DungeonInfo children have their fields filled. Any other child
								// is still added with default values.
								NDailyDungeonStageData m = new NDailyDungeonStageData();
								switch( col2.Name ) {
									case "DungeonInfo":
										for( XmlNode col3 = col2.FirstChild; col3 != null; col3 = col3.NextSibling ) {
											switch( col3.Name ) {
												// The difficulty text is turned into an enum value
												// by NDailyDungeonStageData.StrToNDifficultyType.
												case "type" : m.difficulty = NDailyDungeonStageData.StrToNDifficultyType( col3.InnerText );  break;
												case "stageId" : m.stageId = XmlConvert.ToInt32( col3.InnerText );  break;
											}
										}
										break;
								}
								// Stage entries keep document order, so list position matches the
								// order of the DungeonInfo elements.
								data.stageData.Add(m);
							}
						}
						break;

						case "NameNS": data.nameNs = col.InnerText;	break;
						// DayOfWeek is converted by the record's own StrToDayOfWeekType method, so
						// that method decides which text values are accepted.
						case "DayOfWeek": data.DayOfWeek = data.StrToDayOfWeekType( col.InnerText );  break;
					}
				}
				m_DailyDungeonDataList.Add(data);
			}
			xmldocTable = null;
		}
	}

	/// <summary>
	/// Reads epic dungeon records into m_EpicDungeonDataMap, keyed by m_Index. It uses the same
	/// nested DungeonInfo layout as the daily dungeon table.
	/// </summary>
	public void LoadEpicDungeonData()
	{
		foreach( string xmlPath in m_xmlEpicDungeonDataPath ) {
			AddLoadingProgress();

			TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath ,false, GameLoad.CachingType.Mortality_LoadStep);
			if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
				Debug.LogError( "LoadEpicDungeonData::xml" + xmlPath + " not exist."   );
				return;
			}

			XmlDocument xmldocTable = new XmlDocument();
			xmldocTable.LoadXml( xmlText.text );

			XmlNode tableNodeList = xmldocTable.DocumentElement;

			for( XmlNode row = tableNodeList.FirstChild; row != null; row = row.NextSibling ) {
				NEpicDungeonData data = new NEpicDungeonData();

				for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
					switch( col.Name ) {
						case "id" : data.m_Index	= XmlConvert.ToInt32( col.InnerText );  break;

						case "epicDungeon":
							{
								for( XmlNode col2 = col.FirstChild; col2 != null; col2 = col2.NextSibling ) {
									// As in the daily dungeon loader, each child of epicDungeon
									// produces one info entry, whether or not it is a DungeonInfo
									// element.
									NEpicDungeonData.NEpicDungeonDataInfo m = new NEpicDungeonData.NEpicDungeonDataInfo();
									switch( col2.Name ) {
										case "DungeonInfo":
											for( XmlNode col3 = col2.FirstChild; col3 != null; col3 = col3.NextSibling ) {
												switch( col3.Name ) {
													// The difficulty text is converted with the daily
													// dungeon stage helper, so both tables accept the
													// same difficulty strings.
													case "type" : m.m_LevelOfDifficulty = NDailyDungeonStageData.StrToNDifficultyType( col3.InnerText );  break;
													case "stageId" : m.m_StageIndex = XmlConvert.ToInt32( col3.InnerText );  break;
												}
											}
											break;
									}
									data.m_DungeonDataList.Add(m);
								}
							}
							break;
					}
				}
				// The first record for an index is kept, and later duplicates are dropped after
				// they have been parsed.
				NEpicDungeonData preData = null;
				if( !m_EpicDungeonDataMap.TryGetValue( data.m_Index, out preData ) ) {
					m_EpicDungeonDataMap.Add( data.m_Index, data );
				}
			}
			xmldocTable = null;
		}
	}

#region レイド
	/// <summary>
	/// Reads raid records into m_RaidInfoData, keyed by m_Id, using Dictionary.Add directly.
	/// </summary>
	public void LoadRaidData()
	{		
		foreach( string xmlPath in m_xmlRaidDataPath ) {
			AddLoadingProgress();

			TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath, false, GameLoad.CachingType.Mortality_LoadStep );
			if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
				Debug.LogError( "LoadRaidData::xml" + xmlPath + " not exist."   );
				return;
			}

			XmlDocument xmldocTable = new XmlDocument();
			xmldocTable.LoadXml( xmlText.text );

			XmlNode tableNodeList = xmldocTable.DocumentElement;

			for( XmlNode row = tableNodeList.FirstChild; row != null; row = row.NextSibling ) {
				NRaidInfoData data = new NRaidInfoData();

				for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
					switch( col.Name ) {
						case "id" : data.m_Id	= XmlConvert.ToInt32( col.InnerText );  break;
						case "level" : data.m_Level	= XmlConvert.ToInt32( col.InnerText );  break;
						// The attribute text is converted through NCardData.StrToAttribute, the
						// same helper used for card attributes.
						case "attribute" : data.m_Attribute = NCardData.StrToAttribute( col.InnerText );  break;
						case "stageIdx": data.m_StageIdx = XmlConvert.ToInt32( col.InnerText );  break;
						case "raidTarget": data.m_AbilityDesc = col.InnerText;  break;
						case "raidTargetDesc": data.m_ExplanationDesc = col.InnerText;  break;
					}
				}
				// Add throws ArgumentException if an id is already present, whether it repeats
				// within these files or was added by an earlier call.
				m_RaidInfoData.Add(data.m_Id,data);
			}
			xmldocTable = null;
		}
	}

	/// <summary>
	/// Builds m_RaidRewardData, which maps each difficulty to a list of rewards. A row gives one
	/// difficulty plus any number of raidReward blocks.
	/// </summary>
	private void LoadRaidRewardData()
	{
		
		foreach( string xmlPath in m_xmlRaidRewardDataPath ) {
			AddLoadingProgress();

			TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath ,false, GameLoad.CachingType.Mortality_LoadStep);
			if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
				Debug.LogError( "LoadRaidRewardData::xml" + xmlPath + " not exist."   );
				return;
			}

			XmlDocument xmldocTable = new XmlDocument();
			xmldocTable.LoadXml( xmlText.text );

			XmlNode tableNodeList = xmldocTable.DocumentElement;
			for( XmlNode row = tableNodeList.FirstChild; row != null; row = row.NextSibling ) {
				List<NRaidRewardData> list = new List<NRaidRewardData>();
				// A row that has no raidDifficult element files its rewards under Easy.
				var Difficult = NLevelOfDifficulty.Easy;

				for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
					switch( col.Name ) {
						case "raidDifficult": Difficult = NRaidRewardData.StrToNDifficultyType( col.InnerText );  break;
						// Each raidReward element in a row adds one more NRaidRewardData, so a row
						// with three such blocks gives a list of three.
						case "raidReward":
							NRaidRewardData data = new NRaidRewardData();
							for( XmlNode col2 = col.FirstChild; col2 != null; col2 = col2.NextSibling ) {

								switch( col2.Name ) {
									case "rewardType":	data.m_RewardType = XmlConvert.ToInt32( col2.InnerText );  break;
									case "valueMin":	data.m_ValueMin = XmlConvert.ToUInt32( col2.InnerText );  break;
									case "valueMax":	data.m_ValueMax = XmlConvert.ToUInt32( col2.InnerText );  break;
									// Only positive ids are looked up through FindRewardData. With
									// 0 or a negative id, m_JoinRewardData keeps its default
									// value.
									case "joinRewardId":
									{
										int id = XmlConvert.ToInt32( col2.InnerText );
										if(id > 0) {
											data.m_JoinRewardData = FindRewardData(id);
										}
									}
									break;
									case "clearRewardId":
									{
										int id = XmlConvert.ToInt32( col2.InnerText );
										// The same rule as joinRewardId applies: the clear reward
										// is resolved only for ids above zero.
										if(id > 0) {
											data.m_ClearRewardData = FindRewardData(id);
										}
									}
									break;
								}
							}
							list.Add(data);
							break;
					}
				}
				// Only the first row for a difficulty is stored. A later row with the same
				// difficulty is parsed, including its reward lookups, and then thrown away.
				if(!m_RaidRewardData.ContainsKey(Difficult)) {
					m_RaidRewardData.Add(Difficult,list);
				}
			}
		}
	}
#endregion

	#region 防衛ツール
	/// <summary>
	/// Builds m_InvadeDefenceToolDataMap, keyed by m_Index, from one binary file or from XML rows.
	/// The path list is nulled afterwards, so only one call succeeds.
	/// </summary>
	private void LoadInvadeDefenceToolData() {
		#region [mod]Binary
		if (m_ReadFromBin == true)
		{
			for (int i = 0; i < m_xmlInvadeDefenceToolDataPath.Count; ++i) {
				AddLoadingProgress();
			}
			string path = NUtil.ReplaceExt(m_xmlInvadeDefenceToolDataPath[0], ".xml", ".bytes");
			TextAsset text = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep );

			StreamReader reader = new StreamReader(new MemoryStream(text.bytes));
			BinaryFormatter bf = new BinaryFormatter();
			// The deserialized dictionary replaces the current map in full.
			m_InvadeDefenceToolDataMap = (Dictionary<int,NInvadeDefenceToolData>)bf.Deserialize(reader.BaseStream);
			reader.Close();
			m_xmlInvadeDefenceToolDataPath.Clear();
			m_xmlInvadeDefenceToolDataPath = null;
		}
		#endregion
		else
		#region [mod]XML
		{
			foreach( string xmlPath in m_xmlInvadeDefenceToolDataPath ) {
				AddLoadingProgress();

				TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath ,false, GameLoad.CachingType.Mortality_LoadStep);
				if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
					// This log message names the method LoadInvadeDefenceData, so search for that
					// text when tracing a missing-file error.
					Debug.LogError( "LoadInvadeDefenceData::xml" + xmlPath + " not exist."   );
					return;
				}

				XmlDocument xmldocTable = new XmlDocument();
				xmldocTable.LoadXml( xmlText.text );

				XmlNode tableNodeList = xmldocTable.DocumentElement;

				for( XmlNode row = tableNodeList.FirstChild; row != null; row = row.NextSibling ) {
					NInvadeDefenceToolData data = new NInvadeDefenceToolData();

					for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
						switch( col.Name ) {
							case "id"                  : data.m_Index   = XmlConvert.ToInt32 (col.InnerText );        	                      	break;
							case "level"    : data.m_Level   = XmlConvert.ToInt32 (col.InnerText );	                      	break;
							case "cardIndex"          : data.m_CardIndex   = XmlConvert.ToInt32 (col.InnerText );        	                      	break;
						}
					}
					// Dictionary.Add is used with no existence check, so a repeated id throws
					// ArgumentException and stops the load.
					m_InvadeDefenceToolDataMap.Add( data.m_Index, data );
				}
			}
			m_xmlInvadeDefenceToolDataPath.Clear();
			m_xmlInvadeDefenceToolDataPath = null;
		}
		#endregion
	}
	#endregion


	#region ルーレット
	public void LoadRouletteEventData()
	{
	}
	#endregion

	#region ダイス
	/// <summary>
	/// Builds m_DiceEventDataMap, keyed by event id, from one binary file or from XML rows. The
	/// path list is nulled at the end, so only the first call succeeds.
	/// </summary>
	public void LoadDiceEventData() {
        #region [mod]Binary
        if (m_ReadFromBin == true)
		{
			//	ダイス読み込み.
			for (int i = 0; i < m_xmlDiceEventDataPath.Count; ++i) {
				AddLoadingProgress();
			}
			// As in the other binary loaders, the .bytes file is found by swapping the extension
			// on the first listed path.
			string path = NUtil.ReplaceExt(m_xmlDiceEventDataPath[0], ".xml", ".bytes");
			TextAsset text = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);

			StreamReader reader = new StreamReader(new MemoryStream(text.bytes));
			BinaryFormatter bf = new BinaryFormatter();
			// The deserialized dictionary replaces the map in full rather than merging into it.
			m_DiceEventDataMap = (Dictionary<int, NDiceEventData>)bf.Deserialize(reader.BaseStream);
			reader.Close();

			m_xmlDiceEventDataPath.Clear();
			m_xmlDiceEventDataPath = null;
		}
        #endregion
        else
		#region [mod]XML
		{
			
			//	ダイス読み込み.
			foreach( string xmlPath in m_xmlDiceEventDataPath ) {
				AddLoadingProgress();

				TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>( xmlPath ,false, GameLoad.CachingType.Mortality_LoadStep);
				if ( xmlText == null || string.IsNullOrEmpty( xmlText.text ) ) {
					Debug.LogError( "LoadDiceEventData::xml" + xmlPath + " not exist."   );
					return;
				}

				XmlDocument xmldocTable = new XmlDocument();
				xmldocTable.LoadXml( xmlText.text );

				XmlNode tableNodeList = xmldocTable.DocumentElement;

				for( XmlNode row = tableNodeList.FirstChild; row != null; row = row.NextSibling ) {
					NDiceEventData data = new NDiceEventData();

					for( XmlNode col = row.FirstChild; col != null; col = col.NextSibling ) {
						switch( col.Name ) {
							// Missing jumpId or rewardId elements leave those fields at their
							// default values.
							case "id"			: 	data.m_Id           = XmlConvert.ToInt32( col.InnerText );  break;
							case "jumpId"       : 	data.m_JumpId       = XmlConvert.ToInt32( col.InnerText );  break;
							case "rewardId"     : 	data.m_RewardId     = XmlConvert.ToInt32( col.InnerText );  break;
						}
					}
					// The first row for an id is kept, so a later row with the same id cannot
					// override it.
					NDiceEventData preData = null;
					if( !m_DiceEventDataMap.TryGetValue( data.m_Id, out preData ) ) {
						m_DiceEventDataMap.Add( data.m_Id, data );						
					}
				}
				xmldocTable = null;
			}
			m_xmlDiceEventDataPath.Clear();
			m_xmlDiceEventDataPath = null;
		}
#endregion
	}
	#endregion
}
