/*
 * Turns bundle-description XML text into BundleInfomation records, maps a Unity runtime platform
 * to a version string and a folder name, and defines the small records and enums used to describe
 * preload requests and cached objects. ReadXml treats each direct child of the root element as one
 * bundle. Its attributes give the name, size and preload flag, and its child elements fill the
 * tag, folder and file lists. Tags are stored in lower case so that CompareTag can match them
 * later with a plain list lookup. PreloadObject and GameCachingObject both carry a CachingType,
 * and PreloadObject also carries a LoadingType.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;



//--------------------------------------------------------------------------------------------------------


public class GameCachingObject
{
    /// <summary>
    /// Pairs one loaded Unity object with the CachingType chosen for it; the constructor only
    /// stores its two arguments.
    /// </summary>
    public GameLoad.CachingType destroyType;
    public UnityEngine.Object loadedObject;
    
    public GameCachingObject(UnityEngine.Object loaded, GameLoad.CachingType destroy_type)
    {
        loadedObject = loaded;
        destroyType = destroy_type;
    }
}


namespace GameLoad
{
    /// <summary>
    /// No member except the first has an explicit value, so the values count up from 0
    /// (Mortality_New = 0 through Immortality = 5); inserting or reordering a member changes the
    /// number of every member after it.
    /// </summary>
    public enum CachingType
    {
        Mortality_New = 0,
        Mortality_E,
        Mortality_LoadStep,
        FastLoading,
        UseKeep,
        Immortality
    }
    /// <summary>
    /// Values count up from 0 as Sync = 0, Async = 1, Block = 2, so reordering changes any stored
    /// or cast numeric value.
    /// </summary>
    public enum LoadingType
    {
        Sync = 0,
        Async,
        Block,
    }

    /// <summary>
    /// Describes one preload request: the key to load, two flags, the CachingType and the
    /// LoadingType.
    /// </summary>
    public class PreloadObject
    {
        public string load_key = string.Empty;

        public bool use_caching;
        public bool use_preLoadTexture;
        public CachingType destroyType;
        public LoadingType loadingType;

        // 생성자 -> enum 과 bool 로 항목별로 구성
        public PreloadObject( string key, bool use_texture, bool use_cach, CachingType destroy_type, LoadingType loading_Type)
        {
            // The constructor's parameter order differs from the field order: the second argument
            // is the texture flag and the third is the caching flag, so swapping them at a call
            // site silently swaps use_preLoadTexture and use_caching.
            load_key = key;
            use_caching = use_cach;
            use_preLoadTexture = use_texture;
            destroyType = destroy_type;
            loadingType = loading_Type;
        }
    }


    // page01 : 로딩 툴 //
    public class GameLoadTools
    {
        // file path //
        public const string szResources = "Resources/";
        public const string szStreamingAssets = "StreamingAssets/";
        public const string szBundles = "bundles/";
        public const string szBundleInfoXml = "bundle_infos.xml";

        // version //
        public const string szVersionAndroid        = "150330.0";
        /// <summary>
        /// GetVersion returns one of these unchanged for the matching platform; all five hold the
        /// same string.
        /// </summary>
        public const string szVersionIOS            = "150330.0";
        public const string szVersionWebPlayer      = "150330.0";
        public const string szVersionWindows        = "150330.0";
        public const string szVersionOSX            = "150330.0";

        // xml key string //
        public const string szVersion = "version";
        public const string szBundleInfo = "bundleinfo";
        /// <summary>
        /// ReadXml matches szName, szSize and szPreload against attribute names and szTags,
        /// szComponentFolders and szComponentFiles against child element names; as switch labels
        /// they match case-sensitively.
        /// </summary>
        public const string szName = "name";
        public const string szSize = "size";
        public const string szPreload = "preload";
        public const string szTags = "tags";
        public const string szComponentFolders = "component_folders";
        public const string szComponentFiles = "component_files";

        // methode //
        public static BundleInfomation[] ReadXml(string text)
        {
            // Null or empty input gives null rather than an empty array, so callers must handle
            // both null and zero-length results; malformed text makes LoadXml throw an
            // XmlException.
            if(string.IsNullOrEmpty(text))
                return null;

            XmlDocument xml = new XmlDocument();
            // With no resolver, XmlDocument does not fetch external DTDs or entities that the text
            // names, so parsing needs no file or network access.
            xml.XmlResolver = null;
            xml.LoadXml(text);

            List<BundleInfomation> list = new List<BundleInfomation>();
            // Holds the names already accepted, so the check at the end of each entry can spot
            // repeats.
            List<string> list_check = new List<string>();

            XmlNode root_node = xml.DocumentElement;
            if(root_node != null)
            {
                // Each direct child of the root becomes one entry whatever its element name;
                // <root><a name="x"/><b name="y"/></root> yields two entries, x and y.
                XmlNode child_node = root_node.FirstChild;
                while(child_node != null)
                {
                    BundleInfomation bundle = new BundleInfomation();
                    
                    XmlAttributeCollection attribute_list = child_node.Attributes;
                    // Only the name, size and preload attributes are read; any other attribute is
                    // ignored.
                    foreach(XmlNode attribute_node in attribute_list)
                    {
                        switch(attribute_node.Name)
                        {
                        case szName:
                            bundle.Name = attribute_node.Value;
                            break;

                        case szSize:
                            bundle.Size = NEncoder.StrToLong(attribute_node.Value);
                            break;

                        case szPreload:
                            bundle.IsPreload = NEncoder.StrToBool(attribute_node.Value);
                            break;
                        }
                    }
                    
                    // Child elements add one value each, so three <tags> children give three tags.
                    XmlNode node_child = child_node.FirstChild;
                    while(node_child != null)
                    {
                        if(string.IsNullOrEmpty(node_child.Name))
                        {
                            node_child = node_child.NextSibling;
                            continue;
                        }

                        switch(node_child.Name)
                        {
                        case szTags:
                            {
                                if(!string.IsNullOrEmpty(node_child.InnerText))
                                {
                                    // Tags are lower-cased here but not deduplicated; CompareTag
                                    // looks them up with List.Contains, so a caller's tag must
                                    // already be lower case to match.
                                    bundle.Tags.Add(node_child.InnerText.ToLower());
                                }
                            }
                            break;

                        case szComponentFolders:
                            {
                                // Repeated folder or file values are dropped, but the comparison
                                // is exact, so "Ui" and "ui" are both kept.
                                if(!string.IsNullOrEmpty(node_child.InnerText)
                                    && !bundle.ComponentFolders.Contains(node_child.InnerText))
                                {
                                    bundle.ComponentFolders.Add(node_child.InnerText);
                                }
                            }
                            break;
                            
                        case szComponentFiles:
                            {
                                if(!string.IsNullOrEmpty(node_child.InnerText)
                                    && !bundle.ComponentFiles.Contains(node_child.InnerText))
                                {
                                    bundle.ComponentFiles.Add(node_child.InnerText);
                                }
                            }
                            break;
                        }
                        
                        node_child = node_child.NextSibling;
                    }

                    // A missing or repeated name makes the whole parse return null and discards
                    // the entries already read; two children both named "ui" give null, not one
                    // entry.
                    if (string.IsNullOrEmpty(bundle.Name) || list_check.Contains(bundle.Name))
                    {
                        return null;
                    }

                    list_check.Add(bundle.Name);
                    list.Add(bundle);
                    
                    child_node = child_node.NextSibling;
                }
            }
            xml = null;
            // A root with no children gives an empty array, not null.
            return list.ToArray();
        }
        public static string GetVersion(RuntimePlatform platform)
        {
            // Editor platforms and every platform not listed return null, so null means that no
            // version is defined for this platform.
            switch (platform)
            {
                case RuntimePlatform.Android:        return szVersionAndroid;
                case RuntimePlatform.IPhonePlayer:        return szVersionIOS;

                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:    return szVersionWebPlayer;

                case RuntimePlatform.WindowsPlayer:        return szVersionWindows;
                case RuntimePlatform.OSXPlayer:            return szVersionOSX;

                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    return null;
            }

            return null;
        }

        public static string GetPlatformFolder(RuntimePlatform platform)
        {
            // Covers the same platforms as GetVersion, with editors and unlisted platforms again
            // returning null; a new platform needs a case in both methods.
            switch (platform)
            {
                case RuntimePlatform.Android:        return "Android";
                case RuntimePlatform.IPhonePlayer:        return "iOS";

                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:    return "WebPlayer";

                case RuntimePlatform.WindowsPlayer:        return "Windows";
                case RuntimePlatform.OSXPlayer:            return "OSX";

                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    return null;
            }
            
            return null;
        }

    }

    // page11 : 게임 툴들 //
    public class BundleInfomation
    {
        /// <summary>
        /// Name starts empty and ReadXml rejects any entry that still has no name, so every parsed
        /// record has a name.
        /// </summary>
        public string Name                                  = string.Empty;
        public long Size;
        public bool IsPreload;
        /// <summary>
        /// The lists start out allocated so that ReadXml can add to them without null checks.
        /// </summary>
        public List<string> Tags                            = new List<string>();
        public List<string> ComponentFolders               = new List<string>();
        public List<string> ComponentFiles                  = new List<string>();

        /// <summary>
        /// Returns true on the first non-empty entry found in Tags. For example, with Tags
        /// {"ui","boss"} and compares {"", "Boss", "ui"}, the empty string is skipped, "Boss"
        /// misses because of its case, and "ui" hits. A null array, or one with no hits, gives
        /// false.
        /// </summary>
        public bool CompareTag(string[] compares)
        {
            if (compares == null)
                return false;

            foreach (string tag in compares)
            {
                if (string.IsNullOrEmpty(tag))
                    continue;

                if (Tags.Contains(tag))
                    return true;
            }

            return false;
        }
    }
}
