/*
 * Reads game tables from XML assets and fills lookup maps: book info, special book info,
 * achievement details, achievements, attendance, chance tables, chance table data, card factors
 * and collect data. Each loader walks its list of asset paths. It parses every child of the root
 * element into one data object, matching field elements by name, and stores the object in a map
 * keyed by its id, or by its detail type for achievement details. When a key repeats, the first
 * record is kept. Achievement steps and attendance rewards are linked while parsing through
 * FindAchieveDetailDataMap and FindRewardData, so they hold whatever those lookups return at that
 * moment. When m_ReadFromBin is set, card factor and collect data are instead read from a single
 * .bytes asset with BinaryFormatter.
 */
using System.Collections; //IEnumerator
using System.Collections.Generic;   //Dictionary
using System.Xml;
using System.IO;

using System;

using System.Runtime.Serialization.Formatters.Binary;



using UnityEngine;

/// <summary>
/// 활발하지는 않지만
/// 각종 데이터들을 XML파일로부터 읽어들이고, 
/// 해당 데이터를 key값으로 리턴 해주는 함수 제공 해 주는 역할 수행 하는 클래스
/// </summary>
public partial class NDataManager : MonoBehaviour
{
    /// <summary>
    /// Builds m_BookInfoDataMap from every path in m_xmlBookInfoPaths. Each record yields an index
    /// and four integer lists (king, executor, epic, normal), and records from all paths merge into
    /// the same map.
    /// </summary>
    void LoadBookInfoData()
    {
        // Each path is a separate asset, and its records join those already in the map.
        foreach (string xmlPath in m_xmlBookInfoPaths)
        {
            // Progress is counted before the asset is loaded, so a path that then fails is still
            // counted.
            AddLoadingProgress();
            TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
            // A null asset or empty text logs an error and returns from the whole method, so any
            // later paths in the list are not read.
            if (xmlText == null || string.IsNullOrEmpty(xmlText.text))
            {
                Debug.LogError("LoadBookInfoData::xml" + xmlPath + " not exist.");
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed text, which also ends the load partway.
            xmlDoc.LoadXml(xmlText.text);
            XmlNode root = xmlDoc.DocumentElement;
            // Each child of the root is one record and its children are its fields. The switch
            // ignores unknown field names. Because the map key is read only after all fields are
            // parsed, the id element may appear anywhere within the record.
            for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
            {
                NBookInfoData dataEntry = new NBookInfoData();
                for (XmlNode c = child.FirstChild; c != null; c = c.NextSibling)
                {
                    switch (c.Name)
                    {
                        case "id":
                            // XmlConvert.ToInt32 throws FormatException on text that is not an
                            // integer, and OverflowException on values outside the int range.
                            dataEntry.m_Index = XmlConvert.ToInt32(c.InnerText);
                            break;
                        case "king":
                            string[] king = null;
                            // An empty element leaves king null, so nothing is added. Text such as
                            // "3,1,,3" splits into "3", "1", "" and "3".
                            if (!string.IsNullOrEmpty(c.InnerText)) { king = c.InnerText.Split(new Char[] { ',' }); }
                            if (king != null)
                            {
                                foreach (string value in king)
                                {
                                    // Empty items from doubled or trailing commas are skipped
                                    // rather than parsed, so "3,1,,3" does not throw.
                                    if (string.IsNullOrEmpty(value)) { continue; }
                                    int val = XmlConvert.ToInt32(value);
                                    // Values already present are not added again, so "3,1,,3"
                                    // contributes 3 and 1 once each, in first-seen order.
                                    if (!dataEntry.m_King.Contains(val))
                                    {
                                        dataEntry.m_King.Add(val);
                                    }
                                }
                            }
                            break;
                        case "executor":
                            string[] executor = null;
                            // Parsed by the same split, skip-empty and de-duplicate rule as the
                            // king list.
                            if (!string.IsNullOrEmpty(c.InnerText)) { executor = c.InnerText.Split(new Char[] { ',' }); }
                            if (executor != null)
                            {
                                foreach (string value in executor)
                                {
                                    if (string.IsNullOrEmpty(value)) { continue; }
                                    int val = XmlConvert.ToInt32(value);
                                    if (!dataEntry.m_Executor.Contains(val))
                                    {
                                        dataEntry.m_Executor.Add(val);
                                    }
                                }
                            }
                            break;
                        case "epic":
                            string[] epic = null;
                            // Same comma-list rule as king and executor.
                            if (!string.IsNullOrEmpty(c.InnerText)) { epic = c.InnerText.Split(new Char[] { ',' }); }
                            if (epic != null)
                            {
                                foreach (string value in epic)
                                {
                                    if (string.IsNullOrEmpty(value)) { continue; }
                                    int val = XmlConvert.ToInt32(value);
                                    if (!dataEntry.m_Epic.Contains(val))
                                    {
                                        dataEntry.m_Epic.Add(val);
                                    }
                                }
                            }
                            break;
                        case "normal":
                            string[] normal = null;
                            // Same comma-list rule as the other three lists.
                            if (!string.IsNullOrEmpty(c.InnerText)) { normal = c.InnerText.Split(new Char[] { ',' }); }
                            if (normal != null)
                            {
                                foreach (string value in normal)
                                {
                                    if (string.IsNullOrEmpty(value)) { continue; }
                                    int val = XmlConvert.ToInt32(value);
                                    if (!dataEntry.m_Normal.Contains(val))
                                    {
                                        dataEntry.m_Normal.Add(val);
                                    }
                                }
                            }
                            break;
                    }
                }

                NBookInfoData bookData = null;
                // The first record for an index wins. A later record with the same index is
                // dropped without error, whereas Dictionary.Add would throw on it.
                if (m_BookInfoDataMap.TryGetValue(dataEntry.m_Index, out bookData) == false)
                {
                    m_BookInfoDataMap.Add(dataEntry.m_Index, dataEntry);
                }
            }
            xmlDoc = null;
        }
    }
    /// <summary>
    /// Builds m_SpecialBookInfoDataMap from m_xmlSpecialBookInfoPaths. Each record carries an
    /// index, a title string, a show flag and a de-duplicated integer list, read with the same loop
    /// and early-return rule as the book info loader.
    /// </summary>
    void LoadSpecialBookInfoData()
    {
        foreach (string xmlPath in m_xmlSpecialBookInfoPaths)
        {
            AddLoadingProgress();
            TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
            if (xmlText == null || string.IsNullOrEmpty(xmlText.text))
            {
                Debug.LogError("LoadSpecialBookInfoData::xml" + xmlPath + " not exist.");
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlText.text);
            XmlNode root = xmlDoc.DocumentElement;
            for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
            {
                NSpecialBookInfoData dataEntry = new NSpecialBookInfoData();
                for (XmlNode c = child.FirstChild; c != null; c = c.NextSibling)
                {
                    switch (c.Name)
                    {
                        case "id":
                            dataEntry.m_Index = XmlConvert.ToInt32(c.InnerText);
                            break;
                        case "title":
                            // The title text is stored exactly as written in the XML, with no
                            // further lookup here.
                            dataEntry.titleNS = c.InnerText;
                            break;
                        case "show":
                            // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" and
                            // throws FormatException on any other text.
                            dataEntry.m_Show = XmlConvert.ToBoolean(c.InnerText);
                            break;
                        case "special":
                            string[] special = null;
                            // Same comma list handling as the book lists: "5,,5,7" yields 5 and 7.
                            if (!string.IsNullOrEmpty(c.InnerText)) { special = c.InnerText.Split(new Char[] { ',' }); }
                            if (special != null)
                            {
                                foreach (string value in special)
                                {
                                    if (string.IsNullOrEmpty(value)) { continue; }
                                    int val = XmlConvert.ToInt32(value);
                                    if (!dataEntry.m_Special.Contains(val))
                                    {
                                        dataEntry.m_Special.Add(val);
                                    }
                                }
                            }
                            break;
                    }
                }

                NSpecialBookInfoData bookData = null;
                // The first record per index is kept and later duplicates are ignored.
                if (m_SpecialBookInfoDataMap.TryGetValue(dataEntry.m_Index, out bookData) == false)
                {
                    m_SpecialBookInfoDataMap.Add(dataEntry.m_Index, dataEntry);
                }
            }
            xmlDoc = null;
        }
    }
    /// <summary>
    /// Builds m_AchieveDetailDataMap from m_AchievementDetailDataPaths. Records are keyed by their
    /// detail type cast to int, not by an id element.
    /// </summary>
    void LoadAchievementDetailData()
    {
        foreach (string xmlPath in m_AchievementDetailDataPaths)
        {
            AddLoadingProgress();
            TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
            if (xmlText == null || string.IsNullOrEmpty(xmlText.text))
            {
                Debug.LogError("LoadAchievementDetailData::xml" + xmlPath + " not exist.");
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlText.text);
            XmlNode root = xmlDoc.DocumentElement;
            for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
            {
                NAchieveDetailData dataEntry = new NAchieveDetailData();
                for (XmlNode c = child.FirstChild; c != null; c = c.NextSibling)
                {
                    switch (c.Name)
                    {
                        case "detailType":
                            // The converted detail type becomes the map key below, so two records
                            // with the same detailType text collapse into the first one.
                            dataEntry.m_DetailType = NAchieveDetailData.StrToAchieveDetailType(c.InnerText);
                            break;
                        case "titleNs":
                            dataEntry.m_DetailTitleNs = c.InnerText;
                            break;
                        case "targetNs":
                            // targetNs may repeat inside one record, and each occurrence is
                            // appended in document order.
                            dataEntry.m_TargetNs.Add(c.InnerText);
                            break;
                        case "descNs":
                            dataEntry.m_DescNs.Add(c.InnerText);
                            break;
                        case "overrideTargetNs":
                            // The defaults are set first so that an override block missing its
                            // method or descNs element still adds an entry, with
                            // NAchieveMethod.None or an empty string.
                            NAchieveDetailData.OverrideFormat overrideTargetFormat = new NAchieveDetailData.OverrideFormat();
                            overrideTargetFormat.method = NAchieveMethod.None;
                            overrideTargetFormat.desc = string.Empty;
                            for (XmlNode subNode = c.FirstChild; subNode != null; subNode = subNode.NextSibling)
                            {
                                switch (subNode.Name)
                                {
                                    case "method":
                                        overrideTargetFormat.method = NAchieveData.StrToAchieveMethod(subNode.InnerText);
                                        break;
                                    case "descNs":
                                        overrideTargetFormat.desc = subNode.InnerText;
                                        break;
                                }
                            }
                            // Every overrideTargetNs block is appended, even one with no known
                            // sub-elements, so the list keeps one entry per block in document
                            // order.
                            dataEntry.m_OverrideTarget.Add(overrideTargetFormat);
                            break;
                        case "overrideDescNs":
                            NAchieveDetailData.OverrideFormat overrideDescFormat = new NAchieveDetailData.OverrideFormat();
                            overrideDescFormat.method = NAchieveMethod.None;
                            overrideDescFormat.desc = string.Empty;
                            for (XmlNode subNode = c.FirstChild; subNode != null; subNode = subNode.NextSibling)
                            {
                                switch (subNode.Name)
                                {
                                    case "method":
                                        overrideDescFormat.method = NAchieveData.StrToAchieveMethod(subNode.InnerText);
                                        break;
                                    case "descNs":
                                        overrideDescFormat.desc = subNode.InnerText;
                                        break;
                                }
                            }
                            // Same as the target overrides: one entry per overrideDescNs block,
                            // kept in document order.
                            dataEntry.m_OverrideDesc.Add(overrideDescFormat);
                            break;
                    }
                }

                NAchieveDetailData achieveDetailData = null;
                // Keyed by the integer value of the detail type, and the first record for each
                // type wins.
                if (m_AchieveDetailDataMap.TryGetValue((int)dataEntry.m_DetailType, out achieveDetailData) == false)
                {
                    m_AchieveDetailDataMap.Add((int)dataEntry.m_DetailType, dataEntry);
                }
            }
        }
    }
    /// <summary>
    /// Builds m_AchieveDataMap from m_AchievementDataPaths. Each record gets scalar fields plus a
    /// list of detail steps. Steps are linked to detail data and reward data through lookups made
    /// at parse time, and a step whose detail lookup yields null is discarded.
    /// </summary>
    void LoadAchievementData()
    {
        foreach (string xmlPath in m_AchievementDataPaths)
        {
            AddLoadingProgress();
            TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
            if (xmlText == null || string.IsNullOrEmpty(xmlText.text))
            {
                Debug.LogError("LoadAchievementData::xml" + xmlPath + " not exist.");
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlText.text);
            XmlNode root = xmlDoc.DocumentElement;
            for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
            {
                NAchieveData dataEntry = new NAchieveData();
                for (XmlNode c = child.FirstChild; c != null; c = c.NextSibling)
                {
                    switch (c.Name)
                    {
                        case "id":
                            dataEntry.m_AchieveDataIndex = XmlConvert.ToInt32(c.InnerText);
                            break;
                        case "active":
                            // The field is true only for the integer 1. "0" or "2" give false, and
                            // non-integer text throws FormatException. The two flags below use the
                            // same rule.
                            dataEntry.m_Active = (XmlConvert.ToInt32(c.InnerText) == 1 ? true : false);
                            break;
                        case "usePostFormat":
                            dataEntry.m_UsePostFormat = (XmlConvert.ToInt32(c.InnerText) == 1 ? true : false);
                            break;
                        case "nameNs":
                            dataEntry.m_NameNs = c.InnerText;
                            break;
                        case "type":
                            dataEntry.m_AchieveType = dataEntry.StrToAchieveType(c.InnerText);
                            break;
                        case "noticegui":
                            dataEntry.m_GuiType = dataEntry.StrToNoticeGuiType(c.InnerText);
                            break;
                        case "dailyGroup":
                            dataEntry.m_Group = XmlConvert.ToInt32(c.InnerText);
                            break;
                        case "rewardway":
                            dataEntry.m_RewardWay = dataEntry.StrToAchieveRewardWayType(c.InnerText);
                            break;
                        case "repeat":
                            dataEntry.m_Repeat = (XmlConvert.ToInt32(c.InnerText) == 1 ? true : false);
                            break;
                        case "prerequisite":
                            // XmlConvert.ToUInt32 throws OverflowException on a negative value
                            // such as "-1".
                            dataEntry.m_Prerequisite = XmlConvert.ToUInt32(c.InnerText);
                            break;
                        case "detailStep":
                            // A fresh step is built for every detailStep element, and sub-elements
                            // it does not recognise are ignored.
                            NAchieveData.DetailStep detailStep = new NAchieveData.DetailStep();
                            for (XmlNode subNode = c.FirstChild; subNode != null; subNode = subNode.NextSibling)
                            {
                                switch (subNode.Name)
                                {
                                    case "detailType":
                                        NAchieveDetailType detailType = NAchieveDetailData.StrToAchieveDetailType(subNode.InnerText);
                                        detailStep.m_DetailData = null;
                                        // None leaves m_DetailData null, which drops the
                                        // whole step at the check below.
                                        if (detailType != NAchieveDetailType.None)
                                        {
                                            // The result of the lookup is stored as returned. A
                                            // null result drops the step at the check further
                                            // down, the same as None.
                                            detailStep.m_DetailData = FindAchieveDetailDataMap((int)detailType);
                                        }
                                        break;
                                    case "method":
                                        detailStep.m_MethodType = NAchieveData.StrToAchieveMethod(subNode.InnerText);
                                        break;
                                    case "condition":
                                        // "10,20" gives m_Condition = {10, 20}. Each item must
                                        // parse as a uint, so an empty item between commas, as in
                                        // "5,,6", throws FormatException.
                                        string[] conditions = subNode.InnerText.Split(',');
                                        // Empty condition text splits into a single empty string.
                                        // The continue moves on to the next sub-element and leaves
                                        // m_Condition unset.
                                        if (conditions.Length == 1 && conditions[0].Length == 0)
                                        {
                                            continue;
                                        }
                                        if (conditions.Length > 0)
                                        {
                                            detailStep.m_Condition = new uint[conditions.Length];
                                            for (int i = 0; i < conditions.Length; i++)
                                            {
                                                detailStep.m_Condition[i] = XmlConvert.ToUInt32(conditions[i]);
                                            }
                                        }
                                        break;
                                    case "conditionCount":
                                        detailStep.m_ConditionCount = XmlConvert.ToUInt32(subNode.InnerText);
                                        break;
                                    case "rewardId":
                                        int rewardId = XmlConvert.ToInt32(subNode.InnerText);
                                        // A rewardId of 0 or below leaves m_RewardData unassigned.
                                        // Otherwise the step holds whatever FindRewardData returns
                                        // for that id.
                                        if (rewardId > 0)
                                        {
                                            detailStep.m_RewardData = FindRewardData(rewardId);
                                        }
                                        break;
                                    case "overrideTarget":
                                        // The override values are stored only as numbers here and
                                        // are not resolved against any list in this loader.
                                        detailStep.m_OverrideTarget = XmlConvert.ToUInt32(subNode.InnerText);
                                        break;
                                    case "overrideDesc":
                                        detailStep.m_OverrideDesc = XmlConvert.ToUInt32(subNode.InnerText);
                                        break;
                                }
                            }
                            // Steps are appended in document order, and only those with detail
                            // data are kept.
                            if (detailStep.m_DetailData != null)
                            {
                                dataEntry.m_DetailStep.Add(detailStep);
                            }
                            break;
                    }
                }

                NAchieveData achieveData = null;
                // The first record per achievement index wins.
                if (m_AchieveDataMap.TryGetValue(dataEntry.m_AchieveDataIndex, out achieveData) == false)
                {
                    m_AchieveDataMap.Add(dataEntry.m_AchieveDataIndex, dataEntry);
                }
            }
        }

        // The path list is cleared only after every path has loaded. The early return on a missing
        // asset skips this line.
        m_AchievementDataPaths.Clear();
    }

    /// <summary>
    /// Builds m_AttendanceDataMap from m_AttendanceDataPaths. Each record holds byte-sized
    /// condition and check values, a map of reward steps keyed by day, and bonus rewards keyed by
    /// day. Unlike several other loaders, its path list is not cleared afterwards.
    /// </summary>
    void LoadAttendanceData()
    {
        foreach (string xmlPath in m_AttendanceDataPaths)
        {
            AddLoadingProgress();
            TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
            if (xmlText == null || string.IsNullOrEmpty(xmlText.text))
            {
                Debug.LogError("LoadAttendanceData::xml" + xmlPath + " not exist.");
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlText.text);
            XmlNode root = xmlDoc.DocumentElement;

            for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
            {
                NAttendanceData dataEntry = new NAttendanceData();
                for (XmlNode c = child.FirstChild; c != null; c = c.NextSibling)
                {
                    switch (c.Name)
                    {
                        case "id":
                            dataEntry.m_DataIndex = XmlConvert.ToUInt32(c.InnerText);
                            break;
                        case "userCondition":
                            // XmlConvert.ToByte accepts only 0 to 255 and throws OverflowException
                            // on anything larger, such as "300". checkType follows the same rule.
                            dataEntry.m_Condition = XmlConvert.ToByte(c.InnerText);
                            break;
                        case "checkType":
                            dataEntry.m_CheckType = XmlConvert.ToByte(c.InnerText);
                            break;
                        case "attendanceNs":
                            dataEntry.m_NameNs = c.InnerText;
                            break;
                        case "rewardList":
                            NAttendanceData.NAttendanceStepData stepData = new NAttendanceData.NAttendanceStepData();
                            for (XmlNode subNode = c.FirstChild; subNode != null; subNode = subNode.NextSibling)
                            {
                                switch (subNode.Name)
                                {
                                    case "attendanceDay":
                                        // XmlConvert.ToUInt16 limits the day to 0 to 65535.
                                        stepData.m_Day = XmlConvert.ToUInt16(subNode.InnerText);
                                        break;
                                    case "rewardId":
                                        int rewardId = XmlConvert.ToInt32(subNode.InnerText);
                                        // Reward ids of 0 or below leave the step with no reward
                                        // data.
                                        if (rewardId > 0)
                                        {
                                            stepData.m_RewardData = FindRewardData(rewardId);
                                        }
                                        break;
                                }
                            }
                            // The continue moves to the next field element and so skips the Add. A
                            // step whose day is 0 is dropped, and for a repeated day only the
                            // first rewardList is kept: two rewardList blocks for day 3 leave the
                            // first one in m_Step.
                            if (stepData.m_Day == 0) { continue; }
                            if (dataEntry.m_Step.ContainsKey(stepData.m_Day)) { continue; }
                            dataEntry.m_Step.Add(stepData.m_Day, stepData);
                            break;
                        case "bonusReward":
                            NAttendanceData.NAttendanceBonusData bonusData = new NAttendanceData.NAttendanceBonusData();
                            for (XmlNode subNode = c.FirstChild; subNode != null; subNode = subNode.NextSibling)
                            {
                                switch (subNode.Name)
                                {
                                    case "attendanceDay":
                                        bonusData.m_Day = XmlConvert.ToUInt16(subNode.InnerText);
                                        break;
                                    case "rewardId":
                                        int rewardId = XmlConvert.ToInt32(subNode.InnerText);
                                        if (rewardId > 0)
                                        {
                                            bonusData.m_RewardData = FindRewardData(rewardId);
                                        }
                                        break;
                                }
                            }
                            // Bonus entries are added without the day-0 and duplicate-day checks
                            // that the steps get.
                            dataEntry.m_Bonus.Add(bonusData.m_Day, bonusData);
                            break;
                    }
                }

                // The first attendance record per index wins, and later ones are skipped.
                if (m_AttendanceDataMap.ContainsKey(dataEntry.m_DataIndex) == true) { continue; }
                m_AttendanceDataMap.Add(dataEntry.m_DataIndex, dataEntry);
            }
        }
    }

    /// <summary>
    /// Builds m_ChanceTableMap from m_ChanceTablePaths. Each table gets an index, a reward
    /// repository, a list of chance columns, and up to ten numbered chance info groups taken from
    /// elements chanceInfo_1 to chanceInfo_10.
    /// </summary>
    void LoadChanceTable()
    {
        foreach (string xmlPath in m_ChanceTablePaths)
        {
            AddLoadingProgress();
            TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
            if (xmlText == null || string.IsNullOrEmpty(xmlText.text))
            {
                Debug.LogError("LoadChanceTable::xml" + xmlPath + " not exist.");
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlText.text);
            XmlNode root = xmlDoc.DocumentElement;
            for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
            {
                NChanceTable dataEntry = new NChanceTable();
                for (XmlNode c = child.FirstChild; c != null; c = c.NextSibling)
                {
                    switch (c.Name)
                    {
                        case "id":
                            dataEntry.m_Index = XmlConvert.ToInt32(c.InnerText);
                            break;
                        case "invenType":
                            // NChanceTable.ToReposit converts the invenType text, and the result
                            // is stored as returned.
                            dataEntry.m_RewardReposit = NChanceTable.ToReposit(c.InnerText);
                            break;
                        case "chanceColumn":
                            // One column is appended per chanceColumn element, in document order.
                            // A column with a missing columnId or chance keeps that field's
                            // default.
                            NChanceTable.NChanceColumn chanceColumn = new NChanceTable.NChanceColumn();
                            for (XmlNode subNode = c.FirstChild; subNode != null; subNode = subNode.NextSibling)
                                {
                                    switch (subNode.Name)
                                    {
                                        case "columnId":
                                            chanceColumn.m_ColumnId = XmlConvert.ToInt32(subNode.InnerText);
                                            break;
                                        case "chance":
                                            // XmlConvert.ToSingle uses invariant formatting, so
                                            // "0.25" parses, while a comma decimal such as "0,25"
                                            // throws FormatException.
                                            chanceColumn.m_Chance = XmlConvert.ToSingle(subNode.InnerText);
                                            break;
                                    }
                                }
                            dataEntry.m_ChanceColumnList.Add(chanceColumn);
                            break;
                        // The help element is skipped explicitly so that it does not fall into the
                        // chanceInfo matching below.
                        case "help":
                            break;
                        default:
                            // Any other element name is compared with chanceInfo_1 through
                            // chanceInfo_10. Names outside that set, including chanceInfo_11,
                            // match nothing and are ignored.
                            for (int i = 0; i < 10; i++)
                            {
                                if (c.Name == string.Format("chanceInfo_{0}", i + 1))
                                {
                                    // A group slot is created the first time a number is reached.
                                    // Repeated elements with the same number add data to the same
                                    // group, so chanceInfo_1, chanceInfo_1, chanceInfo_2 gives two
                                    // data entries in group 0 and one in group 1. The numbers must
                                    // first appear in order: a chanceInfo_3 seen before any
                                    // chanceInfo_2 adds only one slot, and the index lookup below
                                    // then throws ArgumentOutOfRangeException.
                                    if (i >= dataEntry.m_ChanceInfoList.Count)
                                    {
                                        NChanceTable.NChanceInfo chanceInfo = new NChanceTable.NChanceInfo();

                                        dataEntry.m_ChanceInfoList.Add(chanceInfo);
                                    }


                                    NChanceTable.NChanceInfoData chanceInfoData = new NChanceTable.NChanceInfoData();
                                    for (XmlNode subNode = c.FirstChild; subNode != null; subNode = subNode.NextSibling)
                                    {
                                        switch (subNode.Name)
                                        {
                                            case "dataId":
                                                chanceInfoData.m_DataId = XmlConvert.ToInt32(subNode.InnerText);
                                                break;
                                            case "chance":
                                                chanceInfoData.m_Chance = XmlConvert.ToSingle(subNode.InnerText);
                                                break;
                                        }
                                    }
                                    // The group for chanceInfo_N sits at index N - 1, for example
                                    // chanceInfo_2 at index 1.
                                    dataEntry.m_ChanceInfoList[i].m_ChanceInfoData.Add(chanceInfoData);
                                  
                                    // This break leaves the number search once a name has matched,
                                    // so each element is handled once.
                                    break;
                                }
                            }
                            break;
                    }                    
                }

                NChanceTable chanceTable = null;
                // The first table per index wins.
                if (m_ChanceTableMap.TryGetValue(dataEntry.m_Index, out chanceTable) == false)
                {
                    m_ChanceTableMap.Add(dataEntry.m_Index, dataEntry);
                }
            }
        }
        // Cleared only on full success, as in the achievement loader.
        m_ChanceTablePaths.Clear();
    }

    /// <summary>
    /// Builds m_ChanceTableDataMap from m_ChanceTableDataPaths. Each record maps an index to the
    /// ordered list of integer dataId values found inside its dataList elements.
    /// </summary>
    void LoadChanceTableData()
    {
        foreach (string xmlPath in m_ChanceTableDataPaths)
        {
            AddLoadingProgress();
            TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
            if (xmlText == null || string.IsNullOrEmpty(xmlText.text))
            {
                Debug.LogError("LoadChanceTableData::xml" + xmlPath + " not exist.");
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlText.text);
            XmlNode root = xmlDoc.DocumentElement;
            for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
            {
                NChanceTableData dataEntry = new NChanceTableData();
                for (XmlNode c = child.FirstChild; c != null; c = c.NextSibling)
                {
                    switch (c.Name)
                    {
                        case "id":
                            dataEntry.m_Index = XmlConvert.ToInt32(c.InnerText);
                            break;
                        case "dataList":
                            for (XmlNode subNode = c.FirstChild; subNode != null; subNode = subNode.NextSibling)
                            {
                                switch (subNode.Name)
                                {
                                    case "dataId":
                                        // Ids are appended in document order. Duplicates are kept,
                                        // and several dataList elements in one record all add to
                                        // the same list.
                                        dataEntry.m_DataList.Add(XmlConvert.ToInt32(subNode.InnerText));
                                        break;
                                }
                            }
                            break;
                    }                    
                }

                NChanceTableData chanceTableData = null;
                // The first record per index wins.
                if (m_ChanceTableDataMap.TryGetValue(dataEntry.m_Index, out chanceTableData) == false)
                {
                    m_ChanceTableDataMap.Add(dataEntry.m_Index, dataEntry);
                }
            }
        }
        m_ChanceTableDataPaths.Clear();
    }

    /// <summary>
    /// Fills m_CardFactorDataMap, which maps a factor index to thirteen float multipliers. The data
    /// comes either from XML or, when m_ReadFromBin is set, from one serialized binary asset.
    /// Either branch sets the path list to null, so a second call throws NullReferenceException
    /// when it reaches the path loop.
    /// </summary>
    void LoadCardFactorData()
    {
        if(m_ReadFromBin)
        {
            // Progress is still counted once per path, so the tally matches what the XML branch
            // would report even though only one asset is read.
            foreach (string xmlPath in m_CardFactorDataPaths)
            {
                AddLoadingProgress();
            }
            // Only the first path is used, with its extension swapped through NUtil.ReplaceExt. An
            // empty path list throws ArgumentOutOfRangeException here.
            string binPath = NUtil.ReplaceExt(m_CardFactorDataPaths[0], ".xml", ".bytes");
            TextAsset textAsset = AssetLoader.LoadAsset<TextAsset>(binPath, false, GameLoad.CachingType.Mortality_LoadStep);
            StreamReader reader = new StreamReader(new MemoryStream(textAsset.bytes));                       
            BinaryFormatter formatter = new BinaryFormatter();            
            // The deserialized dictionary replaces the whole map rather than merging into it. The
            // bytes must hold a serialized Dictionary<int, NCardFactorData>, or the cast throws
            // InvalidCastException.
            m_CardFactorDataMap = (Dictionary<int, NCardFactorData>)formatter.Deserialize(reader.BaseStream);
            // Closing the StreamReader also closes the MemoryStream beneath it.
            reader.Close();
            m_CardFactorDataPaths.Clear();
            m_CardFactorDataPaths = null;
        }
        else
        {
            foreach (string xmlPath in m_CardFactorDataPaths)
            {
                AddLoadingProgress();
                // Same per-path load and early-return rule as the other loaders. A return here
                // leaves the path list neither cleared nor nulled.
                TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
                if (xmlText == null || string.IsNullOrEmpty(xmlText.text))
                {
                    Debug.LogError("LoadCardFactorData::xml" + xmlPath + " not exist.");
                    return;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlText.text);
                XmlNode root = xmlDoc.DocumentElement;

                for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
                {
                    NCardFactorData dataEntry = new NCardFactorData();
                    for (XmlNode c = child.FirstChild; c != null; c = c.NextSibling)
                    {
                        switch (c.Name)
                        {
                            case "id":
                                dataEntry.m_FactorIndex = XmlConvert.ToInt32(c.InnerText);
                                break;
                            case "factorHP":
                                // Every factor is parsed with XmlConvert.ToSingle, so values must
                                // use a dot decimal, as in "1.5". A factor element left out keeps
                                // the default from NCardFactorData.
                                dataEntry.m_FactorHP = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorMana":
                                dataEntry.m_FactorMana = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorHpRegen":
                                dataEntry.m_FactorHpRegen = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorManaRegen":
                                dataEntry.m_FactorManaRegen = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorArmor":
                                dataEntry.m_FactorArmor = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorResist":
                                dataEntry.m_FactorResist = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorAD":
                                dataEntry.m_FactorAD = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorAP":
                                dataEntry.m_FactorAP = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorStrength":
                                dataEntry.m_FactorStrength = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorAgility":
                                dataEntry.m_FactorAgility = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorIntelligence":
                                dataEntry.m_FactorIntelligence = XmlConvert.ToSingle(c.InnerText);
                                break;
                            case "factorStamina":
                                dataEntry.m_FactorStamina = XmlConvert.ToSingle(c.InnerText);
                                break;
                        }
                    }

                    NCardFactorData factorData = null;
                    // The first record per factor index wins.
                    if (m_CardFactorDataMap.TryGetValue(dataEntry.m_FactorIndex, out factorData) == false)
                    {
                        m_CardFactorDataMap.Add(dataEntry.m_FactorIndex, dataEntry);
                    }
                }
            }
            // 필요 없음
            m_CardFactorDataPaths.Clear();
            // Nulled after clearing, so the list cannot be iterated again.
            m_CardFactorDataPaths = null;
        }                
    }

    /// <summary>
    /// Fills m_CollectDataMap, which maps a collect index to its category, type, text keys, reward
    /// id, card list and job counts. It has the same binary and XML branches as the card factor
    /// loader, and it likewise nulls its path list, so it can succeed only once.
    /// </summary>
    public void LoadCollectData()
    {
        if (m_ReadFromBin)
        {
            foreach (string xmlPath in m_CollectDataPaths)
            {
                AddLoadingProgress();
            }
            // The binary path is derived from the first XML path only, and an empty list throws
            // here.
            string binPath = NUtil.ReplaceExt(m_CollectDataPaths[0], ".xml", ".bytes");
            TextAsset textAsset = AssetLoader.LoadAsset<TextAsset>(binPath, false, GameLoad.CachingType.Mortality_LoadStep);
            StreamReader reader = new StreamReader(new MemoryStream(textAsset.bytes));
            BinaryFormatter formatter = new BinaryFormatter();
            // The deserialized map replaces any existing content.
            m_CollectDataMap = (Dictionary<int, NCollectData>)formatter.Deserialize(reader.BaseStream);
            reader.Close();
            m_CollectDataPaths.Clear();
            m_CollectDataPaths = null;
        }
        else
		{
            foreach (string xmlPath in m_CollectDataPaths)
            {
                AddLoadingProgress();
				
                TextAsset xmlText = AssetLoader.LoadAsset<TextAsset>(xmlPath, false, GameLoad.CachingType.Mortality_LoadStep);
                if (xmlText == null || string.IsNullOrEmpty(xmlText.text))
                {
                    Debug.LogError("LoadCollectData::xml" + xmlPath + " not exist.");
                    return;
                }
            
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlText.text);
                XmlNode root = xmlDoc.DocumentElement;
            
                for (XmlNode child = root.FirstChild; child != null; child = child.NextSibling)
                {                
                    NCollectData dataEntry = new NCollectData();
                    for (XmlNode c = child.FirstChild; c != null; c = c.NextSibling)
                    {
                        switch (c.Name)
                        {
                            case "id":
                                dataEntry.m_Index = XmlConvert.ToInt32(c.InnerText);
                                break;
                            case "category":
                                // Stored into m_Catergory as the field is spelled.
                                dataEntry.m_Catergory = XmlConvert.ToInt32(c.InnerText);
                                break;
                            case "type":
                                // Enum.Parse is case-sensitive and also accepts numeric text. A
                                // name that is not a member of NCollect throws ArgumentException.
                                dataEntry.m_CollectType = (NCollect)Enum.Parse(typeof(NCollect), c.InnerText);
                                break;
                            case "nameNs":
                                dataEntry.m_NameNS = c.InnerText;
                                break;
                            case "descNs":
                                dataEntry.m_DescNS = c.InnerText;
                                break;
                            case "rewardId":
                                // Kept as a raw id and not resolved through FindRewardData, unlike
                                // the achievement and attendance rewards.
                                dataEntry.m_RewardID = XmlConvert.ToInt32(c.InnerText);
                                break;
                            case "card":
                                // There is no empty-item skip here: every item must parse as an
                                // integer, so an empty card element or a trailing comma throws
                                // FormatException.
                                string[] temp = c.InnerText.Split(',');
                                if (temp.Length > 0)
                                {
                                    for (int i = 0; i < temp.Length; i++)
                                    {
                                        int index = XmlConvert.ToInt32(temp[i]);
                                        // Ids of 0 or below are skipped and repeated ids are added
                                        // once, so "4,0,4,9" stores 4 and 9.
                                        if (index <= 0) continue;
                                        if (dataEntry.m_Cards.Contains(index)) continue;

                                        dataEntry.m_Cards.Add(index);
                                    }
                                }
                                break;
                            case "job":
                                // Each job element starts from None and 0, so an element missing
                                // either sub-element is rejected by the check below.
                                NJobType jobType = NJobType.None;
                                int count = 0;
                                for (XmlNode subNode = c.FirstChild; subNode != null; subNode = subNode.NextSibling)
                                {
                                    switch (subNode.Name)
                                    {
                                        case "type":
                                            jobType = (NJobType)Enum.Parse(typeof(NJobType), subNode.InnerText);
                                            break;
                                        case "count":
                                            count = XmlConvert.ToInt32(subNode.InnerText);
                                            break;
                                    }
                                }
                                // Jobs with no type, or with a count of 0 or below, are ignored.
                                if (jobType == NJobType.None || count <= 0) { break; }
                                if (dataEntry.m_Jobs.ContainsKey(jobType) == false)
                                {
                                    dataEntry.m_Jobs.Add(jobType, count);
                                }
                                else
                                {
                                    // Repeated job elements of the same type add up: counts 2 and
                                    // 3 for one type store 5.
                                    dataEntry.m_Jobs[jobType] += count;
                                }
                                break;
                        }            
                    }

                    NCollectData achieveData = null;
                    // The first record per collect index wins.
                    if (m_CollectDataMap.TryGetValue(dataEntry.m_Index, out achieveData) == false)
                    {
                        m_CollectDataMap.Add(dataEntry.m_Index, dataEntry);
                    }
                }
            }
            m_CollectDataPaths.Clear();
            // Nulled like the card factor paths, so another call throws at the path loop.
            m_CollectDataPaths = null;
        }
    }
}
