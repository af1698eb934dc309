/*
 * Holds one story entry: list title, viewer text and sprite, five hero ids in each of two groups,
 * and an atlas string index resolved at runtime.
 */
using UnityEngine;

[System.Serializable]
public class NStoryData
{
    public int m_StoryIndex;
    // StoryList
    public string m_Subject;

    // StoryViewer
    public string m_Story;
    public string m_StorySprite;
    public int m_NeedAdv;
    // 상위 스토리 클리어 여부 체크
    public int m_LockHeros0;
    public int m_LockHeros1;
    public int m_LockHeros2;
    public int m_LockHeros3;
    public int m_LockHeros4;
    // 해금될 영웅
    public int m_NeedHeros0;
    public int m_NeedHeros1;
    public int m_NeedHeros2;
    public int m_NeedHeros3;
    public int m_NeedHeros4;
     
    public int m_Atlas;

    /// <summary>
    /// A new five-element array is built from the fields on each read, so writing into it does not
    /// change the fields; LockHeros works the same way.
    /// </summary>
    public int[] NeedHeros
    {
        get
        {
            int[] heros = new int[5];
            heros[0] = m_NeedHeros0;
            heros[1] = m_NeedHeros1;
            heros[2] = m_NeedHeros2;
            heros[3] = m_NeedHeros3;
            heros[4] = m_NeedHeros4;
            return heros;
        }
    }
    public int[] LockHeros
    {
        get
        {
            int[] heros = new int[5];
            heros[0] = m_LockHeros0;
            heros[1] = m_LockHeros1;
            heros[2] = m_LockHeros2;
            heros[3] = m_LockHeros3;
            heros[4] = m_LockHeros4;
            return heros;
        }
    }

    public UIAtlas GetAtlas()
    {
        // m_Atlas is a key into the string table that gives the asset path; an empty path, a
        // missing asset or an asset without a UIAtlas component each yield null.
        string atlasPath = NDataManager.sm_Instance.FindStringDataMap(m_Atlas);
        if (string.IsNullOrEmpty(atlasPath))
        {
            return null;
        }

        UIAtlas atlas = null;
        GameObject atlasAsset = AssetLoader.LoadAsset<GameObject>(atlasPath, true, GameLoad.CachingType.Mortality_LoadStep);
        if (atlasAsset != null)
        {
            atlas = atlasAsset.GetComponent<UIAtlas>();
        }
        return atlas;
    }
}
