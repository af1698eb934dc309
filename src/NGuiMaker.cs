/*
 * Instantiates GUI prefabs under a parent. AddChildByPath loads the prefab through AssetLoader
 * with the given caching type and passes it to AddChild, which places it with NGuiBase.AddChild.
 * An empty path or a missing prefab logs an error and returns null.
 */
using UnityEngine;


//------------------------------------------------------------------------------
public class NGuiMaker
{
    public NGuiMaker()
	{
	}

    public static GameObject AddChildByPath(string prefabPath, GameObject parent = null, GameLoad.CachingType cachingType = GameLoad.CachingType.Mortality_LoadStep)
    {
        if(string.IsNullOrEmpty(prefabPath))
        {
            Debug.LogError("NGuiMaker::AddChild() - prefabPath is null");
            return null;
        }

        GameObject prefab = AssetLoader.LoadAsset<GameObject>(prefabPath, true, cachingType);
        return AddChild(prefab, parent);
    }

    public static GameObject AddChild(GameObject prefab, GameObject parent = null)
    {
        if(!prefab)
        {
            Debug.LogError("NGuiMaker::AddChild() - prefab is null");
            return null;
        }

        // With no parent given, the manager's UI camera object is used, then a scene object named
        // UI Camera. If neither is found, nothing is created.
        if(!parent)
        {
            if(NManagerBase.sm_BaseInstance != null)
            {
                parent = NManagerBase.sm_BaseInstance.m_UiCam;
            }

            if(parent == null)
            {
                parent = GameObject.Find("UI Camera");
            }

            if(!parent)
            {
                Debug.LogError("NGuiMaker::AddChild() - UI Camera can not find");
                return null;
            }
        }

        return NGuiBase.AddChild(parent, prefab);
    }
}
