/*
 * Decides when shop package dialogs pop up and whether package and attendance notices should show.
 * ProcessPopup passes a request through three gates: the EnablePopup switch, a per-package date
 * stored in PlayerPrefs under a key from VAR_TODAY_TIME_LIST, and a playing tutorial. It then
 * hands the request to a per-package check that tests ownership in NShopInven and game state
 * before calling Open, which records each package it shows and reuses or pushes the NPackageDlg
 * dialog. The 7-day and archive queries combine attendance tables from NDataManager with the
 * player's attendance records on NUserInstance. Awake fills the key list, so before it runs every
 * key lookup finds no key.
 */
using UnityEngine;
using System.Collections.Generic;

public class NShopPackageInven : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null once the component is destroyed.
    /// </summary>
    public static NShopPackageInven sm_Instance = null;      // Singleton

    //--------------------------------------------------------------------------
    // ProductIndex List
    //--------------------------------------------------------------------------
    public const int PRODUCT_INVEN_ID = 80201;                 // 인벤토리 확장 패키지 (하이 & 카드 & 아이템 동시지급) 
    public const int PRODUCT_HERO_ID = 80203;                  // 하이 패키지 (인벤토리 100% 이후)
    public const int PRODUCT_WEAPON_ID = 80204;                // 카드 패키지 (인벤토리 100% 이후)
    public const int PRODUCT_JEWEL_ID = 80205;                 // 아이템 패키지 (인벤토리 100% 이후)
    public const int PRODUCT_BEGINNER_ID = 80210;              // Lv 15 이하 1회 (결제)
    public const int PRODUCT_HONOR_ID = 80211;                 // 파벳 명예의 전당 입장시 1회 (결제)
    public const int PRODUCT_STRONGEST_HERO_1ST_ID = 80213;    // 최강의 영웅 1차 (결제)
    public const int PRODUCT_STRONGEST_HERO_2ND_ID = 80214;    // 최강의 영웅 2차 (결제)
    public const int PRODUCT_ADVENTURE = 80001;                // 어드벤쳐 패키지 (결제 - 상시 & 달성형)
    public const int PRODUCT_LEVEL = 80011;                    // 레벨성장 패키지 (결제 - 상시 & 달성형)
    public const int PRODUCT_7DAY = 80101;                     // 7일 패키지 (결제 - 상시 & 달성형)
    public const int PRODUCT_7DAY_EVENT = 80102;               // 7일 패키지 이벤트 (결제 - 이벤트)
    public const int PRODUCT_DAILY_RUBY = 80111;               // 데일리 루비 패키지 (결제 - 상시 & 달성형)
    public const int PRODUCT_DAILY_GOLD = 80121;               // 데일리 골드 패키지 (결제 - 상시 & 달성형)
    //--------------------------------------------------------------------------
    // ProductIndex List
    //--------------------------------------------------------------------------

    //--------------------------------------------------------------------------
    // AttendecneIndex
    //--------------------------------------------------------------------------
    public static readonly int ATTENDENCE_7DAY_EVENT = 5;
    /// <summary>
    /// Attendance table indices, cast to uint for FindAttendanceDataMap and FindAttendenceInfo and
    /// matched against AttendenceIndex in the player's check records; the event index serves the
    /// paid 7-day event checks and the ruby index the PRODUCT_7DAY notice.
    /// </summary>
    public static readonly int ATTENDENCE_7DAY_RUBY = 6;
    //--------------------------------------------------------------------------
    // AttendecneIndex
    //--------------------------------------------------------------------------

    public List<string> VAR_TODAY_TIME_LIST = new List<string>();

    //--------------------------------------------------------------------------
    // Bool / m_DirtyDay
    //--------------------------------------------------------------------------
    private bool m_DirtyDay_7DayEvent = false;
    /// <summary>
    /// Set from outside through the properties; ProcessAttendenceUpdate treats any one of the three
    /// as a reason to refresh attendance and then clears all three.
    /// </summary>
    private bool m_DirtyDay_7DayRuby = false;
    private bool m_DirtyDay = false;

    /// <summary>
    /// Both start as true and Clear sets them back to true; apart from Clear they are reached only
    /// through the properties below.
    /// </summary>
    private bool m_Dirty7DayEvent = true;
    private bool m_Dirty7DayRuby = true;
    //--------------------------------------------------------------------------
    // Bool / m_DirtyDay
    //--------------------------------------------------------------------------

    private bool m_OpenHeroPackage_Inven = false;
    /// <summary>
    /// Set by PopupCheck_Hero the first time the hero popup fires in the shop stage or the hero
    /// stage respectively, and never cleared in this class, so each stage shows the hero popup at
    /// most once while this component lives.
    /// </summary>
    private bool m_OpenHeroPackage_Shop = false;

    /// <summary>
    /// Package types already shown by Open; entries are never removed here, so every type except
    /// Hero opens at most once while this component lives.
    /// </summary>
    private List<NPackageDlg.PackageType> m_OpenPackageList = new List<NPackageDlg.PackageType>();

    private int  m_LastTabIndex;                                        // 패키지 다이얼로그에 얼마전 마지막 선택한 탭 인덱스
    
    /// <summary>
    /// Write-only through EnablePopup; false makes every ProcessPopup call return at once,
    /// including the ones made from ProcessPopup_Lobby.
    /// </summary>
    private bool m_EnablePopup = true;

    //--------------------------------------------------------------------------
    // Property
    //--------------------------------------------------------------------------
    public bool Dirty7DayEvent
    {
        get { return m_Dirty7DayEvent; }
        set { m_Dirty7DayEvent = value; }
    }

    public bool Dirty7DayRuby
    {
        get { return m_Dirty7DayRuby; }
        set { m_Dirty7DayRuby = value; }
    }
    
    public bool DirtyDay_7DayEvent
    {
        get { return m_DirtyDay_7DayEvent; }
        set { m_DirtyDay_7DayEvent = value; }
    }

    public bool DirtyDay_7DayRuby
    {
        get { return m_DirtyDay_7DayRuby; }
        set { m_DirtyDay_7DayRuby = value; }
    }

    public bool DirtyDay
    {
        get { return m_DirtyDay; }
        set { m_DirtyDay = value; }
    }

    public int LastTabIndex
    {
        get { return m_LastTabIndex; }
        set { m_LastTabIndex = value; }
    }

    public bool EnablePopup
    {
        set { m_EnablePopup = value; }
    }

    /*==========================================================================================
        FUNCTION
    ==========================================================================================*/
    //--------------------------------------------------------------------------
    // Name : Awake()
    //--------------------------------------------------------------------------
    void Awake()
    {
        sm_Instance = this;

        // Positions matter: GetTodayTime and SetTodayTime use the integer value of the package
        // type as the index, so the entry at position n is the PlayerPrefs key for the type whose
        // value is n, and types with a value of 9 or more have no key. Clearing first keeps the
        // list at exactly nine entries even if it was filled already.
        VAR_TODAY_TIME_LIST.Clear();
        VAR_TODAY_TIME_LIST.Add("N_TODAY_TIME_INVEN");
        VAR_TODAY_TIME_LIST.Add("N_TODAY_TIME_HERO");
        VAR_TODAY_TIME_LIST.Add("N_TODAY_TIME_WEAPON");
        VAR_TODAY_TIME_LIST.Add("N_TODAY_TIME_JEWEL");
        VAR_TODAY_TIME_LIST.Add("N_TODAY_TIME_BEGINNER");
        VAR_TODAY_TIME_LIST.Add("N_TODAY_TIME_HONOR");
        VAR_TODAY_TIME_LIST.Add("N_TODAY_TIME_STRONGEST_1");
        VAR_TODAY_TIME_LIST.Add("N_TODAY_TIME_STRONGEST_2");
        VAR_TODAY_TIME_LIST.Add("N_TODAY_TIME_LIMIT");        
    }

    //--------------------------------------------------------------------------
    // Name : Start()
    //--------------------------------------------------------------------------
    void Start()
    {

    }

    //--------------------------------------------------------------------------
    // Name : OnDestroy()
    //--------------------------------------------------------------------------
    void OnDestroy()
    {
        sm_Instance = null;
    }

    /*==========================================================================================
        ETC METHOD
    ==========================================================================================*/
    //--------------------------------------------------------------------------
    // Name : Clear()
    //--------------------------------------------------------------------------
    public void Clear()
    {
        // Marks both 7-day flags dirty again, the same state they start in.
        m_Dirty7DayEvent = true;
        m_Dirty7DayRuby = true;
    }

    //--------------------------------------------------------------------------
	// Name : GetTodayTime()
    // Desc : 패키지 재오픈 설정 시간 Key값 얻기.
	//--------------------------------------------------------------------------
    private string GetTodayTime(NPackageDlg.PackageType type)
    {
        // A type with no key returns an empty string, which IsNotWatchToday reads as not
        // suppressed, so such popups are never held back by date.
        if(VAR_TODAY_TIME_LIST.Count <= (int)type)
        {
            return string.Empty;
        }    
        
        string key = VAR_TODAY_TIME_LIST[(int)type];
        // PlayerPrefs keeps the value on the device between runs; a key that was never set also
        // yields the empty string.
        return PlayerPrefs.GetString(key, string.Empty);
    }

	//--------------------------------------------------------------------------
	// Name : SetTodayTime()
    // Desc : 패키지 재오픈 설정 시간 Key값 저장.
	//--------------------------------------------------------------------------
    public void SetTodayTime(NPackageDlg.PackageType type, string value)
    {
        // Types with no key are ignored without storing anything.
        if(VAR_TODAY_TIME_LIST.Count <= (int)type)
        {
            return;
        }

        string key = VAR_TODAY_TIME_LIST[(int)type];
        PlayerPrefs.SetString(key, value);
    }

    //--------------------------------------------------------------------------
    // Name : IsNotWatchToday()
    // Desc : 패키지 재오픈 가부체크
    //--------------------------------------------------------------------------
    private bool IsNotWatchToday(NPackageDlg.PackageType type)
    {
        string value = GetTodayTime(type);
        if(string.IsNullOrEmpty(value) == false)
        {
            // Suppression holds only when the stored text equals DateTime.Today.ToString() in the
            // current culture; a date saved on an earlier day, or text in another format, no
            // longer matches and the popup can show again.
            if(value == System.DateTime.Today.ToString())
            {
                return true;
            }   
        }   

        return false;
    }

    //--------------------------------------------------------------------------
    // Name : ProcessPopup_Lobby()
    // Desc : 로비에 들어왔을때 특정 패키지들 팝업여부 체크하고 팝업창 오픈 (Beginner, Inven)
    //--------------------------------------------------------------------------
    public void ProcessPopup_Lobby()
    {
        // Only acts while the session's current stage is the lobby; the beginner check runs before
        // the inventory check and both can open, one after the other.
        if(NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_Lobby)
            return;

        ProcessPopup(NPackageDlg.PackageType.Beginner);
        ProcessPopup(NPackageDlg.PackageType.Inven);
    }

    //--------------------------------------------------------------------------
    // Name : ProcessPopup()
    // Desc : 특정 패키지 팝업여부 체크하고 팝업창 오픈
    //--------------------------------------------------------------------------
    public void ProcessPopup(NPackageDlg.PackageType type)
    {
        // These three gates apply to every package type before any package-specific check: a
        // disabled switch, a date saved for today, or a playing tutorial each stop the request.
        if(m_EnablePopup == false)
        {
            return;
        }
        
        if(IsNotWatchToday(type) == true)
        {
            return;
        }

        if(NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying() == true)
        {
            return;
        }
 
        // Types without a case here are ignored.
        switch(type)
        {
            case NPackageDlg.PackageType.Inven:
                PopupCheck_Inven();
                break;
            case NPackageDlg.PackageType.Hero:
                PopupCheck_Hero();
                break;
            case NPackageDlg.PackageType.Weapon:
                PopupCheck_Weapon();
                break;
            case NPackageDlg.PackageType.Jewel:
                PopupCheck_Jewel();
                break;
            case NPackageDlg.PackageType.Beginner:
                PopupCheck_Beginner();
                break;
            case NPackageDlg.PackageType.Honor:
                PopupCheck_Honor();
                break;
            // Both strongest hero types go to the same check, which picks the first tier that is
            // not bought, so the requested tier does not decide which package opens.
            case NPackageDlg.PackageType.StrongestHero1st:
                PopupCheck_StrongestHero();
                break;
            case NPackageDlg.PackageType.StrongestHero2nd:
                PopupCheck_StrongestHero();
                break;
            case NPackageDlg.PackageType.Limit:
                PopupCheck_Limit();
                break;
        }
    }
    
    //--------------------------------------------------------------------------
    // Name : Open()
    //--------------------------------------------------------------------------
    private void Open(NPackageDlg.PackageType package)
    {
        // Hero skips the de-duplication list because PopupCheck_Hero limits it with its own
        // per-stage flags. Other types are recorded before any dialog is looked up, so a type
        // counts as shown even when neither a dialog nor a base manager exists.
        if(package != NPackageDlg.PackageType.Hero)
        {
            if(m_OpenPackageList.Contains(package) == true)
            {
                return;
            }            

            m_OpenPackageList.Add(package);
        }        

        // An open dialog is reused through its singleton and given the new package; otherwise the
        // base manager pushes the dialog prefab and the new component is opened on the package.
        if(NPackageDlg.sm_Instance == null)
        {
            if(NManagerBase.sm_BaseInstance != null)
            {
                GameObject objDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/shopPackage/NPackageDlg.prefab");
                if(objDlg != null)
                {
                    NPackageDlg dlg = objDlg.GetComponent<NPackageDlg>();
                    if(dlg != null)
                    {
                        dlg.Open(package);
                    }
                }
            }
        }
        else
        {
            NPackageDlg dlg = NPackageDlg.sm_Instance;
            if(dlg != null)
            {
                dlg.Open(package);
            }
        }
    }

    //--------------------------------------------------------------------------
    // Name : IsAlreadBuy()
    // Desc : 패키지를 이미 구매하고 있는지 여부
    //--------------------------------------------------------------------------
    private bool IsAlreadBuy(NPackageDlg.PackageType type)
    {
        // Types without a product here, such as Limit, keep 0 and are reported as not bought.
        int productIndex = 0;
        switch(type)
        {
            case NPackageDlg.PackageType.Inven:
                productIndex = PRODUCT_INVEN_ID;
                break;
            case NPackageDlg.PackageType.Hero:
                productIndex = PRODUCT_HERO_ID;
                break;
            case NPackageDlg.PackageType.Weapon:
                productIndex = PRODUCT_WEAPON_ID;
                break;
            case NPackageDlg.PackageType.Jewel:
                productIndex = PRODUCT_JEWEL_ID;
                break;
            case NPackageDlg.PackageType.Beginner:
                productIndex = PRODUCT_BEGINNER_ID;
                break;
            case NPackageDlg.PackageType.Honor:
                productIndex = PRODUCT_HONOR_ID;
                break;
            case NPackageDlg.PackageType.StrongestHero1st:
                productIndex = PRODUCT_STRONGEST_HERO_1ST_ID;
                break;
            case NPackageDlg.PackageType.StrongestHero2nd:
                productIndex = PRODUCT_STRONGEST_HERO_2ND_ID;
                break;            
        }

        if(productIndex > 0)
        {
            // Bought means NShopInven holds a product instance for the index;
            // NShopInven.sm_Instance must exist when this runs.
            NProductInstance productInst = NShopInven.sm_Instance.FindProductInst(productIndex);
            if(productInst != null)
            {
                return true;
            }
        }

        return false;
    }

    //--------------------------------------------------------------------------
    // Name : PopupCheck_Inven()
    // Desc : 인벤토리 확장 패키지가 커진만큼 확장해서 100% 초과시
    //--------------------------------------------------------------------------
    private void PopupCheck_Inven()
    {
        if(IsAlreadBuy(NPackageDlg.PackageType.Inven) == true)
        {
            return;
        }
        
        // Either inventory reaching its maximum opens the package: with a card limit of 100, a
        // deck of 100 cards opens it even while items are below their own limit.
        long cardTotalCount = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList().Count;
        long itemTotalCount = NItemInven.sm_Instance.m_ItemMap.Count;

        if( cardTotalCount >= (uint)NUserInstance.sm_Instance.BaseInfo.card_inven_max_count ||
            itemTotalCount >= (uint)NUserInstance.sm_Instance.BaseInfo.item_inven_max_count )
        {
            Open(NPackageDlg.PackageType.Inven);
        }
    }
    
    //--------------------------------------------------------------------------
    // Name : PopupCheck_Hero()
    // Desc : 인벤토리 하이 패키지가 인벤토리 확장 100% 이후에 하이가 만렙시
    //--------------------------------------------------------------------------
    private void PopupCheck_Hero()
    {
        //--------------------------------------------------
        // 영웅 화면 또는 상점 화면에서, 최대 레벨과 최대 강화에 도달한 카드가 있을 때 오픈
        //--------------------------------------------------
        if(NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_Hero
           && NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_Shop)
        {
            return;
        }

        if(IsAlreadBuy(NPackageDlg.PackageType.Hero) == true)
        {
            return;
        }

        // The first card at both maximum level and maximum enhancement opens the package and sets
        // the stage's flag; any later qualifying card then finds the flag set and returns, so one
        // call opens it at most once.
        List<NCardInstance> deckList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList();
        foreach(NCardInstance cardInst in deckList)
        {
            if( cardInst.Level >= NConstantsCS.Restriction.MaxCardLevel &&
                cardInst.GetCardEnhance() >= NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL )
            {
                // The session stage picks the guard: the shop stage uses the shop flag, and the
                // hero stage uses the inventory flag.
                if(NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Shop)
                {
                    if(m_OpenHeroPackage_Shop == true)
                    {
                        return;
                    }

                    m_OpenHeroPackage_Shop = true;
                }
                else
                {
                    if(m_OpenHeroPackage_Inven == true)
                    {
                        return;
                    }

                    m_OpenHeroPackage_Inven = true;
                }

                Open(NPackageDlg.PackageType.Hero);
            }
        }
    }

    //--------------------------------------------------------------------------
    // Name : PopupCheck_Weapon()
    // Desc : 인벤토리 카드 패키지가 인벤토리 확장 100% 이후에 하이가 만렙시 Open
    //--------------------------------------------------------------------------
    private void PopupCheck_Weapon()
    {
        // Unlike the inventory and hero checks, this one only requires the package not to be
        // bought; the Jewel and Honor checks below work the same way.
        if(IsAlreadBuy(NPackageDlg.PackageType.Weapon) == true)
        {
            return;
        }

        Open(NPackageDlg.PackageType.Weapon);
    }

    //--------------------------------------------------------------------------
    // Name : PopupCheck_Jewel()
    // Desc : 인벤토리 아이템 패키지가 인벤토리 확장 100% 이후에 하이가 만렙시
    //--------------------------------------------------------------------------
    private void PopupCheck_Jewel()
    {                
        if(IsAlreadBuy(NPackageDlg.PackageType.Jewel) == true)
        {
            return;
        }

        Open(NPackageDlg.PackageType.Jewel);
    }
    
    //--------------------------------------------------------------------------
    // Name : PopupCheck_Beginner()
    // Desc : 인벤토리 뉴비 패키지 레벨 15 이하 1회
    //--------------------------------------------------------------------------
    private void PopupCheck_Beginner()
    {
        if(IsAlreadBuy(NPackageDlg.PackageType.Beginner) == true)
        {
            return;
        }

        // Both conditions are needed: level 15 with exp 1 opens, while level 15 with exp 0 or
        // level 16 does not.
        if( NUserInstance.sm_Instance.UserLevel <= 15 && 
            NUserInstance.sm_Instance.UserExp > 0 )
        {
            Open(NPackageDlg.PackageType.Beginner);
        }
    }
    
    //--------------------------------------------------------------------------
    // Name : PopupCheck_Honor()
    // Desc : 명예의 전당 입장시 1회 (결제상품)
    //--------------------------------------------------------------------------
    private void PopupCheck_Honor()
    {
        if(IsAlreadBuy(NPackageDlg.PackageType.Honor) == true)
        {
            return;
        }

        Open(NPackageDlg.PackageType.Honor);
    }

    //--------------------------------------------------------------------------
    // Name : PopupCheck_StrongestHero()
    // Desc : 승급전 승리시 (결제 상품)
    //--------------------------------------------------------------------------
    private void PopupCheck_StrongestHero()
    {
        // The first tier is offered while it is unbought; once it is bought the second tier is
        // offered; with both bought nothing opens.
        if(IsAlreadBuy(NPackageDlg.PackageType.StrongestHero1st) == false)
        {
            Open(NPackageDlg.PackageType.StrongestHero1st);
            return;
        }

        if(IsAlreadBuy(NPackageDlg.PackageType.StrongestHero2nd) == false)
        {
            Open(NPackageDlg.PackageType.StrongestHero2nd);
            return;
        }
    }

    //--------------------------------------------------------------------------
    // Name : PopupCheck_Limit()
    // Desc : 기간 한정 구매 이벤트 상품을 아직 다 구매하지 않았을 때
    //--------------------------------------------------------------------------
    private void PopupCheck_Limit()
    {
        // Counts enabled PurchaseTime events whose product has been bought at least once, and
        // skips the popup when that count reaches the number of events: with three events and two
        // bought the dialog opens, and an empty list skips it. Without NEventInven the dialog
        // opens with no check.
        if(NEventInven.sm_Instance != null)
        {
            int countCondition = 0;
            List<NetEventInfo> eventInfoList = NEventInven.sm_Instance.GetEnableEventList(NEventType.PurchaseTime);
            for(int i = 0; i < eventInfoList.Count; ++i)
            {
                NetEventInfo eventInfo = eventInfoList[i];
                if(eventInfo == null)
                {
                    continue;
                }

                // Each event's eventNum is looked up as a shop product index; an event with no
                // product instance is not counted as bought.
                NProductInstance productInst = NShopInven.sm_Instance.FindProductInst((int)eventInfo.eventNum);
                if(productInst != null)
                {
                    if(productInst.BaseInfo.BuyCount > 0)
                    {
                        countCondition++;
                    }
                }
            }

            if(countCondition >= eventInfoList.Count)
            {
                return;
            }
        }

        Open(NPackageDlg.PackageType.Limit);
    }
    
    //--------------------------------------------------------------------------
    // Name : IsAllCheck7Day()
    // Desc : 이미 출석했는지 여부
    //--------------------------------------------------------------------------
    private bool IsAllCheck7Day()
    {
        // True only when the player's check records match every step's day and the attendance Day
        // has passed the step count: with 7 steps and 7 matches, Day 8 returns true and Day 7
        // false. Every matching record adds one, and missing table data gives false.
        uint attendendeceIndex = (uint)ATTENDENCE_7DAY_EVENT;
        int checkCount = 0;

        NAttendanceData attendanceData = null;
        attendanceData = NDataManager.sm_Instance.FindAttendanceDataMap(attendendeceIndex);
        if(attendanceData != null)
        {
            foreach(KeyValuePair<ushort, NAttendanceData.NAttendanceStepData> iter in attendanceData.m_Step)
            {
                int idx = iter.Key - 1;

                foreach(NetAttendenceCheckInfo attendenceInfo in NUserInstance.sm_Instance.m_AttendenceCheckList)
                {
                    if(attendendeceIndex == attendenceInfo.AttendenceIndex)
                    {
                        if(iter.Value.m_Day == attendenceInfo.Day)
                        {
                            checkCount ++;
                        }
                    }
                }
            }


            bool outOfAny = false;
            NetAttendenceInfo attendanceInfo = NUserInstance.sm_Instance.FindAttendenceInfo(attendendeceIndex);
            if(attendanceInfo != null)
            {
                if(attendanceInfo.Day > attendanceData.m_Step.Count)
                {
                    outOfAny = true;
                }
            }

            if(checkCount >= attendanceData.m_Step.Count && outOfAny == true)
            {
                return true;
            }
        }

        return false;
    }

    //--------------------------------------------------------------------------
    // Name : IsEnable7Day()
    // Desc : 7일패키지 아직 진행중
    //--------------------------------------------------------------------------
    public bool IsEnable7Day()
    {
        // Requires NEventInven. If the paid 7-day event product is already bought, the package
        // stays active until IsAllCheck7Day reports every day checked; if it is not bought, an
        // enabled StageClearAttendence event from GetEnableEvent with 10 is needed as well.
        // Otherwise the result is false.
        if( NEventInven.sm_Instance != null)
        {
            NProductInstance product = NShopInven.sm_Instance.FindProductInst(PRODUCT_7DAY_EVENT);
            if(product != null)
            {
                if(IsAllCheck7Day() == false)
                {
                    return true;
                }
            }
            else
            {
                NetEventInfo evtInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.StageClearAttendence, 10);
                if(evtInfo != null)
                {
                    if(IsAllCheck7Day() == false)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    //--------------------------------------------------------------------------
    // Name : IsEnablePurchase7Day()
    // Desc : 7일패키지 아직 진행중인 + 구매가능한 스테이지나 상태인지
    //--------------------------------------------------------------------------
    public bool IsEnablePurchase7Day()
    {
        if(IsEnable7Day() == true)
        {
            // Adds a stage condition on top of IsEnable7Day: highest_clear_advstage_index must be
            // 10 or more, so a value of 9 keeps the package unpurchasable.
            if((uint)NUserInstance.sm_Instance.BaseInfo.highest_clear_advstage_index >= 10u)
            {
                return true;
            }
        }

        return false;
    }

    //--------------------------------------------------------------------------
    // Name : IsNotify7Day()
    // Desc : 7일 패키지중 루비패키지(결제상품) 
    //        구매가능해지고 결제아직 안한경우 t
    //        구매가능한데 구매안했을 경우 t
    //        결제했지만 출첵안했을 경우 t
    //--------------------------------------------------------------------------
    public bool IsNotify7Day()
    {
        // Inside the purchasable window an unbought package always notifies. Once bought, it
        // notifies only while today's reward is unclaimed and Attendence does not exceed Day;
        // missing attendance data gives false.
        if(IsEnablePurchase7Day() == true)
        {
            NProductInstance product = NShopInven.sm_Instance.FindProductInst(PRODUCT_7DAY_EVENT);
            if(product == null)
            {
                return true;
            }

            NAttendanceData attendenceData = null;
            if(NDataManager.sm_Instance != null)
            {
                attendenceData = NDataManager.sm_Instance.FindAttendanceDataMap((uint)ATTENDENCE_7DAY_EVENT);
            }

            NetAttendenceInfo attendenceInfo = null;
            if(NUserInstance.sm_Instance != null)
            {
                attendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo((uint)ATTENDENCE_7DAY_EVENT);
            }

            if(attendenceInfo != null && attendenceData != null)
            {
                // All was already rewarded
                if(attendenceInfo.Attendence > attendenceInfo.Day)
                {
                    return false;
                }
                // Not today reward
                else if (attendenceInfo.TodayRewarded == false)
                {
                    return true;
                }
            }
        }

        return false;
    }

    //--------------------------------------------------------------------------
    // Name : IsBuyArchivePackage()
    // Desc : 어드벤쳐, 레벨업, 매일루비, 매일골드, 7일패키지(결제상품)을 다 구매했는지.
    //--------------------------------------------------------------------------
    public bool IsBuyArchivePackage()
    {
        // Each of the five products found adds one, so the result needs all five bought; four of
        // five gives false.
        int buyCount = 0;

        int productIndex = PRODUCT_ADVENTURE;
        NProductInstance productInst = NShopInven.sm_Instance.FindProductInst(productIndex);
        if(productInst != null)
        {
            buyCount ++;
        }

        productIndex = PRODUCT_LEVEL;
        productInst = NShopInven.sm_Instance.FindProductInst(productIndex);
        if(productInst != null)
        {
            buyCount ++;
        }

        productIndex = PRODUCT_DAILY_RUBY;
        productInst = NShopInven.sm_Instance.FindProductInst(productIndex);
        if(productInst != null)
        {
            buyCount ++;
        }

        productIndex = PRODUCT_DAILY_GOLD;
        productInst = NShopInven.sm_Instance.FindProductInst(productIndex);
        if(productInst != null)
        {
            buyCount ++;
        }

        productIndex = PRODUCT_7DAY;
        productInst = NShopInven.sm_Instance.FindProductInst(productIndex);
        if(productInst != null)
        {
            buyCount ++;
        }

        if(buyCount >= 5)
        {
            return true;
        }

        return false;
    }

    //--------------------------------------------------------------------------
    // Name : IsNotifyArchivePackage()
    // Desc : 결제를 완료했지만 보상 수령이 아직 끝나지 않은 상태 위해 노티파이
    //--------------------------------------------------------------------------
    public bool IsNotifyArchivePackage(NProductData productData)
    {
        // Achievement page: a product sold for cash that is not yet bought never notifies;
        // otherwise the first listed achievement in the Complete state turns the notice on. A
        // product with no cash info goes straight to the achievement scan.
        if(productData.m_ShopPage == NShopPage.ShopPage_Achievement)
        {
            NetCashProductInfo productInfo = NShopInven.sm_Instance.FindCashProductInfo(productData.m_ProductIndex);
            if(productInfo != null)
            {
                NProductInstance productIsnt = NShopInven.sm_Instance.FindProductInst(productData.m_ProductIndex);
                if(productIsnt == null)
                {
                    return false;
                }
            }

            for(int i = 0; i < productData.m_AchieveList.Count; ++i)
            {
                int achieveIndex = productData.m_AchieveList[i];

                NAchieveData achieveData = NDataManager.sm_Instance.FindAchieveDataMap(achieveIndex);
                if(achieveData != null)
                {
                    if(NAchieveInven.sm_Instance != null)
                    {
                        NAchieveInven.AchieveInstance achieveInst = NAchieveInven.sm_Instance.FindAchieveInstances(achieveData.m_AchieveDataIndex);
                        if(achieveInst != null && achieveInst.State == NAchieveState.Complete)
                        {
                            return true;
                        }
                    }
                }
            }        
        }
        else if(productData.m_ShopPage == NShopPage.ShopPage_Daily)
        {   
            //--------------------------------------------------                         
            // 1. 일자표시가 있으나, 결제를 안했다면 레드닷 출력 X
            // 2. 일자표시가 있고, 결제를 했다면 레드닷 출력 O
            // 3. 일자표시가 있고, 결제를 했다면, 루비를 주는 7일 패키지 일경우 루비를 7개 모두 받지 않았다면 레드닷 출력 O
            //--------------------------------------------------
            // 7일 포인트 패키지는 별도로 체크
            if(productData.m_ProductIndex == PRODUCT_7DAY)
            {
                // The PRODUCT_7DAY package reads the ruby attendance table instead of
                // productData.m_Attendence, and needs both that table and the player's record for
                // it.
                NAttendanceData attendanceData = null;
                NetAttendenceInfo attendanceInfo = null;

                if(NDataManager.sm_Instance != null)
                {
                    attendanceData = NDataManager.sm_Instance.FindAttendanceDataMap((uint)ATTENDENCE_7DAY_RUBY);
                }

                if(NUserInstance.sm_Instance != null)
                {
                    attendanceInfo = NUserInstance.sm_Instance.FindAttendenceInfo((uint)ATTENDENCE_7DAY_RUBY);
                }

                if(attendanceData != null && attendanceInfo != null)
                {
                    foreach(KeyValuePair<ushort, NAttendanceData.NAttendanceStepData> kvp in attendanceData.m_Step)
                    {
                        // For each step up to the player's Day, the step counts as rewarded when
                        // any ruby check record has its day. An unrewarded step notifies only if
                        // it is the current Attendence step and today's reward is still open: Day
                        // 3, Attendence 3, records for days 1 and 2 and TodayRewarded false give
                        // true.
                        if(kvp.Value.m_Day <= attendanceInfo.Day)
                        {                                                    
                            bool rewarded = false;

                            foreach(NetAttendenceCheckInfo attendenceInfo in NUserInstance.sm_Instance.m_AttendenceCheckList)
                            {
                                if(ATTENDENCE_7DAY_RUBY == attendenceInfo.AttendenceIndex)
                                {
                                    rewarded = false;

                                    if(kvp.Value.m_Day == attendenceInfo.Day)
                                    {
                                        rewarded = true;
                                        break;
                                    }
                                }
                            }

                            if(rewarded == false)
                            {
                                if(kvp.Value.m_Day == attendanceInfo.Attendence && attendanceInfo.TodayRewarded == false)
                                {
                                    return true;
                                }   
                            }

                        }
                    }
                }
            }
            else
            {
                // Other daily products use their own attendance table; with no cash product info
                // the result is false, and a cash product that is not bought also gives false.
                NAttendanceData attendanceData = NDataManager.sm_Instance.FindAttendanceDataMap((uint)productData.m_Attendence);
                
                NetCashProductInfo productInfo = NShopInven.sm_Instance.FindCashProductInfo(productData.m_ProductIndex);
                if(productInfo != null)
                {
                    NProductInstance productIsnt = NShopInven.sm_Instance.FindProductInst(productData.m_ProductIndex);
                    if(productIsnt == null)
                    {
                        return false;
                    }

                    NetAttendenceInfo attendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo((uint)productData.m_Attendence);
                    if(attendenceInfo != null)
                    {
                        // Past the attendance day maximum from NConstants the package is finished
                        // and no notice shows; otherwise an unclaimed reward for today notifies.
                        if(attendenceInfo.Day > NConstants.sm_Instance.GetAttendenceDayMax())
                        {
                            return false;
                        }

                        if(attendenceInfo.TodayRewarded == false)
                        {
                            return true;
                        }
                        else
                        {                        
                            // 루비 이벤트 체크
                            if(attendanceData.m_Bonus.ContainsKey((ushort)NRewardRepositData.bonusEventType.event1) == true)
                            {
                                NItemData itemData = null;            
                                int count = 0;

                                // Only when the table has an event1 bonus whose first reward goes
                                // to DiamondInven does this branch notify: once GetRewardedCnt
                                // reaches 7 the notice stays on even after today's reward is
                                // taken.
                                NRewardData.NRewardBase reward = attendanceData.m_Bonus[(ushort)NRewardRepositData.bonusEventType.event1].m_RewardData.m_Rewards[0];
                                if(reward.Reposit == NRewardReposit.DiamondInven)
                                {
                                    itemData = NConstants.GetWealthData(reward.Reposit);
                                    count = reward.GetCount(NRewardData.NRewardBase.CountType.Min);                                

                                    if(attendenceInfo.GetRewardedCnt >= 7)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }

        return false;
    }

    //--------------------------------------------------------------------------
    // Name : IsNotifyArchivePackage()
    // Desc : 결제를 완료했지만 보상 수령이 아직 끝나지 않은 상태 위해 노티파이
    //--------------------------------------------------------------------------
    public bool IsNotifyArchivePackage()
    {
        // Checks the achievement page products Adventure and Level, then the daily page products
        // Daily Ruby, Daily Gold and PRODUCT_7DAY, skipping null entries and those in
        // SellingState_None; the first product that notifies returns true.
        bool result = false;
        List<NProductData> productList = NDataManager.sm_Instance.FindProductDataList(NShopPage.ShopPage_Achievement);
        if(productList != null)
        {
            foreach(NProductData productData in productList)
            {
                if(productData == null)
                {
                    continue;
                }

                if(productData.m_SellingState == NSellingState.SellingState_None)
                {
                    continue;
                }

                if( productData.m_ProductIndex != PRODUCT_ADVENTURE && 
                    productData.m_ProductIndex != PRODUCT_LEVEL)
                {
                    continue;
                }

                // result holds the last checked value, so it is false whenever both loops finish
                // without an early return.
                result = IsNotifyArchivePackage(productData);
                if(result == true)
                {
                    return true;
                }
            }
        }
        
        productList = NDataManager.sm_Instance.FindProductDataList(NShopPage.ShopPage_Daily);
        if(productList != null)
        {
            foreach(NProductData productData in productList)
            {
                if(productData == null)
                {
                    continue;
                }

                if(productData.m_SellingState == NSellingState.SellingState_None)
                {
                    continue;
                }

                if(productData.m_ProductIndex != PRODUCT_DAILY_RUBY && 
                    productData.m_ProductIndex != PRODUCT_DAILY_GOLD &&
                    productData.m_ProductIndex != PRODUCT_7DAY)
                {
                    continue;
                }

                result = IsNotifyArchivePackage(productData);
                if(result == true)
                {
                    return true;
                }
            }
        }

        return result;
    }

    //--------------------------------------------------------------------------
    // Name : ProcessAttendenceUpdate()
    // Desc : 출첵체크하기 위해 매번 업데이트 나가는 것이 아닌 체크해줄 수 있게 배치
    //--------------------------------------------------------------------------
    public void ProcessAttendenceUpdate()
    {
        // Any dirty flag triggers one attendance refresh: all three are cleared before the
        // coroutine starts on the session, so further calls do nothing until something sets a flag
        // again.
        if(sm_Instance.DirtyDay_7DayEvent == true || sm_Instance.DirtyDay_7DayRuby == true || sm_Instance.DirtyDay == true)
        {
            sm_Instance.DirtyDay_7DayEvent = false;
            sm_Instance.DirtyDay_7DayRuby = false;
            sm_Instance.DirtyDay = false;

            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AttendenceUpdate());
        }
    }
}
