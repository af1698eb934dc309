/*
 * Tracks the player's achievements on the client. Units the server sends are wrapped in
 * AchieveInstance objects and kept in m_AchieveInstances. Game events passed to
 * UpdateAchieveCondition advance the step, count and state of each matching instance, and finished
 * ones are recorded per achievement type and queued for notices. Reward claims go out through
 * Request_TakeAchievementReward and come back through Recv_TakeAchievementReward, which marks
 * instances rewarded and moves them to their next step. Dirty_List and Dirty_Reward gate the
 * server requests, and a change of day in server time forces the list to be fetched again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AchievementParser;

public class NAchieveInven : MonoBehaviour {
  /// <summary>
  /// Set in Awake and cleared in OnDestroy; AchieveInstance.CheckCondition returns false whenever
  /// it is null.
  /// </summary>
  public static NAchieveInven sm_Instance = null;

  /// <summary>
  /// One reported event value with the number of times it happened; the one-argument constructor
  /// uses a count of 1.
  /// </summary>
  public struct AchieveCondition {
    public uint condition;
    public uint count;

    public AchieveCondition(uint _condition)
      : this(_condition, 1u) {

    }

    public AchieveCondition(uint _condition, uint _count) {
      condition = _condition;
      count = _count;
    }
  }

  /// <summary>
  /// Joins a server Unit with the static NAchieveData found by the unit's id. Each Unit-backed
  /// property returns 0 or None and ignores writes while Unit is null.
  /// </summary>
  public class AchieveInstance {
    public NAchieveData m_Data;

    public AchieveInstance(Achievement.Unit unit) {
      Unit = unit;

      if (NDataManager.sm_Instance != null) {
        // m_Data stays null when there is no data manager or no entry for the id; AchieveType is
        // then None and IsLastStep is false.
        m_Data = NDataManager.sm_Instance.FindAchieveDataMap((int)unit.id);
      }
    }
    
    public Achievement.Unit Unit { get; set; }

    public NAchieveType AchieveType { get { return (m_Data != null) ? m_Data.m_AchieveType : NAchieveType.None; } }
    /// <summary>
    /// Relies on enum order: any type whose value lies from Evolution through Event_Mission, both
    /// included, counts as a regular achievement.
    /// </summary>
    public bool IsAchieve { get { return (NAchieveType.Evolution <= AchieveType && AchieveType <= NAchieveType.Event_Mission ); } }
    public bool IsEventMissionAchieve { get { return (AchieveType == NAchieveType.Event_Mission); } }
    public bool IsAdvSchoolAchieve { get { return (NAchieveType.Professional <= AchieveType && AchieveType <= NAchieveType.Professional_Get); } }

    public ushort Step { get { return (Unit != null) ? Unit.step : (ushort)0; } set { if (Unit != null) Unit.step = value; } }
    public uint Data_ID { get { return (Unit != null) ? Unit.id : 0u; } }
    public NAchieveState State { get { return (Unit != null) ? Unit.state : NAchieveState.None; } set { if (Unit != null) Unit.state = value; } }
    public uint Count { get { return (Unit != null) ? Unit.count : 0u; } set { if (Unit != null) Unit.count = value; } }
    /// <summary>
    /// Counts the conditions still pending for the current step, not the ones already met.
    /// </summary>
    public uint ListCount { get { return (uint)((Unit != null) && (Unit.conditionList != null) ? Unit.conditionList.Count : 0); } }

    /// <summary>
    /// Step is zero-based, so with StepMax 3 the last step is 2, because 2 + 1 &gt;= 3.
    /// </summary>
    public bool IsLastStep { get { return (m_Data != null) && ((Step + 1) >= m_Data.StepMax); } }
    /// <summary>
    /// True once the last step is in any state other than None, so either Complete or Rewarded.
    /// </summary>
    public bool IsCompleteAll { get { return IsLastStep && (State != NAchieveState.None); } }
    public bool IsCompleteAllReward { get { return IsLastStep && (State == NAchieveState.Rewarded); } }

    public bool IsLocalObject { get; set; }

    /// <summary>
    /// conditionList holds the conditions still unmet, so removing one marks it met. The Contains
    /// guard makes repeated calls for the same value harmless.
    /// </summary>
    public void RemoveList(uint con) {
      if ((Unit != null) && (Unit.conditionList != null) && Unit.conditionList.Contains(con)) {
        Unit.conditionList.Remove(con);
      }
    }

    public NAchieveData.DetailStep DetailStep {
      get {
        if (m_Data != null) {
          return m_Data.GetDetail(Step);
        }

        return null;
      }
    }

    public NAchieveData.DetailStep NextDetailStep {
      get {
        if (m_Data != null) {
          return m_Data.GetDetail(Step + 1);
        }

        return null;
      }
    }

    /// <summary>
    /// Walks a copy of the pending list and removes every condition satisfied either by current
    /// game state or by the supplied conditions, with the rule picked by the detail type. cnt
    /// receives the number met and max the total; the result is true when nothing is left pending.
    /// </summary>
    public bool CheckCondition(NAchieveData.DetailStep detail, AchieveCondition[] conditions, out uint cnt, out uint max) {
      cnt = 0u;
      max = 0u;
      // Returns false with cnt and max both 0 when the inventory, the unit or its list is missing.
      if ((NAchieveInven.sm_Instance == null) || (Unit == null) || (Unit.conditionList == null))
        return false;

      // With no conditions on the detail, or nothing pending, this returns true at once and leaves
      // cnt and max at 0.
      if ((detail.m_Condition == null) || (detail.m_Condition.Length == 0) || (Unit.conditionList.Count <= 0))
        return true;

      // The loop works on a copy because RemoveList changes conditionList, and changing the list
      // being enumerated would throw.
      List<uint> original = new List<uint>(Unit.conditionList);

      foreach (uint con in original) {
        // A zero entry is removed without any check, so it counts toward cnt as met.
        if (con == 0u) {
          RemoveList(con);
          continue;
        }

        switch (detail.DetailType) {
          case NAchieveDetailType.Account_LevelUp: {
            int lv = 0;
            if (NUserInstance.sm_Instance != null) {
              lv = NUserInstance.sm_Instance.UserLevel;
            }

            // Compares the account level with the value; a level of 12 meets pending conditions 10
            // and 12 but not 15. Without a user instance the level is 0 and nothing is removed.
            if (lv >= con) {
              RemoveList(con);
            }
          }
          break;

          case NAchieveDetailType.Achieve_Clear: {
            // The condition value is another achievement's id. If that achievement is not in the
            // inventory, the whole check fails immediately with cnt and max still 0.
            AchieveInstance inst = NAchieveInven.sm_Instance.m_AchieveInstances.Find(s => (s.Data_ID == con));
            if (inst == null) {
              return false;
            }

            // Any state other than None, Complete or Rewarded, satisfies the condition.
            if (inst.State != NAchieveState.None) {
              RemoveList(con);
            }
          }
          break;

          case NAchieveDetailType.Infi_StageClear:
          case NAchieveDetailType.Dragon_StageClear: {
            // These types need reported conditions and return false without them. A reported value
            // satisfies every pending value at or below it, so a report of 5 clears pending 3 and
            // 5 but not 7.
            if ((conditions == null) || (conditions.Length <= 0))
              return false;

            // 업적에 성취한 스테이지를 -1 한 결과 보다 (조건이 1,2) (성과 1) (클리어 1,2)
            // 크면 조건은 클리어 되게.
            if (Array.FindIndex(conditions, s => (s.condition >= con)) >= 0) {
              RemoveList(con);
            }
          }
          break;

          case NAchieveDetailType.Adven_StageClear: {
            // Met once the deepest adventure stage reached is at least the condition value.
            int lastStageDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);

            if (con <= lastStageDepth) {
              RemoveList(con);
            }
          }
          break;

          case NAchieveDetailType.Adven_PerfectChapterClear_Easy:
          case NAchieveDetailType.Adven_PerfectChapterClear_Normal:
          case NAchieveDetailType.Adven_PerfectChapterClear_Epic: {
            // The condition value is the chapter id; the difficulty index is worked out from the
            // detail type and used to fetch that chapter's stage list.
            uint chapter = con;
            int levelOfDiff = (int)detail.DetailType - 24;

            bool isClear = false;

            if (NDataManager.sm_Instance != null) {
              List<NStageData> stageList = null;

              NChapterData chapterData = NDataManager.sm_Instance.FindChapterData((int)chapter);
              if (chapterData != null) {
                stageList = chapterData.GetStagetList(levelOfDiff);
              }

              NStageData stageData = null;
              if ((stageList != null) && (stageList.Count > 0)) {
                // Only the last stage in the list is checked; the chapter condition is met when
                // that stage is cleared in adventure mode.
                stageData = stageList[stageList.Count - 1];
              }

              if ((stageData != null) && NUserInstance.sm_Instance) {
                isClear = NUserInstance.sm_Instance.IsClearStage(NStageDepth.Adventure, (int)stageData.m_StageIndex);
              }
            }

            if (isClear) {
              RemoveList(con);
            }
          }
          break;

          case NAchieveDetailType.Deck_Strength: {
            // Checks the base decks of troop numbers 1 to 3; the condition is met if any deck's
            // total battle ability reaches the value.
            for (int i = 1; i < 4; ++i) {
              NTroopsNo troopNo = (NTroopsNo)i;
              NCardInstance[] instanceArray = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, troopNo);
              if (instanceArray == null)
                continue;
              int cntPower = NCardManager.GetTotalDeckBattleAbility(instanceArray, null, true, NTeamFlag.User);
              if (cntPower >= con) {
                RemoveList(con);
              }
            }
          }
          break;

          default: {
            // The general rule needs an exact match between a reported value and a pending one;
            // the reported counts are ignored here.
            if ((conditions == null) || (conditions.Length <= 0))
              return false;

            if (Array.FindIndex(conditions, s => (s.condition == con)) >= 0) {
              RemoveList(con);
            }
          }
          break;
        }
      }

      // Example: a detail with 4 conditions and 1 still pending gives cnt 3 and max 4.
      cnt = (uint)(detail.m_Condition.Length - Unit.conditionList.Count);
      max = (uint)(detail.m_Condition.Length);

      return (Unit.conditionList.Count <= 0);
    }

    /// <summary>
    /// Only acts when the current step's detail type matches the event and the step is still in
    /// state None. It applies progress according to the step's method and then hands over to
    /// UpdateNext, whose result it returns.
    /// </summary>
    public bool AchieveUpdate(NAchieveDetailType achieveType, AchieveCondition[] conditions) {
      NAchieveData.DetailStep detail = DetailStep;
      if (detail == null) {
        return false;
      }

      if (State != NAchieveState.None) {
        return false;
      }

      if (detail.DetailType != achieveType) {
        return false;
      }

      switch (detail.m_MethodType) {
        case NAchieveMethod.Condition: {
          uint cnt;
          uint max;
          // Count is set to the number of met conditions even when the step stays incomplete, so
          // progress can be shown.
          if (CheckCondition(DetailStep, conditions, out cnt, out max) == false) {
            Count = cnt;
            return false;
          } else {
            Count = cnt;
            State = NAchieveState.Complete;
          }
        }
        break;

        case NAchieveMethod.ConditionCount: {
          if (conditions == null)
            return false;

          uint cnt = 0u;
          foreach (AchieveCondition condition in conditions) {
            // When the detail lists conditions, only reported values found in that list add their
            // counts. Example: detail [7, 9] with reports (7,2), (8,5) and (9,1) gives 3. A null
            // list accepts every report.
            if ((detail.m_Condition != null) && (Array.FindIndex(detail.m_Condition, s => (s == condition.condition)) < 0))
              continue;

            cnt += condition.count;
          }

          Count += cnt;

          // Count is clamped to the target, so 12 of a target of 10 is stored as 10.
          if (Count >= detail.m_ConditionCount) {
            Count = detail.m_ConditionCount;
            State = NAchieveState.Complete;
          }
        }
        break;

        case NAchieveMethod.Count: {
          // This method adds nothing here; it only completes the step if Count already meets the
          // target.
          if (Count >= detail.m_ConditionCount) {
            Count = detail.m_ConditionCount;
            State = NAchieveState.Complete;
          }
        }
        break;
      }

      if (State == NAchieveState.None) {
        return false;
      }

      return UpdateNext();
    }

    /// <summary>
    /// Moves through steps while the current one is done. It returns true when a non-System
    /// achievement stops at a Complete step or when the last step is reached, and false when a step
    /// is still in progress or data is missing. Rewarded steps always move on.
    /// </summary>
    public bool UpdateNext() {
      if ((m_Data == null) || (Unit == null))
        return false;

      while (IsLastStep == false) {
        if (State == NAchieveState.None)
          return false;

        // Non-System achievements halt on a Complete step so the reward can be claimed; System
        // achievements move straight past it.
        if ((State == NAchieveState.Complete) && (m_Data.m_AchieveType != NAchieveType.System))
          return true;

        NAchieveData.DetailStep nextDetail = NextDetailStep;
        if (nextDetail == null)
          return false;

        if (nextDetail.m_MethodType == NAchieveMethod.Condition) {
          // For Condition-method steps the pending list is rebuilt from the next step's
          // conditions, skipping zeros.
          Unit.conditionList.Clear();

          foreach (uint con in nextDetail.m_Condition) {
            if (con == 0u) {
              continue;
            }

            // 없는것만 업데이트
            if (!Unit.conditionList.Contains(con)) {
              Unit.conditionList.Add(con);
            }
          }
        }

        uint cnt = 0u;
        uint max = 0u;
        // The check runs with no reported conditions, so only state-based types such as level,
        // achievement clear, adventure stage, chapter or deck strength can complete at once. A
        // next step with no conditions also completes. Example: a level step of 20 for a level-25
        // user completes, and the loop goes on to the following step.
        bool complete = (nextDetail.m_MethodType == NAchieveMethod.Condition) && CheckCondition(nextDetail, null, out cnt, out max);
        Count = cnt;
        ++Step;
        State = (complete) ? NAchieveState.Complete : NAchieveState.None;
      }

      // Read before the repeat reset, so callers still see true when a repeating achievement wraps
      // back to step 0.
      bool isLast = IsLastStep;

      // 반복 업적인 경우 마지막까지 보상을 받았으면 처음 업적단계로 설정
      if (m_Data.m_Repeat && IsLastStep && (State == NAchieveState.Rewarded)) {
        Step = 0;
        Count = 0;
        State = NAchieveState.None;
      }

      return isLast;
    }

    /// <summary>
    /// True only for Count or ConditionCount steps with a target above 0.
    /// </summary>
    public bool IsCountType() {
      NAchieveData.DetailStep detail = DetailStep;
      if (detail == null) {
        return false;
      }

      bool rv = false;
      switch (detail.m_MethodType) {
        case NAchieveMethod.Count:
        case NAchieveMethod.ConditionCount:
          if (detail.m_ConditionCount > 0) {
            rv = true;
          }
          break;
      }

      return rv;
    }

    public bool IsContainDetailType(NAchieveDetailType detailType) {
      if (m_Data == null) {
        return false;
      }

      return m_Data.IsContainDetailType(detailType);
    }
  }

  /// <summary>
  /// True means the achievement list must be fetched from the server again.
  /// </summary>
  protected bool m_DirtyList = false;

  /// <summary>
  /// Static, so the value is shared by every instance of the component.
  /// </summary>
  private static NAchieveDlgGui.AchieveTab m_TryAchievePage;

  public DateTime Dirty_DataTime { get; protected set; }
  /// <summary>
  /// Setting false stamps Dirty_DataTime with server time, or local time when there is no session;
  /// Request_AchieveList compares this stamp with the current day.
  /// </summary>
  public bool Dirty_List { get { return m_DirtyList; } protected set {
      m_DirtyList = value;

      if (value == false) {
        Dirty_DataTime = DateTime.Now;
        if (NSession.sm_Session != null) {
          Dirty_DataTime = NSession.sm_Session.GetServerTimeNow();
        }
      }
    }
  }

  public NAchieveDlgGui.AchieveTab TryAchievePage { get { return m_TryAchievePage; } set { m_TryAchievePage = value; } }

  [HideInInspector]
  public List<AchieveInstance> m_AchieveInstances = null;
  [HideInInspector]
  public List<AchieveInstance> m_AchieveNotifyList = null;
  public List<AchieveInstance> m_SchoolNotifyList = null;

  public bool IsRemainAchieveComplete {
    get {
      // Only regular achievements of types up to Rookie in state Complete count.
      return (m_AchieveInstances.Find(s => ((s != null) && (s.State == NAchieveState.Complete) && (s.IsAchieve) && (s.AchieveType <= NAchieveType.Rookie))) != null);
    }
  }

  public bool IsRemainEventMissionComplete {
    get {
      return (m_AchieveInstances.Find(s => ((s != null) && (s.State == NAchieveState.Complete) && (s.IsEventMissionAchieve)) ) != null);
    }
  }

  public bool IsRemainAdvSchoolComplete {
    get {
      return (m_AchieveInstances.Find(s => ((s != null) && (s.State == NAchieveState.Complete) && (s.IsAdvSchoolAchieve)) ) != null);
    }
  }

  public bool IsAdvSchoolEnd {
    get {
      // True once a Professional-type achievement has its last step rewarded.
      return (m_AchieveInstances.Find(s => ((s != null) && (s.IsCompleteAllReward) && (s.AchieveType == NAchieveType.Professional) ) ) != null);
    }
  }

  public bool IsRemainAchieveNotify { get { return (m_AchieveNotifyList.Count > 0) ? true : false; } }
  public bool IsRemainSchoolNotify { get { return (m_SchoolNotifyList.Count > 0) ? true : false; } }
  public bool IsRemainNotify { get { return ((m_AchieveNotifyList.Count > 0) || (m_SchoolNotifyList.Count > 0)) ? true : false; } }

  public bool NewAchievementFromServer {
    get { return m_NewAchievementFromServer; }
    set { m_NewAchievementFromServer = value; }
  }

  public bool NewAchievementSchoolFromServer {
    get { return m_NewAchievementSchoolFromServer; }
    set { m_NewAchievementSchoolFromServer = value; }
  }

  private bool m_NewAchievementFromServer = false;
  private bool m_NewAchievementSchoolFromServer = false;

  /// <summary>
  /// One list of achievement ids per achievement type, indexed by the type's integer value. It
  /// records ids already pushed, so each completion is queued only once.
  /// </summary>
  [HideInInspector]
  public List<uint>[] m_CompleteAchieveInstances = null;

  /// <summary>
  /// True allows a reward request. It is cleared while a request is outstanding and set again by
  /// Recv_TakeAchievementReward.
  /// </summary>
  public bool Dirty_Reward { get; set; }

  protected NAchieveObjectGui m_AchieveObjectGuiForShortCut = null;
  public NAchieveObjectGui AchieveObjectGuiForShortCut {
    get { return m_AchieveObjectGuiForShortCut; }
    set { m_AchieveObjectGuiForShortCut = value; }
  }

  /// <summary>
  /// The lists are created before Clear runs, so Clear finds an existing list to empty.
  /// </summary>
  void Awake() {

    sm_Instance = this;

    m_AchieveInstances = new List<AchieveInstance>();
    m_AchieveNotifyList = new List<AchieveInstance>();
    m_SchoolNotifyList = new List<AchieveInstance>();

    Clear();
  }

  // Use this for initialization
  void Start() {

  }

  protected void OnDestroy() {
    Clear();

    sm_Instance = null;
  }

  protected void Update() {
    PushPopupFromAdvSchool();
  }

  /// <summary>
  /// Marks the list and rewards dirty, resets the time stamp to MinValue and empties the instances
  /// and the per-type completion buckets. The notify lists are left as they are.
  /// </summary>
  public void Clear() {
    Dirty_List = true;
    Dirty_Reward = true;

    Dirty_DataTime = DateTime.MinValue;

    if (m_AchieveInstances != null) {
      m_AchieveInstances.Clear();
    }

    ClearCompleteAchieve();
  }

  /// <summary>
  /// System achievements show a grow-strong image once rewarded. Other types leave the notify lists
  /// when not Complete; when Complete, their id is recorded in the type's bucket and queued for
  /// notice, and Professional or later types also queue a popup.
  /// </summary>
  public void TryPushCompleteAchieve(AchieveInstance inst) {
    if ((inst == null) || (inst.m_Data == null)) {
      return;
    }

    NAchieveType achieveType = inst.AchieveType;

    if (achieveType == NAchieveType.System) {
      if (inst.State != NAchieveState.Rewarded) {
        return;
      }

      switch (inst.m_Data.m_GuiType) {
        case NAchieveData.NoticeGuiType.MessageBox:
          break;

        case NAchieveData.NoticeGuiType.GrowStrong_01:
        case NAchieveData.NoticeGuiType.GrowStrong_02:
        case NAchieveData.NoticeGuiType.GrowStrong_03:
        case NAchieveData.NoticeGuiType.GrowStrong_04:
          // Relies on consecutive enum values: GrowStrong_03 gives 3 and opens "reward_03".
          int num = (int)inst.m_Data.m_GuiType - (int)NAchieveData.NoticeGuiType.GrowStrong_01 + 1;
          NPanelGrowStrongImgGui.Open(string.Format("reward_0{0}", num));
          break;
      }

    } else {
      if (inst.State != NAchieveState.Complete) {
        // An instance no longer in Complete, for example after being rewarded, is taken out of the
        // notify lists.
        if (inst.AchieveType <= NAchieveType.Rookie) {
          AchieveInstance pop = m_AchieveNotifyList.Find(s => (s == inst));
          if (pop != null) {
            m_AchieveNotifyList.Remove(pop);
          }
        }

        if (inst.AchieveType >= NAchieveType.Professional) {
          AchieveInstance pop = m_SchoolNotifyList.Find(s => (s == inst));
          if (pop != null) {
            m_SchoolNotifyList.Remove(pop);
          }
        }

        return;
      }
      
      int iReward = (int)inst.m_Data.m_AchieveType;
      // Types whose integer value is outside the bucket array are skipped, and an id already in
      // its bucket is not queued for notice again.
      if ((iReward < m_CompleteAchieveInstances.Length) && (m_CompleteAchieveInstances[iReward] != null)) {
        if (m_CompleteAchieveInstances[iReward].Contains(inst.Data_ID) == false) {
          m_CompleteAchieveInstances[iReward].Add(inst.Data_ID);

          if (inst.AchieveType <= NAchieveType.Rookie) {
            AchieveInstance pop = m_AchieveNotifyList.Find(s => (s == inst));
            if (pop == null) {
              m_AchieveNotifyList.Add(inst);
            }
          }
        }
      }

      // The popup is queued and shown whenever the instance is not already in m_SchoolNotifyList.
      if ((inst.AchieveType >= NAchieveType.Professional) && (inst.State == NAchieveState.Complete)) {
        AchieveInstance pop = m_SchoolNotifyList.Find(s => (s == inst));
        if (pop == null) {
          if (NPopupManager.sm_Instance != null) {
            NPopupManager.sm_Instance.Add_AdvSchool("bundle/gui/achievement/NPanelAdvSchoolDlgPrefab.prefab", 0.2f);
            NPopupManager.sm_Instance.PushPopup();
          }
        }
      }
    }
  }

  public void PushPopupFromAdvSchool() {
  }

  /// <summary>
  /// Allocates the 18 buckets on first use and then empties each one, reusing the existing lists.
  /// </summary>
  public void ClearCompleteAchieve() {
    if (m_CompleteAchieveInstances == null) {
      m_CompleteAchieveInstances = new List<uint>[18];
    }

    for (int i = 0; i < m_CompleteAchieveInstances.Length; ++i) {
      if (m_CompleteAchieveInstances[i] == null) {
        m_CompleteAchieveInstances[i] = new List<uint>();
      }

      m_CompleteAchieveInstances[i].Clear();
    }
  }

  /// <summary>
  /// If the list is not dirty but the day of the stamp differs from the current server day, Clear
  /// forces a new fetch; a stamp from 23:50 on the 5th and a call on the 6th triggers it. Returns
  /// true when the flag was dirty and has been cleared.
  /// </summary>
  public bool Request_AchieveList(bool bForeTuto = false) {
    // 서버로부터 리스트 요청
    if (Dirty_List == false) {
      DateTime dateTest = DateTime.Now;
      if (NSession.sm_Session != null) {
        dateTest = NSession.sm_Session.GetServerTimeNow();
      }

      if (Dirty_DataTime.Day != dateTest.Day) {
        Clear();
      }
    }

    if (Dirty_List) {
      // The flag is cleared before the request so further calls start no duplicate request; this
      // also stamps the fetch time.
      Dirty_List = false;

      if (NSession.sm_Session != null) {
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AchieveList(bForeTuto));
      }

      return true;
    }

    return false;
  }

  // 새로 추가/변경된 업적 처리
  public void Recv_AchieveList(Achievement achievement) {
    // Merges the server units. New ones are wrapped and kept only when their data exists and is
    // active; existing instances take the new unit and are passed to TryPushCompleteAchieve.
    if (achievement != null) {
      foreach(var data in achievement.datas) {
        Achievement.Unit unit = data.Value;
        if (unit == null) {
          continue;
        }

        bool newUnit = false;

        AchieveInstance inst = m_AchieveInstances.Find(s => (s.Data_ID == unit.id));

        if (inst == null) {
          inst = new AchieveInstance(data.Value);
          if ((inst.m_Data != null) && inst.m_Data.m_Active == true) {
            m_AchieveInstances.Add(inst);
          }

          // Newly added units are not pushed on arrival, even when already complete.
          newUnit = true;
        } else {
          inst.Unit = unit;
        }

        if (newUnit == false) {
          TryPushCompleteAchieve(inst);
        }
      }
    }

    if (NSession.sm_Session != null) {
      // 2.5.2 탐험 레드닷 예외처리 수정
      if (IsArchiveComplete(NAchieveDetailType.Survey)) {
        NSession.sm_Session.SurvayEventflag = false;
      } else {
        if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.UserLevel >= 10) {
          NSession.sm_Session.SurvayEventflag = false;
        } else {
          NSession.sm_Session.SurvayEventflag = false;
        }
      }
      
      // AdvSchoolflag stays set until a Professional achievement is fully rewarded.
      if (IsAdvSchoolEnd) {
        NSession.sm_Session.AdvSchoolflag = false;
      } else {
        NSession.sm_Session.AdvSchoolflag = true;
      }
    }
  }

  public void AchieveInstanceChangeRewardedNotice(List<AchieveInstance> list) {
    if ((list == null) || (list.Count <= 0)) {
      return;
    }
  }

  /// <summary>
  /// List.FindAll never returns null, so this yields an array, possibly empty, whenever the
  /// instance list exists.
  /// </summary>
  public AchieveInstance[] FindAll(NAchieveType searchFlag) {
    if (m_AchieveInstances == null) {
      return null;
    }

    List<AchieveInstance> list = m_AchieveInstances.FindAll(s => ((s.m_Data != null) && (s.m_Data.m_AchieveType == searchFlag)));
    if (list != null) {
      return list.ToArray();
    }

    return null;
  }

  /// <summary>
  /// Gathers the ids that can be claimed. Direct rewards for the current step need room in the
  /// storage; those that do not fit are skipped and their warnings merged. If nothing is left, the
  /// warning is shown; otherwise one request is sent while Dirty_Reward allows.
  /// </summary>
  public void Request_TakeAchievementReward(AchieveInstance[] array) {
    if (array == null) {
      return;
    }

    // 가방 공간이 없는 경우 보상받지 못하도록 확인
    string warning = string.Empty;
    List<uint> achieveIDList = new List<uint>();
    foreach (AchieveInstance inst in array) {
      if (inst == null) {
        continue;
      }

      NAchieveData achieveData = null;
      if (NDataManager.sm_Instance != null) {
        achieveData = NDataManager.sm_Instance.FindAchieveDataMap((int)inst.Data_ID);
      }

      if (achieveData == null) {
        continue;
      }

      // Indirect인 경우는 가방공간 체크하지 않는다
      if (achieveData.m_RewardWay == NAchieveRewardWay.Direct) {
        NRewardData rewardData = achieveData.GetRewardData(inst.Step);
        if (rewardData == null) {
          continue;
        }

        string warningEntry = string.Empty;
        bool canTake = NUserInstance.CheckRepositAvailableSpace(out warningEntry, rewardData);
        if (canTake == false) {
          // The LastIndexOf check keeps the same warning text from appearing twice.
          if (warning.LastIndexOf(warningEntry) < 0) {
            warning = string.IsNullOrEmpty(warning) ? warningEntry : string.Format("{0}\n{1}", warning, warningEntry);
          }
          continue;
        }
      }

      achieveIDList.Add(inst.Data_ID);
    }

    if (achieveIDList.Count <= 0) {
      if (string.IsNullOrEmpty(warning) == false) {
        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), warning, null, string.Empty);
      }
      return;
    }

    if (Dirty_Reward) {
      Dirty_Reward = false;

      // The second argument tells whether some achievements were held back for lack of space.
      NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TakeAchievementReward(achieveIDList.ToArray(), !string.IsNullOrEmpty(warning)));
    }
  }

  /// <summary>
  /// Enables reward requests again, marks each id Rewarded and moves it on with UpdateNext. An
  /// instance that lands on a Complete step of a forced type is then sent for forced completion.
  /// </summary>
  public void Recv_TakeAchievementReward(uint[] array) {
    if (array == null) {
      return;
    }

    if (array.Length <= 0) {
      return;
    }

    Dirty_Reward = true;

    foreach (uint id in array) {
      AchieveInstance inst = m_AchieveInstances.Find(s => (s.Data_ID == id));
      if (inst == null) {
        continue;
      }

      inst.State = NAchieveState.Rewarded;
      inst.UpdateNext();

      TrySend_AchievementForceComplete(inst);
    }
  }

  /// <summary>
  /// Removes the first instance matching each id; unknown ids are ignored.
  /// </summary>
  public void Recv_RemoveAchievement(uint[] array) {
    if (array == null) {
      return;
    }

    if (array.Length <= 0) {
      return;
    }

    foreach (uint id in array) {
      AchieveInstance inst = m_AchieveInstances.Find(s => (s.Data_ID == id));
      if (inst == null) {
        continue;
      }

      m_AchieveInstances.Remove(inst);
    }


  }

  // 업적 완료 조건 상태 지정
  public AchieveCondition[] MakeAchieveCondition(List<uint> conditions) {
    // Each value gets a count of 1, and duplicates are merged by the array overload.
    if (conditions != null) {
      return MakeAchieveCondition(conditions.ToArray(), null);
    }

    return null;
  }

  /// <summary>
  /// Sums counts for repeated values. Example: conditions [5, 5, 8] with counts [2] give 5 → 2 + 1
  /// = 3 and 8 → 1, so (5,3) and (8,1).
  /// </summary>
  public AchieveCondition[] MakeAchieveCondition(uint[] conditions, uint[] counts) {
    if (conditions == null) {
      return null;
    }

    Dictionary<uint, uint> pairList = new Dictionary<uint, uint>();

    for (int i = 0; i < conditions.Length; ++i) {
      // 업적 완료를 위해 넘겨준 개수를 나타내는 배열
      // 배열이 없는 경우 또는 i번째에 값이 없는 경우 1로 설정
      uint count = 0;
      if ((counts != null) && (i < counts.Length)) {
        count = counts[i];
      }
      if (count < 1) {
        count = 1;
      }

      if (pairList.ContainsKey(conditions[i]) == false) {
        pairList.Add(conditions[i], 0);
      }
      pairList[conditions[i]] += count;
    }

    // An empty conditions array ends here and gives null.
    if (pairList.Count <= 0) {
      return null;
    }

    return MakeAchieveCondition(pairList);
  }

  /// <summary>
  /// Returns null for an empty dictionary; the order of the result follows the dictionary's
  /// enumeration.
  /// </summary>
  public AchieveCondition[] MakeAchieveCondition(Dictionary<uint, uint> condition_count) {
    List<AchieveCondition> pairList = new List<AchieveCondition>();

    foreach(KeyValuePair<uint,uint> data in condition_count) {
      pairList.Add(new AchieveCondition(data.Key, data.Value));
    }

    if (pairList.Count <= 0) {
      return null;
    }

    return pairList.ToArray();
  }

  public void UpdateAchieveCondition(NAchieveDetailType achieveType, Dictionary<uint, uint> condition_count) {
    if (condition_count == null) {
      return;
    }

    UpdateAchieveCondition(achieveType, MakeAchieveCondition(condition_count));
  }

  /// <summary>
  /// Wraps a single value and count into arrays.
  /// </summary>
  public void UpdateAchieveCondition(NAchieveDetailType achieveType, uint condition, uint count = 1u) {
    UpdateAchieveCondition(achieveType, new uint[] { condition }, new uint[] { count });
  }

  /// <summary>
  /// With no conditions, MakeAchieveCondition returns null, so only types that do not need reported
  /// conditions can progress.
  /// </summary>
  public void UpdateAchieveCondition(NAchieveDetailType achieveType, uint[] conditions = null, uint[] counts = null) {
    UpdateAchieveCondition(achieveType, MakeAchieveCondition(conditions, counts));
  }

  /// <summary>
  /// Feeds one event to every instance. Each instance whose update returns true is pushed, possibly
  /// forced complete and announced. Their ids are then fed back as an Achieve_Clear event, so
  /// achievements that depend on them can progress; the chain stops when a round advances nothing.
  /// </summary>
  public void UpdateAchieveCondition(NAchieveDetailType achieveType, AchieveCondition[] conditions) {
    List<uint> completeUpdateList = new List<uint>();

    foreach (AchieveInstance inst in m_AchieveInstances) {
      if (inst == null) {
        continue;
      }

      if (inst.AchieveUpdate(achieveType, conditions)) {
        TryPushCompleteAchieve(inst);

        completeUpdateList.Add(inst.Data_ID);

        // 일부 업적은 강제로 클리어 시키기
        TrySend_AchievementForceComplete(inst);

        // 완료 처리하자마자 알림 메시지에 추가하기.
        if ((inst.State == NAchieveState.Complete) && (NNotifyInven.sm_Instance != null)) {
          string name = string.Empty;
          if (inst.m_Data != null) {
            name = string.Format("{0} {1}", NUtil.Localize(inst.m_Data.m_NameNs), NUtil.Localize("Tag_Achieve_Clear"));
          }
          NNotifyInven.sm_Instance.AddNotify(NNotifyInven.NNotifyType.Achievement, name);
        }
      }
    }

    bool success = (completeUpdateList.Count > 0);

    if (success) {
      uint[] completeUpdateArray = completeUpdateList.ToArray();

      // Recursive call: an achievement completed in this round can satisfy another one's
      // Achieve_Clear condition in the next.
      UpdateAchieveCondition(NAchieveDetailType.Achieve_Clear, completeUpdateArray, null);
    }

    if (NSceneLobbyRootGui.sm_Instance != null) {
      NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
    }

    if (NEventDlg.sm_Instance != null) {
      NEventDlg.sm_Instance.UpdateNewMark();
    }
  }

  /// <summary>
  /// Only a Complete instance whose current step is Deck_Strength or Survey is sent to the server
  /// for forced completion.
  /// </summary>
  private void TrySend_AchievementForceComplete(AchieveInstance inst) {
    if (inst == null) {
      return;
    }

    if (inst.State != NAchieveState.Complete || inst.DetailStep == null) {
      return;
    }

    switch (inst.DetailStep.DetailType) {
      case NAchieveDetailType.Deck_Strength:
      case NAchieveDetailType.Survey: {
        break;
      }

      default: {
        return;
      }
    }

    if (NSession.sm_Session == null) {
      return;
    }

    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AchievementForceComplete(inst.Data_ID));
  }

  /// <summary>
  /// True if any instance whose data contains the detail type in any of its steps is fully
  /// complete.
  /// </summary>
  public bool IsArchiveComplete(NAchieveDetailType detailType) {
    foreach (AchieveInstance inst in m_AchieveInstances) {
      if (inst == null) {
        continue;
      }

      if (inst.IsContainDetailType(detailType) == true) {
        if (inst.IsCompleteAll) {
          return true;
        }
      }
    }

    return false;
  }

  /// <summary>
  /// True when the instance is past the step, or at it and Rewarded. For step 2: Step 3 gives true,
  /// Step 2 Complete gives false, and a missing instance gives false.
  /// </summary>
  public bool IsArchiveRewarded(int ArchiveIndex, ushort step) {
    AchieveInstance instance = m_AchieveInstances.Find(s => (s.m_Data.m_AchieveDataIndex == ArchiveIndex));
    if (instance != null) {
      if (instance.Step > step || (instance.Step == step) && instance.State == NAchieveState.Rewarded) {
        return true;
      }
    } else {
      return false;
    }

    return false;
  }

  /// <summary>
  /// Same test with Complete: at step 2, Step 2 Rewarded gives false here, while Step 3 gives true.
  /// </summary>
  public bool IsArchiveComplete(int ArchiveIndex, ushort step) {
    AchieveInstance instance = m_AchieveInstances.Find(s => (s.m_Data.m_AchieveDataIndex == ArchiveIndex));
    if (instance != null) {
      if (instance.Step > step || (instance.Step == step) && instance.State == NAchieveState.Complete) {
        return true;
      }
    } else {
      return false;
    }

    return false;
  }

  /// <summary>
  /// Returns the first instance whose data index matches, or null.
  /// </summary>
  public AchieveInstance FindAchieveInstances(int ArchiveIndex) {
    AchieveInstance instance = m_AchieveInstances.Find(s => (s.m_Data.m_AchieveDataIndex == ArchiveIndex));
    if (instance != null) {
      return instance;
    }
    return null;
  }


  /// <summary>
  /// Picks the scene a shortcut for the given step should open. It returns None when the player
  /// cannot reach the target yet. Shop types also set, as a side effect, which page NShopInven
  /// opens.
  /// </summary>
  public NSceneStage GetTargetSceneStage(NAchieveData AchieveData, ushort Step ) {
    if (AchieveData == null) {
      return NSceneStage.SceneStage_None;
    }

    NAchieveData.DetailStep dataDetail = AchieveData.GetDetail(Step);
    if (dataDetail == null) {
      return NSceneStage.SceneStage_None;
    }

    NSceneStage SceneStage = NSceneStage.SceneStage_None;
    switch (dataDetail.DetailType) {
      case NAchieveDetailType.Adven_StageClear: {

          uint iLastStage = 0;
          NLevelOfDifficulty Diff = NLevelOfDifficulty.Easy;
          if (NUserInstance.sm_Instance != null) {
            Diff = NUserInstance.sm_Instance.GetLevelOfDifficulty(NStageDepth.Adventure);
            iLastStage = (uint)NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
          }
          
          // Count-method steps and steps without conditions skip the stage check and go straight
          // to the adventure scene.
          if (dataDetail.m_Condition != null && dataDetail.m_MethodType != NAchieveMethod.Count && dataDetail.m_Condition.Length > 0) {
            // 실제 마지막 스테이지 난이도
            NStageData lastestClearStage = null;

            // Takes the first condition stage whose difficulty is at or below the player's current
            // adventure difficulty; if there is none, no shortcut is offered.
            for (int i=0; i< dataDetail.m_Condition.Length; i++) {
              uint val = dataDetail.m_Condition[i];
              NStageData ConditionStageData = NDataManager.sm_Instance.FindStageData((int)val);
              if (ConditionStageData == null) {
                continue;
              }

              if ((int)Diff >= (int)ConditionStageData.m_LevelOfDifficulty) {
                // 같거나 상위 미션
                lastestClearStage = ConditionStageData;
                break;
              }
            }

            // 처음나오는 스테이지 데이터 보다도 마저 클리어 하지 못했다면?
            if (lastestClearStage == null) {
              return NSceneStage.SceneStage_None;
            }
          }

          SceneStage = NSceneStage.SceneStage_Aventure;
        }
        break;

      case NAchieveDetailType.Adven_PerfectChapterClear_Easy:
      case NAchieveDetailType.Adven_PerfectChapterClear_Normal:
      case NAchieveDetailType.Adven_PerfectChapterClear_Epic:
      case NAchieveDetailType.Epic_StageClear: {
          // The offset from Adven_PerfectChapterClear_Easy is cast to a difficulty; a difficulty
          // above the player's current one gives no shortcut.
          int result = ((int)dataDetail.DetailType - (int)NAchieveDetailType.Adven_PerfectChapterClear_Easy);
          NLevelOfDifficulty Diff = (NLevelOfDifficulty)result;
          NLevelOfDifficulty MaxDiff = NLevelOfDifficulty.Easy;
          if (NUserInstance.sm_Instance != null) {
            MaxDiff = NUserInstance.sm_Instance.GetLevelOfDifficulty(NStageDepth.Adventure);
          }
          if ((int)Diff > (int)MaxDiff) {
            return NSceneStage.SceneStage_None;
          }

        SceneStage = NSceneStage.SceneStage_Aventure;
      }
      break;

      case NAchieveDetailType.Hero_Get_Lottery: 
        NShopInven.sm_Instance.TrySummonShopPage = NShopPage.ShopPage_CardLottery;
        SceneStage = NSceneStage.SceneStage_SummonShop;
        break;

      case NAchieveDetailType.Item_Get_Lottery:
        NShopInven.sm_Instance.TrySummonShopPage = NShopPage.ShopPage_ItemLottery;
        SceneStage = NSceneStage.SceneStage_SummonShop;
        break;

      case NAchieveDetailType.Shop_Buy: {
        NShopPage eShopPage = NShopPage.ShopPage_None;
        // The first condition is a product id. Its shop page chooses between the summon shop and
        // the regular shop, and a page outside both groups leaves the result None.
        if (dataDetail.m_Condition != null && dataDetail.m_Condition.Length > 0) {
          NProductData targetProduct = null;
          if (NDataManager.sm_Instance != null) {
            targetProduct = NDataManager.sm_Instance.FindProductData((int)dataDetail.m_Condition[0]);
          }
          if ( targetProduct != null ) {
            eShopPage = targetProduct.m_ShopPage;
          }
        }

        switch (eShopPage) {
          case NShopPage.ShopPage_CardLottery:
          case NShopPage.ShopPage_ItemLottery:
          case NShopPage.ShopPage_DevilLottery:
            NShopInven.sm_Instance.TrySummonShopPage = eShopPage;
            SceneStage = NSceneStage.SceneStage_SummonShop;
            break;
          case NShopPage.ShopPage_Package:
          case NShopPage.ShopPage_Ticket:
          case NShopPage.ShopPage_Jewel:
          case NShopPage.ShopPage_Honor:
          case NShopPage.ShopPage_Coin:
          case NShopPage.ShopPage_Gold:
          case NShopPage.ShopPage_Event:
          case NShopPage.ShopPage_Guild:
          case NShopPage.ShopPage_Special:
          case NShopPage.ShopPage_Diamond:
          case NShopPage.ShopPage_Raid:
            NShopInven.sm_Instance.TryShopPage = eShopPage;
            SceneStage = NSceneStage.SceneStage_Shop;
            break;
        }

        }
        break;

      default:
        // Other types take the scene stored in the achievement data for this step.
        SceneStage = AchieveData.GetShortCutSceneType(Step);
        break;
    }

    return SceneStage;
  }
}
