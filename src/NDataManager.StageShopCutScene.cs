using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;                // for save local datas
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;               // for load xml files

#if UNITY_IPHONE || UNITY_ANDROID
#elif UNITY_EDITOR || UNITY_STANDALONE_OSX || UNITY_STANDALONE_WIN || UNITY_STANDALONE_LINUX
using System.Text;              // for utf-8
#endif

public partial class NDataManager : MonoBehaviour
{
    void LoadStageData()
    {
        if (m_ReadFromBin)
        {
            for (int i = 0; i < m_StageDataPaths.Count; ++i)
            {
                AddLoadingProgress();
            }
            string sBinStageDataPath = NUtil.ReplaceExt(m_StageDataPaths[0], ".xml", ".bytes");
            TextAsset tBinData = AssetLoader.LoadAsset<TextAsset>(sBinStageDataPath, false, GameLoad.CachingType.Mortality_LoadStep);

            var stream = new MemoryStream(tBinData.bytes);
            var reader = new StreamReader(stream);
            var formatter = new BinaryFormatter();
            m_StageDataMap = (Dictionary<int, NStageData>)formatter.Deserialize(reader.BaseStream);
            reader.Close();

            m_StageDataPaths.Clear();
            m_StageDataPaths = null;

            // Build Stage Info
            BuildStageInfo();
            return;
        }
        else
        {
            foreach (var path in m_StageDataPaths)
            {
                AddLoadingProgress();

                TextAsset data = AssetLoader.LoadAsset<TextAsset>(path, false, GameLoad.CachingType.Mortality_LoadStep);
                if (data == null || string.IsNullOrEmpty(data.text))
                {
                    Debug.LogError("LoadStageData::xml" + path + " not exist.");
                    return;
                }
                XmlDocument doc = new XmlDocument();

                doc.LoadXml(data.text);

                int nTroopIndex = 0;
                int nOverrideDeckIndex = 0;

                NGameMode nCurGameMode = NGameMode.None;

                XmlNode root = doc.DocumentElement;
                for (XmlNode node = root.FirstChild; node != null; node = node.NextSibling)
                {
                    NStageData newStageData = new NStageData();
                    for (XmlNode Attributenode = node.FirstChild; Attributenode != null; Attributenode = Attributenode.NextSibling)
                    {
                        switch (Attributenode.Name)
                        {
                            case "id":
                                newStageData.m_StageIndex = XmlConvert.ToInt32(Attributenode.InnerText);

                                break;
                            case "needCrystal":
                                newStageData.m_NeedCrystal = XmlConvert.ToInt32(Attributenode.InnerText);

                                break;
                            case "clearEXP":
                                newStageData.m_ClearEXP = XmlConvert.ToInt32(Attributenode.InnerText);

                                break;

                            case "clearUserEXP":
                                newStageData.m_ClearUserEXP = XmlConvert.ToInt32(Attributenode.InnerText);

                                break;

                            case "clearGold":
                                newStageData.m_ClearGold = XmlConvert.ToInt32(Attributenode.InnerText);

                                break;
                            case "stagePathList":
                                string[] Paths = Attributenode.InnerText.Split(',');
                                if (Paths.Length > 0)
                                {
                                    for (int Pathcount = 0; Pathcount < Paths.Length; Pathcount++)
                                    {
                                        switch (Pathcount)
                                        {
                                            case 0:
                                                newStageData.m_StageScenePath0 = XmlConvert.ToInt32(Paths[Pathcount]);
                                                break;
                                            case 1:
                                                newStageData.m_StageScenePath1 = XmlConvert.ToInt32(Paths[Pathcount]);
                                                break;
                                            case 2:
                                                newStageData.m_StageScenePath2 = XmlConvert.ToInt32(Paths[Pathcount]);
                                                break;
                                            case 3:
                                                newStageData.m_StageScenePath3 = XmlConvert.ToInt32(Paths[Pathcount]);
                                                break;
                                            case 4:
                                                newStageData.m_StageScenePath4 = XmlConvert.ToInt32(Paths[Pathcount]);
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "world":
                                if (!string.IsNullOrEmpty(Attributenode.InnerText))
                                {
                                    newStageData.m_World = (NAdvStageDepth)Enum.Parse(typeof(NAdvStageDepth), Attributenode.InnerText);
                                }

                                break;
                            case "chapter":
                                if (!string.IsNullOrEmpty(Attributenode.InnerText))
                                {
                                    newStageData.m_Chapter = XmlConvert.ToInt32(Attributenode.InnerText);
                                }

                                break;
                            case "slot":
                                if (!string.IsNullOrEmpty(Attributenode.InnerText))
                                {
                                    newStageData.m_Slot = XmlConvert.ToInt32(Attributenode.InnerText);
                                }

                                break;
                            case "levelOfDifficulty":
                                newStageData.m_LevelOfDifficulty = (NLevelOfDifficulty)Enum.Parse(typeof(NLevelOfDifficulty), Attributenode.InnerText);

                                break;
                            case "rewardId":
                                newStageData.m_RewardDataId = XmlConvert.ToInt32(Attributenode.InnerText);

                                break;
                            case "startCutScene":
                                newStageData.m_StartCutSceneId = XmlConvert.ToInt32(Attributenode.InnerText);

                                break;
                            case "waveClearCutScene":
                                newStageData.m_WaveClearCutSceneId = XmlConvert.ToInt32(Attributenode.InnerText);

                                break;
                            case "stageLevel":
                                newStageData.m_StageLevel = XmlConvert.ToInt32(Attributenode.InnerText);
                                break;
                            case "gameMode":
                                newStageData.m_GameMode = newStageData.StrToGameMode(Attributenode.InnerText);
                                break;
                            case "stagePower":
                                newStageData.m_StagePower = XmlConvert.ToInt32(Attributenode.InnerText);
                                break;
                            case "skillLevel":
                                newStageData.m_SkillLevel = (byte)XmlConvert.ToInt32(Attributenode.InnerText);
                                break;
                            default:
                                break;
                        }
                    }

                    nCurGameMode = newStageData.m_GameMode;

                    // SpawnTroopList
                    XmlNode currentTroopList = node.SelectSingleNode("spawnTroopList");
                    if (currentTroopList != null)
                    {
                        nTroopIndex = 0;
                        for (XmlNode SpawnTroopNode = currentTroopList.FirstChild; SpawnTroopNode != null; SpawnTroopNode = SpawnTroopNode.NextSibling)
                        {
                            switch (SpawnTroopNode.Name)
                            {
                                case "spawnTroop":
                                    NSpawnTroopData newSpawnTroopData = new NSpawnTroopData();
                                    for (XmlNode troopListNode = SpawnTroopNode.FirstChild; troopListNode != null; troopListNode = troopListNode.NextSibling)
                                    {
                                        switch (troopListNode.Name)
                                        {
                                            case "wavePurpose":
                                                newSpawnTroopData.m_WavePurpose = (NWavePurpose)Enum.Parse(typeof(NWavePurpose), troopListNode.InnerText);
                                                break;
                                            case "purposeValue":
                                                newSpawnTroopData.m_PurposeValue = XmlConvert.ToInt32(troopListNode.InnerText);
                                                break;
                                            case "cutScene":
                                                newSpawnTroopData.m_WaveCutSceneDataId = XmlConvert.ToInt32(troopListNode.InnerText);
                                                break;
                                            case "troopList":
                                                if (!string.IsNullOrEmpty(troopListNode.InnerText))
                                                {
                                                    string[] TroopList = troopListNode.InnerText.Split(',');
                                                    if (TroopList.Length > 0)
                                                    {
                                                        for (int i = 0; i < TroopList.Length; i++)
                                                        {
                                                            int tempTroop = XmlConvert.ToInt32(TroopList[i]);
                                                            switch (i)
                                                            {
                                                                case 0:
                                                                    newSpawnTroopData.m_Troop0 = tempTroop;
                                                                    break;
                                                                case 1:
                                                                    newSpawnTroopData.m_Troop1 = tempTroop;
                                                                    break;
                                                                case 2:
                                                                    newSpawnTroopData.m_Troop2 = tempTroop;
                                                                    break;
                                                                case 3:
                                                                    newSpawnTroopData.m_Troop3 = tempTroop;
                                                                    break;
                                                                case 4:
                                                                    newSpawnTroopData.m_Troop4 = tempTroop;
                                                                    break;
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                }
                                                break;
                                            case "trapList":
                                                if (!string.IsNullOrEmpty(troopListNode.InnerText))
                                                {
                                                    string[] TrapList = troopListNode.InnerText.Split(',');
                                                    if (TrapList.Length > 0)
                                                    {
                                                        for (int i = 0; i < TrapList.Length; i++)
                                                        {
                                                            int tempTrap = XmlConvert.ToInt32(TrapList[i]);
                                                            switch (i)
                                                            {
                                                                case 0:
                                                                    newSpawnTroopData.m_Trap0 = tempTrap;
                                                                    break;

                                                                case 1:
                                                                    newSpawnTroopData.m_Trap1 = tempTrap;
                                                                    break;

                                                                case 2:
                                                                    newSpawnTroopData.m_Trap2 = tempTrap;
                                                                    break;

                                                                case 3:
                                                                    newSpawnTroopData.m_Trap3 = tempTrap;
                                                                    break;

                                                                case 4:
                                                                    newSpawnTroopData.m_Trap4 = tempTrap;
                                                                    break;

                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    switch (nTroopIndex)
                                    {
                                        case 0:
                                            newStageData.m_SpawnWaveTroop0 = newSpawnTroopData;
                                            break;
                                        case 1:
                                            newStageData.m_SpawnWaveTroop1 = newSpawnTroopData;
                                            break;
                                        case 2:
                                            newStageData.m_SpawnWaveTroop2 = newSpawnTroopData;
                                            break;
                                        default:
                                            break;
                                    }


                                    nTroopIndex++;
                                    break;

                                default:
                                    break;
                            }
                        }
                    }

                    // OverrideDeckList
                    XmlNode currentOverrideList = node.SelectSingleNode("overrideDeckList");
                    if (currentOverrideList != null)
                    {
                        nOverrideDeckIndex = 0;
                        for (XmlNode SpawnOverrideNode = currentOverrideList.FirstChild; SpawnOverrideNode != null; SpawnOverrideNode = SpawnOverrideNode.NextSibling)
                        {
                            switch (SpawnOverrideNode.Name)
                            {
                                case "overrideDeck":
                                    NOverrideDeck newOverrideDeckData = new NOverrideDeck();
                                    for (XmlNode overridenode = SpawnOverrideNode.FirstChild; overridenode != null; overridenode = overridenode.NextSibling)
                                    {
                                        switch (overridenode.Name)
                                        {
                                            case "cardIndex":
                                                newOverrideDeckData.m_CardIndex = XmlConvert.ToInt32(overridenode.InnerText);
                                                break;
                                            case "slotPosition":
                                                newOverrideDeckData.m_SlotPostion = XmlConvert.ToInt32(overridenode.InnerText);
                                                break;
                                            case "wave":
                                                newOverrideDeckData.m_Wave = XmlConvert.ToInt32(overridenode.InnerText);
                                                break;
                                            case "once":
                                                newOverrideDeckData.m_Once = XmlConvert.ToBoolean(overridenode.InnerText);
                                                break;
                                            case "level":
                                                newOverrideDeckData.m_Level = XmlConvert.ToInt32(overridenode.InnerText);
                                                break;
                                            default:
                                                break;
                                        }
                                    }

                                    switch (nOverrideDeckIndex)
                                    {
                                        case 0:
                                            newStageData.m_OverrideDeck0 = newOverrideDeckData;
                                            break;
                                        case 1:
                                            newStageData.m_OverrideDeck1 = newOverrideDeckData;
                                            break;
                                        case 2:
                                            newStageData.m_OverrideDeck2 = newOverrideDeckData;
                                            break;
                                        case 3:
                                            newStageData.m_OverrideDeck3 = newOverrideDeckData;
                                            break;
                                        case 4:
                                            newStageData.m_OverrideDeck4 = newOverrideDeckData;
                                            break;
                                        default:
                                            break;
                                    }

                                    nOverrideDeckIndex++;
                                    break;

                                default:
                                    break;
                            }
                        }
                    }

                    NStageData searchStageData = null;
                    if (!m_StageDataMap.TryGetValue((int)newStageData.m_StageIndex, out searchStageData))
                    {
                        m_StageDataMap.Add((int)newStageData.m_StageIndex, newStageData);
                    }
                    else
                    {
                        Debug.Log("LoadStageData::duplicated stage index " + newStageData.m_StageIndex);
                    }
                }
                doc = null;
            }
        }

        //Clear
        m_StageDataPaths.Clear();
        m_StageDataPaths = null;

        // Build Stage Info
        BuildStageInfo();
    }

    void BuildStageInfo()
    {
        foreach (var pPair in m_StageDataMap)
        {
            NStageData pStageData = pPair.Value;
            if (pStageData.m_GameMode == NGameMode.Adventure || pStageData.m_GameMode == NGameMode.Story)
            {
                NChapterData pChapterData = FindChapterData(pStageData.m_World, (int)pStageData.m_Chapter);
                if (pChapterData != null)
                {
                    if ((int)pStageData.m_LevelOfDifficulty < pChapterData.m_StageList.Length)
                    {
                        if (pChapterData.m_StageList[(int)pStageData.m_LevelOfDifficulty] == null)
                            pChapterData.m_StageList[(int)pStageData.m_LevelOfDifficulty] = new List<NStageData>();

                        pChapterData.m_StageList[(int)pStageData.m_LevelOfDifficulty].Add(pStageData);
                    }

                    NWorldData worldData = FindWorldDataMap((int)pStageData.m_World);
                    if (worldData != null)
                    {
                        if(!worldData.m_ChapterList.Contains(pChapterData))
                            worldData.m_ChapterList.Add(pChapterData);
                    }
                }
            }
        }
    }

    void LoadShopData()
    {
        foreach (var Path in m_ProductDataPaths)
        { 
            AddLoadingProgress();

            TextAsset data = AssetLoader.LoadAsset<TextAsset>(Path, false, GameLoad.CachingType.Mortality_LoadStep);
            if (data == null || string.IsNullOrEmpty(data.text))
            {
                Debug.LogError("LoadShopData::xml" + Path + " not exist.");
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(data.text);

            XmlNode root = doc.DocumentElement;
            for (XmlNode node = root.FirstChild; node != null; node = node.NextSibling)
            {
                NProductData newProductData = new NProductData();
                for (XmlNode Attributenode = node.FirstChild; Attributenode != null; Attributenode = Attributenode.NextSibling)
                {
                    switch (Attributenode.Name)
                    {
                        case "id":
                            newProductData.m_ProductIndex = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "productgroup":
                            newProductData.m_productgroup = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "productName":
                            newProductData.m_ProductName = Attributenode.InnerText;
                            break;
                        case "productDesc":
                            newProductData.m_ProductDesc = Attributenode.InnerText;
                            break;
                        case "productDetailDesc":
                            newProductData.m_ProductDetailDesc = Attributenode.InnerText;
                            break;
                        case "shopPage":
                            newProductData.m_ShopPage = NProductData.StrToShopPage(Attributenode.InnerText);
                            break;
                        case "pageSlot":
                            newProductData.m_PageSlot = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "ProductType":
                            newProductData.m_ProductType = NProductData.StrToProductType(Attributenode.InnerText);
                            break;
                        case "needGroup":
                            newProductData.m_needGroup = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "needProduct":
                            newProductData.m_needProduct = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "waitMin":
                            newProductData.m_waitMin = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "maxBuy":
                            newProductData.m_maxBuy = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "giftAble":
                            newProductData.m_GiftAble = XmlConvert.ToBoolean(Attributenode.InnerText);
                            break;
                        case "rewardId":
                            int rewardDataId = XmlConvert.ToInt32(Attributenode.InnerText);
                            if( rewardDataId > 0 )
                            {
                                newProductData.m_RewardData = FindRewardData(rewardDataId);
                            }
                            break;
                        case "goldPrice":
                            newProductData.m_GoldPrice = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "jewelPrice":
                            newProductData.m_JewelPrice = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "medalPrice":
                            newProductData.m_MedalPrice = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "honorPrice":
                            newProductData.m_HonorPrice = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "cashPrice_kr":
                            newProductData.m_CashPrice_Kr = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "cashPrice":
                            newProductData.m_CashPrice = XmlConvert.ToSingle(Attributenode.InnerText);
                            break;
                        case "diamondPrice":
                            newProductData.m_DiamondPrice = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "flagPrice":
                            newProductData.m_FlagPrice = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "dragonScalePrice":
                            newProductData.m_DragonScalePrice = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "saveMileage":
                            newProductData.m_IsSaveMileage = XmlConvert.ToBoolean(Attributenode.InnerText);
                            break;
                        case "wealthType":
                            newProductData.m_wealthType = NProductData.StrToWealthType(Attributenode.InnerText);
                            break;
                        case "sellingState":
                            for (int i = 0; i < 5; ++i)
                            {
                                NSellingState sellingState = (NSellingState)i;

                                if (String.Compare(sellingState.ToString(), Attributenode.InnerText) == 0)
                                {
                                    newProductData.m_SellingState = sellingState;
                                    break;
                                }        
                                
                            }   
                            break;

                        case "serialSale":
                            newProductData.m_SerialSale = XmlConvert.ToSingle(Attributenode.InnerText);
                            break;
                        case "productPrefabPath":
                            newProductData.m_ProductPrefabPath = Attributenode.InnerText;
                            break;
                        case "achieve":
                            string[] Attributelist = Attributenode.InnerText.Split(',');
                            if (Attributelist != null)
                            {
                                for (int i = 0; i < Attributelist.Length; i++)
                                {
                                    newProductData.m_AchieveList.Add(int.Parse(Attributelist[i]));
                                }
                            }
                            break;
                        case "attendence":
                            newProductData.m_Attendence = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        default:
                            break;
                    }
                }

                NProductData searchProductData = null;
                if (!m_ProductDataMap.TryGetValue(newProductData.m_ProductIndex, out searchProductData))
                {
                    m_ProductDataMap.Add(newProductData.m_ProductIndex, newProductData);
                }
            }
        }      

        //Clear
        m_ProductDataPaths.Clear();
    }

    void LoadItemCombineData()
    {
        foreach (var Path in m_ItemCombineDataPaths)
        {
            AddLoadingProgress();

            TextAsset data = AssetLoader.LoadAsset<TextAsset>(Path, false, GameLoad.CachingType.Mortality_LoadStep);
            if (data == null || string.IsNullOrEmpty(data.text))
            {
                Debug.LogError("LoadItemCombineData::xml" + Path + " not exist.");
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(data.text);

            XmlNode root = doc.DocumentElement;
            for (XmlNode node = root.FirstChild; node != null; node = node.NextSibling)
            {
                NItemCombineData newItemCombine = new NItemCombineData();
                for (XmlNode Attributenode = node.FirstChild; Attributenode != null; Attributenode = Attributenode.NextSibling)
                {
                    switch (Attributenode.Name)
                    {
                        case "id":
                            newItemCombine.m_ItemCombineIndex = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "itemIndex":
                            int itemDataId = XmlConvert.ToInt32(Attributenode.InnerText);
                            if (itemDataId > 0)
                            {
                                newItemCombine.m_ItemData = FindItemData(itemDataId);
                            }

                            break;
                        case "goldCost":
                            newItemCombine.m_GoldCost = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "jewelCost":
                            newItemCombine.m_JewelCost = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "coinCost":
                            newItemCombine.m_CoinCost = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        default:
                            break;
                    }
                }

                XmlNode currentMaterialList = node.SelectSingleNode("ItemCombineMaterialList");
                if( currentMaterialList != null )
                {
                    for (XmlNode MaterialListnode = currentMaterialList.FirstChild; MaterialListnode != null; MaterialListnode = MaterialListnode.NextSibling)
                    {
                        string MaterialListnodeName = MaterialListnode.Name;
                        switch (MaterialListnodeName)
                        {
                            case "ItemCombineMaterialData":
                                int MaterialItemIndex = 0;
                                int MaterialCombineIndex = 0;
                                int MaterialCount = 0;
                                for (XmlNode MaterialDatanode = MaterialListnode.FirstChild; MaterialDatanode != null; MaterialDatanode = MaterialDatanode.NextSibling)
                                {
                                    switch (MaterialDatanode.Name)
                                    {
                                        case "MaterialItemIndex":
                                            MaterialItemIndex = XmlConvert.ToInt32(MaterialDatanode.InnerText);
                                            break;
                                        case "MaterialItemCount":
                                            MaterialCount = XmlConvert.ToInt32(MaterialDatanode.InnerText);
                                            break;
                                        case "MaterialCombineIndex":
                                            MaterialCombineIndex = XmlConvert.ToInt32(MaterialDatanode.InnerText);
                                            break;
                                        default:
                                            break;
                                    }
                                }

                                NItemCombineData.NItemCombineMaterialData existMaterialData = newItemCombine.m_ItemCombineMaterialList.Find(delegate(NItemCombineData.NItemCombineMaterialData m)
                                {
                                    if (MaterialCombineIndex > 0 &&
                                        MaterialCombineIndex == m.m_MaterialCombineIndex)
                                        return true;
                                    if (m.m_MaterialItemData != null &&
                                        m.m_MaterialItemData.m_ItemIndex == MaterialItemIndex)
                                        return true;

                                    return false;
                                });
                                
                                if(existMaterialData != null)
                                {
                                    existMaterialData.m_MaterialItemCount += MaterialCount;
                                }
                                else
                                {
                                    NItemCombineData.NItemCombineMaterialData materialData = new NItemCombineData.NItemCombineMaterialData();
                                    if (MaterialItemIndex > 0)
                                    {
                                        materialData.m_MaterialItemData = FindItemDataByMaterial(MaterialItemIndex);
                                    }
                                    materialData.m_MaterialItemCount = MaterialCount;
                                    materialData.m_MaterialCombineIndex = MaterialCombineIndex;
                                    materialData.m_OwnerData = newItemCombine;
                                    newItemCombine.m_ItemCombineMaterialList.Add(materialData);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }                

                NItemCombineData searhcItemCombine = null;
                if (!m_ItemCombineDataMap.TryGetValue(newItemCombine.m_ItemCombineIndex, out searhcItemCombine))
                {
                    m_ItemCombineDataMap.Add(newItemCombine.m_ItemCombineIndex, newItemCombine);
                }
            }
        }
        m_ItemCombineDataPaths.Clear();
       
        foreach (var pair in m_ItemCombineDataMap) 
        {
            NItemCombineData itemCombineData = pair.Value;
            if (itemCombineData == null)
                continue;

            foreach (NItemCombineData.NItemCombineMaterialData material in itemCombineData.m_ItemCombineMaterialList)
            {
                if (material == null)
                    continue;

                if( material.m_MaterialCombineIndex > 0 && material.m_MaterialItemData == null )
                {
                    NItemCombineData materialCombineData = FindItemCombineDataMap(material.m_MaterialCombineIndex);
                    if(materialCombineData != null)
                    {
                        material.m_MaterialItemData = materialCombineData.m_ItemData;
                    }
                   
                }
            }
        }
    }

    void LoadItemRecommandData()
    {
        foreach (var Path in m_ItemRecommandDataPaths)
        {
            AddLoadingProgress();

            TextAsset data = AssetLoader.LoadAsset<TextAsset>(Path, false, GameLoad.CachingType.Mortality_LoadStep);
            if (data == null || string.IsNullOrEmpty(data.text))
            {
                Debug.LogError("LoadItemRecommandData::xml" + Path + " not exist.");
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(data.text);

            XmlNode root = doc.DocumentElement;
            for (XmlNode node = root.FirstChild; node != null; node = node.NextSibling)
            {
                NItemRecommandData newItemRecommandData = new NItemRecommandData();
                for (XmlNode Attributenode = node.FirstChild; Attributenode != null; Attributenode = Attributenode.NextSibling)
                {
                    switch(Attributenode.Name)
                    {
                        case "id":
                            newItemRecommandData.m_ItemRecommandIndex = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "itemIndex":

                            for (XmlNode TroopListnode = Attributenode.FirstChild; TroopListnode != null; TroopListnode = TroopListnode.NextSibling)
                            {
                                switch (TroopListnode.Name)
                                {
                                    case "itemId":
                                        for (XmlNode itemNode = TroopListnode.FirstChild; itemNode != null; itemNode = itemNode.NextSibling)
                                        {
                                            int itemDataId = XmlConvert.ToInt32(itemNode.InnerText);
                                            if (itemDataId > 0)
                                            {
                                                NItemData itemData = FindItemData(itemDataId);
                                                if (newItemRecommandData != null)
                                                {
                                                    newItemRecommandData.m_ItemData.Add(itemData);
                                                }
                                            }
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }

                            break;

                        default:
                            break;
                    }
                }

                NItemRecommandData searhcItemRecommandData = null;
                if (!m_ItemRecommandDataMap.TryGetValue(newItemRecommandData.m_ItemRecommandIndex, out searhcItemRecommandData))
                {
                    m_ItemRecommandDataMap.Add(newItemRecommandData.m_ItemRecommandIndex, newItemRecommandData);
                }
            }
        }
        m_ItemRecommandDataPaths.Clear();
    }

    void LoadCutSceneData()
    {
        foreach (var Path in m_CutSceneDataPaths)
        {
            AddLoadingProgress();

            TextAsset data = AssetLoader.LoadAsset<TextAsset>(Path, false, GameLoad.CachingType.Mortality_LoadStep);
            if (data == null || string.IsNullOrEmpty(data.text))
            {
                Debug.LogError("LoadCutSceneData::xml" + Path + " not exist.");
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(data.text);

            XmlNode root = doc.DocumentElement;
            for (XmlNode node = root.FirstChild; node != null; node = node.NextSibling)
            {
                NCutSceneData newCutSceneData = new NCutSceneData();
                for (XmlNode Attributenode = node.FirstChild; Attributenode != null; Attributenode = Attributenode.NextSibling)
                {
                    switch (Attributenode.Name)
                    {
                        case "id":
                            newCutSceneData.m_Index = XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "subject":
                            newCutSceneData.m_Subject = Attributenode.InnerText;
                            break;
                        case "baseSyncPath":
                            newCutSceneData.m_BaseSyncPath = string.IsNullOrEmpty(Attributenode.InnerText) ? string.Empty : Attributenode.InnerText;
                            break;
                        case "recoverBgm":
                            newCutSceneData.m_RecoverBgm = XmlConvert.ToBoolean(Attributenode.InnerText);
                            break;
                        case "scenePathId":
                            newCutSceneData.m_ScenePathId = string.IsNullOrEmpty(Attributenode.InnerText) ? 0 : XmlConvert.ToInt32(Attributenode.InnerText);
                            break;
                        case "cardGroupList":
                            if (!string.IsNullOrEmpty(Attributenode.InnerText))
                            {
                                string[] splits = Attributenode.InnerText.Split(',');

                                if (splits.Length > 0)
                                {
                                    newCutSceneData.m_CardGroupList = new int[splits.Length];
                                    for (int i = 0; i < splits.Length; ++i)
                                    {
                                        newCutSceneData.m_CardGroupList[i] = XmlConvert.ToInt32(splits[i]);
                                    }                                    
                                }
                            }
                            break;
                        case "hideDeck":
                            newCutSceneData.m_HideDeck = XmlConvert.ToBoolean(Attributenode.InnerText);
                            break;
                        case "goGame":
                            newCutSceneData.m_GoGame = XmlConvert.ToBoolean(Attributenode.InnerText);
                            break;
                        default:
                            break;
                    }
                }

                XmlNode cutStepsNode = node.SelectSingleNode("cutStepList");
                if (cutStepsNode != null)
                {
                    int stepIndex = 0;
                    for (XmlNode cutStepNode = cutStepsNode.FirstChild; cutStepNode != null; cutStepNode = cutStepNode.NextSibling)
                    {
                        switch (cutStepNode.Name)
                        {
                            case "cutStep":
                                NCutSceneData.NCutStep step = new NCutSceneData.NCutStep();
                                for (XmlNode stepProperty = cutStepNode.FirstChild; stepProperty != null; stepProperty = stepProperty.NextSibling)
                                {
                                      
                                    switch (stepProperty.Name)
                                    {
                                        case "duration":
                                            step.m_Duration = NEncoder.StrToSingle(stepProperty.InnerText);
                                            break;

                                        case "textList":
                                            for (XmlNode cutTextNode = stepProperty.FirstChild; cutTextNode != null; cutTextNode = cutTextNode.NextSibling)
                                            {
                                                NCutSceneData.NCutText cutText = new NCutSceneData.NCutText();
                                                if (cutTextNode.Name == "cutText")
                                                {
                                                    for (XmlNode cutTextNodeProperty = cutTextNode.FirstChild; cutTextNodeProperty != null; cutTextNodeProperty = cutTextNodeProperty.NextSibling)
                                                    {
                                                        switch (cutTextNodeProperty.Name)
                                                        {
                                                            case "text":
                                                                cutText.m_Text = cutTextNodeProperty.InnerText;
                                                                break;
                                                            case "duration":
                                                                cutText.m_Duration = XmlConvert.ToSingle(cutTextNodeProperty.InnerText);
                                                                break;
                                                            case "startTime":
                                                                cutText.m_StartTime = XmlConvert.ToSingle(cutTextNodeProperty.InnerText);
                                                                break;
                                                            case "cutGuiStep":
                                                                cutText.m_CutGuiStep = XmlConvert.ToInt32(cutTextNodeProperty.InnerText);
                                                                break;
                                                            case "voicePathId":
                                                                cutText.m_VoicePath = XmlConvert.ToInt32(cutTextNodeProperty.InnerText);
                                                                break;
                                                            case "cardNameNs":
                                                                cutText.m_CardNameNs = cutTextNodeProperty.InnerText;
                                                                break;
                                                        }
                                                    }
                                                }
                                                step.m_CutTextList.Add(cutText);
                                            }
                                            break;

                                        case "bgmPathId":
                                            if(!string.IsNullOrEmpty(stepProperty.InnerText))
                                            {
                                                step.m_BgmPathId = XmlConvert.ToInt32(stepProperty.InnerText);
                                            }
                                            break;

                                        case "ambiencePathId":
                                            if (!string.IsNullOrEmpty(stepProperty.InnerText))
                                            {
                                                step.m_AmbiencePathId = XmlConvert.ToInt32(stepProperty.InnerText);
                                            }
                                            break;

                                        case "gotoStepId":
                                            step.m_GotoStepId = XmlConvert.ToInt32(stepProperty.InnerText);
                                            break;
                                        case "cutGuiPath":
                                            step.m_CutGuiPath = XmlConvert.ToInt32(stepProperty.InnerText);
                                            break;
                                        case "waitStep":
                                            step.m_WaitStep = XmlConvert.ToBoolean(stepProperty.InnerText);
                                            break;
                                        case "cutSyncList":

                                            for (XmlNode cutSyncNode = stepProperty.FirstChild; cutSyncNode != null; cutSyncNode = cutSyncNode.NextSibling)
                                            {
                                                NCutSceneData.NCutSync cutSync = new NCutSceneData.NCutSync();
                                                if (cutSyncNode.Name == "cutSync")
                                                {
                                                    for (XmlNode cutSyncNodeProperty = cutSyncNode.FirstChild; cutSyncNodeProperty != null; cutSyncNodeProperty = cutSyncNodeProperty.NextSibling)
                                                    {
                                                        switch (cutSyncNodeProperty.Name)
                                                        {
                                                            case "objName":
                                                                cutSync.m_ObjName = cutSyncNodeProperty.InnerText;
                                                                break;
                                                            case "cardGroup":
                                                                if (!string.IsNullOrEmpty(cutSyncNodeProperty.InnerText))
                                                                {
                                                                    cutSync.m_CardGroup = XmlConvert.ToInt32(cutSyncNodeProperty.InnerText);
                                                                }
                                                                break;
                                                            case "syncPath":
                                                                cutSync.m_SyncPath = cutSyncNodeProperty.InnerText;
                                                                break;
                                                            case "startTime":
                                                                cutSync.m_StartTime = XmlConvert.ToSingle(cutSyncNodeProperty.InnerText);
                                                                break;
                                                            case "mecanim":
                                                                cutSync.m_Mecanim = XmlConvert.ToInt32(cutSyncNodeProperty.InnerText);
                                                                break;
                                                            case "mecanimPath":
                                                                cutSync.m_MecanimPath = XmlConvert.ToInt32(cutSyncNodeProperty.InnerText);
                                                                break;
                                                        }
                                                    }
                                                }
                                                step.m_CutSyncList.Add(cutSync);
                                            }
                                            
                                            break;
                                    }
                                }
                                newCutSceneData.m_CutStepList.Add(step);
                                break;
                        }
                    }
                }

                NCutSceneData searchCutSceneData = null;
                if (!m_CutSceneDataMap.TryGetValue(newCutSceneData.m_Index, out searchCutSceneData))
                {
                    m_CutSceneDataMap.Add(newCutSceneData.m_Index, newCutSceneData);
                }
            }
        }
        m_CutSceneDataPaths.Clear();
    }
}
