using UnityEngine;

/// <summary>
/// Skills of the card chosen on the special compose screen: a player is built from the card's data
/// and each skill the card has, from its first active skill to its leader skill, fills the next row.
/// </summary>
public class NUpdateHeroSkillInfoDlg : NGuiBase
{
	public NPlayer m_Player;
	public NUpdateSkillInfo[] m_SkillInfoList;

	protected override void Start()
	{
		base.Start();

		NCardInstance cardInst = new NCardInstance(NSceneHeroSpecialComposeGui.sm_Instance.SelectCardData);
		m_Player.BuildPlayerNoModel(cardInst);

		// Rows left over when the card has fewer skills are hidden.
		int row = 0;
		for (NSKillInstType type = NSKillInstType.Skill_Active1; type <= NSKillInstType.Skill_Leader; ++type)
		{
			NSkillInstance skillInst = cardInst.GetSkillInst(type);
			if (skillInst == null || row >= m_SkillInfoList.Length)
				continue;

			m_SkillInfoList[row].Player = m_Player;
			m_SkillInfoList[row].Skill_Inst = skillInst;
			++row;
		}

		for (; row < m_SkillInfoList.Length; ++row)
			m_SkillInfoList[row].gameObject.SetActive(false);
	}
}
