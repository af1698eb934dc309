/*
 * Loads quest, skill, card and card-emotion definitions into the manager's lookup maps, with each
 * loader walking its own list of asset paths and advancing loading progress once per path. Each
 * parsed XML record becomes one data object keyed by its id, or by its card group for emotions.
 * The first record with a key is kept, and any later duplicate is only logged. Skill and card data
 * can instead come from one binary-serialized dictionary derived from the first configured path.
 * Quest and emotion records resolve stage, item and buff references at parse time, and card
 * loading also builds a kind-to-card index and links promoted cards back to their source.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;
using System.Xml;
using System.IO.Compression;

using CodeStage.AntiCheat.ObscuredTypes;

public partial class NDataManager : MonoBehaviour {
	/// <summary>
	/// Parses every quest XML in m_QuestDataPaths into NQuestData entries of m_QuestDataMap. A
	/// missing or empty asset logs an error and returns at once, so later paths are never read,
	/// while quests already added stay in the map.
	/// </summary>
	private void LoadQuestData()
	{
		foreach (string path in m_QuestDataPaths)
		{
			AddLoadingProgress();

			TextAsset asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
			if (asset == null || string.IsNullOrEmpty(asset.text))
			{
				Debug.LogError("LoadQuestData::xml"+path+" not exist.");
				return;
			}
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities that the asset
			// text refers to.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(asset.text);

			XmlNode root = xmlDoc.DocumentElement;
			// Every direct child of the root is treated as one quest record, whatever its element
			// name.
			for(XmlNode node = root.FirstChild; node!= null; node = node.NextSibling)
			{
				NQuestData questData = new NQuestData();
				for (XmlNode subNode = node.FirstChild; subNode != null; subNode = subNode.NextSibling)
				{
					switch (subNode.Name)
					{
					case "id":
						questData.m_QuestIndex = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "questPage":
						questData.m_QuestPage = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "needQuestList":
						// An empty element leaves m_NeedQuestList unset. Otherwise "3,7" becomes
						// {3, 7`}, and any non-numeric piece makes XmlConvert.ToInt32 throw, which
						// aborts the whole load.
						if(string.IsNullOrEmpty(subNode.InnerText) == false)
						{
							string[] idList = subNode.InnerText.Split(',');
							if(idList.Length > 0)
							{
								questData.m_NeedQuestList = new int[idList.Length];
								for(int i = 0; i < idList.Length;++i)
								{
									questData.m_NeedQuestList[i] = XmlConvert.ToInt32(idList[i]);
								}
							}
						}
						break;
					case "needCardGroupList":
						if(string.IsNullOrEmpty(subNode.InnerText) == false)
						{
							string[] groupList = subNode.InnerText.Split(',');
							if(groupList.Length > 0)
							{
								questData.m_NeedCardGroupList = new int[groupList.Length];
								for(int i = 0; i < groupList.Length;++i)
								{
									questData.m_NeedCardGroupList[i] = XmlConvert.ToInt32(groupList[i]);
								}
							}
						}
						break;
					case "subject":
						questData.m_Subject = subNode.InnerText;
						break;
					case "desc":
						questData.m_Desc = subNode.InnerText;
						break;
					case "spriteName":
						questData.m_SpriteName = subNode.InnerText;
						break;
					case "atlasId":
						questData.m_AtlasID = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "stageIndex":
						// The stage is looked up now and the returned object is stored, so stage
						// data must already be loaded for this lookup to find it.
						questData.m_StageData = FindStageData(XmlConvert.ToInt32(subNode.InnerText));
						break;
					}
				}
				// 퀘스트 컷씬 셀렉트.
				XmlNode needQuestTalkRoot = node.SelectSingleNode("needQuestTalkList");
				if (needQuestTalkRoot != null)
				{
					// Each child of needQuestTalkList adds exactly one entry, and only children
					// named needQuestTalk have their questId, cutSceneId and cutTalkId read.
					questData.m_NeedQuestTalk = new List<NQuestData.NNeedQuestTalk>();
					for (XmlNode subNode = needQuestTalkRoot.FirstChild; subNode != null; subNode = subNode.NextSibling)
					{
						NQuestData.NNeedQuestTalk needQuestTalk = new NQuestData.NNeedQuestTalk();
						switch (subNode.Name)
						{
						case "needQuestTalk":
							for (XmlNode subNode2 = subNode.FirstChild; subNode2 != null; subNode2 = subNode2.NextSibling)
							{
								switch(subNode2.Name)
								{
								case "questId":
									needQuestTalk.m_QuestIndex = XmlConvert.ToInt32(subNode2.InnerText);
									break;
								case "cutSceneId":
									needQuestTalk.m_CutSceneId = XmlConvert.ToInt32(subNode2.InnerText);
									break;
								case "cutTalkId":
									needQuestTalk.m_CutTalkId = XmlConvert.ToInt32(subNode2.InnerText);
									break;
								}
							}
							break;
						}
						questData.m_NeedQuestTalk.Add(needQuestTalk);
					}
				}

				// 퀘스트 보상 선택
				XmlNode selectRewardRoot = node.SelectSingleNode("selectRewardList");
				if (selectRewardRoot != null)
				{
					questData.m_SelectRewardList = new List<NQuestData.NSelectReward>();
					for (XmlNode subNode = selectRewardRoot.FirstChild; subNode != null; subNode = subNode.NextSibling)
					{
						NQuestData.NSelectReward selectReward = new NQuestData.NSelectReward();
						switch (subNode.Name)
						{
						case "selectReward":
							for (XmlNode subNode2 = subNode.FirstChild; subNode2 != null; subNode2 = subNode2.NextSibling)
							{
								switch(subNode2.Name)
								{
								case "itemId":
									int itemId = XmlConvert.ToInt32(subNode2.InnerText);
									// Item ids of zero or below skip the lookup and leave
									// m_ItemData at its default. Positive ids are resolved now, so
									// item data has to be loaded before quests.
									if(itemId > 0)
										selectReward.m_ItemData = FindItemData(itemId);
									break;
								case "count":
									selectReward.m_Count = XmlConvert.ToInt32(subNode2.InnerText);
									break;
								}
							}
							break;
						}
						questData.m_SelectRewardList.Add(selectReward);
					}
				}

				NQuestData findData = null;
				// The first record with a given id wins. A later duplicate is logged and
				// discarded, so edits to a duplicated id only take effect on the earlier record.
				if (!m_QuestDataMap.TryGetValue (questData.m_QuestIndex, out findData)) {
					m_QuestDataMap.Add (questData.m_QuestIndex, questData);
				} else {
					Debug.LogError ("LoadQuestData" + questData.m_QuestIndex.ToString () + " duplicated.");
				}
			}
			xmlDoc = null;
		}
	}

	/// <summary>
	/// Fills m_SkillDataMap either from a binary snapshot or by parsing every skill XML. Each
	/// branch that completes ends by clearing and nulling m_SkillDataPaths, so a second call after
	/// a full load would dereference a null list.
	/// </summary>
	private void LoadSkillData()
	{
		if (m_ReadFromBin)
		{
			// AddLoadingProgress is called once per configured path, as many times as the XML
			// branch would call it, even though only one file is read here.
			for (int l = 0; l < m_SkillDataPaths.Count; ++l) {
				AddLoadingProgress ();
			}

			// The binary asset path is derived from the first configured path alone, and its
			// contents stand in for every skill XML path in the list.
			string binPath = NUtil.ReplaceExt (m_SkillDataPaths [0], ".xml", ".bytes");
			TextAsset asset = AssetLoader.LoadAsset<TextAsset> (binPath, false, GameLoad.CachingType.Mortality_LoadStep);
			Stream stream = new MemoryStream (asset.bytes);

			var io = new StreamReader (stream);

			var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
			// The deserialized dictionary replaces the map wholesale. The cast throws
			// InvalidCastException if the stored object is not a Dictionary<int, NSkillData>, and
			// nothing checks asset for null before asset.bytes is read.
			m_SkillDataMap = (Dictionary<int, NSkillData>)formatter.Deserialize (io.BaseStream);
			// Closing the reader also closes the underlying MemoryStream.
			io.Close ();

			m_SkillDataPaths.Clear ();
			m_SkillDataPaths = null;
		}
		else
		{

			foreach (string path in m_SkillDataPaths)
			{
				AddLoadingProgress();

				TextAsset asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
				if (asset == null || string.IsNullOrEmpty(asset.text))
				{
					Debug.LogError("LoadSkillData::xml"+path+" not exist.");
					// As with quests, a missing asset returns immediately, which skips the
					// remaining paths and the path-list cleanup at the end.
					return;
				}
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.LoadXml(asset.text);

				XmlNode root = xmlDoc.DocumentElement;
				for(XmlNode node = root.FirstChild; node!= null; node = node.NextSibling)
				{
					NSkillData skillData = new NSkillData();
					for (XmlNode subNode = node.FirstChild; subNode != null; subNode = subNode.NextSibling)
					{
						switch (subNode.Name)
						{
						case "id":
							skillData.m_SkillIndex = XmlConvert.ToInt32(subNode.InnerText);
							break;
						case "NameNs":
							skillData.m_SkillNSID = subNode.InnerText;
							break;
						case "skillDesc":
							skillData.m_SkillDesc = subNode.InnerText;
							break;
						case "skillDescType":
							// Enum.Parse is case-sensitive. It takes an exact member name or a
							// numeric string, and throws ArgumentException on anything else, which
							// aborts the load.
							skillData.m_SkillDescType = (NSkillDescType)System.Enum.Parse (typeof(NSkillDescType), subNode.InnerText);
							break;
						case "mecanimList":
							// This list has no emptiness guard, so an empty element splits into
							// one empty string, which ToInt32 rejects. Entries past the third are
							// parsed but dropped, so "4,5,6,7" sets the three slots to 4, 5 and 6.
							string[] mecanimList = subNode.InnerText .Split (',');
							if (mecanimList.Length > 0) {
								for (int e = 0; e < mecanimList.Length; ++e) {
									switch (e) {
									case 0:
										skillData.m_Mecanim0 = XmlConvert.ToInt32 (mecanimList [e]);
										break;
									case 1:
										skillData.m_Mecanim1 = XmlConvert.ToInt32 (mecanimList [e]);
										break;
									case 2:
										skillData.m_Mecanim2 = XmlConvert.ToInt32 (mecanimList [e]);
										break;
									}
								}
							}
							break;
						case "attackRage":
							skillData.m_AttackRage = XmlConvert.ToSingle (subNode.InnerText);
							break;
						case "certainPos":
							// XmlConvert.ToBoolean accepts only true, false, 1 or 0.
							skillData.m_CertainPos = XmlConvert.ToBoolean (subNode.InnerText);
							break;
						case "spendMp":
							skillData.m_SpendMp = XmlConvert.ToInt32 (subNode.InnerText);
							break;
						case "spendHp":
							skillData.m_SpendHp = XmlConvert.ToInt32 (subNode.InnerText);
							break;
						case "skillPriority":
							skillData.m_SkillPriority = XmlConvert.ToInt32 (subNode.InnerText);
							break;
						case "skillType":
							skillData.m_SkillType = (NSkillType)System.Enum.Parse (typeof(NSkillType), subNode.InnerText);
							break;
						case "damage":
							skillData.m_Damage = XmlConvert.ToInt32 (subNode.InnerText);
							break;
						case "applyType":
							skillData.m_ApplyType = skillData.StrToApplyType (subNode.InnerText);
							break;
						case "damageType":
							skillData.m_DamageType = skillData.StrToDamageAttribute (subNode.InnerText);
							break;
						case "damageDisable":
							skillData.m_DamageDisable = XmlConvert.ToBoolean (subNode.InnerText);
							break;
						case "coolTime":
							skillData.m_CoolTime = XmlConvert.ToSingle (subNode.InnerText);
							break;
						case "coolFactor":
							skillData.m_CoolFactor = XmlConvert.ToSingle (subNode.InnerText);
							break;
						case "targetingType":
							skillData.m_TargetingType = skillData.StrToTargetingType (subNode.InnerText);
							break;
						case "cardGroups":
							// Up to four groups fill m_CardGroup0 to m_CardGroup3, and an empty
							// element leaves all four untouched. Every piece must still parse,
							// even beyond the fourth.
							if (!string.IsNullOrEmpty (subNode.InnerText)) {
								string[] GroupBenefitList = subNode.InnerText .Split (',');
								for (int i = 0; i < GroupBenefitList.Length; ++i) {
									switch (i) {
									case 0:
										skillData.m_CardGroup0 = XmlConvert.ToInt32 (GroupBenefitList [i]);
										break;
									case 1:
										skillData.m_CardGroup1 = XmlConvert.ToInt32 (GroupBenefitList [i]);
										break;
									case 2:
										skillData.m_CardGroup2 = XmlConvert.ToInt32 (GroupBenefitList [i]);
										break;
									case 3:
										skillData.m_CardGroup3 = XmlConvert.ToInt32 (GroupBenefitList [i]);
										break;
									}
								}
							}
							break;
						case "autoSkillFlag":
							skillData.m_AutoSkillFlag = (NAutoSkillFlag)System.Enum.Parse (typeof(NAutoSkillFlag), subNode.InnerText);
							break;
						case "selfBuff":
							skillData.m_SelfBuffDataId = XmlConvert.ToInt32 (subNode.InnerText);
							break;
						case "tarBuff":
							skillData.m_TarBuffDataId = XmlConvert.ToInt32 (subNode.InnerText);
							break;
						case "iconAtlasPathIndex":
							skillData.m_IconAtlasPath = XmlConvert.ToInt32 (subNode.InnerText);
							break;
						case "iconSpriteName":
							skillData.m_IconSpriteName = subNode.InnerText;
							break;
						case "adFactor":
							skillData.m_ADFactor = XmlConvert.ToSingle (subNode.InnerText);
							break;
						case "apFactor":
							skillData.m_APFactor = XmlConvert.ToSingle (subNode.InnerText);
							break;
						case "onHitData":
							skillData.m_OnHitDataId = XmlConvert.ToInt32(subNode.InnerText);
							break;
						case "projData":
							skillData.m_ProjectileDataId = XmlConvert.ToInt32(subNode.InnerText);
							break;
						case "expData":
							skillData.m_ExplosionDataId = XmlConvert.ToInt32(subNode.InnerText);
							break;
						case "flashData":
							skillData.m_ExpFlashDataId = XmlConvert.ToInt32(subNode.InnerText);
							break;
						case "reFlashData":
							skillData.m_ExpReFlashDataId = XmlConvert.ToInt32(subNode.InnerText);
							break;
						}
					}
					NSkillData findData = null;
					// The same first-wins rule applies as for quests: a repeated skill id is
					// logged and the later record is ignored.
					if (!m_SkillDataMap.TryGetValue (skillData.m_SkillIndex, out findData)) {
						m_SkillDataMap.Add (skillData.m_SkillIndex, skillData);
					} else {
						Debug.LogError ("LoadSkillData: " + skillData.m_SkillIndex.ToString () + " duplicated.");
					}
				}
				xmlDoc = null;
			}

			m_SkillDataPaths.Clear ();
			m_SkillDataPaths = null;
		}
	}

	/// <summary>
	/// Fills m_CardDataMap and the cardKind index m_CardKindMap. The XML branch also appends one
	/// CradAbilityList row per newly added card and, after all files are parsed, sets m_DemoteIdx
	/// on each promotion target. The binary branch returns before that demote pass runs.
	/// </summary>
	private void LoadCardData()
	{
		if (m_ReadFromBin)
		{
			for (int l = 0; l < m_CardDataPaths.Count; ++l) {
				AddLoadingProgress ();
			}

			string binPath = NUtil.ReplaceExt (m_CardDataPaths [0], ".xml", ".bytes");
			TextAsset asset = AssetLoader.LoadAsset<TextAsset> (binPath, false, GameLoad.CachingType.Mortality_LoadStep);
			Stream stream = new MemoryStream (asset.bytes);

			var io = new StreamReader (stream);

			var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
			m_CardDataMap = (Dictionary<int, NCardData>)formatter.Deserialize (io.BaseStream);
			io.Close ();

			m_CardDataPaths.Clear ();
			m_CardDataPaths = null;

			// Only m_CardDataMap comes from the snapshot, so the kind index is rebuilt here from
			// the deserialized cards by the same rules the XML branch uses. Null values are
			// skipped.
			foreach(var item in m_CardDataMap)
			{
				NCardData cardData = item.Value;
				if (cardData == null)
					continue;

				// Only positive kinds are indexed. For example, cards 101 and 102 that both have
				// cardKind 3 give m_CardKindMap[3] = [101, 102]. The Contains check keeps a card
				// index from being listed twice.
				if(cardData.m_CardKinds > 0)
				{
					// cardKind 의 목록을 구해놓자
					List<int> kindList = null;
					if(!m_CardKindMap.TryGetValue(cardData.m_CardKinds, out kindList))
					{
						kindList = new List<int>();
						m_CardKindMap.Add(cardData.m_CardKinds, kindList);
					}
					
					if(kindList.Contains(cardData.m_CardIndex) == false)
					{
						kindList.Add(cardData.m_CardIndex);
					}

				}
			}
			return;
		}

		foreach (string path in m_CardDataPaths)
		{
			AddLoadingProgress();

			TextAsset asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
			if (asset == null || string.IsNullOrEmpty(asset.text))
			{
				Debug.LogError("LoadCardData::xml"+path+" not exist.");
				// Unlike the quest and skill loaders, a missing card asset is logged and skipped,
				// so the remaining paths still load.
				continue;
			}
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(asset.text);

			XmlNode root = xmlDoc.DocumentElement;
			for(XmlNode node = root.FirstChild; node!= null; node = node.NextSibling)
			{
				// Root children with any other name, such as XML comments, are ignored rather than
				// turned into empty cards.
				if( string.Equals(node.Name, "CardData") == false )
					continue;

				NCardData cardData = new NCardData();
				int indexAbility = -1;
				for (XmlNode subNode = node.FirstChild; subNode != null; subNode = subNode.NextSibling)
				{
					switch (subNode.Name)
					{
					case "id":
						cardData.m_CardIndex = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "designationNs":
						cardData.m_CardDesignationNsId = subNode.InnerText;
						break;
					case "cardNameNs":
						cardData.m_CardNameNsId = subNode.InnerText;
						break;
					case "grade":
						cardData.m_InitGrade = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "cardDescNs":
						cardData.m_CardDescNsId = subNode.InnerText;
						break;
					case "jobType":
						cardData.m_JobType = NCardData.StrToJobType(subNode.InnerText);
						break;
					case "class":
						cardData.m_CardClass = NCardData.StrToCardClass(subNode.InnerText);
						break;
					case "attribute":
						cardData.m_Attribute = NCardData.StrToAttribute(subNode.InnerText);
						break;
					case "cardKind":
						cardData.m_CardKinds = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "show":
						cardData.m_bShow = XmlConvert.ToBoolean(subNode.InnerText);
						break;
					case "acquireNs":
						cardData.m_AcquireNsId = subNode.InnerText;
						break;
					case "promote":
						cardData.m_PromoteIdx = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "iconSpriteName":
						cardData.m_IconSpriteName = subNode.InnerText;
						break;
					case "iconAtlasPathIndex":
						cardData.m_IconAtlasPathId = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "ultimateSkillIndex":
						cardData.m_UltimateSkillDataId = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "baseSkillList":
						// Like mecanimList, this list has no emptiness guard. At most three base
						// skill ids are kept, though every piece must still parse as an integer.
						string[] baseSkillList = subNode.InnerText.Split(',');
						if(baseSkillList.Length > 0)
						{
							for(int i = 0; i < baseSkillList.Length; ++i)
							{
								int strInt = XmlConvert.ToInt32(baseSkillList[i]);
								switch(i)
								{
								case 0:
									cardData.m_BaseSkillDataId0 = strInt;
									break;
								case 1:
									cardData.m_BaseSkillDataId1 = strInt;
									break;
								case 2:
									cardData.m_BaseSkillDataId2 = strInt;
									break;
								}
							}
						}
						break;
					case "leaderSkillIndex":
						cardData.m_LeaderSkillDataId = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "activeSkillList":
						// Up to five active skill ids are kept, in slots 0 to 4. Any extra entries
						// are parsed and then dropped.
						string[] activeSkillList = subNode.InnerText.Split(',');
						if(activeSkillList.Length > 0)
						{
							for(int i = 0; i < activeSkillList.Length; ++i)
							{
								int strInt = XmlConvert.ToInt32(activeSkillList[i]);
								switch(i)
								{
								case 0:
									cardData.m_ActiveSkillDataId0 = strInt;
									break;
								case 1:
									cardData.m_ActiveSkillDataId1 = strInt;
									break;
								case 2:
									cardData.m_ActiveSkillDataId2 = strInt;
									break;
								case 3:
									cardData.m_ActiveSkillDataId3 = strInt;
									break;
								case 4:
									cardData.m_ActiveSkillDataId4 = strInt;
									break;
								}
							}
						}
						break;
					case "criticalSkillIndex":
						cardData.m_CriticalSkillDataId = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "model":
						cardData.m_ModelPath = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "ability":
						cardData.m_AbilityDataId = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "radius":
						cardData.m_Radius = XmlConvert.ToSingle(subNode.InnerText);
						break;
					case "height":
						cardData.m_Height = XmlConvert.ToSingle(subNode.InnerText);
						break;
					case "scale":
						cardData.m_Scale = XmlConvert.ToSingle(subNode.InnerText);
						break;
					case "hitHeight":
						cardData.m_HitHeight = XmlConvert.ToSingle(subNode.InnerText);
						break;
					case "viewHeight":
						cardData.m_ViewHeight = XmlConvert.ToSingle(subNode.InnerText);
						break;
					case "enhanceAmp":
						cardData.m_EnhanceAmp = XmlConvert.ToSingle(subNode.InnerText);
						break;
					case "abilityAmp":
						cardData.m_AbilityAmp = XmlConvert.ToSingle(subNode.InnerText);
						break;
					case "abilityAmpMon":
						cardData.m_AbilityAmpMon = XmlConvert.ToSingle(subNode.InnerText);
						break;
					case "cardFactor":
						cardData.m_CardFactorId = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "ai":
						cardData.m_AiDataId = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "recommand":
						string[] recommandList = subNode.InnerText.Split(',');
						if(recommandList.Length > 0)
						{
							// Unlike the fixed slots above, every recommendation is kept in an
							// array sized to the list, so "5,9,12" gives a three-element array.
							cardData.m_ItemRecommandIndex = new int[recommandList.Length];
							for(int i = 0; i < recommandList.Length; ++i)
							{
								cardData.m_ItemRecommandIndex[i] = XmlConvert.ToInt32(recommandList[i]);
							}
						}
						break;
					case "cardGroup":
						cardData.m_CardGroup = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "lockMount":
						cardData.m_LockMount = XmlConvert.ToBoolean(subNode.InnerText);
						break;
					}
				}
					
				NCardData findData = null;
				// Kind indexing, the map entry and the ability row all happen only for the first
				// record with an id, so a duplicate changes none of them.
				if (!m_CardDataMap.TryGetValue (cardData.m_CardIndex, out findData)) 
				{
					// cardKind 의 목록을 구해놓자
					if(cardData.m_CardKinds > 0)
					{
						List<int> kindList = null;
						if(!m_CardKindMap.TryGetValue(cardData.m_CardKinds, out kindList))
						{
							kindList = new List<int>();
							m_CardKindMap.Add(cardData.m_CardKinds, kindList);
						}

						if(kindList.Contains(cardData.m_CardIndex) == false)
						{
							kindList.Add(cardData.m_CardIndex);
						}
					}

					m_CardDataMap.Add (cardData.m_CardIndex, cardData);

					// Each newly added card appends one row that carries its index, group and kind
					// alongside indexAbility.
					CradAbilityList tempData =  new CradAbilityList();
					tempData.idx = cardData.m_CardIndex;
					tempData.group = cardData.m_CardGroup;
					tempData.abilityIdx = indexAbility;
					tempData.cardKind = cardData.m_CardKinds;
					m_CardAbilityList.Add( tempData );

				} 
				else 
				{
					Debug.LogError ("LoadCardData" + cardData.m_CardIndex.ToString () + " duplicated.");
				}
			}
			xmlDoc = null;
		}
		// Links promotions backwards: if card 10 has promote 11, card 11 gets m_DemoteIdx 10. This
		// pass runs after every file is parsed, so targets defined in later files are found. When
		// several cards promote to the same target, the one iterated last sets the value.
		foreach (var item in m_CardDataMap) {
			NCardData promoteCard = FindCardData (item.Value.m_PromoteIdx);
			if (promoteCard != null) {
				promoteCard.m_DemoteIdx = item.Value.m_CardIndex;
			}
		}

		// After the path list is cleared and nulled, a second call would fail on the null list.
		m_CardDataPaths.Clear ();
		m_CardDataPaths = null;
	}

	/// <summary>
	/// Parses card-emotion XML into m_CardEmotionDataMap, keyed by card group rather than by a
	/// record id. A missing asset returns immediately and skips later paths. This loader leaves
	/// m_CardEmotionPaths intact.
	/// </summary>
	private void LoadCardEmotionData()
	{
		foreach (string path in m_CardEmotionPaths)
		{
			AddLoadingProgress();

			TextAsset asset = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
			if (asset == null || string.IsNullOrEmpty(asset.text))
			{
				Debug.LogError("LoadCardEmotionData::xml"+path+" not exist.");
				return;
			}
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(asset.text);
			XmlNode root = xmlDoc.DocumentElement;

			for(XmlNode node = root.FirstChild; node!= null; node = node.NextSibling)
			{
				NCardEmotionData cardEmotionData = new NCardEmotionData();
				for (XmlNode subNode = node.FirstChild; subNode != null; subNode = subNode.NextSibling)
				{
					switch (subNode.Name)
					{
					case "cardGroup":
						cardEmotionData.m_CardGroup = XmlConvert.ToInt32(subNode.InnerText);
						break;
					case "targetCardGroupList":
						if(string.IsNullOrEmpty(subNode.InnerText) == false)
						{
							// An empty element leaves m_TargetCardGroupList unset, while "1,2"
							// gives {1, 2}.
							string[] targetCardGroupList = subNode.InnerText.Split(',');
							if(targetCardGroupList.Length > 0)
							{
								cardEmotionData.m_TargetCardGroupList = new int[targetCardGroupList.Length];
								for(int i = 0; i < targetCardGroupList.Length;++i)
								{
									cardEmotionData.m_TargetCardGroupList[i] = XmlConvert.ToInt32(targetCardGroupList[i]);
								}
							}
						}
						break;
					}
				}
				XmlNode cardEmotionListRoot = node.SelectSingleNode("cardEmotionList");
				if(cardEmotionListRoot != null)
				{
					// Each child of cardEmotionList appends one NCardEmotion to m_EmotionList, and
					// only children named cardEmotion have their fields read.
					for (XmlNode eList = cardEmotionListRoot.FirstChild; eList != null; eList = eList.NextSibling)
					{
						NCardEmotionData.NCardEmotion cardEmotion = new NCardEmotionData.NCardEmotion();
						switch (eList.Name)
						{
						case "cardEmotion":
							for (XmlNode subNode = eList.FirstChild; subNode != null; subNode = subNode.NextSibling)
							{
								switch(subNode.Name)
								{
								case "emotion":
									// An emotion name that is not an exact NEmotion member makes
									// Enum.Parse throw, which stops the whole load.
									cardEmotion.m_Emotion = (NEmotion) System.Enum.Parse(typeof(NEmotion), subNode.InnerText);
									break;
								case "level":
									cardEmotion.m_Level = XmlConvert.ToInt32(subNode.InnerText);
									break;
								case "chance":
									cardEmotion.m_Chance = XmlConvert.ToSingle(subNode.InnerText);
									break;
								case "buff":
									// The buff is resolved now and the returned object is stored,
									// so buff data must be loaded before emotions.
									cardEmotion.m_Buff = FindBuffData(XmlConvert.ToInt32(subNode.InnerText));
									break;
								}
							}
							break;
						}
						cardEmotionData.m_EmotionList.Add(cardEmotion);
					}
				}

				NCardEmotionData findData = null;
				// Two records with the same cardGroup keep the first one. The later one is logged
				// and dropped along with its emotion list.
				if (!m_CardEmotionDataMap.TryGetValue (cardEmotionData.m_CardGroup, out findData)) {
					m_CardEmotionDataMap.Add (cardEmotionData.m_CardGroup, cardEmotionData);
				} else {
					Debug.LogError ("LoadCardEmotionData" + cardEmotionData.m_CardGroup.ToString () + " duplicated.");
				}
			}
		}
	}
}
