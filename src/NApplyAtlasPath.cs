/*
 * Applies one atlas and one sprite name to every sprite in m_Sprites, at Start when m_StartApply
 * is set. The SetAtlas overloads chain: an index resolves to a path through the string table, the
 * path loads an atlas prefab through AssetLoader, and its UIAtlas is assigned. A missing data
 * manager, an empty path, a failed load or a null atlas stops the chain with no change.
 */
using UnityEngine;

public class NApplyAtlasPath : MonoBehaviour 
{
	public UISprite[] m_Sprites;

	public int m_AtlasStringIndex;
	public string m_SpriteName;
	public bool m_StartApply = true;

	public NApplyAtlasPath() {}
	
	// Use this for initialization
	void Start () 
	{
		if (m_StartApply) {
			this.SetAtlas (m_AtlasStringIndex, m_SpriteName);
		}
	}

	public void SetAtlas(int pathIndex, string spritename)
	{
		if (null != NDataManager.sm_Instance) {
			SetAtlas (NDataManager.sm_Instance.FindStringDataMap (pathIndex), spritename);
		}
	}

	public void SetAtlas(string path, string spritename)
	{
		if( string.IsNullOrEmpty(path) ) return;

		GameObject atlasObject = AssetLoader.LoadAsset<GameObject>( path, true, GameLoad.CachingType.Mortality_LoadStep);
		if( null == atlasObject ) return ;
		
		this.SetAtlas( atlasObject.GetComponent<UIAtlas>(), spritename );
	}

	public void SetAtlas(UIAtlas atlas, string spritename)
	{
		if (null == atlas) return;
		if (null == m_Sprites) return;
		
		foreach(UISprite sprite in m_Sprites)
		{
			// Null entries in m_Sprites are skipped.
			if(null == sprite)	continue;
			
			sprite.atlas = atlas;
			sprite.spriteName = spritename;
		}
	}
}
