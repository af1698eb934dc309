using UnityEngine;

/// <summary>
/// One currency of the top menu: its amount, and for auto-charged currencies (UseTimeUpdate) the
/// time left to the next charge, taken from the user's WealthInfo of m_WealthType.
/// </summary>
public class NTopMenuWealthInfo : MonoBehaviour
{
	public WealthType m_WealthType = WealthType.None;
	public UILabel m_lbCount;
	public UILabel m_lbTime;

	public bool UseTimeUpdate { get; set; }

	public void UpdateGui(string count)
	{
		if (m_lbCount != null)
			m_lbCount.text = count;
	}

	public void UpdateWealtInfo()
	{
		WealthInfo info = NUserInstance.sm_Instance != null ? NUserInstance.sm_Instance.GetWealthInfo(m_WealthType) : null;
		if (info == null)
			return;

		UpdateGui(info.DisplayCount);
		if (m_lbTime != null)
		{
			m_lbTime.gameObject.SetActive(UseTimeUpdate && info.IsAutoCharge);
			m_lbTime.text = info.DisplayTime;
		}
	}

	void Update()
	{
		if (UseTimeUpdate)
			UpdateWealtInfo();
	}
}
