/*
 * Shows a yes/no confirmation box for enhancing a skill, built from a prefab pushed as a dialog,
 * and keeps at most one such box alive through the static sm_Instance. The static opener copies
 * the stone sprite and the cost labels from an NSkillEnhanceInfo into the box and stores the two
 * callbacks. A button click runs its callback first, and then CloseMessageBox destroys the box and
 * clears the stored state.
 */
using UnityEngine;


public class NPanelSkillEnhanceBoxYesNo : NGuiBase
{
    /// <summary>
    /// Points at the box that is currently open; Awake replaces it, and CloseMessageBox and
    /// OnDestroy set it back to null.
    /// </summary>
    public static NPanelSkillEnhanceBoxYesNo            sm_Instance	= null;

    public UISprite m_spSkillStone;
    public UILabel m_lbStoneCost;
    public UILabel m_lbGoldCost;

    [HideInInspector]
    public NEventDelegate                         m_EventYes = null;
    [HideInInspector]
    public NEventDelegate                         m_EventNo = null;

    public static NPanelSkillEnhanceBoxYesNo OpenSkillEnhanceBoxYesNo(NSkillEnhanceInfo skillInfo, NEventDelegate yesEvent, NEventDelegate noEvent = null)
    {
        if( skillInfo == null ) return null;

        NPanelSkillEnhanceBoxYesNo    ret	= null;
        GameObject                    objBox = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/skillenhance/NPanelSkillEnhanceBoxYesNo.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if( null != objBox )
        {
            ret = objBox.GetComponent<NPanelSkillEnhanceBoxYesNo>();
        }

        if ( null != ret )
        {
            if (ret.m_spSkillStone && skillInfo.m_spSkillStone)
            {
                ret.m_spSkillStone.atlas = skillInfo.m_spSkillStone.atlas;
                ret.m_spSkillStone.spriteName = skillInfo.m_spSkillStone.spriteName;
            }
            if (ret.m_lbStoneCost && skillInfo.m_lbStonCost)
            {
                ret.m_lbStoneCost.text = skillInfo.m_lbStonCost.text;
            }
            if (ret.m_lbGoldCost)
            {
                // The custom format groups thousands, so 12500 becomes "12,500" with the current
                // culture's separator, while 0 formats as an empty string because every digit in
                // the pattern is optional.
                ret.m_lbGoldCost.text = string.Format("{0:#,###}", skillInfo.m_GoldCost);
            }
            
            ret.m_EventYes = yesEvent;
            ret.m_EventNo = noEvent;
        }

        return ret;
    }

    void Awake()
    {
        // Opening a second box closes the one already open, so only the newest box holds
        // callbacks.
        if (null != sm_Instance)
        {
            sm_Instance.CloseMessageBox();
        }

        sm_Instance = this; 
    }



    protected override void Start()
    {
        base.Start();
    }

	protected override void OnDestroy()
	{
        base.OnDestroy();

        sm_Instance = null;
	}

    //---------------------------------------------------------------------------------------------------
    // MessageBox 닫기
    public void CloseMessageBox()
    {
        if (null != gameObject)
        {
            Destroy(gameObject);
        }
        m_EventYes = null;
        m_EventNo = null;

        sm_Instance = null;
    }

    //---------------------------------------------------------------------------------------------------
    // Yes
    public void OnClick_Yes()
    {
        if (null != m_EventYes)
        {
            m_EventYes.Execute();
        }

        // Close runs after the callback, so the callback still sees this box and its fields before
        // they are cleared.
        CloseMessageBox();
    }

    //---------------------------------------------------------------------------------------------------
    // No
    public void OnClick_No()
    {
        if (null != m_EventNo)
        {
            m_EventNo.Execute();
        }

        CloseMessageBox();
    }

}
