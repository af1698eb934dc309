/*
 * Tracks one auto-charging currency: its count, its caps and when the next server sync is due.
 * IsDirty tells a caller when to call Request_WealthInfo. That request locks the entry, asks the
 * server for the current value, passes it to the subclass's OnRecv_Count and sets NextUpdateTime
 * from the server's last update time. The three subclasses set type, caps and charge interval in
 * their constructors. Crystal and dagger write the received value to NUserInstance, while skull
 * stores it in its own count.
 */
using UnityEngine;

public abstract class WealthInfo
{
    protected bool      _ready;
    protected bool      _lock;
    protected WealthType _wealthType;

    protected uint        _count;
    protected uint        _maxCount;
    protected uint        _autoChargeMaxCount;
    protected double      _autoChargeSec;

    protected bool       _dirty = true;

    public bool IsReady
    {
        get { return _ready;}
        protected set { _ready = value; }
    }
    public bool IsLock
    {
        get { return _lock;}
        protected set { _lock = value; }
    }
    public WealthType WealthType
    {
        get
        {
            return _wealthType;
        }
    }

    public uint Count
    {
        get
        {
            return _count;
        }
    }

    // @note. 절대 최대값. 충전될수 있는 절대값.
    public uint MaxCount
    {
        get
        {
            return _maxCount;
        }
    }

    // @note. 뼈. 일정 시간이 되면 충전이 되는 경우.
    public virtual bool IsAutoCharge {
        get
        {
            return true;
        }
    }

    // @note. 자동 충전 최대값.
    public uint AutoChargeMaxCount
    {
        get
        {
            return _autoChargeMaxCount;
        }
    }
    public void SetAutoChargeMaxCount(uint maxCount)
    {
        _autoChargeMaxCount = maxCount;
    }

    // @note. 몇초마다 가열 되는가.
    public double AutoCharge
    {
        get
        {
            return _autoChargeSec;
        }
    }


    public System.DateTime  LastUpdateTime { get; set; }
    public System.DateTime  NextUpdateTime { get; set; }
    public System.TimeSpan  RemainedUpdaetTime { get; set; }


    /// <summary>
    /// Returns true after construction until the first request clears _dirty. After that, a sync is
    /// due only for an auto-charging entry that is below its cap and whose NextUpdateTime has been
    /// reached.
    /// </summary>
    public bool IsDirty(System.DateTime crrunt_time)
    {
        if (_dirty)
            return true;
        if (IsAutoCharge &&  Count < AutoChargeMaxCount)
        {
            return NextUpdateTime <= crrunt_time;
        }
        return false;
    }


    public virtual string DisplayCount
    {
        get
        {
            string disp_count = NUtil.GetMoneyString(Count.ToString());
            // Below the auto-charge cap, the cap is appended: a count of 3 with a cap of 5 shows
            // the formatted 3 followed by "/5". At or above the cap, only the count is shown.
            if (Count < AutoChargeMaxCount)
            {
                disp_count = string.Format("{0}/{1}", disp_count, AutoChargeMaxCount);
            }
            return disp_count;
        }
    }

    public virtual string DisplayTime
    {
        get
        {
            if (Count >= AutoChargeMaxCount)
            {
                return string.Empty;
            }
            return NUtil.GetTimeSimpleString(RemainedUpdaetTime);
        }
    }

    public virtual void Update_NextTime(System.DateTime prep_update_time)
    {
        if (!IsAutoCharge)
            return;

        // The next sync waits one charge interval plus SERVER_SYNC_WAIT_TIME. For example, with
        // 300 seconds and a wait of 5, it lands 305 seconds after the given time.
        double add_seconds = _autoChargeSec + System.Convert.ToDouble(NConstants.SERVER_SYNC_WAIT_TIME);
        NextUpdateTime = prep_update_time.AddSeconds(add_seconds);
    }

    // @note. 삑사리 나지 않도록. 다름 주기 시간 값보다 크다면. 다음 업데이트 시간을 다시 정해준다.
    public virtual void Update_RemainedTime(System.DateTime crrunt_time)
    {
        RemainedUpdaetTime = NextUpdateTime - crrunt_time;
        double add_seconds = _autoChargeSec + System.Convert.ToDouble(NConstants.SERVER_SYNC_WAIT_TIME);
        // A remaining time longer than one full interval means the clock and NextUpdateTime
        // disagree, so the target is pulled back to one interval from now. The remaining time
        // itself is not recomputed here.
        if(RemainedUpdaetTime.TotalSeconds > add_seconds)
        {
            NextUpdateTime = crrunt_time.AddSeconds(add_seconds);
        }
    }

    public virtual void Request_WealthInfo()
    {
        // _lock marks a request in flight. _dirty is cleared before sending, so from now on
        // IsDirty depends only on the NextUpdateTime check.
        _lock = true;
        _dirty = false;

        WebPacket.SyncData sender = new WebPacket.SyncData();
        sender.IsScreenCover = false;
        sender.SendPacket.eWealthType = this.WealthType;
        sender.Send(
            delegate()
            {
                this.IsReady = true;
                this._lock = false;

                System.DateTime crrunt_time = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;

                // @note. 보상을 지급 받으러 들어간다.
                this.OnRecv_Count(sender.RecvPacket.SyncValue);

                this.LastUpdateTime = sender.RecvPacket.LastUpdateTime;
                this.Update_NextTime(this.LastUpdateTime);

                // @note. 실제 서버 시간으로 계산하려고 그냥 넣어 둔것. 화면갱신이 느릴경우. 한번 더 갱신전 시간이 지나 버릴수 있음.
                // @note. 그 오차를 보정하기 위해.
                if (this.IsAutoCharge && this.NextUpdateTime <= crrunt_time && sender.RecvPacket.SyncValue < AutoChargeMaxCount)
                {
                    this.LastUpdateTime = crrunt_time.AddSeconds(10d);
                    this.Update_NextTime(this.LastUpdateTime);
                }

                if (NPanelTopMenu.sm_Instance != null)
                {
                    NPanelTopMenu.sm_Instance.UpdateWealtInfo();
                }
            },
            delegate()
            {
                this._lock = false;

                // On failure the count is left unchanged. For an auto-charging entry below its
                // cap, IsDirty makes a retry due about 10 seconds later.
                System.DateTime crrunt_time = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;

                // @note. 에러가 발생하였으면. 10초 뒤에 다시 동기화 하도록.
                this.NextUpdateTime = crrunt_time.AddSeconds(10d); 
            }
        );

    }



    public abstract void OnRecv_Count(int count);

    public void SetCount(int count)
    {
        // Dropping from at or above the cap to below it restarts the charge timer from now. For
        // example, with a cap of 5, going from 5 to 4 sets the next sync one interval plus the
        // wait time ahead.
        if (IsAutoCharge && _count >= _autoChargeMaxCount && count < _autoChargeMaxCount)
        {
            System.DateTime crrunt_time = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
            this.Update_NextTime(crrunt_time);
        }
        _count = (uint)count;
    }
}


// @note. 크리스탈 정보
public class CrystalInfo : WealthInfo
{
    public CrystalInfo()
    {
        _wealthType = WealthType.Crystal;
        _maxCount = NConstantsCS.WealthDefine.CRYSTAL_CNT_MAX;
        // Unlike the other subclasses, this one reads its auto-charge cap from NUserInstance, so
        // that instance must exist before a CrystalInfo is built.
        _autoChargeMaxCount = NUserInstance.sm_Instance.CrystalAutoChargeCount;         
        _autoChargeSec = NConstantsCS.WealthDefine.CRYSTAL_AUTO_CHARGE_SEC;
    }

    public override string DisplayCount
    {
        get
        {
            uint show_count = Count;
            string disp_count = NUtil.GetMoneyString(show_count.ToString());
            if (Count < _autoChargeMaxCount)
            {
                disp_count = string.Format("{0}/{1}", disp_count, _autoChargeMaxCount);
            }
            return disp_count;
        }
    }

    public override void OnRecv_Count(int count)
    {
        if(NUserInstance.sm_Instance != null)
        {
            // The received value is stored on NUserInstance, and _count is not changed here.
            NUserInstance.sm_Instance.Crystal = (uint)count;
        }
    }
}

// @note. 단검 정보
public class DaggerInfo : WealthInfo
{

    public DaggerInfo()
    {
        _wealthType = WealthType.Dagger;
        _maxCount = NConstantsCS.WealthDefine.DAGGER_CNT_MAX;
        _autoChargeMaxCount = NConstantsCS.WealthDefine.DAGGER_AUTO_CHARGE_CNT_MAX;
        _autoChargeSec = NConstantsCS.WealthDefine.DAGGER_AUTO_CHARGE_SEC;
    }

    public override void OnRecv_Count(int count)
    {

        if (NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.Dagger = (uint)count;
        }
    }
}

// @note. 해골
public class SkullInfo : WealthInfo
{
    public SkullInfo()
    {
        _wealthType = WealthType.Skull;
        _maxCount = NConstantsCS.WealthDefine.SKULL_CNT_MAX;
        _autoChargeMaxCount = NConstantsCS.WealthDefine.SKULL_AUTO_CHARGE_CNT_MAX;
        _autoChargeSec = NConstantsCS.WealthDefine.SKULL_AUTO_CHARGE_SEC;
    }

    public override void OnRecv_Count(int count)
    {
        // Skull keeps the received value in its own count instead of storing it on NUserInstance.
        _count = (uint)count;
    }
}
