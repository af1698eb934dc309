/*
 * Base manager that collects assets to load: Start runs the base Start and then RegistLoad, which
 * subclasses override to call AddPreload and AddPooling.
 */
using UnityEngine;

public class NPreloadManager : NManagerBase
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		RegistLoad();
	}

	protected virtual void RegistLoad()
	{
	}

	/// <summary>
	/// Appends without checking for duplicates, unlike AddPreload.
	/// </summary>
	protected void AddPooling(string path)
	{
		if (AssetLoader.sm_Instance != null)
		{
			AssetLoader.sm_Instance.PoolingList.Add(path);
		}
	}

	/// <summary>
	/// Resolves the numeric key through FindStringDataMap, then goes through the string overload,
	/// which drops an empty result.
	/// </summary>
	protected void AddPreload(int key, bool textureLoad, bool use_caching = true, GameLoad.CachingType destroy_type = GameLoad.CachingType.Mortality_LoadStep, GameLoad.LoadingType load_type = GameLoad.LoadingType.Block)
	{
		if (NDataManager.sm_Instance != null)
		{
			AddPreload(NDataManager.sm_Instance.FindStringDataMap(key), textureLoad, use_caching, destroy_type, load_type);
		}
	}

	protected void AddPreload(string key, bool textureLoad, bool use_caching = true, GameLoad.CachingType destroy_type = GameLoad.CachingType.Mortality_LoadStep, GameLoad.LoadingType loading_type = GameLoad.LoadingType.Block)
	{
		if (string.IsNullOrEmpty(key) || !(AssetLoader.sm_Instance != null))
		{
			return;
		}
		// An already-registered load_key makes the call a no-op, so the first registration's
		// options are kept.
		foreach (GameLoad.PreloadObject preload in AssetLoader.sm_Instance.PreloadObject)
		{
			if (string.Equals(preload.load_key, key))
			{
				return;
			}
		}
		AssetLoader.sm_Instance.PreloadObject.Add(new GameLoad.PreloadObject(key, textureLoad, use_caching, destroy_type, loading_type));
	}

	public virtual void OnNotify_OnDownLoadBundle()
	{
	}
}
