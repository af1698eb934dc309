/*
 * Loads the account skill table into m_AccountSkillDataMap, either from one serialized binary
 * asset or from XML files. The m_ReadFromBin flag picks the branch. Both branches tick loading
 * progress once per XML path, and on success both clear the path list and set it to null.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Xml;


public partial class NDataManager : MonoBehaviour
{
    #region -AccountActiveSkill-

    /// <summary>
    /// 외워지는 스킬 데이터를 로드하는 함수
    /// </summary>
    private void LoadAccountSkillData()
    {
        if( true == m_ReadFromBin )
        {
            // Progress is ticked once per XML path, so the count matches the XML branch even
            // though only one binary file is read.
            for ( int i = 0; i < m_xmlAccountSkillDataPath.Count; ++i )
            {
                AddLoadingProgress();
            }

            // Only the first path is used, with its .xml extension swapped for .bytes; that binary
            // holds the whole map.
            string loadFileName = NUtil.ReplaceExt( m_xmlAccountSkillDataPath[ 0 ], ".xml", ".bytes" );
            TextAsset textAsset = AssetLoader.LoadAsset<TextAsset>( loadFileName, false, GameLoad.CachingType.Mortality_LoadStep );
            StreamReader streamReader = new StreamReader( new MemoryStream( textAsset.bytes ) );
            BinaryFormatter formatter = new BinaryFormatter();
            // Deserialization replaces the map object as a whole instead of adding entries to it.
            m_AccountSkillDataMap = (Dictionary<int, NAccountSkillData>)formatter.Deserialize( streamReader.BaseStream );
            streamReader.Close();

            // After this, m_xmlAccountSkillDataPath is null, so it must be set again before any
            // further call.
            m_xmlAccountSkillDataPath.Clear();
            m_xmlAccountSkillDataPath = null;
        }
        else
        {
            foreach ( string path in m_xmlAccountSkillDataPath )
            {
                AddLoadingProgress();

                TextAsset textAsset = AssetLoader.LoadAsset<TextAsset>( path, false, GameLoad.CachingType.Mortality_LoadStep );

                if ( null == textAsset || true == string.IsNullOrEmpty( textAsset.text ) )
                {
                    Debug.LogError( "LoadAccountSkillData::xml" + path + " not exist." );
                    // Returning here skips the remaining paths and leaves the path list uncleared.
                    return;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml( textAsset.text );

                XmlNode xmlRoot = xmlDoc.DocumentElement;

                for ( XmlNode xmlRootChild = xmlRoot.FirstChild; null != xmlRootChild; xmlRootChild = xmlRootChild.NextSibling )
                {
                    NAccountSkillData data = new NAccountSkillData();

                    for ( XmlNode xmlNode = xmlRootChild.FirstChild; null != xmlNode; xmlNode = xmlNode.NextSibling )
                    {
                        switch ( xmlNode.Name )
                        {
                        case "id":
                            data.m_Index = XmlConvert.ToInt32( xmlNode.InnerText );
                            break;
                        case "NameNs":
                            data.m_NameNs = xmlNode.InnerText;
                            break;
                        case "ActivePrice":
                            data.m_ActivePrice = XmlConvert.ToInt32( xmlNode.InnerText );
                            break;
                        case "RequestLevel":
                            data.m_RequestLevel = XmlConvert.ToInt32( xmlNode.InnerText );
                            break;
                        case "skillDesc":
                            data.m_Desc = xmlNode.InnerText;
                            break;
                        case "iconSpriteName":
                            data.m_IconName = xmlNode.InnerText;
                            break;
                        case "iconAtlasPathIndex":
                            data.m_IconAtlasIndex = XmlConvert.ToInt32( xmlNode.InnerText );
                            break;
                        case "BuffId":
                            data.m_BuffIndex = XmlConvert.ToInt32( xmlNode.InnerText );
                            break;
                        }
                    }

                    // Records are keyed by their id and added to whatever map is already there.
                    m_AccountSkillDataMap.Add( data.m_Index, data );
                }
            }
            m_xmlAccountSkillDataPath.Clear();
            m_xmlAccountSkillDataPath = null;
        }
    }
    #endregion
}
