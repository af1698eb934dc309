using UnityEngine;

/// <summary>
/// Guild search frame: shows the guild found by the last search (NGuildInven.SearchInfo), or the
/// not-found mark. The session refreshes it when a search answer arrives.
/// </summary>
public class NGuildFindFrameGui : NAddScrollViewItem
{
	public static NGuildFindFrameGui sm_Instance = null;

	public GameObject m_objNotFind;

	protected void Awake()
	{
		sm_Instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void UpdateGuildFindFrameGui()
	{
		UnActiveChild();

		NGuildInstance guildInst = NGuildInven.sm_Instance != null ? NGuildInven.sm_Instance.Find_GuildInst(NGuildInven.sm_Instance.SearchInfo) : null;
		if (m_objNotFind != null) m_objNotFind.SetActive(guildInst == null);

		if (guildInst != null)
		{
			GameObject go = AddItemSelf();
			NGuildSRObjectGui script = go != null ? go.GetComponent<NGuildSRObjectGui>() : null;
			if (script != null)
			{
				script.m_GuildInfo = guildInst.BaseInfo;
				script.UpdateGuildSRObjGui();
			}
		}

		ResetPosition();
	}
}
