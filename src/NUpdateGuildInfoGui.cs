/*
 * Fills guild information widgets from _BaseInfo: mark, name, notice, intro, master, funds, tax
 * ratio, points, join type, level, progress, rank, war step and tier. Every widget is optional and
 * null-checked, so a prefab can wire any subset. When _BaseInfo is null, each wired widget shows a
 * placeholder, and the tier values fall back to an LP of 0.
 */
using UnityEngine;

public class NUpdateGuildInfoGui : NGuiBase
{
    /// <summary>
    /// Chooses whether the name label shows only the name or prefixes it with the guild level.
    /// </summary>
    public enum NameType
    {
        OnlyName = 0,
        LvName = 1,
    }

	/// <summary>
	/// Assigned by code rather than the inspector. UpdateGui_GuildInfomation must be called after
	/// setting it, because nothing refreshes the widgets on its own.
	/// </summary>
	[HideInInspector]
    public NetGuildInfo _BaseInfo = null;

    public NGuildMark m_Mark = null;

    public NameType   m_NameType = NameType.OnlyName;
    public UILabel     m_GuildName = null;
    public UILabel     m_GuildNotice = null;
    public UILabel     m_GuildIntro = null;
    public UILabel     m_GuildMaster = null;
    public UILabel     m_GuildGold = null;
    public UILabel     m_GuildTaxRatio = null;
    public UILabel     m_GuildPoint = null;

    public UILabel     m_GuildLevel = null;
    public UILabel     m_LevelPercent = null;
    public UISlider    m_GuildLevelSlider = null;

    public UILabel     m_GuildRank = null;

    public GameObject  m_GuildPublic = null;
    public GameObject  m_GuildPrivate = null;

    public UILabel     m_GuildWarStep = null;

	public UILabel     m_TxGuildTier = null;
	public UILabel     m_TxGuildTierPoint = null;
	public UISprite    m_GuildTierEmblem = null;
	public UILabel     m_GuildTireNum = null;

	// 길드전 연관성 장착
	public Tier GuildTire
	{
		// Tier looked up from the guild war LP, using 0 when no info is set.
		get { return NDataManager.FindPvpTierByLP(_BaseInfo != null ?_BaseInfo.guild_war_lp : 0); }
	}

	public uint GuildTirePoint
	{
		get { return ( _BaseInfo != null ? _BaseInfo.guild_war_lp : 0 ); }
	}


    protected virtual void Start()
    {
    }

	/// <summary>
	/// Virtual so that subclasses can add or replace widget updates. Each block below writes one
	/// widget only if it is assigned.
	/// </summary>
	public virtual void UpdateGui_GuildInfomation()
    {
        if (m_Mark != null)
        {
            // The mark is hidden when there is no guild info.
            m_Mark.gameObject.SetActive(_BaseInfo != null);

            if (_BaseInfo != null)
            {
                string[] layerStrings = null;

                // Mark layer names are resolved only if NGuildInven exists. Otherwise
                // InitGuildMark receives null.
                if(NGuildInven.sm_Instance != null)
                {
                    layerStrings = new string[2];
                    layerStrings[0] = NGuildInven.sm_Instance.GetGuildMarkFrame(_BaseInfo.guild_mark_layer1);
                    layerStrings[1] = NGuildInven.sm_Instance.GetGuildMarkSymbol(_BaseInfo.guild_mark_layer2);
                }

                m_Mark.InitGuildMark(layerStrings);
            }
        }

        //이름
        if (m_GuildName)
        {
            string guildName = string.Empty;

            if (m_NameType == NameType.OnlyName)
            {
                guildName = _BaseInfo != null ? _BaseInfo.guild_name : NUtil.Localize("길드 없음");
            }
            else
            {
                // Level-name mode. For example, a guild at level 5 named "A" shows "Lv.5 A".
                guildName = _BaseInfo != null ? string.Format("Lv.{0} {1}", NDataManager.GetGuildLevel(_BaseInfo.guild_exp), _BaseInfo.guild_name) : NUtil.Localize("길드 없음");
            }

            m_GuildName.text = guildName;
        }

        //공지사항
        if (m_GuildNotice)
        {
            if (_BaseInfo != null)
            {
                if (string.IsNullOrEmpty(_BaseInfo.guild_notice))
                {
                    m_GuildNotice.text = NUtil.Localize("Message_Guild_NoNotice");
                }
                else
                {
                    m_GuildNotice.text = _BaseInfo.guild_notice;
                }
            }
            else
            {
                m_GuildNotice.text = NUtil.Localize("Message_Guild_NoNotice");
            }
        }

        //소개
        if (m_GuildIntro)
        {
            if (_BaseInfo != null)
            {
                if (string.IsNullOrEmpty(_BaseInfo.guild_intro))
                {
                    m_GuildIntro.text = NUtil.Localize("Message_Guild_NoIntro");
                }
                else
                {
                    m_GuildIntro.text = _BaseInfo.guild_intro;
                }
            }
            else
            {
                m_GuildIntro.text = NUtil.Localize("Message_Guild_NoIntro");
            }
        }

        //길드 마스터 이름
        if (m_GuildMaster)
        {
            m_GuildMaster.text = _BaseInfo != null ? _BaseInfo.guild_master_nickname : "-";
        }

        //길드 자금
        if (m_GuildGold)
        {
            m_GuildGold.text = _BaseInfo != null ? _BaseInfo.guild_gold.ToString() : "-";
        }

        //징수액
        if (m_GuildTaxRatio)
        {
            m_GuildTaxRatio.text = _BaseInfo != null ? string.Format("{0}%", _BaseInfo.guild_taxratio) : "-%";
        }

        //길드 결속력
        if (m_GuildPoint)
        {
            m_GuildPoint.text = _BaseInfo != null ? _BaseInfo.rank_point.ToString() : "0";
        }


        //가입 형태.
        bool isPublic = (_BaseInfo != null && _BaseInfo.guild_autoreg > 0) ? true : false;

        if (m_GuildPublic)
        {
            m_GuildPublic.SetActive(isPublic);
        }

        if (m_GuildPrivate)
        {
            m_GuildPrivate.SetActive(!isPublic);
        }

        //길드 레벨
        if (m_GuildLevel != null)
        {
            if (_BaseInfo != null)
            {
                m_GuildLevel.text = string.Format("Lv.{0}", NDataManager.GetGuildLevel(_BaseInfo.guild_exp));
            }
            else
            {
                m_GuildLevel.text = string.Empty;
            }
        }

        //길드 순위
        if (m_GuildRank != null)
        {
            if (_BaseInfo != null)
            {
                // A rank of 0 or less shows "NEW" instead of a number.
                if (_BaseInfo.rank > 0)
                {
                    m_GuildRank.text = string.Format("{0} 위", _BaseInfo.rank);
                }
                else
                {
                    m_GuildRank.text = "NEW";
                }
            }
            else
            {
                m_GuildRank.text = string.Empty;
            }
        }

        // 길드 레벨 진행도.
        float percent = 0f;

        // The fraction is experience gained since the current level's threshold over the gap to
        // the next level. For example, thresholds of 1000 and 1500 with guild_exp 1200 give
        // 200/500 = 0.4, which the label shows as "40%". Without info, the fraction stays 0.
        if (_BaseInfo != null)
        {
            int curLevel = NDataManager.GetGuildLevel(_BaseInfo.guild_exp);
            uint curExp = NDataManager.GetGuildLevelExp(curLevel);
            uint nextExp = NDataManager.GetGuildLevelExp(curLevel + 1);

            uint maxExp = nextExp - curExp;
            uint curGuildExp = (uint)_BaseInfo.guild_exp - curExp;
            percent = curGuildExp / (float)maxExp;
        }

        if (m_GuildLevelSlider != null)
        {
            m_GuildLevelSlider.value = percent;
        }

        if (m_LevelPercent != null)
        {
            // The clamp keeps the label within 0 to 100% even if the fraction falls outside 0 to
            // 1.
            int iPercent = Mathf.Clamp(Mathf.RoundToInt(percent * 100), 0, 100);
            m_LevelPercent.text = string.Format("{0}%", iPercent); ;
        }
        //길드전 참여 단계 표시.
        if (m_GuildWarStep != null)
        {
            //기본 '길드전 참여 단계'는 '참여 안함'으로 입니다.
            m_GuildWarStep.text = (_BaseInfo != null) ? NUtil.Localize("GuildWar_" + _BaseInfo.guild_war_state) : string.Empty;
        }



		// Tier and tier group are computed even without info, from an LP of 0.
		Tier tire		 = NDataManager.FindPvpTierByLP(GuildTirePoint);
		TierGroup tireGroup = NDataManager.FindPvpTierGroupByLP((_BaseInfo != null ? _BaseInfo.guild_war_lp : 0));


		// 길드 연관성 8단계.
		if (m_TxGuildTier != null)
		{
			m_TxGuildTier.text = NUtil.Localize(string.Format("TierGroup_{0}", tireGroup));
		}

		// 길드 연관성 포인트.
		if(m_TxGuildTierPoint !=null)
		{
			m_TxGuildTierPoint.text = GuildTirePoint.ToString();
		}

		// 멀리서 보였을 때 연관성 단계 표시.
		if (m_GuildTireNum != null)
		{
			// A tier number of 0 hides the label.
			int iValue = NPvpInfo.ConvertTierNum(tire);
			m_GuildTireNum.gameObject.SetActive((iValue == 0) ? false : true);
			m_GuildTireNum.text = iValue.ToString();
		}

		// 현재 길드의 단계 명.
		string spriteName = string.Empty;
		string labelName = string.Empty;
		// Both the sprite name and the label name are produced, but only the sprite name is
		// applied, to the emblem.
		NPvpInfo.GetTierNames(tireGroup, tire, out spriteName, out labelName);

		// 연관성 엠블렘.
		if (m_GuildTierEmblem != null)
		{
			m_GuildTierEmblem.spriteName = spriteName;
		}


	}
}
