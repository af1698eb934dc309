namespace GameLoad
{
	/// <summary>
	/// The step the loader is on (AssetLoader.CurrentStep); the loading screen picks its text and
	/// bars from it. DownLoad and Loading, set by AssetLoader's bundle pass, are the screen's
	/// AssetBundleDownload and AssetBundleCollect.
	/// </summary>
	public enum LoadAndDownloadStep
	{
		None = 0,
		UDW,
		RegistLoad,
		AssetBundleManifest,
		AssetBundleInfo,
		AssetBundleDownload,
		AssetBundleCollect,
		LoadCoroutines,
		PreloadObject,
		PreloadSkill,

		DownLoad = AssetBundleDownload,
		Loading = AssetBundleCollect,
	}
}
