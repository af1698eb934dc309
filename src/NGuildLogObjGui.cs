/*
 * Turns one guild history record into a single colored log line on a label. History_Data holds
 * comma-separated fields, and Sub_Cd picks how many fields there are, their order and their types,
 * and which localized format string to fill. Assigning a non-null record through GuildHistory
 * redraws the line at once. GetString and GetInt read fields with defaults, so short or missing
 * data gives empty names and zeros rather than errors.
 */
using UnityEngine;

public class NGuildLogObjGui : MonoBehaviour 
{
    public UILabel m_TxLog = null;
    
    /// <summary>
    /// Record shown by this row. It is set only through GuildHistory so that the label stays in
    /// step with it.
    /// </summary>
    protected NetGuildHistory m_GuildHistory = null;

    public NetGuildHistory GuildHistory
    {
        get
        {
            return m_GuildHistory;
        }
        set
        {
            m_GuildHistory = value;

            // Assigning null keeps the old record's text on the label, because no redraw happens.
            if (m_GuildHistory != null)
            {
                UpdateGuildLogObjGui();
            }
        }
    }

	// Use this for initialization
	void Start () 
    {
        
	}


    /// <summary>
    /// Returns 0 when the array is null, the index is past its end, or the field is empty.
    /// Otherwise Convert.ToInt32 parses the field and throws on text that isn't a number. For
    /// example, on fields "Alpha","2" index 1 gives 2 and index 5 gives 0.
    /// </summary>
    private int GetInt(string[] array, int index)
    {
        if (array != null && array.Length > index)
        {
            if (array[index] != null && !string.IsNullOrEmpty(array[index]))
            {
                return System.Convert.ToInt32(array[index]);
            }
        }

        return 0;
    }

    /// <summary>
    /// Same bounds and empty checks as GetInt, but it returns the raw field text, or string.Empty
    /// in place of a missing field.
    /// </summary>
    private string GetString(string[] array, int index)
    {
        if (array != null && array.Length > index)
        {
            if (array[index] != null && !string.IsNullOrEmpty(array[index]))
            {
                return array[index];
            }
        }

        return string.Empty;
    }

    private void UpdateGuildLogObjGui()
    {
        if (m_GuildHistory == null)
            return;

        string[] splitData = null;

        // With no History_Data, splitData stays null, and every GetString or GetInt call below
        // then returns its default.
        if (!string.IsNullOrEmpty(m_GuildHistory.History_Data))
        {
            splitData = m_GuildHistory.History_Data.Split(',' );
        }

        // The date is wrapped in NGUI color codes: orange for the time, then back to white for the
        // text after it.
        string timeString = string.Format("[ffae00]{0}[ffffff]", NUtil.GetDateTimeString(m_GuildHistory.reg_time));
        // The event name is localized by using the Sub_Cd's own text form as the key.
        string subCdString = NUtil.Localize(m_GuildHistory.Sub_Cd.ToString());

        string logMessage = string.Empty;

        switch (m_GuildHistory.Sub_Cd)
        {
            case NGuildHistory.Guild_History_Create:
            case NGuildHistory.Guild_History_Join_Public:
            case NGuildHistory.Guild_History_Secede:
            case NGuildHistory.Guild_History_Member_Deportation:
            // These five codes share one layout. Field 0 is a name, and the format key is "Fomat_"
            // plus the Sub_Cd text, filled with time, event name and that name.
            case NGuildHistory.Guild_History_Join_Req_Accept:
                {
                    string name1 = GetString(splitData, 0);
                    string fomat = string.Format("Fomat_{0}", m_GuildHistory.Sub_Cd.ToString());
                    logMessage = string.Format(NUtil.Localize(fomat), timeString, subCdString, name1);
                }
                break;
            case NGuildHistory.Guild_History_Member_Grade_Change:
                {
                    string name1 = GetString(splitData, 0);
                    // Field 1 is cast to NGuildGrade, and the label key is built from the enum's
                    // text. A number with no named member turns into its digits, giving a key like
                    // "Label_Guild_9".
                    int iValue = GetInt(splitData, 1);
                    NGuildGrade guildGrade = (NGuildGrade)iValue;

                    logMessage = string.Format(NUtil.Localize("Fomat_Guild_History_Member_Grade_Change"), timeString, subCdString, name1, NUtil.Localize("Label_Guild_" + guildGrade.ToString()));
                }
                break;
            // Fields are sender name, guild name and an integer amount. For example,
            // "Alpha,Beta,500" fills the format with Alpha, Beta and 500.
            case NGuildHistory.Guild_History_Gold_Send:
                {
                    string name1 = GetString(splitData, 0);
                    string guildName = GetString(splitData, 1);
                    int iValue2 = GetInt(splitData, 2);
                    logMessage = string.Format(NUtil.Localize("Fomat_Guild_History_Gold_Send"), timeString, subCdString, name1, guildName, iValue2);
                }
                break;
            case NGuildHistory.Guild_History_Lab_Research:
                {
                    string nickName = GetString(splitData, 0);
                    int itemIndex = GetInt(splitData, 1);
                    // Field 1 is cast to NGuildLaboratory, and the lab's display name comes from
                    // the "GuildLaboratory_" key for that member.
                    NGuildLaboratory guildLaboratory = (NGuildLaboratory)itemIndex;
                    int plusLevel = GetInt(splitData, 2);
                    string labName = NUtil.Localize(string.Format("GuildLaboratory_{0}", guildLaboratory.ToString()));

                    // Here the plus level comes before the lab name in the arguments, while the
                    // assist case passes them in the other order. Each localized format's
                    // placeholders must match its own order.
                    logMessage = string.Format(NUtil.Localize("Fomat_Guild_History_Lab_Start"), timeString, subCdString, nickName, plusLevel, labName);
                }
                break;
            case NGuildHistory.Guild_Histroy_Lab_Research_Assist:
                {
                    string nickName = GetString(splitData, 0);
                    int itemIndex = GetInt(splitData, 1);
                    NGuildLaboratory guildLaboratory = (NGuildLaboratory)itemIndex;
                    int plusLevel = GetInt(splitData, 2);
                    string labName = NUtil.Localize(string.Format("GuildLaboratory_{0}", guildLaboratory.ToString()));

                    logMessage = string.Format(NUtil.Localize("Fomat_Guild_History_Lab_Assist"), timeString, subCdString, nickName, labName, plusLevel);
                }
                break;
            // Clear records carry no player name, so the lab index and plus level start at field
            // 0.
            case NGuildHistory.Guild_History_Lab_Research_Clear:
                {
                    int itemIndex = GetInt(splitData, 0);
                    NGuildLaboratory guildLaboratory = (NGuildLaboratory)itemIndex;
                    int plusLevel = GetInt(splitData, 1);
                    string labName = NUtil.Localize(string.Format("GuildLaboratory_{0}", guildLaboratory.ToString()));

                    logMessage = string.Format(NUtil.Localize("Fomat_Guild_History_Lab_Clear"), timeString, subCdString, plusLevel, labName);
                }
                break;
            // Field 1 is a skill data id, not an enum. Its name is looked up through NDataManager
            // and stays empty if the manager or the data entry is absent.
            case NGuildHistory.Guild_History_Skill_Research:
                {
                    string nickName = GetString(splitData, 0);
                    int skillDataId = GetInt(splitData, 1);
                    int plusLevel = GetInt(splitData, 2);
                    string skillName = string.Empty;

                    if (NDataManager.sm_Instance != null) 
                    {
                        NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData(skillDataId);

                        if (skillData != null)
                        {
                            skillName = NUtil.Localize(string.Format("LAB_SKILL_{0}", skillData.m_GuildSkillType.ToString()));
                        }
                    }

                    logMessage = string.Format(NUtil.Localize("Fomat_Guild_History_Skill_Start"), timeString, subCdString, nickName, plusLevel, skillName);
                }
                break;
            case NGuildHistory.Guild_Histroy_Skill_Research_Assist:
                {
                    string nickName = GetString(splitData, 0);
                    int skillDataId = GetInt(splitData, 1);
                    int plusLevel = GetInt(splitData, 2);
                    string skillName = string.Empty;

                    if (NDataManager.sm_Instance != null)
                    {
                        NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData(skillDataId);

                        if (skillData != null)
                        {
                            skillName = NUtil.Localize(string.Format("LAB_SKILL_{0}", skillData.m_GuildSkillType.ToString()));
                        }
                    }

                    logMessage = string.Format(NUtil.Localize("Fomat_Guild_History_Skill_Assist"), timeString, subCdString, nickName, skillName, plusLevel);
                }
                break;
            // Like the lab clear case, the fields start at 0 with the skill data id and then the
            // plus level.
            case NGuildHistory.Guild_History_Skill_Research_Clear:
                {
                    int skillDataId = GetInt(splitData, 0);
                    int plusLevel = GetInt(splitData, 1);
                    string skillName = string.Empty;

                    if (NDataManager.sm_Instance != null)
                    {
                        NGuildSkillData skillData = NDataManager.sm_Instance.FindGuildSkillData(skillDataId);

                        if (skillData != null)
                        {
                            skillName = NUtil.Localize(string.Format("LAB_SKILL_{0}", skillData.m_GuildSkillType.ToString()));
                        }
                    }

                    logMessage = string.Format(NUtil.Localize("Fomat_Guild_History_Skill_Clear"), timeString, subCdString, plusLevel, skillName);
                }
                break;
            default:
                // Unlisted codes show only the time and the event name highlighted, and they
                // ignore History_Data.
                logMessage = string.Format("{0} [ffae00]{1}[ffffff]", timeString, subCdString);
                break;
        }

        if (m_TxLog != null)
        {
            UIWidget uiWidget = this.GetComponent<UIWidget>();

            if (uiWidget != null)
            {
                // The label's overflow width is matched to this row's widget width before the text
                // is set, so the new text is laid out against the row's current width.
                m_TxLog.overflowWidth = uiWidget.width;
            }

            m_TxLog.text = logMessage;
        }
    }

    /// <summary>
    /// Splits "name,number" into its parts. A missing or unparsable number leaves iValue at 0,
    /// because TryParse writes 0 when it fails. For example, "Alpha,3" gives Alpha and 3, and
    /// "Alpha,x" gives Alpha and 0.
    /// </summary>
    void SplitHistoryData(string str, out string name1, out int iValue)
    {
        name1 = string.Empty;
        iValue = 0;
        string[] splitData = str.Split(',');

        if (splitData.Length > 0)
        {
            name1 = splitData[0];
        }
        if (splitData.Length > 1)
        {
            int.TryParse(splitData[1], out iValue);
        }
    }

    /// <summary>
    /// Three-field form "name,name,number" with the same defaults. For example, "A,B,500" gives A,
    /// B and 500, and "A" gives A, an empty second name and 0.
    /// </summary>
    void SplitHistoryData(string str, out string name1, out string name2, out int iValue)
    {
        name1 = string.Empty;
        name2 = string.Empty;
        iValue = 0;
        string[] splitData = str.Split(',');

        if (splitData.Length > 0)
        {
            name1 = splitData[0];
        }
        if (splitData.Length > 1)
        {
            name2 = splitData[1];
        }
        if (splitData.Length > 2)
        {
            int.TryParse(splitData[2], out iValue);
        }
    }
}
