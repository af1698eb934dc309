/*
 * Two loaders parse XML tables into keyed maps on NDataManager. For each configured path, each one
 * ticks loading progress, loads the text asset, and turns each child of the root element into one
 * record by switching on the names of that child's elements. Element names that no case handles
 * are ignored. Special rebirth records are keyed by their id and carry a grade, a list of card
 * indexes to check, and three lists of index/count pairs. Unequip price records are keyed by
 * grade. A missing or empty file logs an error and stops that loader, and records from earlier
 * paths stay in place.
 */
using UnityEngine;
using System.Xml;

public partial class NDataManager : MonoBehaviour
{
    private void LoadCardSpecialRebirthData()
    {
        foreach( string path in m_xmlCardSpecialRebirthDataPath )
        {
            // Progress is ticked before the load, so a path that fails still counts toward
            // progress.
            AddLoadingProgress();

            TextAsset textAsset = AssetLoader.LoadAsset<TextAsset>( path, false, GameLoad.CachingType.Mortality_LoadStep );

            if( null == textAsset || true == string.IsNullOrEmpty( textAsset.text ) )
            {
                Debug.LogError( "LoadCardSpecialRebirthData::xml" + path + " not exist." );
                // Returning here skips every remaining path, not only this one.
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml( textAsset.text );

            XmlNode xmlRoot = xmlDoc.DocumentElement;

            // Each child of the root is one record, and that child's own children are its fields.
            for( XmlNode xmlRootChild = xmlRoot.FirstChild; null != xmlRootChild; xmlRootChild = xmlRootChild.NextSibling )
            {
                NCardSpecialRebirth data = new NCardSpecialRebirth();
                for( XmlNode xmlNode = xmlRootChild.FirstChild; null != xmlNode; xmlNode = xmlNode.NextSibling )
                {
                    switch( xmlNode.Name )
                    {
                    case "id":
                        // XmlConvert.ToInt32 throws a FormatException when the text is not an
                        // integer, and that ends the whole load.
                        data.m_Index = XmlConvert.ToInt32( xmlNode.InnerText );
                        break;
                    case "grade":
                        data.m_Grade = XmlConvert.ToInt32( xmlNode.InnerText );
                        break;
                    case "check_list":
                        {
                            // Every cardIndex child is appended, so a check_list with three
                            // cardIndex entries adds three indexes in document order.
                            for( XmlNode childNode = xmlNode.FirstChild; null != childNode; childNode = childNode.NextSibling )
                            {
                                switch( childNode.Name )
                                {
                                case "cardIndex":
                                    data.m_CheckIndexList.Add( XmlConvert.ToInt32( childNode.InnerText ) );
                                    break;
                                }
                            }
                        }
                        break;
                    case "card_material":
                        {
                            // Each card_material element becomes one pair, so a record with two
                            // such elements gets two entries in m_MatCardList. A child that is
                            // left out keeps whatever value the new instance starts with.
                            NCardSpecialRebirth.ComposeMatInfo cardMatInfo = new NCardSpecialRebirth.ComposeMatInfo();

                            for( XmlNode childNode = xmlNode.FirstChild; null != childNode; childNode = childNode.NextSibling )
                            {
                                switch( childNode.Name )
                                {
                                case "cardIndex":
                                    cardMatInfo.index = XmlConvert.ToInt32( childNode.InnerText );
                                    break;
                                case "count":
                                    cardMatInfo.count = XmlConvert.ToInt32( childNode.InnerText );
                                    break;
                                }
                            }   // end of for childNode

                            data.m_MatCardList.Add( cardMatInfo );
                        }
                        break;
                    case "item_material":
                        {
                            NCardSpecialRebirth.ComposeMatInfo itemMatInfo = new NCardSpecialRebirth.ComposeMatInfo();

                            for( XmlNode childNode = xmlNode.FirstChild; null != childNode; childNode = childNode.NextSibling )
                            {
                                switch( childNode.Name )
                                {
                                case "itemIndex":
                                    itemMatInfo.index = XmlConvert.ToInt32( childNode.InnerText );
                                    break;
                                case "count":
                                    itemMatInfo.count = XmlConvert.ToInt32( childNode.InnerText );
                                    break;
                                }
                            }   // end of for childNode

                            data.m_MatItemList.Add( itemMatInfo );
                        }
                        break;
                    case "item":
                        {
                            // This is parsed the same way as item_material, but the pair goes into
                            // m_MatGoodsList instead.
                            NCardSpecialRebirth.ComposeMatInfo itemInfo = new NCardSpecialRebirth.ComposeMatInfo();

                            for( XmlNode childNode = xmlNode.FirstChild; null != childNode; childNode = childNode.NextSibling )
                            {
                                switch( childNode.Name )
                                {
                                case "itemIndex":
                                    itemInfo.index = XmlConvert.ToInt32( childNode.InnerText );
                                    break;
                                case "count":
                                    itemInfo.count = XmlConvert.ToInt32( childNode.InnerText );
                                    break;
                                }
                            }   // end of for childNode

                            data.m_MatGoodsList.Add( itemInfo );
                        }
                        break;
                    }   // end of switch
                }   // end of for xmlNode

                // The record is stored only after all its fields are read, under the id parsed
                // above.
                m_CardSpecialRebirthDataMap.Add( data.m_Index, data );
            }

            xmlDoc = null;
        }
    }

    private void LoadPriceItemUnEquipData()
    {
        foreach( string path in m_PriceItemUnEquipDataPaths )
        {
            AddLoadingProgress();

            TextAsset textAsset = AssetLoader.LoadAsset<TextAsset>( path, false, GameLoad.CachingType.Mortality_LoadStep );

            if( null == textAsset || true == string.IsNullOrEmpty( textAsset.text ) )
            {
                Debug.LogError( "LoadPriceItemUnEquipData::xml" + path + " not exist." );
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml( textAsset.text );

            XmlNode xmlRoot = xmlDoc.DocumentElement;

            for ( XmlNode xmlRootChild = xmlRoot.FirstChild; null != xmlRootChild; xmlRootChild = xmlRootChild.NextSibling )
            {
                NPriceItemUnEquip data = new NPriceItemUnEquip();

                for ( XmlNode xmlNode = xmlRootChild.FirstChild; null != xmlNode; xmlNode = xmlNode.NextSibling )
                {
                    switch ( xmlNode.Name )
                    {
                        case "grade":
                            data.m_Grade = XmlConvert.ToInt32( xmlNode.InnerText );
                            break;
                        case "type":
                            // The text goes through NProductData.StrToWealthType instead of being
                            // parsed as a number.
                            data.m_Type = NProductData.StrToWealthType( xmlNode.InnerText );
                            break;
                        case "price":
                            data.m_Price = XmlConvert.ToInt32( xmlNode.InnerText );
                            break;
                    }
                }
                // Records are keyed by grade, so each grade has one price record across all paths.
                m_PriceItemUnEquipDataMap.Add( data.m_Grade, data );
            }

            xmlDoc = null;
        }
    }
}
