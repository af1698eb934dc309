/// <summary>
/// Wraps one owned item by pairing its per-copy record (NItemInfo: sequence, count, points, lock,
/// expiry) with the shared table definition (NItemData looked up by index) and answering queries
/// from both. Each constructor resolves the table data, turns the stored enhance and amplify points
/// into levels through NDataManager, and derives expiry state from the record. Enhance and amplify
/// setters write the raw point into the record and keep the cached level in step, so changes should
/// go through them rather than through BaseInfo directly. Expiry is tracked lazily: the
/// remaining-time getters notice when the server clock has passed expire_date, then mark the item
/// ended and flip the record's expire type to its disabled form.
/// </summary>
public class NItemInstance {
	/// <summary>
	/// Cached expiry state: P_NONE for items without a period, P_Progress while counting down,
	/// P_END once expired or recorded as disabled.
	/// </summary>
	enum PeriodType{
		P_NONE = 0, 
		P_Progress, 
		P_END
	}

	private NItemInfo					_itemBaseInfo;

	private readonly NItemData			m_ItemData;

	/// <summary>
	/// Cached enhance level (or skill level for DevilCrystal items) derived from
	/// item_enhance_point; ObscuredInt keeps it masked in memory and converts implicitly to and
	/// from int.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt	_Enhance 			= 0;

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt	_Amplify 			= 0;

	private bool						_newItem;

    private PeriodType                  m_PeriodType        = PeriodType.P_NONE;
    /// <summary>
    /// Full length of the period in seconds, from reg_date to expire_date, kept alongside the
    /// TimeSpan form.
    /// </summary>
    private double                      m_PeriodTotalTime   = 0;
    private System.TimeSpan             m_PeriodTotalTimeSpan = System.TimeSpan.Zero;
	public NItemInstance ()
        : this(new NItemInfo())
	{
    }

    /// <summary>
    /// Shares the source's table data but copies its record through the NItemInfo copy constructor,
    /// so edits to one instance's record do not reach the other; levels are recomputed from the
    /// source's points rather than copied, and the new-item flag starts false.
    /// </summary>
    public NItemInstance(NItemInstance itemInst)
    {
        m_ItemData = itemInst.ItemData;

        if (itemInst._itemBaseInfo != null)
        {
            _itemBaseInfo = new NItemInfo(itemInst._itemBaseInfo);
        }

        if (m_ItemData != null)
        {
			if( GetItemType() == NItemType.DevilCrystal )
			{
				_Enhance = NDataManager.GetItemSkillLevel(itemInst.GetItemGrade(), itemInst.BaseInfo.item_enhance_point);
			}
			else
			{
				_Enhance = NDataManager.GetItemEnhance(itemInst.GetItemGrade(), itemInst.BaseInfo.item_enhance_point);
			}
        }

		_Amplify = NDataManager.GetItemAmplify(System.Convert.ToInt32(itemInst.BaseInfo.item_amp_point));

        SetPeriodTime(_itemBaseInfo);
    }

    public NItemInstance(NItemInfo baseInfo)
    {
        // Table data may be missing for an unknown index; every null-checked getter then falls
        // back to 0, None, false or an empty string.
        m_ItemData = NDataManager.sm_Instance.FindItemData(baseInfo.item_index);
        _itemBaseInfo = baseInfo;

        if (m_ItemData != null)
        {
			if( GetItemType() == NItemType.DevilCrystal )
			{
				_Enhance = NDataManager.GetItemSkillLevel(m_ItemData.m_ItemGrade, baseInfo.item_enhance_point);
			}
			else
			{
				_Enhance = NDataManager.GetItemEnhance(m_ItemData.m_ItemGrade, baseInfo.item_enhance_point);
			}
        }

		_Amplify = NDataManager.GetItemAmplify(System.Convert.ToInt32(baseInfo.item_amp_point));

        SetPeriodTime(_itemBaseInfo);
    }

    /// <summary>
    /// Builds an instance straight from a table definition with an empty record and zero levels,
    /// with no lookup needed.
    /// </summary>
    public NItemInstance(NItemData baseInfo)
    {
        _itemBaseInfo = new NItemInfo();
        m_ItemData = baseInfo;
        _Enhance = 0;
        _Amplify = 0;
        SetPeriodTime(_itemBaseInfo);
    }

	public bool newItem 
	{
		get { return _newItem; }
		set { _newItem = value; }
	}

    public NItemInfo BaseInfo
    {
        get
        {
            return _itemBaseInfo;
        }
        set
        {
            // Setting a new record rederives the expiry state, but the enhance and amplify levels
            // are left as they were.
            _itemBaseInfo = value;
            SetPeriodTime(_itemBaseInfo);
        }
    }

    public NItemData ItemData
    {
        get
        {
            return m_ItemData;
        }
    }

    public int ItemIndex
    {
        get
        {
            if (m_ItemData != null)
            {
                return m_ItemData.m_ItemIndex;
            }
            return 0;
        }
    }

    public ulong ItemSeq
    {
        get
        {
            return BaseInfo.item_seq;
        }
    }

    public string m_ItemGuid
    {
        get
        {
            return BaseInfo.item_seq.ToString();
        }
    }

    /// <summary>
    /// Returns an empty string instead of "0" when card_seq is zero.
    /// </summary>
    public string m_EquipCardGuid
    {
        get
        {
            if ((ulong)BaseInfo.card_seq == 0ul)
            {
                return string.Empty;
            }
            return BaseInfo.card_seq.ToString();
        }
    }

    /// <summary>
    /// Convert throws OverflowException if the stored count exceeds int.MaxValue, and the setter
    /// throws on a negative value.
    /// </summary>
    public int m_ItemCount
    {
        get
        {
            return System.Convert.ToInt32(BaseInfo.item_count);
        }
        set
        {
            BaseInfo.item_count = System.Convert.ToUInt32(value);
        }
    }

    public string GetItemName()
    {
        if (m_ItemData != null)
        {
            return m_ItemData.GetItemNameNS();
        }
        return string.Empty;
    }

    public int m_ItemGrade
    {
        get
        {
            return m_ItemData.m_ItemGrade;
        }
    }

    public int GetItemGrade()
    {
        if (m_ItemData != null)
        {
            return m_ItemData.m_ItemGrade;
        }
        return 0;
    }

    public NItemType GetItemType()
    {
        if (m_ItemData != null)
        {
            return m_ItemData.m_ItemType;
        }
        return NItemType.None;
    }

    /// <summary>
    /// Reads the index from the record, whereas ItemIndex and GetItemIndex read it from the table
    /// data and return 0 when that is missing.
    /// </summary>
    public int m_ItemIndex
    {
        get
        {
            return System.Convert.ToInt32(BaseInfo.item_index);
        }
    }

    public int GetItemIndex()
    {
        if (m_ItemData != null)
        {
            return m_ItemData.m_ItemIndex;
        }
        return 0;
    }

    public bool IsEquipmentItem()
    {
        if (m_ItemData != null)
        {
            return m_ItemData.IsEquipmentItem();
        }
        return false;
    }

    public bool IsRuneItem()
    {
        if (m_ItemData != null)
        {
            return m_ItemData.IsRuneItem();
        }
        return false;
    }

    public bool IsDevilCrystal()
    {
		return (m_ItemData != null)? m_ItemData.IsDevilCrystal : false;
    }

	public bool	IsMaterial()
	{
		return (m_ItemData != null)? m_ItemData.IsMaterial() : false;
	}

	// 강화재료
	public bool	IsEnhanceMaterial()
	{
		return (m_ItemData != null)? m_ItemData.IsEnhanceMaterial : false;
	}

	public int GetMaterial()
	{
		return (m_ItemData != null)? m_ItemData.m_MaterialKey : 0;
	}

    public bool IsInvenExtend()
    {
        if (m_ItemData != null && GetItemType() == NItemType.InvenBox)
        {
            return true;
        }
        return false;
    }

    public bool IsInformationBox()
    {
        if (m_ItemData != null && GetItemType() == NItemType.FormationBox)
        {
            return true;
        }
        return false;
    }

    public bool IsRebornTicket
    {
        get
        {
            return GetItemType() == NItemType.RebornTicket;
        }
    }

    #region ItemInfo BaseInfo
    public bool IsLock
    {
        get
        {
            // Any non-zero byte reads as locked; the setter writes only 1 or 0.
            return (byte)BaseInfo.is_lock == 0 ? false : true;
        }
        set
        {
            BaseInfo.is_lock = (byte)(value ? 1 : 0);
        }
    }

    public uint EnhancePoint
    {
		get { return BaseInfo.item_enhance_point; }
    }

    public uint AmpPoint
    {
        get { return BaseInfo.item_amp_point; }
    }

	public int AwakenCount
	{
		// Unlike the other record getters, this one tolerates a null record or buff list and
		// returns 0.
		get { return BaseInfo != null && BaseInfo.buffs != null ? BaseInfo.buffs.Count : 0; }
	}
    #endregion

    public float GetEnhanceAmp()
	{ 
        return (m_ItemData != null)? m_ItemData.m_EnhanceAmp : 1f;
	}

    public float GetRandAmp()
    {
        return UnityEngine.Mathf.Clamp((byte)BaseInfo.item_rand_amp, 100f, 100f) * 0.01f;
    }

    public int GetItemEnhance()
    {
        return _Enhance;
    }

    /// <summary>
    /// Takes a level and converts it back to a raw point using the current grade; grade and level
    /// are cast to ushort for the conversion.
    /// </summary>
    public void SetEnchancePoint(int enhance)
    {
        _Enhance = enhance;
        BaseInfo.item_enhance_point = NItemData.Enhance2EnhancePoint((ushort)GetItemGrade(), (ushort)_Enhance);
    }

    /// <summary>
    /// Takes a raw point, stores it, then derives the level for the given grade, using the
    /// skill-level table for DevilCrystal items and the enhance table otherwise.
    /// </summary>
    public void SetEnchancePoint(int grade, int enhancePoint)
    {
		BaseInfo.item_enhance_point = (uint)enhancePoint;

		if( GetItemType() == NItemType.DevilCrystal )
		{
			_Enhance = NDataManager.GetItemSkillLevel(grade, (uint)enhancePoint);
		}
		else
		{
			_Enhance = NDataManager.GetItemEnhance(grade, (uint)enhancePoint);
		}
    }

    public void SetAmplifyPoint(int amplifyPoint)
    {
        // The point is stored as a byte, so only 0–255 keep their value in the record, while the
        // level is derived from the int as passed.
        BaseInfo.item_amp_point = (byte)amplifyPoint;
        _Amplify = NDataManager.GetItemAmplify(amplifyPoint);
    }

    public int GetSellPrice()
    {
        int value = 0;

        if (m_ItemData != null)
        {
            // Money materials are priced from grade alone: grade 3 with a count of 5 gives 3 ×
            // GOLD_METERIAL × 5; other items use the price table keyed by grade and enhance level.
            if (m_ItemData.m_ItemType == NItemType.MoneyMaterial)
            {
                if (IsCountItem())
                {
                    value = m_ItemData.m_ItemGrade * NConstantsCS.ItemSellDefine.GOLD_METERIAL * m_ItemCount;
                }
                else
                {
                    value = m_ItemData.m_ItemGrade * NConstantsCS.ItemSellDefine.GOLD_METERIAL;
                }
            }
            else
            {
                if (IsCountItem())                              // amount 개념 : 보유수량
                {
                    value = NDataManager.GetPricItemSellGold(m_ItemData.m_ItemGrade, GetItemEnhance()) * m_ItemCount;
                }
                else                                            // 수량 상관없이 묶여서 오는 타입.
                {
                    value = NDataManager.GetPricItemSellGold(m_ItemData.m_ItemGrade, GetItemEnhance());
                }
            }
        }

        return value;
    }

    public UIAtlas GetItemAtlas()
    {
        if (m_ItemData == null)
        {
            return null;
        }
        UIAtlas _atlas = null;
        // Loads the atlas prefab on each call; the result is null when the asset cannot be loaded
        // or has no UIAtlas component.
        UnityEngine.GameObject _atlasObject = AssetLoader.LoadAsset<UnityEngine.GameObject>(m_ItemData.m_IconAtlasPath, true, GameLoad.CachingType.Mortality_LoadStep);
        if (_atlasObject != null)
        {
            _atlas = _atlasObject.GetComponent<UIAtlas>();
        }
        return _atlas;
    }

    public string GetItemSpriteName()
    {
        if (m_ItemData != null)
        {
            return m_ItemData.m_IconSpriteName;
        }
        return string.Empty;
    }

    public bool IsLottery()
    {
        if (m_ItemData == null)
        {
            return false;
        }
        // Eight item types count as lotteries, covering the normal, high, 11-pull and period
        // variants for both cards and items.
        switch (m_ItemData.m_ItemType)
        {
            case NItemType.HighCardLottery:
            case NItemType.HighItemLottery:
            case NItemType.NorCardLottery:
            case NItemType.NorItemLottery:
            case NItemType.CardLottery11:
            case NItemType.ItemLottery11:
            case NItemType.PeriodCardLottery:
            case NItemType.PeriodItemLottery:
                return true;
            default:
                return false;
        }
    }

    public bool IsCountItem()
    {
        if (m_ItemData != null)
        {
            return m_ItemData.IsCountItem();
        }
        return false;
    }

    public bool IsWealthItem()
    {
        if (m_ItemData != null)
        {
            return m_ItemData.IsWealthItem();
        }
        return false;
    }

    public int GetItemAmplify()
    {
        return _Amplify;
    }

    private void SetPeriodTime(NItemInfo baseInfo)
    {
        if (baseInfo != null)
        {
            // The state is reset first so a record with a non-period expire type ends up as
            // P_NONE; the stored totals are only rewritten for the enabled types.
            m_PeriodType = PeriodType.P_NONE;

            switch (baseInfo.expire_type)
            {
                case NItemExpireType.PeriodEnable:
                case NItemExpireType.AttendenceEnable:
                     m_PeriodType = PeriodType.P_Progress;

                    // The total runs from registration to expiry: reg_date 10:00 and expire_date
                    // 12:00 give 7200 seconds.
                    m_PeriodTotalTimeSpan = (baseInfo.expire_date - baseInfo.reg_date);
                    m_PeriodTotalTime = m_PeriodTotalTimeSpan.TotalSeconds;
                    break;
                case NItemExpireType.PeriodDisable:
                case NItemExpireType.AttendenceDisable:
                    m_PeriodType = PeriodType.P_END;
                    break;
            }
        }
    }

    public void SetPeriodTime(NItemExpireType type, System.DateTime expireDate)
    {
        if(_itemBaseInfo != null)
        {
            // Registration is reset to the server's current time, so the total period is measured
            // from now: at 09:00 with expiry at 09:30 the total becomes 1800 seconds.
            _itemBaseInfo.reg_date = NSession.sm_Session.GetServerTimeNow();
            _itemBaseInfo.expire_date = expireDate;
            _itemBaseInfo.expire_type = type;
            SetPeriodTime(_itemBaseInfo);
        }
    }

    public double GetPeriodTotalTimeSeconds()
    {
        return m_PeriodTotalTime;
    }

    public System.TimeSpan GetPeriodTotalTimeSpan()
    {
        return m_PeriodTotalTimeSpan;
    }

    /// <summary>
    /// Counts down against the server clock and only while the period is in progress. When the
    /// result reaches zero or below, it returns 0 and switches the state to P_END. It also flips
    /// the record's expire type to the disabled form, so later GetPeriodEndCheck calls report the
    /// end.
    /// </summary>
    public double GetPeriodSpareTimeSeconds()
    {
        double time = 0;
        if (_itemBaseInfo != null && NSession.sm_Session != null && m_PeriodType == PeriodType.P_Progress)
        {
            time = (_itemBaseInfo.expire_date - NSession.sm_Session.GetServerTimeNow()).TotalSeconds;
            if (time <= 0)
            {
                time = 0;
                m_PeriodType = PeriodType.P_END;
                EndPeriodType(_itemBaseInfo.expire_type);
            }
        }
        return time;
    }

    /// <summary>
    /// Same countdown and expiry switch as GetPeriodSpareTimeSeconds, but it returns a TimeSpan,
    /// with TimeSpan.Zero once expired.
    /// </summary>
    public System.TimeSpan GetPeriodSpareTimeSpan()
    {
        System.TimeSpan time = System.TimeSpan.Zero;
        if (_itemBaseInfo != null && NSession.sm_Session != null && m_PeriodType == PeriodType.P_Progress)
        {
            System.TimeSpan spareTimeSpan = _itemBaseInfo.expire_date - NSession.sm_Session.GetServerTimeNow();
            time = spareTimeSpan;
            if (time.TotalSeconds <= 0)
            {
                time = System.TimeSpan.Zero;
                m_PeriodType = PeriodType.P_END;
                EndPeriodType(_itemBaseInfo.expire_type);
            }
        }
        return time;
    }

    /// <summary>
    /// True for any period or attendance expiry type, whether still enabled or already disabled.
    /// </summary>
    public bool GetPeriodCheck()
    {
        bool value = false;
        if (_itemBaseInfo != null)
        {
            switch (_itemBaseInfo.expire_type)
            {
                case NItemExpireType.PeriodEnable:
                case NItemExpireType.PeriodDisable:
                case NItemExpireType.AttendenceEnable:
                case NItemExpireType.AttendenceDisable:
                    value = true;
                    break;
            }
        }
        return value;
    }

    /// <summary>
    /// Reads only the record's expire type, so an enabled item whose time has run out reports true
    /// once one of the remaining-time getters has flipped its type.
    /// </summary>
    public bool GetPeriodEndCheck()
    {
        bool value = false;
        if (_itemBaseInfo != null)
        {
            switch (_itemBaseInfo.expire_type)
            {
                case NItemExpireType.AttendenceDisable:
                case NItemExpireType.PeriodDisable:
                    value = true;
                    break;
            }
        }
        return value;
    }

    public float GetPeriodPercent()
    {
        float percent = 0;
        if (_itemBaseInfo != null)
        {
            if (m_PeriodType == PeriodType.P_Progress)
            {
                // Elapsed share of the period: with 100 seconds total and 25 left the result is
                // (100 − 25) / 100 = 0.75. The remaining-time call here may itself mark the item
                // ended and return 0, which makes the result 1.
                percent = (((float)GetPeriodTotalTimeSeconds()) - ((float)GetPeriodSpareTimeSeconds())) / ((float)GetPeriodTotalTimeSeconds());
            }
            else if (m_PeriodType == PeriodType.P_END)
            {
                // Items recorded as already ended report a full bar, and items without a period
                // report 0.
                percent = 1;
            }
        }
        return percent;
    }

    /// <summary>
    /// Only the two enabled types change; any other type, including one already disabled, is left
    /// unchanged.
    /// </summary>
    private void EndPeriodType(NItemExpireType type)
    {
        if (_itemBaseInfo != null)
        {
            switch (type)
            {
                case NItemExpireType.AttendenceEnable:
                    _itemBaseInfo.expire_type = NItemExpireType.AttendenceDisable;
                    break;
                case NItemExpireType.PeriodEnable:
                    _itemBaseInfo.expire_type = NItemExpireType.PeriodDisable;
                    break;
            }
        }
    }
}
