/*
 * Drives the tower selection screen: it builds one gate widget per floor of the chosen tower,
 * keeps the angel/dragon toggle in step with the saved choice, opens a floor info dialog after a
 * short delay and ticks a countdown to the next tower update. Start restores the toggle from
 * NConfigManager.LastTower, then either sends a tower info request or, when none goes out, draws
 * the screen at once from cached data. UpdateTowerGui and OnToggle_SwitchTower both rebuild the
 * gates through UpdateSceneInfiniteGateGui and then call UpdateSwitchTower. UpdateSwitchTower
 * saves the toggle state back to LastTower, turns the tower and picks the floor whose info dialog
 * to show. The toggle holds the inverse of the stored choice, so an unchecked toggle means the
 * angel tower.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NSceneInfiniteSelectRootGui : NSceneRootGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static NSceneInfiniteSelectRootGui sm_Instance = null;

    public GameObject m_TowerEnterPrefab;

    public GameObject m_AngelTowerInfoPrefab;
    public GameObject m_DragonTowerInfoPrefab;

    public UILabel m_RemainTime;

    public UISprite m_Attribute;
    public UISprite m_AttributeFlag;
    public UISprite m_SelectAttribute;
    public UISprite m_UnSelectAttribute;

    public UIToggle m_tgSwitchTower;

    public GameObject m_AngelTowerFlag;
    public GameObject m_DragonTowerFlag;

    /// <summary>
    /// Together with the floor below, records the tower and floor of the info dialog last requested
    /// through OpenTowerInfo. The floor starts at -1, so a first request for any floor from zero up
    /// is never taken as a repeat.
    /// </summary>
    private bool m_TowerInfoAngel;
    private int m_TowerInfoFloor = -1;
    private NAngelTowerInfoDlg m_TowerInfoDlg;
    
    /// <summary>
    /// Gate widgets created by UpdateSceneInfiniteGateGui, in floor order. ClearTowerEnterObjList
    /// closes them and empties the list before each rebuild.
    /// </summary>
    protected List<NTowerEnterGui> m_TowerEnterObjList;
    public List<NTowerEnterGui> TowerEnterObjList {
        get { return m_TowerEnterObjList; }
    }

    /// <summary>
    /// Countdown coroutine started by SetUpdateTime. It is kept here so that a second call does not
    /// start another loop.
    /// </summary>
    private IEnumerator m_RemainderCoroutine = null;
    //----------------------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;

        m_TowerEnterObjList = new List<NTowerEnterGui>();
    }

    //----------------------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();

        if (m_tgSwitchTower != null && NInfiniteInven.sm_Instance != null)
        {
            // The toggle stores the inverse of the saved choice: LastTower true (angel tower)
            // leaves the toggle unchecked.
            m_tgSwitchTower.value = !NConfigManager.LastTower;
        }

        if (NInfiniteInven.sm_Instance != null)
        {
            // When no request is sent, the countdown and gates are drawn right away from the
            // cached NextUpdateTime and TowerData.
            if (!NInfiniteInven.sm_Instance.Request_InfinityTowerInfo())
            {
                SetUpdateTime(NInfiniteInven.sm_Instance.NextUpdateTime);
                UpdateTowerGui();
            }
        }
    }

    //----------------------------------------------------------------------------------------
    public virtual void UpdateTowerGui()
    {
        NTowerData tower_data = null;
        if (NInfiniteInven.sm_Instance != null)
            tower_data = NInfiniteInven.sm_Instance.TowerData;
        if (tower_data == null)
            return;

        if (NInfiniteSelectManager.sm_Instance != null)
        {
            if (NInfiniteSelectManager.sm_Instance.m_TowerSpin != null && NInfiniteSelectManager.sm_Instance.m_TowerSpin.SpinProgress)
            {
                // 회전중이면 실행하지마라.
                return;
            }
        }

        if (NInfiniteSelectManager.sm_Instance != null)
        {
            // CreateTower takes the attribute's enum value minus one, so an attribute whose value
            // is 1 builds tower 0.
            if (NInfiniteSelectManager.sm_Instance.m_TowerSpin != null)
                NInfiniteSelectManager.sm_Instance.m_TowerSpin.CreateTower(((int)tower_data.m_Attribute) - 1);
        }

        UpdateSceneInfiniteGateGui();

        UpdateSwitchTower();

        // Sprite names are built from the attribute's enum name. For example, a member named Fire
        // would give elemental_Fire, infi_Fire_top_flag and infi_attribute_Fire_top. The selected
        // and unselected sprites get the same name.
        if (m_Attribute != null)
        {
            m_Attribute.spriteName = string.Format("elemental_{0}",
                NInfiniteInven.sm_Instance.TowerData.m_Attribute.ToString());
        }

        if (m_AttributeFlag != null)
        {
            m_AttributeFlag.spriteName = string.Format("infi_{0}_top_flag",
                NInfiniteInven.sm_Instance.TowerData.m_Attribute.ToString());
        }

        if (m_SelectAttribute != null)
        {
            m_SelectAttribute.spriteName = string.Format("infi_attribute_{0}_top",
                NInfiniteInven.sm_Instance.TowerData.m_Attribute.ToString());
        }

        if (m_UnSelectAttribute != null)
        {
            m_UnSelectAttribute.spriteName = string.Format("infi_attribute_{0}_top",
                NInfiniteInven.sm_Instance.TowerData.m_Attribute.ToString());     
        }
    }

    //----------------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    //----------------------------------------------------------------------------------------
    public void OnClick_ChangeToPreSceneStage()
    {
        if (NInfiniteSelectManager.sm_Instance != null)
        {
            NInfiniteSelectManager.sm_Instance.ChangeToPreSceneStage();
        }
    }

    //----------------------------------------------------------------------------------------
    protected virtual void ClearTowerEnterObjList()
    {
        // Each gate's OnClick_Close runs before the list forgets it, since this list holds the
        // only references the class keeps to the gates.
        foreach (NTowerEnterGui gui in m_TowerEnterObjList)
        {
            gui.OnClick_Close();
        }

        m_TowerEnterObjList.Clear();
    }

    public void OnToggle_SwitchTower()
    {
        NTowerData tower_data = null;
        if (NInfiniteInven.sm_Instance != null)
            tower_data = NInfiniteInven.sm_Instance.TowerData;
        if (tower_data == null)
            return;

        // Normally LastTower equals the inverse of the toggle, and only a user flip makes the two
        // equal, which lets the switch pass. Any other change, or any flip while the tower is
        // spinning, is undone by restoring the toggle from LastTower. Example: LastTower is true
        // and the toggle is false; the user checks it, so the toggle (true) equals LastTower and
        // the switch goes ahead, and UpdateSwitchTower then stores false.
        if (NConfigManager.LastTower != m_tgSwitchTower.value || (NInfiniteSelectManager.sm_Instance != null && NInfiniteSelectManager.sm_Instance.m_TowerSpin != null && NInfiniteSelectManager.sm_Instance.m_TowerSpin.SpinProgress))
        {
            // 토글을 다시돌려낸다.
            m_tgSwitchTower.value = !NConfigManager.LastTower;
            return;
        }

        // Gates are rebuilt from the new toggle value before UpdateSwitchTower writes it to
        // LastTower, since both read the toggle directly.
        UpdateSceneInfiniteGateGui();

        UpdateSwitchTower();

        if (m_Attribute != null)
        {
            m_Attribute.spriteName = "elemental_"
                + NInfiniteInven.sm_Instance.TowerData.m_Attribute.ToString();
        }

        if (m_SelectAttribute != null)
        {
            m_SelectAttribute.spriteName = string.Format("infi_attribute_{0}_top",
                NInfiniteInven.sm_Instance.TowerData.m_Attribute.ToString());
        }

        if (m_UnSelectAttribute != null)
        {
            m_UnSelectAttribute.spriteName = string.Format("infi_attribute_{0}_top",
                NInfiniteInven.sm_Instance.TowerData.m_Attribute.ToString());     
        }
    }

    public void UpdateSwitchTower()
    {
        if(m_tgSwitchTower == null)
        {
            return;
        }

        bool tLast   = NConfigManager.LastTower;
        bool tActive = (m_tgSwitchTower != null) ? !m_tgSwitchTower.value : tLast;
        // Saving the choice here is what lets the next OnToggle_SwitchTower check see it as the
        // current one.
        NConfigManager.LastTower = tActive;

        if (NInfiniteSelectManager.sm_Instance != null)
        {
            // 회전 처리
            if (NInfiniteSelectManager.sm_Instance.m_TowerSpin != null)
                NInfiniteSelectManager.sm_Instance.m_TowerSpin.SpinForward(tActive);
            else
                NInfiniteSelectManager.sm_Instance.MoveHeightCamera(true);
        }

		// The preview floor is the user's reached depth in the chosen tower, capped at the last
		// index of that tower's floor list; for example, depth 7 with 5 floors gives floor 4. It
		// stays 0 when no user instance exists, and becomes -1 when the list is empty.
		int nFloor = 0;
		if(NUserInstance.sm_Instance != null){
			if(tActive){
				nFloor = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Infinity);
				if(nFloor >= NInfiniteSelectManager.sm_Instance.m_AngelTowerFloorList.Length ){
					nFloor = NInfiniteSelectManager.sm_Instance.m_AngelTowerFloorList.Length - 1;
				}
			}else{
				nFloor = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Dragon);

				if(nFloor >= NInfiniteSelectManager.sm_Instance.m_DragonTowerFloorList.Length){
					nFloor = NInfiniteSelectManager.sm_Instance.m_DragonTowerFloorList.Length - 1;
				}
			}
		}

        // Only the flag of the chosen tower is shown; the other flag is hidden.
        if (tActive)
        {
            if (m_AngelTowerFlag != null)
            {
                m_AngelTowerFlag.SetActive(true);
            }

            if (m_DragonTowerFlag != null)
            {
                m_DragonTowerFlag.SetActive(false);
            }
        }
        else
        {
            if (m_AngelTowerFlag != null)
            {
                m_AngelTowerFlag.SetActive(false);
            }
            
            if (m_DragonTowerFlag != null)
            {
                m_DragonTowerFlag.SetActive(true);
            }
        }

        // OpenTowerInfo ignores a repeat of the same tower and floor, so calling it after every
        // refresh does not reopen the dialog.
        OpenTowerInfo(tActive, 
				nFloor);
    }

    //----------------------------------------------------------------------------------------
    protected virtual void UpdateSceneInfiniteGateGui()
    {
        // Reads the toggle directly rather than LastTower, so it reflects a switch that
        // UpdateSwitchTower has not saved yet.
        bool tActive = !m_tgSwitchTower.value;

        ClearTowerEnterObjList();

        int nUserStageDepth   = 0;
        GameObject[] towerObj = null;
        if (tActive)
        {
            nUserStageDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Infinity);

            towerObj = NInfiniteSelectManager.sm_Instance.m_AngelTowerFloorList;
        }
        else
        {
            nUserStageDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Dragon);

            towerObj = NInfiniteSelectManager.sm_Instance.m_DragonTowerFloorList;
        }

        if (towerObj != null)
        {
            // Floor numbers are array indexes, so a null slot is skipped but still uses up its
            // index.
            for (int i = 0; i < towerObj.Length; ++i)
            {                
                GameObject tObj = towerObj[i];
                if (tObj == null)
                    continue;

                GameObject tGuiObject = NGuiBase.AddChild(gameObject, m_TowerEnterPrefab, false);

                if (tGuiObject == null)
                    continue;

                NTowerEnterGui tGui = tGuiObject.GetComponent<NTowerEnterGui>();
                if (tGui == null)
                    continue;

                tGui.m_AttachObj = tObj;
                tGui.IsAngelTower = tActive;
                tGui.Floor = i;
                bool tBool  = false;
                bool tBool2 = false;
                // A floor is open when the reached depth is at least its index, and it is marked
                // as current when the two are equal. For example, depth 2 opens floors 0 to 2 and
                // marks floor 2.
                if (nUserStageDepth >= i)
                {
                    tBool = true;
                    if (nUserStageDepth == i)
                    {
                        tBool2 = true;
                    }
                }

                tGui.OpenGate(tBool, tBool2);
                m_TowerEnterObjList.Add(tGui);
            }
        }
    }

    //----------------------------------------------------------------------------------------
    public Vector3 GetTutoTowerPosition()
    {
        // Falls back to the origin when no gates exist yet, for example while no tower data has
        // been loaded.
        if (m_TowerEnterObjList.Count > 0)
        {
            return m_TowerEnterObjList[0].transform.position;
        }
        return new Vector3(0.0f, 0.0f, 0.0f);
    }

    //----------------------------------------------------------------------------------------
    public void CloseTowerInfo()
    {
        if (m_TowerInfoDlg != null)
        {
            m_TowerInfoDlg.OnClick_Close();
            // Dropping the reference lets OpenTowerInfoCo see that no dialog is open. The recorded
            // tower and floor are kept, so OpenTowerInfo still treats the same pair as a repeat
            // afterwards.
            m_TowerInfoDlg = null;
        }
    }

    //----------------------------------------------------------------------------------------
    public void OpenTowerInfo(bool isAngelTower, int floor)
    {
        if (m_TowerInfoAngel == isAngelTower &&
            m_TowerInfoFloor == floor)
        {
            return;
        }

        CloseTowerInfo();

        // The pair is recorded before the delay, so further calls for the same pair during the 0.3
        // second wait start no extra coroutine.
        m_TowerInfoAngel = isAngelTower;
        m_TowerInfoFloor = floor;

        StartCoroutine(OpenTowerInfoCo(0.3f, isAngelTower, floor));
    }

    //----------------------------------------------------------------------------------------
    protected IEnumerator OpenTowerInfoCo(float waitTime, bool isAngelTower, int floor)
    {
        if (waitTime > 0.0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        // Closing again after the wait matters when two different requests overlap: each coroutine
        // removes whatever dialog was open before it, so only the dialog created last remains.
        CloseTowerInfo();

        GameObject tInfoObj = null;
        if (isAngelTower)
        {
            tInfoObj = NGuiBase.AddChild(this.gameObject, m_AngelTowerInfoPrefab, false);
        }
        else
        {
            tInfoObj = NGuiBase.AddChild(this.gameObject, m_DragonTowerInfoPrefab, false);
        }

        if (tInfoObj != null)
        {
            // Both prefabs are queried for NAngelTowerInfoDlg, and m_IsAngelTower tells the dialog
            // which tower it shows.
            m_TowerInfoDlg = tInfoObj.GetComponent<NAngelTowerInfoDlg>();
            if (m_TowerInfoDlg != null)
            {
                m_TowerInfoDlg.m_IsAngelTower = isAngelTower;

                int tFloor = floor;
                // A floor of -1, which occurs when the floor list is empty, is shown as floor 0.
                if (tFloor < 0) tFloor = 0;

                m_TowerInfoDlg.m_Floor = tFloor;
            }
        }

        yield return null;
    }
    //----------------------------------------------------------------------------------------

    public void SetUpdateTime(DateTime update_time)
    {
        // Uses server time when a session exists and local time otherwise.
        DateTime curTime = (NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now);
    
        float tRemain = 0.0f;    
        // Only a future update time starts the countdown, and because the field is never reset, at
        // most one countdown loop is started per instance.
        if (update_time > curTime)
        {
            tRemain = System.Convert.ToSingle((update_time - curTime).TotalSeconds);

            if (m_RemainderCoroutine == null)
            {
                m_RemainderCoroutine = UpdateRemainder();

                StartCoroutine(m_RemainderCoroutine);
            }
        }
        else
        {
            tRemain = 3.0f;
        }   
    }

    //----------------------------------------------------------------------------------------
    private IEnumerator UpdateRemainder()
    {
        while (true)
        {
            // The update time is read again on every tick, so a new NextUpdateTime is picked up
            // without restarting the loop. Without an inventory, the time falls back to
            // DateTime.MinValue, which gives a negative span and leaves the label as it was.
            DateTime curTime = (NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now);           
            DateTime update_time = System.DateTime.MinValue;
            if (NInfiniteInven.sm_Instance != null)
                update_time = NInfiniteInven.sm_Instance.NextUpdateTime;

            TimeSpan span = update_time - curTime;
            if (span >= TimeSpan.Zero && m_RemainTime != null)
            {
                // Spans of a day or more show only whole days; for example, 1 day and 5 hours
                // shows 1 followed by the localized day label. Shorter spans are formatted by
                // NUtil.GetTimeString.
                if (span.Days > 0)
                    m_RemainTime.text = string.Format("{0}{1}", span.Days, NUtil.Localize("Time_Label_Day"));
                else
                    m_RemainTime.text = NUtil.GetTimeString(span);
            }

            // 1초
            yield return new WaitForSeconds(1.0f);
        }
    }

    //----------------------------------------------------------------------------------------
    // 도움말
    public void OnClick_OpenHelp()
    {   
        if (NHelpInven.sm_Instance != null)
        {
            NHelpInven.sm_Instance.OpenHelp(NHelpLeftTabType.Tower, 0);
        }
    }
}
