using UnityEngine;

/// <summary>
/// Hero enhance result: the enhanced hero with its new enhance level, and the heroes used up as
/// materials.
/// </summary>
public class NEnhanceResultDlg : NGuiBase
{
	public static NEnhanceResultDlg sm_Instance = null;

	public NUpdateCardInstInfo m_CardInfo = null;
	public UILabel m_lbEnhance = null;
	public NUpdateCardInstInfo[] m_MatInfos = null;

	public void Awake()
	{
		sm_Instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void UpdateGui(NCardInstance[] materials)
	{
		NCardInstance owner = NHeroEnhanceGui.sm_Instance != null ? NHeroEnhanceGui.sm_Instance.m_OwnerCard : null;
		if (m_CardInfo != null)
			m_CardInfo.Card_Inst = owner;

		if (m_lbEnhance != null && owner != null)
			m_lbEnhance.text = string.Format("+{0}", owner.GetCardEnhance());

		if (m_MatInfos == null)
			return;

		// Slots beyond the materials used are hidden.
		for (int i = 0; i < m_MatInfos.Length; ++i)
		{
			if (m_MatInfos[i] == null)
				continue;

			bool show = materials != null && i < materials.Length && materials[i] != null;
			m_MatInfos[i].gameObject.SetActive(show);
			if (show)
				m_MatInfos[i].Card_Inst = materials[i];
		}
	}
}
