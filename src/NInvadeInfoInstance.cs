/*
 * Holds one player's invasion setup: identity and guild fields, the master card, troops, formation
 * choices with their levels, and weapon lists. GetFormation picks a troop's formation, and
 * GetFormationLevel reads the stored level for that formation. CreateDefenceToolCardInstance turns
 * the weapon placed in a troop slot into a card instance. It joins WeaponTroopList placement
 * entries with WeaponList entries on weapon_idx. ExistMatchInfo reports whether player data is
 * loaded, judged only by the nickname.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NInvadeInfoInstance
{
    // Master Card
    public NCardInstance m_MasterInst;
    // TroopDic
    public NTroopDic m_TroopDic;
    public ulong m_UserSeq;
    public string m_Nick_name;
    public string m_Last_Nick_name;
    public uint m_UserExp;
    public uint m_UserSkill;
    public string m_Guild_name;
    public List<NetGuildSkillSimpleInfo> m_GuildSkillInfoList;
    public uint m_GoldOreCount;
    public NFormationType m_Fmt_1;
    public NFormationType m_Fmt_2;
    public NFormationType m_Fmt_3;
    public byte m_Fmt_32_level;
    public byte m_Fmt_23_level;
    public byte m_Fmt_41_level;
    public byte m_Fmt_14_level;

    private List<NetInvadeWeapon> m_WeaponList;
    public List<NetInvadeWeapon> WeaponList
    {
        get { return m_WeaponList; }
        set { m_WeaponList = value; }
    }

    private List<NetInvadeWeaponTroop> m_WeaponTroopList;
    public List<NetInvadeWeaponTroop> WeaponTroopList
    {
        get { return m_WeaponTroopList; }
        set { m_WeaponTroopList = value; }
    }


    /// <summary>
    /// Only the troop dictionary is created here. Both weapon lists stay null until assigned, which
    /// the methods below check for.
    /// </summary>
    public NInvadeInfoInstance()
    {
        m_TroopDic = new NTroopDic();
    }

    /// <summary>
    /// Only the troop dictionary, names, experience and guild name are reset; formations, levels,
    /// weapon lists and gold ore keep their values. Because the nickname is emptied, ExistMatchInfo
    /// returns false afterwards.
    /// </summary>
    public void Clear()
    {
        m_TroopDic.Clear();
        m_Nick_name = string.Empty;
        m_Last_Nick_name = string.Empty;
        m_UserExp = 0;
        m_Guild_name = string.Empty;
    }

    public bool ExistMatchInfo()
    {
        if (string.IsNullOrEmpty(m_Nick_name))
            return false;

        return true;
    }

    public NFormationType GetFormation(NTroopsNo troopsNo)
    {
        NFormationType fmt = NFormationType.FormationType_32;
        switch (troopsNo)
        {
            case NTroopsNo.TroopsNo_1:
                fmt = m_Fmt_1;
                break;
            case NTroopsNo.TroopsNo_2:
                fmt = m_Fmt_2;
                break;
            case NTroopsNo.TroopsNo_3:
                fmt = m_Fmt_3;
                break;
        }

        // A troop number outside 1 to 3, or a stored formation equal to the enum's zero value,
        // falls back to FormationType_32.
        if (fmt == default(NFormationType))
            fmt = NFormationType.FormationType_32;

        return fmt;
    }

    public byte GetFormationLevel(NFormationType fmt)
    {
        // Any formation without its own level field returns 0.
        byte    level = 0;
        switch (fmt)
        {
            case NFormationType.FormationType_32:
                level = m_Fmt_32_level;
                break;
            case NFormationType.FormationType_23:
                level = m_Fmt_23_level;
                break;
            case NFormationType.FormationType_41:
                level = m_Fmt_41_level;
                break;
            case NFormationType.FormationType_14:
                level = m_Fmt_14_level;
                break;
        }

        return  level;
    }

    public NCardInstance CreateDefenceToolCardInstance(NTroopsNo troopsNo, byte slot)
    {
        if (m_WeaponTroopList == null)
            return null;

        for (int i = 0; i < m_WeaponTroopList.Count; i++)
        {
            var weaponInfo = m_WeaponTroopList[i];
            if (weaponInfo == null)
                continue;

            // Entries are matched on both troop number and slot. An unknown weapon_idx breaks out
            // of the loop and returns null instead of trying later entries.
            if (weaponInfo.troop_num == (int)troopsNo && weaponInfo.troop_slot == slot)
            {
                var defenceToolData = NDataManager.sm_Instance.FindInvadeDefenceToolData((int)weaponInfo.weapon_idx);
                if (defenceToolData != null)
                {
                    NetInvadeWeapon invadeWeapon = null;
                    if (WeaponList != null)
                    {
                        // The placement entry only names the weapon. Its evolve, level and
                        // enhancement come from the matching WeaponList entry, which may be
                        // absent.
                        invadeWeapon = WeaponList.Find(s => { return s.weapon_idx == weaponInfo.weapon_idx; });
                    }

                    int defenceToolGroup = defenceToolData.CardGroup;

                    NCardData cardData = null;
                    if (invadeWeapon != null)
                    {
                        // The evolved card index is the tool's base card index plus evolve; for
                        // example, base 5000 with evolve 2 looks up 5002. If that card is missing
                        // or belongs to another card group, the tool's own base CardData is used.
                        cardData = NDataManager.sm_Instance.FindCardData(defenceToolData.m_CardIndex + invadeWeapon.evolve);
                        if (cardData != null && cardData.m_CardGroup != defenceToolGroup)
                        {
                            cardData = defenceToolData.CardData;
                        }
                    }

                    if (cardData == null)
                        cardData = defenceToolData.CardData;

                    NCardInstance cardInstance = new NCardInstance(cardData);
                    if (cardInstance != null)
                    {
                        // Unity's integer Random.Range excludes its maximum, so the sequence
                        // number is at most Int16.MaxValue - 1 plus the slot.
                        cardInstance.Card_Seq = (UInt64)(UnityEngine.Random.Range(0, Int16.MaxValue) + slot); //아무거나 넣어서,,, 복사본을 만듬
                        // The deck slot position is the troop slot shifted by 3; for example, slot
                        // 0 becomes position 3.
                        cardInstance.SetDeckSlotPos(TroopType.Troop_Invade, troopsNo, (byte)(slot + 3));

                        // 레벨
                        if (invadeWeapon != null)
                        {
                            // Without a matching WeaponList entry, the card keeps the level and
                            // enhancement that NCardInstance starts with.
                            cardInstance.Level = invadeWeapon.lv;
                            cardInstance.SetEnchance(invadeWeapon.enhance);
                        }

                        return cardInstance;
                    }
                }
                else
                    break;
            }
        }

        return null;
    }


    public List<NetInvadeWeaponTroop> GetDeckWeaponList(TroopType troopType, NTroopsNo troopsNo)
    {
        List<NetInvadeWeaponTroop> weaponList = new List<NetInvadeWeaponTroop>();
        if (m_WeaponTroopList == null)
            return weaponList;

        // Collects every non-null placement entry whose troop_num equals the troop number. The
        // result is a new list, empty rather than null when nothing matches or no placement list
        // exists.
        foreach (var weapon in m_WeaponTroopList)
        {
            if ( weapon == null )
                continue;

            if (weapon.troop_num == (byte)troopsNo)
            {
                weaponList.Add(weapon);
            }
        }

        return weaponList;
    }
}
