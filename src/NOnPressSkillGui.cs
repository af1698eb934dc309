/*
 * Long-press handler for a skill slot. Holding for more than 0.7 s of unscaled time resolves the
 * skill instance through whichever parent GUI is set, opens its tooltip and, outside Challenge and
 * friend PvP modes, creates a skill lock widget. Releasing closes the tooltip and dismisses the
 * widget. An upward drag of at least 20 on the widget toggles the lock. OnPress and OnDrag set the
 * state that Update polls.
 */
using UnityEngine;


public class NOnPressSkillGui : MonoBehaviour
{
    /// <summary>
    /// The first non-null parent, in the order deck info, tactical action, skill inventory, decides
    /// how the skill is found.
    /// </summary>
    public NDeckInfoGui m_ParentDeckInfoGui = null;
    public NTacticalActionGui m_ParentTacticalActionGui = null;
    public NSkillInvenGui m_SkillInvenGui = null;
    /// <summary>
    /// Skill data index used by the deck-info and skill-inventory paths; the skill-inventory path
    /// requires it to be above 0. The tactical path uses its parent's own skill data instead.
    /// </summary>
    public int m_SkillIndex = 0;

    protected bool      m_Press = false;
    protected float     m_ProcTime = 0f;
    protected NSkillLockGui m_SkillLockGui = null;
    public  bool        m_bTacticalCommand = false;

    // Use this for initialization
    void Start ()
    {
        
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (m_Press)
        {
            // Unscaled time keeps the hold timer running while game time is paused.
            m_ProcTime += Time.unscaledDeltaTime;
            if (m_ProcTime > 0.7f)
            {
                // Cleared before the lookup so one hold opens the tooltip only once.
                m_Press = false;
                
                NPlayer nPlayer = null;
                NSkillInstance skillInst = null;
                if (m_ParentDeckInfoGui != null)
                {
                    NSkillData skillData = NDataManager.sm_Instance.FindSkillData(m_SkillIndex);
                    nPlayer = m_ParentDeckInfoGui.AttachPlayer;
                    if (nPlayer != null)
                        skillInst = nPlayer.m_SkillInven.FindSkillInst(skillData);
                }
                else if (m_ParentTacticalActionGui != null)
                {
                    NSkillData skillData = m_ParentTacticalActionGui.SkillData;
                    nPlayer = m_ParentTacticalActionGui.Player;
                    if (nPlayer != null)
                        skillInst = nPlayer.m_SkillInven.FindSkillInst(skillData);
                    
                }
                else if (m_SkillInvenGui != null && m_SkillIndex > 0)
                {
                    NSkillData skillData = NDataManager.sm_Instance.FindSkillData(m_SkillIndex);
                    nPlayer = m_SkillInvenGui.Player;
                    // Only this path checks the skill data for null before searching the
                    // inventory.
                    if (nPlayer != null && skillData != null)
                        skillInst = nPlayer.m_SkillInven.FindSkillInst(skillData);
                }
                    
                if (nPlayer != null && skillInst != null)
                {
                    // Used for the non-tactical tooltip, placing it 160 units above this slot.
                    Vector3 toolTipOffset = new Vector3(0f, 160f, 0f);
                    
                    // Tactical commands anchor the tooltip at the root GUI's tactical position
                    // with no offset. If that anchor is missing, no tooltip opens.
                    if (m_bTacticalCommand)
                    {
                        if ((NSceneGameRootGui.sm_Instance != null) && (NSceneGameRootGui.sm_Instance.m_TacticalToolTipPos != null))
                        {
                            NTooltip.OpenToolTip(skillInst.GetSkillToolTip(nPlayer.m_Ability), NSceneGameRootGui.sm_Instance.m_TacticalToolTipPos, new Vector3(0f, 0f, 0f), false);
                        }
                        else if ((NSceneGameRootGui.sm_Instance != null) && (NSceneGameRootGui.sm_Instance.m_TacticalToolTipPos != null))
                        {
                        NTooltip.OpenToolTip(skillInst.GetSkillToolTip(nPlayer.m_Ability), NSceneGameRootGui.sm_Instance.m_TacticalToolTipPos, new Vector3(0f, 0f, 0f), false);
                        }
                    }
                    else
                    {
                        NTooltip.OpenToolTip(skillInst.GetSkillToolTip(nPlayer.m_Ability), gameObject, toolTipOffset, false);
                    }
                    
                    NGameManager gm = NGameManager.sm_GameManager ;
                    if (gm != null)
                    {
                        NGameMode   gm_mode = gm.GetGameMode();
                        // Challenge and PvPFriend modes get the tooltip only, with no lock widget.
                        if (gm_mode != NGameMode.Challenge && gm_mode != NGameMode.PvPFriend )
                            CreateSkillLockGui(nPlayer, skillInst);
                    }
                }
                                    
            }
        }
    }
    
    /// <summary>
    /// Gives the widget half a second to remove itself, then drops the reference so later releases
    /// or drags leave it alone.
    /// </summary>
    private void ClearSkillLockGui()
    {
        if (m_SkillLockGui != null)
        {
            m_SkillLockGui.DestroyTime(0.5f);
            m_SkillLockGui = null   ;
        }
    }
    
    protected void CreateSkillLockGui(NPlayer nPlayer, NSkillInstance skillInst)
    {
        // Any earlier widget is dismissed first, so this handler references at most one.
        ClearSkillLockGui();

        GameObject obj = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NSkillLockGui.prefab", true, GameLoad.CachingType.Mortality_LoadStep);
        if (obj != null)
        {
            Vector3 offset = new Vector3(0, 100, 0);
            GameObject objChild = NGuiBase.AddChild(gameObject, obj, false);
            m_SkillLockGui = objChild.GetComponent<NSkillLockGui>();
            if (m_SkillLockGui != null)
            {
                // The slot index stays 0 unless a deck-info parent reports the skill's slot.
                int slotIdx = 0;
                if (m_ParentDeckInfoGui != null)
                {
                    slotIdx = m_ParentDeckInfoGui.GetSkillSlotIdx( skillInst.m_SkillData);
                }
                m_SkillLockGui.InitSkillLockGui(nPlayer, skillInst, slotIdx, offset);
            }
        }
    }
    
    void OnPress (bool isPressed)
    {
        if (isPressed)
        {
            // Every new press restarts the hold timer from 0.
            m_Press = true;
            m_ProcTime = 0f;
        }
        else
        {
            m_Press = false;
            // A release always closes the tooltip, even if the hold was too short to open one.
            NTooltip.CloseToolTip();
            ClearSkillLockGui();
        }
    }
    
    void OnDrag(Vector2 delta)
    {
        if (m_SkillLockGui != null)
        {
            // Vertical drag accumulates on the widget, and downward movement subtracts. Example:
            // moves of 12 and 9 total 21, which reaches 20 and toggles the lock.
            m_SkillLockGui.m_DragVal += delta.y ;
            if (m_SkillLockGui.m_DragVal >= 20.0f)
            {
                m_SkillLockGui.SwitchSkillLock(0.5f);
                // The reference is dropped after toggling, so the later release does not dismiss
                // the widget through ClearSkillLockGui.
                m_SkillLockGui = null;
                
                //Deck info gui
                if (m_ParentDeckInfoGui != null)
                {
                    m_ParentDeckInfoGui.UpdateSkillLockList();
                }
            }
        }
    }
}
