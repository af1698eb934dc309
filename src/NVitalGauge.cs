using UnityEngine;

/// <summary>
/// Hp, mana and buff gauge of one player (m_AttachPlayer), refreshed every frame: the bars
/// show the current share of the player's totals, the buff icons one per active buff, and the
/// whole gauge (m_ActiveBar) only while the player is in play.
/// </summary>
public class NVitalGauge : MonoBehaviour
{
	[HideInInspector]
	public NPlayer m_AttachPlayer = null;
	public NPlayer AttachPlayer { get { return m_AttachPlayer; } }

	public GameObject m_ActiveBar;
	public UIProgressBar m_HpBar;
	public UIProgressBar m_ManaBar;
	public GameObject[] m_BuffIconList;
	public UILabel m_LbLevel;
	public UISprite[] m_SpSkillEnableList;

	protected virtual void Start()
	{
	}

	public virtual void Update()
	{
		UpdateActiveBar();
		UpdateHpBar();
		UpdateManaBar();
		UpdateBuffBar();
	}

	public void SetAttachPlayer(NPlayer player)
	{
		m_AttachPlayer = player;
		UpdateLevel();
	}

	public void UpdateActiveBar()
	{
		if (m_ActiveBar == null)
			return;
		bool active = m_AttachPlayer != null && m_AttachPlayer.m_PlayerState == NPlayerState.Enable;
		if (m_ActiveBar.activeSelf != active)
			m_ActiveBar.SetActive(active);
	}

	public void UpdateHpBar()
	{
		if (m_HpBar == null || m_AttachPlayer == null || m_AttachPlayer.m_Ability == null)
			return;
		int max = m_AttachPlayer.m_Ability.GetTotalLifeMax(null);
		m_HpBar.value = max > 0 ? (float)m_AttachPlayer.m_Ability.Hp / max : 0f;
	}

	public void UpdateManaBar()
	{
		if (m_ManaBar == null || m_AttachPlayer == null || m_AttachPlayer.m_Ability == null)
			return;
		int max = m_AttachPlayer.m_Ability.GetTotalManaMax(null);
		m_ManaBar.value = max > 0 ? (float)m_AttachPlayer.m_Ability.Mana / max : 0f;
	}

	public void UpdateBuffBar()
	{
		if (m_BuffIconList == null)
			return;
		int count = 0;
		if (m_AttachPlayer != null && m_AttachPlayer.m_Ability != null && m_AttachPlayer.m_Ability.BuffInstList != null)
			count = m_AttachPlayer.m_Ability.BuffInstList.Count;
		for (int i = 0; i < m_BuffIconList.Length; i++)
		{
			if (m_BuffIconList[i] != null && m_BuffIconList[i].activeSelf != (i < count))
				m_BuffIconList[i].SetActive(i < count);
		}
	}

	public void UpdateLevel()
	{
		if (m_LbLevel != null && m_AttachPlayer != null && m_AttachPlayer.CardInst != null)
			m_LbLevel.text = NEncoder.Int32ToStr(m_AttachPlayer.CardInst.Level);
	}
}
