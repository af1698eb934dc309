/*
 * Shows information for one skill instance and lets the player start enhancing it. Awake stores
 * the component in sm_Instance and OnDestroy clears it, so the field is null once the panel is
 * gone. Callers assign SkillInst and then run UpdateGuiCo, which at the end of the frame hands the
 * player detail and the skill to m_CurrentInfo. OnClick_SkillUpgrade either reports the maximum
 * level and closes the panel, or records the skill index on the session and asks the base manager
 * for the skill enhance scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPanelSkillInfoGui : NGuiBase
{
    public static NPanelSkillInfoGui sm_Instance = null;
    
    //--------------------------------------------------------------------
    // Memeber variable
    //--------------------------------------------------------------------    
    public NUpdateSkillInfo     m_CurrentInfo;
    public NUpdateSkillInfo     m_NextInfo;
    public UIButton             m_EnhanceBtn;
    public GameObject m_objSkillFrame = null;

    private NSkillInstance      m_SkillInst = null;

    // Property modifier.
    public NSkillInstance SkillInst
    {
        get { return m_SkillInst; }
        set { m_SkillInst = value; }
    }

    /*==========================================================================================
        FUNCTION
    ==========================================================================================*/
    //--------------------------------------------------------------------
    protected void Awake()
    {
        sm_Instance = this;
    }

    //--------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();
    }

    //--------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        sm_Instance = null;
    }

    //--------------------------------------------------------------------
    public IEnumerator UpdateGuiCo()
    {
        // The checks below run only after the wait, so a SkillInst assigned later in the same
        // frame is still picked up; a null skill or null skill data ends the coroutine without
        // touching the panel.
        yield return new WaitForEndOfFrame();

        if(SkillInst == null)
            yield break;

        if(SkillInst.m_SkillData == null)
            yield break;

        if(m_CurrentInfo != null)
        {
            // The runtime hero manager's player detail wins over the book character detail; if
            // neither is available, m_CurrentInfo.Player keeps whatever it held before.
            if(NRtHeroManager.sm_RtInstance != null && NRtHeroManager.sm_RtInstance.PlayerDetail != null)
            {
                m_CurrentInfo.Player = NRtHeroManager.sm_RtInstance.PlayerDetail;
            }
            else if(NBookCharDetailManager.sm_Instance != null && NBookCharDetailManager.sm_Instance.m_DetailPlayer != null)
            {
                m_CurrentInfo.Player = NBookCharDetailManager.sm_Instance.m_DetailPlayer;
            }

            m_CurrentInfo.Skill_Inst = SkillInst;

            // The skill frame is only ever switched on here, and only for the Skill_Devil type
            // when the frame object is assigned.
            if(SkillInst.m_SkillType == NSKillInstType.Skill_Devil && m_objSkillFrame)
                m_objSkillFrame.SetActive(true);
        }
    }

    //--------------------------------------------------------------------
    // Skill enhancement button is clicked.
    public void OnClick_SkillUpgrade()
    {
        if(SkillInst == null)
            return;

        // At or above MAX_SKILL_LEVEL no scene change happens: the player gets a notice and the
        // panel closes.
        if(SkillInst.SkillLevel >= NConstantsCS.SkillDefine.MAX_SKILL_LEVEL)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                         NUtil.Localize("Message_SkillEnhance_MaxLevel"),
                                         null);

            OnNotify_Close();

            return;
        }

        if(NSession.sm_Session)
        {
            // The selected skill's index is stored on the session before the enhance scene change
            // is requested.
            NSession.sm_Session.m_SelectSkillIndex = SkillInst.m_SkillData.m_SkillIndex;
        }

        if(NManagerBase.sm_BaseInstance != null)
        {
            NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_SkillEnhance);
        }
    }
}
