using UnityEngine;

/// <summary>
/// Banner shown when a hero fires an active skill: the hero's portrait and name, the skill's icon
/// and name, on the user's or the enemy's side. Removes itself after m_LifeTime seconds.
/// </summary>
public class NSkillPresentGui : NGuiBase
{
	public GameObject m_UserObj;
	public GameObject m_EnemyObj;
	public UISprite m_SpCard;
	public UILabel m_TxCardName;
	public UISprite m_SpSkill;
	public UILabel m_TxSkillName;
	public float m_LifeTime = 1.5f;

	protected override void Start()
	{
		base.Start();
		Destroy(gameObject, m_LifeTime);
	}

	public void InitSkillPresentGui(NTeamFlag teamFlag, NCardData cardData, NSkillData skillData)
	{
		if (m_UserObj != null) m_UserObj.SetActive(teamFlag == NTeamFlag.User);
		if (m_EnemyObj != null) m_EnemyObj.SetActive(teamFlag != NTeamFlag.User);

		if (cardData != null)
		{
			if (m_SpCard != null)
			{
				m_SpCard.atlas = cardData.GetCardAtlas();
				m_SpCard.spriteName = cardData.GetCardSpriteName();
			}
			if (m_TxCardName != null) m_TxCardName.text = cardData.GetCardNameNS();
		}

		if (skillData != null)
		{
			if (m_SpSkill != null)
			{
				m_SpSkill.atlas = skillData.GetSkillAtlas();
				m_SpSkill.spriteName = skillData.GetSkillSpriteName();
			}
			if (m_TxSkillName != null) m_TxSkillName.text = skillData.GetSkillName();
		}
	}
}
