using UnityEngine;

/// <summary>
/// One skill button of the tactical action menu: shows the skill's icon and, when clicked, makes it
/// the tactical system's chosen skill for the player.
/// </summary>
public class NTacticalActionGui : MonoBehaviour
{
	public UISprite m_SpSkill;

	public NPlayer Player { get; private set; }
	public NSkillData SkillData { get; private set; }

	public void InitTacticalAction(NPlayer player, NSkillData skillData)
	{
		Player = player;
		SkillData = skillData;
		if (m_SpSkill != null && skillData != null)
		{
			m_SpSkill.atlas = skillData.GetSkillAtlas();
			m_SpSkill.spriteName = skillData.GetSkillSpriteName();
		}
	}

	public void OnClick_TacticalAction()
	{
		if (NTacticalSystemGui.sm_Instance != null && SkillData != null)
			NTacticalSystemGui.sm_Instance.OpenTacticalModeForSkill(SkillData);
	}
}
