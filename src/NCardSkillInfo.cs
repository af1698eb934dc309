/*
 * Holds one changed skill of a card and converts network skill records into it field by field;
 * ConvertToList builds a new list, skipping null items.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class NCardSkillInfo
{
    public ObscuredULong card_seq = 0;					//카드 시퀀스
    public ObscuredUInt skill_index = 0;				//스킬 인덱스
    public ObscuredByte skill_level = 0;					//스킬 레벨
    
    /// <summary>
    /// Returns an empty list for null input, so callers need no null check.
    /// </summary>
    public static List<NCardSkillInfo> ConvertToList(List<NetCardSkillInfo> netSkillInfoList)
	{
		List<NCardSkillInfo> cardSkillInfoList = new List<NCardSkillInfo>();

		if (netSkillInfoList != null)
		{
			for (int i = 0; i < netSkillInfoList.Count; i++)
			{
				if (netSkillInfoList[i] != null)
				{
					cardSkillInfoList.Add( ConvertToNCardSkillInfo(netSkillInfoList[i]) );
				}
			}
		}

		return cardSkillInfoList;	
	}

	public static NCardSkillInfo ConvertToNCardSkillInfo(NetCardSkillInfo netSkillInfo)
	{
        return new NCardSkillInfo(){
            card_seq = netSkillInfo.card_seq,
            skill_index = netSkillInfo.skill_index,
            skill_level = netSkillInfo.skill_level
        };
	}
}
