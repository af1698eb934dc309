/*
 * Sorting helpers for UI lists: a guild-member comparer whose key and direction come from two
 * shared static fields, label lookups that turn filter and sort enum values into localized
 * strings, a filter-to-item-type expander, and a card comparer that takes its key and direction as
 * arguments. SortNetMember receives only the two members, so callers set sm_MemberSort and
 * sm_MemberSortHigh before handing it to a sort, and leave them unchanged until the sort ends. The
 * label and expander methods do not touch that state, and the three SortType arrays list sort
 * options that GetSortString can label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameSort
{
    public static class SortTool
    {
        /// <summary>
        /// Direction used by SortNetMember: true puts larger keys first, and false flips every
        /// result, including the nickname tie-break.
        /// </summary>
        public static bool sm_MemberSortHigh = true;
		/// <summary>
		/// Key chosen by SortNetMember; a value outside its four cases leaves both keys at 0, so
		/// ordering falls through to nickname.
		/// </summary>
		public static NGuildMemberSort sm_MemberSort = NGuildMemberSort.Authority;

        /// <summary>
        /// Compares by the selected key, then by update time for Contribution and Tax, then by
        /// nickname. Example with the defaults (Authority, high): Master scores 5 and SubMaster 4,
        /// so 5 &gt; 4 returns -1 and the Master sorts first.
        /// </summary>
        public static int SortNetMember(NetGuildMemberInfo m1, NetGuildMemberInfo m2)
		{
			// A null member compares as greater in either direction, so nulls collect at the end;
			// when both are null this still returns 1.
			if (m1 == null)
			{
				return 1;
			}
			if (m2 == null)
			{
				return -1;
			}
			double key1 = 0.0;
			double key2 = 0.0;
			switch (SortTool.sm_MemberSort)
			{
			case NGuildMemberSort.Authority:
				// Grade becomes a rank: Master 5, SubMaster 4, every other grade 0, so ordinary
				// members tie and go on to the name step.
				key1 = (m1.guild_member_grade != NGuildGrade.Master) ? ((m1.guild_member_grade == NGuildGrade.SubMaster) ? 4 : 0) : 5;
				key2 = (m2.guild_member_grade != NGuildGrade.Master) ? ((m2.guild_member_grade == NGuildGrade.SubMaster) ? 4 : 0) : 5;
				break;
			case NGuildMemberSort.BattlePoint:
				key1 = m1.battle_point;
				key2 = m2.battle_point;
				break;
			case NGuildMemberSort.Contribution:
				key1 = m1.contributiveness;
				key2 = m2.contributiveness;
				break;
			case NGuildMemberSort.Tax:
				key1 = m1.tax;
				key2 = m2.tax;
				break;
			}
			// In high mode the larger key returns -1 and comes first; low mode flips the sign.
			if (key1 > key2)
			{
				return (!SortTool.sm_MemberSortHigh) ? 1 : -1;
			}
			if (key1 < key2)
			{
				return (!SortTool.sm_MemberSortHigh) ? -1 : 1;
			}
			// Equal contribution or tax is settled by update time: in high mode the earlier
			// timestamp returns -1, so whoever reached the value first is listed first.
			if (SortTool.sm_MemberSort == NGuildMemberSort.Contribution)
			{
				if (DateTime.Compare(m1.contributiveness_update_dt, m2.contributiveness_update_dt) < 0)
				{
					return (!SortTool.sm_MemberSortHigh) ? 1 : -1;
				}
				if (DateTime.Compare(m1.contributiveness_update_dt, m2.contributiveness_update_dt) > 0)
				{
					return (!SortTool.sm_MemberSortHigh) ? -1 : 1;
				}
			}
			else if (SortTool.sm_MemberSort == NGuildMemberSort.Tax)
			{
				if (DateTime.Compare(m1.tax_update_dt, m2.tax_update_dt) < 0)
				{
					return (!SortTool.sm_MemberSortHigh) ? 1 : -1;
				}
				if (DateTime.Compare(m1.tax_update_dt, m2.tax_update_dt) > 0)
				{
					return (!SortTool.sm_MemberSortHigh) ? -1 : 1;
				}
			}
			// string.Compare is culture-sensitive and places null before any text; high mode
			// leaves names ascending while keys run descending, and low mode negates both.
			int nameOrder = string.Compare(m1.user_nickname, m2.user_nickname);
			if (!SortTool.sm_MemberSortHigh)
			{
				nameOrder *= -1;
			}
			return nameOrder;
		}

        /// <summary>
        /// Localized label for a filter tab; values without a case return string.Empty.
        /// </summary>
        public static string GetFilterString(FilterType eType )
        {
            switch( eType )
            {
                case FilterType.All:
                    return NUtil.Localize("Label_Item_All");
                case FilterType.Weapon:
                    return NUtil.Localize("Label_Item_Weapon");
                case FilterType.Armor:
                    return NUtil.Localize("Label_Item_Armor");
                case FilterType.Gloves:
                    return NUtil.Localize("Label_Item_Gloves");
                case FilterType.Shose:
                    return NUtil.Localize("Label_Item_Shoes");
                case FilterType.Ring:
                    return NUtil.Localize("Label_Item_Ring");
                case FilterType.Necklace:
                    return NUtil.Localize("Label_Item_Necklace");
                case FilterType.Devil:
                    return NUtil.Localize("Label_MakeItem_Sort_9");
                case FilterType.Etc:
                    return NUtil.Localize("Label_Item_Category_Etc");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Adds the item types a filter tab covers, skipping ones already present, so calls for
        /// several filters build a union without duplicates. FilterType.All adds nothing, and
        /// itemtypes must not be null because Contains is called on it.
        /// </summary>
        public static void ConvertFilterToItem(FilterType eType, ref List< NItemType > itemtypes )
        {
            switch (eType)
            {
                case FilterType.Weapon:
                    // The Weapon filter also covers MaterialEnhance, which keeps enhancement
                    // materials out of Etc.
                    if( false == itemtypes.Contains( NItemType.Weapon ) )
                        itemtypes.Add( NItemType.Weapon );
                    if (!itemtypes.Contains(NItemType.MaterialEnhance))
                        itemtypes.Add(NItemType.MaterialEnhance);
                    break;
                case FilterType.Armor:
                    if( false == itemtypes.Contains( NItemType.Armor ) )
                        itemtypes.Add( NItemType.Armor );
                    break;
                case FilterType.Gloves:
                    if( false == itemtypes.Contains( NItemType.Gloves ) )
                        itemtypes.Add( NItemType.Gloves );
                    break;
                case FilterType.Shose:
                    if( false == itemtypes.Contains( NItemType.Shose ) )
                        itemtypes.Add( NItemType.Shose );
                    break;
                case FilterType.Ring:
                    if( false == itemtypes.Contains( NItemType.Ring ) )
                        itemtypes.Add( NItemType.Ring );
                    break;
                case FilterType.Necklace:
                    if( false == itemtypes.Contains( NItemType.Necklace ) )
                        itemtypes.Add( NItemType.Necklace );
                    break;
                case FilterType.Devil:
                    if( false == itemtypes.Contains( NItemType.DevilCrystal ) )
                        itemtypes.Add( NItemType.DevilCrystal );
                    break;
                case FilterType.Etc:
                    {
                        // Adds each integer value from None up to but not including Max, None
                        // included, unless one of the other filters claims it.
                        for( NItemType itemType = NItemType.None; itemType < NItemType.Max; ++itemType )
                        {
                            if( false == (
                                  itemType == NItemType.Weapon
                               || itemType == NItemType.MaterialEnhance 
                               || itemType == NItemType.Armor
                               || itemType == NItemType.Gloves
                               || itemType == NItemType.Shose
                               || itemType == NItemType.Ring
                               || itemType == NItemType.Necklace
                               || itemType == NItemType.DevilCrystal ) )
                            {
                                if( false == itemtypes.Contains( itemType ) )
                                    itemtypes.Add( itemType );
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Localized label for a sort option; unhandled values give string.Empty.
        /// </summary>
        public static string GetSortString(SortType eType)
        {
            switch( eType )
            {
            case SortType.None:
                return NUtil.Localize( "Label_Hero_Sort_0" );
            case SortType.Grade:
                return NUtil.Localize( "Label_Hero_Sort_1" );
            case SortType.Elemental:
                return NUtil.Localize( "Label_Hero_Sort_Elemental" );
            case SortType.Job:
                return NUtil.Localize( "Label_Hero_Sort_Job" );
            case SortType.Attack:
                return NUtil.Localize( "Label_MakeItem_Sort_2" );
            case SortType.Magic:
                return NUtil.Localize( "Label_MakeItem_Sort_3" );
            case SortType.Defence:
                return NUtil.Localize( "Label_MakeItem_Sort_4" );
            case SortType.Regist:
                return NUtil.Localize( "Label_MakeItem_Sort_5" );
            case SortType.Life:
                return NUtil.Localize( "Label_MakeItem_Sort_6" );
            case SortType.Mana:
                return NUtil.Localize( "Label_MakeItem_Sort_7" );
            case SortType.Critical:
                return NUtil.Localize( "Label_MakeItem_Sort_8" );
            default:
                return string.Empty;
            }
        }

        /// <summary>
        /// Card comparison with the key and direction passed in, so it is used through a lambda
        /// that fixes eSortType and isHigh. Stat keys are the initial stat times the card factor.
        /// Example for Attack: 100 × 1.2 = 120 against 120 × 1.0 = 120 ties, so grades decide, and
        /// with isHigh true the higher grade returns -1.
        /// </summary>
        public static int CardAbilitySort(NCardData a, NCardData b, SortType eSortType, bool isHigh )
        {
            // A null card, ability data or factor data on either side skips all comparison and
            // reaches the final return 0.
            if( null != a && null != a.m_AbilityData && null != a.m_CardFactor
                && null != b && null != b.m_AbilityData && null != b.m_CardFactor )
            {
                if( a.Equals( b ) ) return 0;
                float fDiff_A = 0.0f;
                float fDiff_B = 0.0f;
                switch( eSortType )
                {
                case SortType.Attack:
                    fDiff_A = a.m_AbilityData.m_InitAD * a.m_CardFactor.m_FactorAD;
                    fDiff_B = b.m_AbilityData.m_InitAD * b.m_CardFactor.m_FactorAD;
                    break;
                case SortType.Magic:
                    fDiff_A = a.m_AbilityData.m_InitAP * a.m_CardFactor.m_FactorAP;
                    fDiff_B = b.m_AbilityData.m_InitAP * b.m_CardFactor.m_FactorAP;
                    break;
                case SortType.Defence:
                    fDiff_A = a.m_AbilityData.m_InitArmor * a.m_CardFactor.m_FactorArmor;
                    fDiff_B = b.m_AbilityData.m_InitArmor * b.m_CardFactor.m_FactorArmor;
                    break;
                case SortType.Regist:
                    fDiff_A = a.m_AbilityData.m_InitResist * a.m_CardFactor.m_FactorResist;
                    fDiff_B = b.m_AbilityData.m_InitResist * b.m_CardFactor.m_FactorResist;
                    break;
                case SortType.Life:
                    fDiff_A = a.m_AbilityData.m_InitHP * a.m_CardFactor.m_FactorHP;
                    fDiff_B = b.m_AbilityData.m_InitHP * b.m_CardFactor.m_FactorHP;
                    break;
                case SortType.Mana:
                    fDiff_A = a.m_AbilityData.m_InitMana * a.m_CardFactor.m_FactorMana;
                    fDiff_B = b.m_AbilityData.m_InitMana * b.m_CardFactor.m_FactorMana;
                    break;
                // Critical uses the base fatal chance alone, cast to float, with no card factor.
                case SortType.Critical:
                    fDiff_A = (float)a.m_AbilityData.m_InitFatalChance;
                    fDiff_B = (float)b.m_AbilityData.m_InitFatalChance;
                    break;
                // None, Grade, Elemental, Job and any other type not listed compare by initial
                // grade.
                default:
                    fDiff_A = a.m_InitGrade;
                    fDiff_B = b.m_InitGrade;
                    break;
                }

                // Falls back to grade only on exact float equality of the two stat values.
                if( fDiff_A == fDiff_B || eSortType == SortType.Grade)
                {
                    fDiff_A = a.m_InitGrade;
                    fDiff_B = b.m_InitGrade;
                }   // 스탯이 동일하면 등급 순서로

                if( fDiff_A > fDiff_B )
                    return isHigh ? -1 : 1;
                else if( fDiff_A < fDiff_B )
                    return isHigh ? 1 : -1;
            }        
            // Null data, equal cards, or equal stats and grades are all reported as equal.
            return 0;
        }

        /// <summary>
        /// Sort options for each card inventory mode; only CardInvenSpecial includes the stat keys
        /// that CardAbilitySort computes from ability data.
        /// </summary>
        public static SortType[]    CardInvenDefault    = new SortType[] { SortType.None, SortType.Grade, SortType.Elemental, SortType.Job };
        public static SortType[]    CardInvenMaterial   = new SortType[] { SortType.Grade, SortType.Elemental, SortType.Job };
        public static SortType[]    CardInvenSpecial   = new SortType[] { SortType.Grade, SortType.Attack, SortType.Magic, SortType.Defence, SortType.Regist, SortType.Life, SortType.Mana, SortType.Critical };
    }
}
