/*
 * Holds one item's table data and the helpers that read it. Static converters turn table strings
 * into item enums, logging and falling back to a default value when parsing fails. Instance
 * helpers resolve linked skill and buff records through NDataManager, load the icon atlas,
 * localize the name and description, and map the 1–6 grade byte to sprite names, labels and
 * colors. Predicates sort item types into groups such as equipment, lottery, wealth and material.
 * Static enhance helpers convert between accumulated enhance points and enhance levels using a
 * per-level cost that grows with the square of the grade.
 */
using UnityEngine;

using System.Collections.Generic;
using System;
using System.Diagnostics;

/// <summary>
/// 아이템 정보
/// </summary>
[System.Serializable]
public class NItemData
{
	/// <summary>
	/// Grade value, expected 1 to 6, that drives the grade label, grade color, grade enum and the
	/// two grade comparers.
	/// </summary>
	public int m_ItemIndex;
	public int m_MaterialKey;
	public string m_ItemName;
	public string m_ItemDesc;
	public int m_ItemCount;
	public int m_ItemCountMax;
	public float m_EnhanceAmp;                          // 강화포인트 배율

	public bool m_bShow;
	public NItemType m_ItemType;
	public NItemUseType m_ItemUseType;
	public NJobType m_JobType;
	public NItemTrade m_Trade;
	public byte m_ItemGrade;
	public NItemGroup m_ItemGroup;
	public int m_ChanceId;
	public string m_MountName;
	public string m_ItemImagePath;
	/// <summary>
	/// Id resolved into a skill record by m_SkillData.
	/// </summary>
	public int m_SkillDataId;
	/// <summary>
	/// Buff ids resolved into buff records by m_BuffList, in the same order.
	/// </summary>
	public List <int> m_Buffs;
	public string m_IconSpriteName;
    public string m_IconAtlasPath;
	public int m_ItemCombineIndex = 0;

	/// <summary>
	/// // 스킬 실행자 버프가 해당 NSkillData 갖는 형태가 있어서 추가 함.
	/// </summary>
	public NSkillData m_SkillData
	{
		// Looks the record up in NDataManager on every access; nothing is cached.
		get
		{
			return NDataManager.sm_Instance.FindSkillData( m_SkillDataId );
		}
	}

	public List<NBuffData> m_BuffList
	{
		// Builds a new list on every access, so callers may change it without touching this item;
		// returns null rather than an empty list when m_Buffs is null.
		get
		{
			if( m_Buffs != null )
			{
				List<NBuffData> buffDatas = new List<NBuffData>();
				for( int i=0; i<m_Buffs.Count; i++ )
				{
					buffDatas.Add( NDataManager.sm_Instance.FindBuffData( m_Buffs[i] ) );
				}
				return buffDatas;
			}
			return null;
		}
	}

	#region Convert
	/// <summary>
	/// String 파일에서 NItemType 으로 변환
	/// </summary>
	public static NItemType StrToItemType( string str )
	{
		NUtil.StrTrim( str, ' ' );
		NItemType eItemType = NItemType.None;
		try
		{
			// Enum.Parse throws on a null or unknown name, which lands in the catch below and
			// yields None.
			eItemType = ( NItemType ) Enum.Parse( typeof( NItemType ), str );
		}
		catch ( Exception )
		{
			UnityEngine.Debug.LogErrorFormat( "StrToItemType Error, Can not find {0}", str );
			return NItemType.None;
		}
		return eItemType;
	}

	/// <summary>
	/// String 파일에서 NItemGroup 으로 변환
	/// </summary>
	public static NItemGroup StrToTiemGroup( string str )
	{
		NUtil.StrTrim( str, ' ' );
		NItemGroup eItemGroup = NItemGroup.None;
		try
		{
			eItemGroup = ( NItemGroup ) Enum.Parse( typeof( NItemGroup ), str );
		}
		catch ( Exception )
		{
			UnityEngine.Debug.LogErrorFormat( "StrToTiemGroup Error, Can not find {0}", str );
			return NItemGroup.None;
		}
		return eItemGroup;
	}

	/// <summary>
	/// String 파일에서 NItemUseType 으로 변환
	/// </summary>
	public static NItemUseType StrToItemUseType( string str )
	{
		NUtil.StrTrim( str, ' ' );
		NItemUseType eItemUsetype = NItemUseType.None;
		try
		{
			eItemUsetype = ( NItemUseType ) Enum.Parse( typeof( NItemUseType ), str );
		}
		catch ( Exception )
		{
			UnityEngine.Debug.LogErrorFormat( "StrToItemUseType Error, Can not find {0}", str );
			return NItemUseType.None;
		}
		return eItemUsetype;
	}

	/// <summary>
	/// 전직에 따른 착용 제한 이름 획득
	/// </summary>
	public static string JobTypeToStr( NJobType eType )
	{
		string strMessage = string.Empty;
		// An empty result means the job has no display name; the method then returns an empty
		// string instead of a formatted message.
		string strType = NCardData.JobTypeToStr( eType );
		if ( string.IsNullOrEmpty( strType ) == false )
		{
			// The localized format string receives the job name as its {0} argument.
			strMessage = string.Format( NUtil.Localize( "JobTypeToStr" ), strType );
		}
		return strMessage;
	}

    /// <summary>
    /// String 파일에서 NItemTrade 으로 변환
    /// </summary>
    public static NItemTrade StrToTradeType(string str)
    {
        NUtil.StrTrim(str, ' ');
        // Unlike the other converters, an unparsable trade string falls back to Disable rather
        // than None.
        NItemTrade eItemTrade = NItemTrade.Disable;
        try
        {
            eItemTrade = (NItemTrade)Enum.Parse(typeof(NItemTrade), str);
        }
        catch (Exception)
        {
            UnityEngine.Debug.LogErrorFormat("StrToTradeType Error, Can not find {0}", str);
            return NItemTrade.Disable;
        }
        return eItemTrade;
    }
    #endregion

    #region Get
    /// <summary>
    /// 아이템 전체 경로, UIAtas 획득
    /// </summary>
	public UIAtlas GetItemAtlas()
	{
		UIAtlas itemAtlas = null;
        // Loads a prefab from m_IconAtlasPath; the atlas is the UIAtlas component on that prefab.
        GameObject goBundleAtlasProtoType = AssetLoader.LoadAsset<GameObject>( m_IconAtlasPath, true, GameLoad.CachingType.Mortality_LoadStep );
		if ( goBundleAtlasProtoType != null )
		{
			// GetComponent returns null when the prefab has no UIAtlas, so callers must handle a
			// null result whether loading or the lookup failed.
			itemAtlas = goBundleAtlasProtoType.GetComponent<UIAtlas>();
		}
		return itemAtlas;
	}

    /// <summary>
    /// SpriteName 획득
    /// </summary>
    public string GetItemSpriteName()
    {
        return m_IconSpriteName;
    }

    /// <summary>
    /// 다국어 Item Name
    /// </summary>
    public string GetItemNameNS()
    {
        string strLocalizeName = NUtil.Localize( m_ItemName );
        // A missing translation falls back to the raw key, so the UI still shows some text.
        return ( string.IsNullOrEmpty( strLocalizeName ) == true ) ? m_ItemName : strLocalizeName;
    }

    public string GetItemGradeNameNS()
    {
        // Grades outside 1 to 6 produce an empty label.
        switch ( m_ItemGrade )
        {
            case 1: return NUtil.Localize( "Label_Item_Grade_1" );
            case 2: return NUtil.Localize( "Label_Item_Grade_2" );
            case 3: return NUtil.Localize( "Label_Item_Grade_3" );
            case 4: return NUtil.Localize( "Label_Item_Grade_4" );
            case 5: return NUtil.Localize( "Label_Item_Grade_5" );
            case 6: return NUtil.Localize( "Label_Item_Grade_6" );
        }
        return string.Empty;
    }

    /// <summary>
    /// Item Grade
    /// </summary>
    public string GetItemGrade( int grade, NItemType type )
    {
        string spriteName = "grade_nomal";
        if ( type == NItemType.DevilCrystal )
        {
            spriteName = "grade_devil";
        }
        else
        {
            switch ( grade )
            {
                case 1:
                    spriteName = "grade_nomal";
                    break;

                case 2:
                    spriteName = "grade_Luxury";
                    break;

                case 3:
                    spriteName = "grade_rare";
                    break;

                case 4:
                    spriteName = "grade_hero";
                    break;

                case 5:
                    spriteName = "grade_Legend";
                    break;

                case 6:
                    spriteName = "grade_myth";
                    break;
            }
        }


        return spriteName;
    }

    /// <summary>
    /// Item 등급 color 획득
    /// </summary>
    public Color GetItemGradeColor()
    {        
        switch (m_ItemGrade)
        {
            case 1: return Color.white;
            case 2: return Color.green;
            // Grade 3 has no built-in Unity color, so it is built from 0–255 RGB components scaled
            // to 0–1.
            case 3: return new Color(63.0f/255.0f, 188.0f/255.0f, 239.0f/255.0f); 
            case 4: return Color.magenta;
            case 5: return Color.red;
            case 6: return Color.yellow;
            default: return Color.white;
        }
    }

    public NItemGradeName GetItemGrade()
    {
        // A plain cast: a grade byte with no matching enum member still converts, to an unnamed
        // value.
        return (NItemGradeName)m_ItemGrade;
    }

    /// <summary>
    /// 다국어 Itme Desc
    /// </summary>
    public string GetItemDescNS()
    {
        return NUtil.Localize( m_ItemDesc );
    }

    /// <summary>
    /// 정렬 시 Big値 가 Front, Small값 가 Back
    /// </summary>
    public static int ComparerGradeBig(NItemData a, NItemData b)
    {
        if (a.m_ItemGrade > b.m_ItemGrade)
            return -1;
        else if (a.m_ItemGrade < b.m_ItemGrade)
            return 1;

        return 0;
    }


    /// <summary>
    /// 정렬 시 Big値 가 Back, Small值 가 Front
    /// </summary>
    public static int ComparerGradeSmall(NItemData a, NItemData b)
    {
        if (a.m_ItemGrade < b.m_ItemGrade)
            return -1;
        else if (a.m_ItemGrade > b.m_ItemGrade)
            return 1;

        return 0;
    }
    #endregion

    #region Is
	/// <summary>
	/// Rune types count as equipment here as well as in IsRuneItem.
	/// </summary>
	public bool IsEquipmentItem()
	{
		switch ( m_ItemType )
		{
			case NItemType.Weapon:
			case NItemType.Armor:
			case NItemType.Gloves:
			case NItemType.Shose:
			case NItemType.Ring:
			case NItemType.Necklace:
			case NItemType.RuneAd:
			case NItemType.RuneAp:
			case NItemType.RuneArmor:
				return true;
			default:
				return false;
		}
	}

    public bool IsRuneItem()
    {
		switch ( m_ItemType )
		{
			case NItemType.RuneAd:
			case NItemType.RuneAp:
			case NItemType.RuneArmor:
				return true;
		}
        return false;
    }

	public bool IsLotteryItem()
	{
		switch ( m_ItemType )
		{
			case NItemType.HighCardLottery:	
			case NItemType.HighItemLottery:
			case NItemType.NorCardLottery:
			case NItemType.NorItemLottery:
			case NItemType.ChoiceItemLottery:
			case NItemType.ChoiceCardLottery:
			case NItemType.PeriodChoiceCardLottery:
			case NItemType.AttendChoiceCardLottery:
			case NItemType.PeriodChoiceItemLottery:
			case NItemType.PeriodCardLottery:
			case NItemType.PeriodItemLottery:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Both Count and Instant use types are treated as stackable counts.
	/// </summary>
	public bool IsCountItem()
	{
		return ( m_ItemUseType == NItemUseType.Count || m_ItemUseType == NItemUseType.Instant );
	}

	public bool IsWealthItem()
	{
		switch ( m_ItemType )
		{
			case NItemType.Crystal:
			case NItemType.Dagger:
			case NItemType.Flag:
			case NItemType.Gold:
			case NItemType.Ruby:
			case NItemType.Diamond:
			case NItemType.Medal:
			case NItemType.LightKey:
			case NItemType.Portal:
			case NItemType.Skull:
			case NItemType.DailyDungeon:
			case NItemType.Honor:
            case NItemType.Scales:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// 악마 수정 인지?
	/// </summary>
	public bool IsDevilCrystal
    {
		get { return ( m_ItemType == NItemType.DevilCrystal ); }
	}

	/// <summary>
	/// 강화석 인지?
	/// </summary>
	public bool IsEnhanceMaterial
    {
		get { return ( m_ItemType == NItemType.MaterialEnhance ); }
	}

	/// <summary>
	/// 소비 아이템 인지
	/// </summary>
	public bool IsMaterial()
	{
		switch ( m_ItemType )
		{
			case NItemType.Material:
			case NItemType.MatSkillWater:
			case NItemType.MatSkillFire:
			case NItemType.MatSkillWind:
			case NItemType.MatSkillEarth:
			case NItemType.MatSkillDark:
			case NItemType.MatSkillLight:
			case NItemType.MaterialAmplify:
			case NItemType.BrokeAmplifyProtect:
			case NItemType.CardPeriodRemove:
			case NItemType.ItemPeriodRemove:
			case NItemType.WePeriodRemove:
			case NItemType.ArPeriodRemove:
			case NItemType.AcPeriodRemove:
			case NItemType.TranscendenceKeep:
			case NItemType.RebornMaterial:
            case NItemType.MoneyMaterial:
                return true;
			default:
                return false;
        }
    }
	#endregion

	#region Property

	/// <summary>
	/// 장비종류, Enhance를 구분하기 위해 존재
	/// </summary>
	public NItemType BookItemType
	{
		// Enhance stones are reported as Weapon so they sort and display in the weapon group;
		// every other type passes through unchanged.
		get
		{
			if ( m_ItemType == NItemType.MaterialEnhance )
				return NItemType.Weapon;
			return m_ItemType;
		}
	}

	#endregion

	#region Enhance
	/// <summary>
	/// grade에 따른 강화 포인트 획득 (+0에서 +1레벨이 되기위해 필요한 포인트)
	/// </summary>
	public static uint EnhancePointFactorXamp( ushort grade, float amp )
    {
        // Scales the per-level cost by amp and rounds up. For example, a cost of 90 with amp 1.25
        // gives 112.5, which becomes 113.
        uint convAmpValue = (uint)Mathf.CeilToInt(EnhancePointFactor(grade) * amp );
		return convAmpValue;
    }

    /// <summary>
    /// Per-level point cost: grade squared times ITEM_ENHANCE_POINT_FACTOR, multiplied again by a
    /// separate factor for grades 5 and 6 only. With a point factor of 10 and grade 3, this gives
    /// 3*3*10 = 90.
    /// </summary>
    public static uint EnhancePointFactor(ushort grade)
    {
        float factor = 1f;
        if (grade == 5)
        {
            factor = (float)NConstantsCS.ItemEnhanceDefine.ITEM_ENHNACE_PINT_5_GRADE_FACTOR;
        }
        else if (grade == 6)
        {
            factor = (float)NConstantsCS.ItemEnhanceDefine.ITEM_ENHNACE_PINT_6_GRADE_FACTOR;
        }

        // Convert.ToUInt32 rounds a fractional product to the nearest integer instead of
        // truncating it.
        return System.Convert.ToUInt32(grade * grade * NConstantsCS.ItemEnhanceDefine.ITEM_ENHANCE_POINT_FACTOR * factor);
    }

	/// <summary>
	/// 장비의 강화포인트를 강화레벨로 변환
	/// </summary>
	public static ushort EnhancePoint2Enhance( ushort grade, uint point )
	{
        if ( point == 0 )
            return 0;

        uint factor = EnhancePointFactor(grade);
        // Grade 0 gives a zero cost; returning early here avoids dividing by zero below.
        if (factor == 0)
            return 0;
        // Integer division drops partial progress, and the level is capped at the maximum. For
        // example, 250 points at 90 per level gives level 2.
        return (ushort) Mathf.Clamp(point / factor, 0, NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL);
	}

	/// <summary>
	/// 강화레벨에 따른 강화포인트 획득
	/// </summary>
	public static uint Enhance2EnhancePoint( ushort grade, ushort enhance )
    {
        // Cost grows linearly with level: at 90 per level, level 2 needs 180 points.
        return EnhancePointFactor(grade) * enhance;
	}

	/// <summary>
	/// 장비를 인챈트 불가 가능한지 판단
	/// </summary>
	public static bool IsEnhancePossible( ushort grade, uint enhancePoint )
	{
		uint maxEnhancePoint = Enhance2EnhancePoint( grade, NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL );
		// Returns true only while the points are strictly below the total for the maximum level,
		// so reaching that total ends enhancing.
		return maxEnhancePoint > enhancePoint ? true : false;
	}

    /// <summary>
    /// 강화 비율 계산
    /// </summary>
	public static void EnhanceCalculator( ushort grade, uint point, ref int enhance, ref float percent )
	{
		// Writes the reached level to enhance and the fraction of progress toward the next level,
		// 0 to 1, to percent. At the maximum level, percent stays 0.
		ushort nextEnhance = EnhancePoint2Enhance( grade, point );
		enhance = nextEnhance;
		percent = 0;
		
	    if ( nextEnhance >= NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL )
		    return;

		uint prevEnhancePoint = Enhance2EnhancePoint( grade, nextEnhance );
		uint nextEnhancePoint = Enhance2EnhancePoint( grade, ( ushort )( nextEnhance + 1 ) );
		// Because cost is linear, this span equals one level's cost. For example, with 250 points
		// at 90 per level: previous 180, next 270, span 90, current 70, so percent is about 0.78.
		int maxPoint = Mathf.Clamp( ( int ) nextEnhancePoint - ( int ) prevEnhancePoint, 0, ( int ) nextEnhancePoint );
		int currPoint = Mathf.Clamp( ( int ) point - ( int ) prevEnhancePoint, 0, maxPoint );

		// A zero span, as with grade 0, leaves percent at 0 instead of dividing by zero.
		if ( maxPoint != 0 )
		    percent = System.Convert.ToSingle( currPoint ) / System.Convert.ToSingle( maxPoint );
	}

    #endregion
}

/// <summary>
/// Plain record for a transformation, holding its index, name, resource path, mana, level and
/// remaining-HP percentage; it has no behavior of its own.
/// </summary>
public class NTransformationData
{
	public int m_TransformationIndex;
	public string m_TransformationName;
	public string m_TransformationPath;
	public int m_TransformationMana;
	public int m_TransformationLevel;
	public float m_TransformationRemainHpPersent;
}
