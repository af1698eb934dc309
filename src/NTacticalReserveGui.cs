using UnityEngine;

/// <summary>
/// The marker over a hero with a pending order: the icon of its first reserved skill, or the move
/// mark while it is moving.
/// </summary>
public class NTacticalReserveGui : NGuiAttachment
{
	public UISprite m_SpSkill;
	public GameObject m_MoveObj;

	public void InitTacticalReserve(NPlayer player)
	{
		m_AttachObj = player.gameObject;
		NSkillData skillData = player.m_Ai.SkillReserveInfoList.Count > 0 ? player.m_Ai.SkillReserveInfoList[0].m_ReserveSkillData : null;
		if (m_SpSkill != null)
		{
			m_SpSkill.gameObject.SetActive(skillData != null);
			if (skillData != null)
			{
				m_SpSkill.atlas = skillData.GetSkillAtlas();
				m_SpSkill.spriteName = skillData.GetSkillSpriteName();
			}
		}
		if (m_MoveObj != null)
			m_MoveObj.SetActive(skillData == null);
	}
}
