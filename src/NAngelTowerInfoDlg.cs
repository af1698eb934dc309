/*
 * Shows one floor of the angel or dragon tower and starts entry to it. The stage is found by
 * adding m_Floor to a base stage index. That index comes from TowerData when NInfiniteInven has
 * it, and from the select manager's pattern index otherwise; display and entry use the same
 * lookup. Start reads m_IsAngelTower and m_Floor once, so whoever opens the dialog must set both
 * before its first frame. Entering hands the stage, tower kind and floor to NStartInfiGameDlg
 * through its static fields, then pushes m_GameReadyDlg.
 */
using UnityEngine;

public class NAngelTowerInfoDlg : NGuiBase {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no dialog exists.
	/// </summary>
	public static NAngelTowerInfoDlg	sm_Instance;
	
	[HideInInspector] public bool		m_IsAngelTower = false;
	[HideInInspector] public int        m_Floor = 0;

	public UILabel              m_TxTowerName;
	public NStageMonsterFrame   m_MonsterFrame;
	public NInfiniteRewardBlock m_RewardBlock;
	public UIButton             m_EnterButton;
	
	public GameObject 			m_GameReadyDlg;
	
	private void Awake()
	{
		sm_Instance = this;		
	}
	
	// Use this for initialization
	protected override void Start () {
	
		base.Start();
		UpdateTowerInfoDlg();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
				
		sm_Instance = null;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void UpdateTowerInfoDlg()
	{
		NStageData stageData = null;

        if (NDataManager.sm_Instance != null)
        {
            int start_index = 0;
            if (NInfiniteSelectManager.sm_Instance != null)
            {
                start_index = NInfiniteSelectManager.sm_Instance.GetPatternStageIndex(m_IsAngelTower);
            }

            // TowerData's begin index replaces the pattern index when both exist. Example:
            // m_AngelStageBegin 500 and m_Floor 2 look up stage 502.
            if (NInfiniteInven.sm_Instance != null)
            {
                if (NInfiniteInven.sm_Instance.TowerData != null)
                {
                    if (m_IsAngelTower)
                    {
                        start_index = NInfiniteInven.sm_Instance.TowerData.m_AngelStageBegin;
                    }
                    else
                    {
                        start_index = NInfiniteInven.sm_Instance.TowerData.m_DragonStageBegin;
                    }
                }

            }

			// Without NDataManager, stageData stays null and is still handed to the monster frame
			// and reward block.
			stageData = NDataManager.sm_Instance.FindStageData(m_Floor + start_index);
        }

		if (m_TxTowerName != null)
		{
			// m_Floor is zero-based, so floor 0 is shown as 1.
			m_TxTowerName.text = m_IsAngelTower ? 
                                 string.Format(NUtil.Localize("Fomat_Infi_AngelTower_Floor"), m_Floor + 1)
                                 : string.Format(NUtil.Localize("Fomat_Infi_DragonTower_Floor"), m_Floor + 1);
		}
		
		if (m_MonsterFrame != null)
		{
			m_MonsterFrame.m_StageData = stageData;
			m_MonsterFrame.StartUpdateGui();
		}

        bool panelColorDisable = false;
		if (m_EnterButton != null)
		{
            // The button is reset to enabled first, then disabled unless this floor equals the
            // player's current depth for this tower kind.
            m_EnterButton.enabled = true;
			m_EnterButton.SetState(UIButtonColor.State.Normal, true);
			
			int curFloor = 0;
			
			if(m_IsAngelTower)
			{
				curFloor = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Infinity);
			}
			else
			{
				curFloor = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Dragon);
			}
			
			if (m_Floor == curFloor)
			{
				m_EnterButton.enabled = true;
				m_EnterButton.SetState(UIButtonColor.State.Normal, true);
			}
			else
			{
				m_EnterButton.enabled = false;
				m_EnterButton.SetState(UIButtonColor.State.Disabled, true);
                // Only floors below the current depth dim the reward panel. Example: at depth 5,
                // floor 3 is dimmed and floor 7 is not; both have the button disabled. Without a
                // button this stays false.
                panelColorDisable = (m_Floor < curFloor);               
			}
		}
		
		if (m_RewardBlock != null)
		{
			m_RewardBlock.SetStageData(stageData, panelColorDisable);
		}
	}

	public virtual void OnClick_EnterTower()
	{
        NStageData stageData = null;

        if (NDataManager.sm_Instance != null)
        {
            int start_index = 0;
            if (NInfiniteSelectManager.sm_Instance != null)
            {
                start_index = NInfiniteSelectManager.sm_Instance.GetPatternStageIndex(m_IsAngelTower);
            }

            if (NInfiniteInven.sm_Instance != null)
            {
                if (NInfiniteInven.sm_Instance.TowerData != null)
                {
                    if (m_IsAngelTower)
                    {
                        start_index = NInfiniteInven.sm_Instance.TowerData.m_AngelStageBegin;
                    }
                    else
                    {
                        start_index = NInfiniteInven.sm_Instance.TowerData.m_DragonStageBegin;
                    }
                }

            }

            stageData = NDataManager.sm_Instance.FindStageData(m_Floor + start_index);
            
        }

        // Static fields carry the choice to the game-ready dialog, which is pushed next; stageData
        // may be null here.
        NStartInfiGameDlg.sm_TryStageData = stageData;
        NStartInfiGameDlg.sm_IsAngelTower = m_IsAngelTower;
		NStartInfiGameDlg.sm_Floor = m_Floor;
		
        if (NInfiniteSelectManager.sm_Instance != null)
        {
			NInfiniteSelectManager.sm_Instance.PushDialog(m_GameReadyDlg);
        }
	}			
}
