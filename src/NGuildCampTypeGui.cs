using UnityEngine;

/// <summary>
/// One formation button of the guild camp panel: the formation's name and its level in the guild
/// castle, and the mark of the selected one.
/// </summary>
public class NGuildCampTypeGui : MonoBehaviour
{
	public NFormationType m_CampType = NFormationType.FormationType_32;
	public UILabel m_TxName;
	public UILabel m_TxLevel;
	public GameObject m_SelectObj;

	public void SetSelect(bool select)
	{
		if (m_SelectObj != null) m_SelectObj.SetActive(select);
	}

	public void UpdateCampData()
	{
		if (m_TxName != null) m_TxName.text = NConstants.GetCampName(m_CampType);

		int level = 0;
		if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst != null)
		{
			level = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetDeckCampLevel(m_CampType);
		}

		if (m_TxLevel != null) m_TxLevel.text = string.Format("Lv.{0}", level);
	}
}
