using UnityEngine;

/// <summary>
/// One row of the guild dungeon creation list: the dungeon's picture, attribute and gold cost.
/// Setting GuildDungeonData redraws the row.
/// </summary>
public class NGuildDungeonCreateObj : MonoBehaviour
{
	public UISprite m_SpDungeon;
	public UISprite m_SpAttribute;
	public UILabel m_TxNeedGold;

	protected NGuildDungeonData m_GuildDungeonData;
	public NGuildDungeonData GuildDungeonData
	{
		get { return m_GuildDungeonData; }
		set { m_GuildDungeonData = value; UpdateGuildDungeonCreateObj(); }
	}

	void UpdateGuildDungeonCreateObj()
	{
		if (m_GuildDungeonData == null) return;

		if (m_SpDungeon != null)
		{
			GameObject atlasObj = AssetLoader.LoadAsset<GameObject>(NDataManager.sm_Instance.FindStringDataMap(m_GuildDungeonData.m_AtlasIndex), true, GameLoad.CachingType.Mortality_LoadStep);
			if (atlasObj != null) m_SpDungeon.atlas = atlasObj.GetComponent<UIAtlas>();
			m_SpDungeon.spriteName = m_GuildDungeonData.m_SpriteName;
		}

		if (m_SpAttribute != null) m_SpAttribute.spriteName = string.Format("elemental_{0}", m_GuildDungeonData.m_Attribute);
		if (m_TxNeedGold != null) m_TxNeedGold.text = NUtil.GetMoneyString(m_GuildDungeonData.m_NeedGold.ToString());
	}
}
