/*
 * Lets the player pick one of four troop formations for the gate stored in
 * NConfigManager.LastGuildGate. UpdateForcus reads the gate's formation from the guild castle,
 * moves the selection box onto the matching camp button and has every camp entry reload. A click
 * on a different formation opens a yes/no box naming SetCampType32, 23, 41 or 14, and those
 * methods start the formation change coroutine on the session. A click on the current formation
 * opens the enhance dialog when m_ShotCutEnhance is set, and otherwise shows an already-selected
 * notice. The static sm_Instance points at this panel from Awake until OnDestroy.
 */
using UnityEngine; 

public class NPanelGuildCamp : NGuiBase 
{
	public static NPanelGuildCamp sm_Instance = null;

	// Member Variable..............
	public GameObject m_GuildCampEnhanceGuiPrefab;
	public GameObject	m_SelectBox;
	public NGuildCampTypeGui[] m_CampTypeGui;

	public bool	m_ShotCutEnhance = false;

	// Awake() .. Initialize..
	void Awake() 
	{
		sm_Instance = this;
	}

	// Use this for initialization 
	protected override void Start() 
	{
		base.Start();
		UpdateForcus();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}


	public void UpdateForcus()
	{
		// FormationType_32 is the fallback when no guild or castle data is loaded.
		NFormationType type = NFormationType.FormationType_32;
		if(NGuildInven.sm_Instance != null)
		{
			if(NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst != null)
			{
				type = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetDeckCampType((NGuildGate)NConfigManager.LastGuildGate);
			}
		}

		for(int i=0; i < m_CampTypeGui.Length; i++)
		{
			if(m_CampTypeGui[i] != null)
			{
				// Camp buttons are ordered by formation value, so slot i stands for the formation
				// whose value is i+1 and value 1 selects slot 0. The selection box is reparented
				// as well as moved, so it stays on that button.
				if(i == (int)type-1)
				{
					if(m_SelectBox)
					{
						m_SelectBox.transform.SetParent(m_CampTypeGui[i].transform);
						m_SelectBox.transform.position = m_CampTypeGui[i].transform.position;
					}

					m_CampTypeGui[i].SetSelect(true);
				}

				else
				{
					m_CampTypeGui[i].SetSelect(false);
				}
			}
		}

		// Each camp entry reloads its data after its selection state has been set.
		foreach(NGuildCampTypeGui gc in m_CampTypeGui){
			gc.UpdateCampData();
		}
	}

	public void OnClick_CampType32()
	{
		if(!IsCurrentCampType(NFormationType.FormationType_32))
		{
			string text = string.Format(NUtil.Localize("Message_Guild_FormationChange"), NUtil.Localize("CampType_32_Name"));
			// The change is not sent here. The box gets this panel and the name "SetCampType32",
			// and the localized message shows the target formation's name.
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Guild_FormationChange_Name"), text , this, "SetCampType32", null , string.Empty);
		}
		else
		{
			if(m_ShotCutEnhance)
			{
				// OpenGuildCampEnhance casts this 1 straight to NFormationType, in the same way
				// that UpdateForcus ties slot 0 to value 1.
				OpenGuildCampEnhance(1);
			}
			else{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Camp"), NUtil.Localize("AlreadySelectedCamp"), null , string.Empty);
			}
		}
	}

	public void OnClick_CampType23()
	{
		if(!IsCurrentCampType(NFormationType.FormationType_23))
		{
			string text = string.Format(NUtil.Localize("Message_Guild_FormationChange"), NUtil.Localize("CampType_23_Name"));
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Guild_FormationChange_Name"), text , this, "SetCampType23", null , string.Empty);
		}
		else
		{
			if(m_ShotCutEnhance)
			{
				OpenGuildCampEnhance(2);
			}
			else{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Camp"), NUtil.Localize("AlreadySelectedCamp"), null , string.Empty);
			}
		}
	}

	public void OnClick_CampType41()
	{
		if(!IsCurrentCampType(NFormationType.FormationType_41))
		{
			string text = string.Format(NUtil.Localize("Message_Guild_FormationChange"), NUtil.Localize("CampType_41_Name"));
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Guild_FormationChange_Name"), text , this, "SetCampType41", null , string.Empty);
		}
		else
		{
			if(m_ShotCutEnhance)
			{
				OpenGuildCampEnhance(3);
			}
			else{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Camp"), NUtil.Localize("AlreadySelectedCamp"), null , string.Empty);
			}
		}
	}

	public void OnClick_CampType14()
	{
		if(!IsCurrentCampType(NFormationType.FormationType_14))
		{
			string text = string.Format(NUtil.Localize("Message_Guild_FormationChange"), NUtil.Localize("CampType_14_Name"));
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Guild_FormationChange_Name"), text , this, "SetCampType14", null , string.Empty);
		}
		else
		{
			if(m_ShotCutEnhance)
			{
				OpenGuildCampEnhance(4);
			}
			else{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Camp"), NUtil.Localize("AlreadySelectedCamp"), null , string.Empty);
			}
		}
	}

	/// <summary>
	/// Returns false whenever guild or castle data is missing, so the click handlers then always
	/// ask to change the formation. An unset formation on the gate counts as FormationType_32.
	/// </summary>
	bool IsCurrentCampType(NFormationType campType)
	{

		if(NGuildInven.sm_Instance != null)
		{
			if(NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst != null)
			{
				NFormationType type = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetDeckCampType((NGuildGate)NConfigManager.LastGuildGate);
				if(type == NFormationType.FormationType_None)
				{
					type = NFormationType.FormationType_32;
				}

				if(campType == type)
					return true;
			}
		}

		return false;
	}

	public void SetCampType32()
	{
		// The coroutine runs on the session object, so it keeps running if this panel is closed.
		// This panel is not redrawn here.
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildTroopsFormationChange((NGuildGate)NConfigManager.LastGuildGate, NFormationType.FormationType_32));
	}

	public void SetCampType23()
	{
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildTroopsFormationChange((NGuildGate)NConfigManager.LastGuildGate, NFormationType.FormationType_23));
	}

	public void SetCampType41()
	{
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildTroopsFormationChange((NGuildGate)NConfigManager.LastGuildGate, NFormationType.FormationType_41));
	}

	public void SetCampType14()
	{
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildTroopsFormationChange((NGuildGate)NConfigManager.LastGuildGate, NFormationType.FormationType_14));
	}

	/// <summary>
	/// Does nothing without guild castle data. At or above NConstantsCS.Troops.maxLevel it shows a
	/// max-level message and opens no dialog. Otherwise it pushes the enhance dialog and passes it
	/// the formation and its current level.
	/// </summary>
	public void OpenGuildCampEnhance(int type)
	{
		if(NGuildInven.sm_Instance != null)
		{
			if(NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst != null)
			{
				int lv = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetDeckCampLevel((NFormationType)type);
				if(NConstantsCS.Troops.maxLevel <= lv)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_GuildRf_MaxRfErr_Name"), NUtil.Localize("Message_GuildRf_MaxRfErr"), null , string.Empty);
					return;
				}

				if(NManagerBase.sm_BaseInstance != null)
				{
					GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog(m_GuildCampEnhanceGuiPrefab);
					if(objDlg != null)
					{
						NPanelGuildCampEnhance gui = objDlg.GetComponent<NPanelGuildCampEnhance>();
						if(gui != null)
						{
							gui.SelectCampType((NFormationType)type, lv);
						}
					}
				}
			}
		}
	}
}
