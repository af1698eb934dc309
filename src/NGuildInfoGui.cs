using UnityEngine;

/// <summary>
/// The player's own guild panel: NUpdateGuildInfoGui fed with the guild NGuildInven holds, redrawn
/// whenever the guild information changes.
/// </summary>
public class NGuildInfoGui : NUpdateGuildInfoGui
{
	public static NGuildInfoGui sm_Instance = null;

	void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
		// A member entering the guild scene holds only the guild's seq (from the login or
		// GuildMyInfoUpdate): the guild itself is asked for here, and its reply redraws this panel.
		if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild && NGuildInven.sm_Instance.MyGuildInst == null)
			NGuildInven.sm_Instance.Request_GuildInfo(NGuildInven.sm_Instance.GuildSeq);
		UpdateGui_GuildInfomation();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (sm_Instance == this)
			sm_Instance = null;
	}

	public override void UpdateGui_GuildInfomation()
	{
		NGuildInstance myGuild = NGuildInven.sm_Instance != null ? NGuildInven.sm_Instance.MyGuildInst : null;
		_BaseInfo = myGuild != null ? myGuild.BaseInfo : null;
		base.UpdateGui_GuildInfomation();
	}
}
