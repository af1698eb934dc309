using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 업적 정보확인 UI
/// </summary>
public class NAchieveNoticeDlgGui : NGuiBase
{
	public static NAchieveNoticeDlgGui sm_Instance = null;

	public UILabel m_NpcName = null;
	public UILabel m_NpcTalk = null;
	public GameObject m_AchieveButton;
	public GameObject m_PostButton = null;

	#region // NPC
	public string[] m_NpcPaths = null;
	public string[] m_NpcNames = null;
	public GameObject m_NpcContainer = null;
	private ushort m_NpcIndex = 0;
	#endregion			// NPC
	
	/// <summary>
	/// Returns false when no achievement inventory exists. If the dialog is already open it is only
	/// refreshed, so a second copy is never pushed.
	/// </summary>
	public static bool PushAchieveNoticeDlg()
	{
		if (NAchieveInven.sm_Instance == null)
		{
			return false;
		}
		
		if (sm_Instance != null)
		{
			sm_Instance.RefreshGui();
			return true;
		}
		
		if (NManagerBase.sm_BaseInstance != null)
		{
			GameObject diag = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/achievement/NAchievementNoticeDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	protected void Awake()
	{
		sm_Instance = this;
	}

	/// <summary>
	/// OnDestroy is called when this object is destroy.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	/// <summary>
	/// This function is called when the object become enabled and active.
	/// </summary>
	protected void OnEnable()
	{
		// Each time the dialog is enabled, both buttons are hidden and the talk text is cleared
		// before the NPC is rebuilt.
		this.InitGui();
		this.RefreshGui();
	}

	public void InitGui()
	{
		if (m_AchieveButton != null)
			m_AchieveButton.SetActive(false);

		if (m_PostButton != null)
			m_PostButton.SetActive(false);

		if (m_NpcTalk != null)
		{
			m_NpcTalk.text = string.Empty;
		}
	}

	public void RefreshGui(bool NpcBuild = true)
	{
		if (NpcBuild)
			StartCoroutine(SetNpc());

		UpdateGui();
	}

	#region // NPC

	/// <summary>
	/// 토크아웃 종류에 따른 NPC Build 작업을 담당한다.
	/// </summary>
	IEnumerator SetNpc()
	{
		// Npc Container Object 가 있다면 기존에 있는 내용 Object 는 모두 지워준다.
		if (m_NpcContainer != null)
		{
			for (int i = 0; i < m_NpcContainer.transform.childCount; ++i)
			{
				Transform tr = m_NpcContainer.transform.GetChild(i);
				// Destroy only takes effect at the end of the frame, so the children are still
				// counted until then.
				GameObject.Destroy(tr.gameObject);
			}

			// Detaching removes the old children from the container straight away, so the new NPC
			// is its only child.
			m_NpcContainer.transform.DetachChildren();
		}

		// 이미지 경로가 있다면 Npc 를 Build 한다.
		if (m_NpcPaths != null && m_NpcIndex < m_NpcPaths.Length && 
			string.IsNullOrEmpty(m_NpcPaths[m_NpcIndex]) == false)
		{
			GameObject inst = null;
			GameObject npc_prefab = null;
			// This waits for the load to finish. The callback fills npc_prefab, and if it stays
			// null no NPC is created.
			yield return StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>(m_NpcPaths[m_NpcIndex], result => npc_prefab = result, false, true, GameLoad.CachingType.Mortality_LoadStep));
			if (npc_prefab != null)
			{
				inst = GameObject.Instantiate(npc_prefab);
			}

			if (m_NpcContainer != null && inst != null)
			{
				inst.transform.parent = m_NpcContainer.transform;
				inst.transform.localPosition = Vector3.zero;

				// NPC SCALE은 모두 230으로 통합
				inst.transform.localScale = new Vector3(230f, 230f);
				inst.layer = m_NpcContainer.layer;
			}	
		}

		// 이름 UILabel 이 있다면 이름을 변경해준다.
		if (m_NpcName != null)
		{
			string talk = string.Empty;

			if (m_NpcNames != null && m_NpcIndex < m_NpcNames.Length && 
				string.IsNullOrEmpty(m_NpcNames[m_NpcIndex]) == false)
			{
				talk = m_NpcNames[m_NpcIndex];
			}

			// When the index has no name, the empty string is localized, so the label is still
			// overwritten.
			m_NpcName.text = NUtil.Localize(talk);
		}
	}
	#endregion			// NPC

	void UpdateGui()
	{
		string display_text = "";
		bool isAchieve_button = true;
	}

	private void NoticeStepClear()
	{
	}

	// 서신으로 돌아가기
	public void OnClick_Post()
	{
		NoticeStepClear();
		OnClick_Close();
		// The notice closes before the post dialog opens.
		OpenPostDlg();
	}
	
	// 업적 확인하러 가기
	public void OnClick_Achieve()
	{
		NoticeStepClear();
		OnClick_Close();
		
		if (NManagerBase.sm_BaseInstance != null)
		{
			GameObject diag = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/achievement/NAchievementDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
		}
	}

	public void OnClick_Ok()
	{
		NoticeStepClear();
		// The open notice closes. Otherwise the notice is pushed again, and it closes when
		// that is not possible.
		if (sm_Instance == this || PushAchieveNoticeDlg() == false)
		{
			OnClick_Close();
		}
	}
}
