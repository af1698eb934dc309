/*
 * Shows one sprite in a pushed dialog. The static Open pushes the prefab and sets the sprite on
 * its component. It does nothing if the manager, the dialog or the component is missing.
 */
using UnityEngine;

public class NPanelGrowStrongImgGui : NGuiBase
{
	public UISprite m_Img = null;

	public static void Open(string spriteName)
	{
		NPanelGrowStrongImgGui instance = null;

		GameObject gameObj = null;
		if (null != NManagerBase.sm_BaseInstance)
		{
			gameObj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/growstrong/NPanelGrowStrongImgGuiPrefab.prefab",
				GameLoad.CachingType.Mortality_LoadStep);
		}
		if (null != gameObj)
		{
			instance = gameObj.GetComponent<NPanelGrowStrongImgGui>();
		}

		if (null != instance)
		{
			instance.SetImg(spriteName);
		}
	}
	protected override void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SetImg(string spriteName)
	{
		if(null != m_Img)
		{
			m_Img.spriteName = spriteName;
		}
	}
}
