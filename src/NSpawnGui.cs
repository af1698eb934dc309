/*
 * On start, loads the prefab at m_GuiPath and pushes it as a dialog through the game manager. It
 * then ties any NGuiAttachment on the dialog to this object and sets the dialog's first child
 * label to the localised m_String, falling back to the raw string when localisation returns empty
 * text.
 */
using UnityEngine;

public class NSpawnGui : NGuiBase
{
	public string m_GuiPath;

	public string m_String;
	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		if(string.IsNullOrEmpty(m_GuiPath) == false)
		{
			GameObject guiObj = AssetLoader.LoadAsset<GameObject>( m_GuiPath,
				true, GameLoad.CachingType.Mortality_LoadStep);

			if(guiObj != null)
			{
				GameObject diaObj = null;
				if(NGameManager.sm_GameManager != null)
				{
					diaObj = NGameManager.sm_GameManager.PushDialog(guiObj);
				}

				NGuiAttachment gui_attach = diaObj.GetComponent<NGuiAttachment>();
				if(gui_attach != null)
					gui_attach.m_AttachObj = this.gameObject;

				UILabel lblComp = diaObj.GetComponentInChildren<UILabel>();
				if(lblComp != null)
				{
					lblComp.text = NUtil.Localize(m_String);
					if(string.IsNullOrEmpty(lblComp.text))
						lblComp.text = m_String;
				}
			}
		}
	}

	void Update()
	{

	}

}
