/*
 * A tower-floor entry panel. Setting Floor or enabling the object calls UpdateGui, which does
 * three things: it labels the floor, picks gate, portal, floor and reward sprite names by tower
 * kind and element, and looks up stage data at a start index plus the floor. It then passes that
 * data to the reward block, together with whether the floor lies below the user's reached depth.
 * OpenGate switches between open and locked visuals and rebuilds the portal effect under
 * m_CurGate. Closing enables a tween, and OnNotify_Close destroys the panel. IsAngelTower does not
 * redraw, so assign it before Floor.
 */
using UnityEngine;

public class NTowerEnterGui : NGuiAttachment
{
    public TweenAlpha m_TwClose;
    protected bool m_IsAngelTower = false;
    protected int m_Floor = 0;
    /// <summary>
    /// Write-only, and it does not call UpdateGui: a change shows only on the next Floor assignment
    /// or OnEnable.
    /// </summary>
    public bool IsAngelTower
    {
        set
        {
            m_IsAngelTower = value;
            return;
        }//set
    }//public bool IsAngelTower

    /// <summary>
    /// A zero-based floor index; the setter redraws at once using the current IsAngelTower value.
    /// </summary>
    public int Floor
    {
        set
        {
            m_Floor = value;
            UpdateGui();
            return;
        }//set
    }//public int Floor

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }//protected override void Start()

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }//public override void Update()

    /// <summary>
    /// Redraws on each activation, so a reused panel reflects whatever fields were set while it was
    /// inactive.
    /// </summary>
    void OnEnable()
    {
        UpdateGui();
    }//void OnEnable()

    public UISprite m_OpenGate;
    public UISprite m_OpenPotalBack;
    public UISprite m_OpenPotal;
    public UISprite m_CloseGate;
    public UISprite m_FloorFrame;
    public UISprite m_RewardFrame;

    public GameObject m_CurGate;

    public UILabel m_FloorName;
    public NInfiniteRewardBlock m_RewardBlock;


    public virtual void UpdateGui()
    {
        if (m_FloorName != null)
        {
            // The label is one-based: m_Floor 0 shows as floor 1.
            m_FloorName.text = string.Format(
                NUtil.Localize("Fomat_Infi_Floor"), m_Floor + 1);
        }//if(m_FloorName != null)

        NStageData data = null;

        if (NDataManager.sm_Instance != null)
        {
            // The start index falls back in order: 0, then the select manager's pattern index,
            // then TowerData's begin index for this tower kind when TowerData exists. For example,
            // m_DragonStageBegin 100 and m_Floor 4 look up stage 104.
            int first = 0;

            if (NInfiniteSelectManager.sm_Instance != null)
            {
                first = NInfiniteSelectManager.sm_Instance.GetPatternStageIndex(
                    m_IsAngelTower);
            }//if(NInfiniteSelectManager.sm_Instance != null)

            if (NInfiniteInven.sm_Instance != null &&
                NInfiniteInven.sm_Instance.TowerData != null)
            {
                if (m_IsAngelTower)
                {
                    first = NInfiniteInven.sm_Instance.TowerData.m_AngelStageBegin;
                }//if(m_IsAngelTower)
                else
                {
                    first = NInfiniteInven.sm_Instance.TowerData.m_DragonStageBegin;
                }//else
            }//if(NInfiniteInven.sm_Instance != null && ...

            // If NDataManager is absent, data stays null and is still passed to the reward block
            // below.
            data = NDataManager.sm_Instance.FindStageData(first + m_Floor);
        }//if(NDataManager.sm_Instance != null)

        // These stay empty if no sprite branch below assigns them, and the empty names are still
        // written to the sprites.
        string openGate = string.Empty;
        string openPotal = string.Empty;
        string closeGate = string.Empty;
        string floor = string.Empty;
        string rewardFrame = string.Empty;

        // Angel towers choose by element. Water and Dark use the silver gate sprites with the
        // dragon floor and reward frames, while Fire, Wind, Earth and Light use the angel set.
        // Only the portal sprite differs per element. Dragon towers always use one fixed set.
        if(m_IsAngelTower)
        {
            // This path reads NInfiniteInven.sm_Instance.TowerData only when it is present, as
            // above. An element not listed leaves every sprite name empty.
            if (NInfiniteInven.sm_Instance != null && NInfiniteInven.sm_Instance.TowerData != null)
            switch(NInfiniteInven.sm_Instance.TowerData.m_Attribute)
            {
                case NAttribute.Fire:
                {
                    openGate = "spAngelTowerOpen";
                    openPotal = "spFirePotal";
                    closeGate = "spAngelTowerLock";
                    floor = "spAngelFloor";
                    rewardFrame = "spAngelTowerReward";
                }
                break;

                case NAttribute.Water:
                {
                    openGate = "spAngelTowerSilverOpen";
                    openPotal = "spWaterPotal";
                    closeGate = "spAngelTowerSilverLock";
                    floor = "spDragonFloor";
                    rewardFrame = "spDragonTowerReward";
                }
                break;

                case NAttribute.Wind:
                {
                    openGate = "spAngelTowerOpen";
                    openPotal = "spWindPotal";
                    closeGate = "spAngelTowerLock";
                    floor = "spAngelFloor";
                    rewardFrame = "spAngelTowerReward";
                }
                break;

                case NAttribute.Earth:
                {
                    openGate = "spAngelTowerOpen";
                    openPotal = "spEarthPotal";
                    closeGate = "spAngelTowerLock";
                    floor = "spAngelFloor";
                    rewardFrame = "spAngelTowerReward";
                }
                break;

                case NAttribute.Light:
                {
                    openGate = "spAngelTowerOpen";
                    openPotal = "spLightPotal";
                    closeGate = "spAngelTowerLock";
                    floor = "spAngelFloor";
                    rewardFrame = "spAngelTowerReward";
                }
                break;

                case NAttribute.Dark:
                {
                    openGate = "spAngelTowerSilverOpen";
                    openPotal = "spDarkPotal";
                    closeGate = "spAngelTowerSilverLock";
                    floor = "spDragonFloor";
                    rewardFrame = "spDragonTowerReward";
                }
                break;
            }//switch(NInfiniteInven.sm_Instance.TowerData.m_Attribute)
        }//if(m_IsAngelTower)
        else
        {
            openGate = "spDragonTowerOpen";
            openPotal = "spDragonPotal";
            closeGate = "spDragonTowerLock";
            floor = "spDragonFloor";
            rewardFrame = "spDragonTowerReward";
        }//else

        // Each sprite is written only when its reference is wired, so unassigned widgets are
        // skipped rather than failing.
        if(m_OpenGate != null)
        {
            m_OpenGate.spriteName = openGate;
        }//if(m_OpenGate != null)

        if(m_OpenPotal != null)
        {
            m_OpenPotal.spriteName = openPotal;
        }//if(m_OpenPotal != null)

        if(m_CloseGate != null)
        {
            m_CloseGate.spriteName = closeGate;
        }//if(m_CloseGate != null)

        if(m_FloorFrame != null)
        {
            m_FloorFrame.spriteName = floor;
        }//if(m_FloorFrame != null)

        if(m_RewardFrame != null)
        {
            m_RewardFrame.spriteName = rewardFrame;
        }//if(m_RewardFrame != null)

        // Stays false when NUserInstance is absent, so the reward block then treats the floor as
        // not guaranteed.
        bool guaranteed = false;

        if(NUserInstance.sm_Instance != null)
        {
            int depth = 0;

            if(m_IsAngelTower)
            {
                depth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Infinity);
            }//if(m_IsAngelTower)
            else
            {
                depth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Dragon);
            }//else

            // A strict comparison: with depth 5, floors 0 to 4 are guaranteed and floor 5 is not.
            // Angel towers read the Infinity depth and dragon towers read the Dragon depth.
            guaranteed = (m_Floor < depth);
        }//if(NUserInstance.sm_Instance != null)

        if(m_RewardBlock != null)
        {
            m_RewardBlock.SetStageData(data, guaranteed);
        }//if(m_RewardBlock != null)
    }//public virtual void UpdateGui()

    /// <summary>
    /// open selects between the open and locked sprites. curGate, only when open, chooses between a
    /// freshly spawned portal effect and the static portal backdrop. When closed, the whole
    /// m_CurGate object is deactivated.
    /// </summary>
    public virtual void OpenGate(bool open, bool curGate)
    {
        if(open)
        {
            if(m_OpenGate != null)
            {
                m_OpenGate.gameObject.SetActive(true);
            }//if(m_OpenGate != null)

            if(m_CloseGate != null)
            {
                m_CloseGate.gameObject.SetActive(false);
            }//if(m_CloseGate != null)

            if(m_CurGate != null)
            {
                // Clearing the container first keeps repeated calls from stacking effects. Unity's
                // Destroy takes effect after the current frame, so removing children while
                // enumerating the transform does not disturb the loop.
                foreach(Transform child in m_CurGate.transform)
                {
                    Destroy(child.gameObject);
                }//foreach(Transform child in m_CurGate.transform)

                // The current gate hides the static backdrop and shows the spawned effect instead,
                // built from the tower kind and element.
                if(curGate)
                {
                    if(m_OpenPotalBack != null)
                    {
                        m_OpenPotalBack.gameObject.SetActive(false);
                    }//if(m_OpenPotalBack != null)

                    if(NInfiniteSelectManager.sm_Instance != null &&
                        NInfiniteInven.sm_Instance != null &&
                        NInfiniteInven.sm_Instance.TowerData != null)
                    {
                        // Reads NInfiniteInven.sm_Instance.TowerData only when it is present.
                        GameObject potalEffect =
                            NInfiniteSelectManager.sm_Instance.CreateOpenPotalEffect(
                                m_IsAngelTower,
                                NInfiniteInven.sm_Instance.TowerData.m_Attribute);

                        if(potalEffect != null)
                        {
                            // The effect is parented under m_CurGate, so the next OpenGate(true,
                            // ...) call removes it in the loop above.
                            NGUITools.AddChild(m_CurGate, potalEffect);
                        }//if(potalEffect != null)
                    }//if(NInfiniteSelectManager.sm_Instance != null)
                }//if(curGate)
                else
                {
                    // Non-current open gates show only the static backdrop, with no effect child.
                    if(m_OpenPotalBack != null)
                    {
                        m_OpenPotalBack.gameObject.SetActive(true);
                    }//if(m_OpenPotalBack != null)
                }//else
            }//if(m_CurGate != null)
        }//if(open)
        else
        {
            if(m_OpenGate != null)
            {
                m_OpenGate.gameObject.SetActive(false);
            }//if(m_OpenGate != null)

            if(m_CloseGate != null)
            {
                m_CloseGate.gameObject.SetActive(true);
            }//if(m_CloseGate != null)

            if(m_CurGate != null)
            {
                m_CurGate.SetActive(false);
            }//if(m_CurGate != null)
        }//else
    }//public virtual void OpenGate(bool open, bool curGate)

	/// <summary>
	/// Resets the tween to its start and enables it, so it replays from the beginning even after an
	/// earlier close. The panel itself is not destroyed here.
	/// </summary>
	public void OnClick_Close()
	{
        if(m_TwClose != null)
        {
            m_TwClose.tweenFactor = 0.0f;
		    m_TwClose.enabled = true;
        }//if(m_TwClose != null)
	}//public void OnClick_Close()
	
	/// <summary>
	/// Destroys the whole panel object, not just this component.
	/// </summary>
	public void OnNotify_Close()
	{
		GameObject.Destroy(gameObject);
	}//public void OnNotify_Close()

    /// <summary>
    /// Forwards the tower kind and the zero-based floor unchanged; nothing happens if the root GUI
    /// singleton is absent.
    /// </summary>
    public void OnClick_OpenTowerInfo()
	{
        if(NSceneInfiniteSelectRootGui.sm_Instance != null)
        {
            NSceneInfiniteSelectRootGui.sm_Instance.OpenTowerInfo(
                m_IsAngelTower,
                m_Floor);
        }//if(NSceneInfiniteSelectRootGui.sm_Instance != null)
    }//public void OnClick_OpenTowerInfo()
}//public class NTowerEnterGui : NGuiAttachment
