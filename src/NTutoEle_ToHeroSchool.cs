/*
 * Guides the player through one adventure-school popup entry. Three inspector step numbers, each
 * 1-based with 0 meaning unused, choose the element index (step minus 1) for three actions: a
 * shortcut click, taking a reward, or opening the lobby's m_TgRtFolder toggle. Every frame, Update
 * copies the popup's current m_AdvObject Unit, Step and DataKey into m_AdcSchoolObjGui and
 * refreshes it. At the shortcut or reward step, it places m_BtnNextObj over that object. At the
 * reward step, it instead jumps to the next element once the object is Completed or Rewarded.
 */
using UnityEngine;

public class NTutoEle_ToHeroSchool : NTutoElementGui
{
    /// <summary>
    /// 1-based reward step. For example, a value of 3 makes element index 2 the reward step, and on
    /// completion Update sets element 3, the one after it.
    /// </summary>
    public int m_AttachRewardEleStep;
    /// <summary>
    /// 1-based step at which the next button covers the popup's object and pressing it calls
    /// OnClick_ShortCut; 0 disables it.
    /// </summary>
    public int m_AttachShotCutEleStep;
    /// <summary>
    /// 1-based step at which pressing next switches on the lobby's m_TgRtFolder toggle; 0 disables
    /// it.
    /// </summary>
    public int m_OpenTabStep;
    /// <summary>
    /// Display copy of the popup's object, rewritten from its Unit, Step and DataKey on every
    /// Update.
    /// </summary>
    public NAdventureSchoolObjGui m_AdcSchoolObjGui;

    /////////////////////////////////////////////////////////////////////////
    // [ public methods ]
    /////////////////////////////////////////////////////////////////////////

    #region MonoBehaviour methods
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        if (NAdventureSchoolPopup.sm_Instance != null &&
           NAdventureSchoolPopup.sm_Instance.m_AdvObject != null) {
            if (m_AdcSchoolObjGui != null) {
                m_AdcSchoolObjGui.Unit = NAdventureSchoolPopup.sm_Instance.m_AdvObject.Unit;
                m_AdcSchoolObjGui.Step = NAdventureSchoolPopup.sm_Instance.m_AdvObject.Step;
                m_AdcSchoolObjGui.DataKey = NAdventureSchoolPopup.sm_Instance.m_AdvObject.DataKey;
                m_AdcSchoolObjGui.UpdateGui();
            }
        }

        // A Completed or Rewarded object means nothing is left to take. The element moves on, and
        // the return skips the positioning below for this frame.
        if (m_AttachRewardEleStep > 0 &&
           m_AttachRewardEleStep - 1 == m_TutoStepGui.TutoElementIndex &&
           NAdventureSchoolPopup.sm_Instance != null &&
           NAdventureSchoolPopup.sm_Instance.m_AdvObject != null) {
            if (NAdventureSchoolPopup.sm_Instance.m_AdvObject.State == NAchieveState.Completed ||
               NAdventureSchoolPopup.sm_Instance.m_AdvObject.State == NAchieveState.Rewarded) {
                // Because the field is 1-based, passing it unchanged targets the element right
                // after the reward step.
                m_TutoStepGui.SetTutoElement(m_AttachRewardEleStep);
                return;
            }
        }

        if (m_AttachRewardEleStep > 0 &&
           m_AttachRewardEleStep - 1 == m_TutoStepGui.TutoElementIndex &&
           NAdventureSchoolPopup.sm_Instance != null &&
           NAdventureSchoolPopup.sm_Instance.m_AdvObject != null && m_BtnNextObj != null) {
            m_BtnNextObj.transform.position = NAdventureSchoolPopup.sm_Instance.m_AdvObject.transform.position;
        }

        // The shortcut step uses the same placement as the reward step, over the popup's current
        // object.
        if (m_AttachShotCutEleStep > 0 &&
           m_AttachShotCutEleStep - 1 == m_TutoStepGui.TutoElementIndex &&
           NAdventureSchoolPopup.sm_Instance != null &&
           NAdventureSchoolPopup.sm_Instance.m_AdvObject != null && m_BtnNextObj != null) {
            m_BtnNextObj.transform.position = NAdventureSchoolPopup.sm_Instance.m_AdvObject.transform.position;
        }
    }
    #endregion
    /////////////////////////////////////////////////////////////////////////
    // [ public methods ]
    /////////////////////////////////////////////////////////////////////////

    #region Tuto Event Methods
    public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
    {
        base.BeginTutoElement(prentTutoStepGui);
    }

    public override void EndTutoElement()
    {
        base.EndTutoElement();
    }

    public override void OnFinishTutorial()
    {
    }

    public override void OnFinishTalk()
    {
    }

    public override bool DoNextTutoElement()
    {
        // The three checks are independent. If two fields name the same step, all matching actions
        // run, in the order shortcut, reward, tab.
        if (m_AttachShotCutEleStep > 0 &&
           m_AttachShotCutEleStep - 1 == m_TutoStepGui.TutoElementIndex &&
           NAdventureSchoolPopup.sm_Instance != null &&
           NAdventureSchoolPopup.sm_Instance.m_AdvObject != null) {
            NAdventureSchoolPopup.sm_Instance.m_AdvObject.OnClick_ShortCut();
        }

        if (m_AttachRewardEleStep > 0 &&
           m_AttachRewardEleStep - 1 == m_TutoStepGui.TutoElementIndex &&
           NAdventureSchoolPopup.sm_Instance != null &&
           NAdventureSchoolPopup.sm_Instance.m_AdvObject != null) {
            NAdventureSchoolPopup.sm_Instance.m_AdvObject.OnClick_TakeReward();
        }

        if (m_OpenTabStep > 0 &&
           m_OpenTabStep - 1 == m_TutoStepGui.TutoElementIndex &&
           NSceneLobbyRootGui.sm_Instance != null &&
           NSceneLobbyRootGui.sm_Instance.m_TgRtFolder != null) {
            NSceneLobbyRootGui.sm_Instance.m_TgRtFolder.value = true;
        }

        return true;
    }

    #endregion
    /////////////////////////////////////////////////////////////////////////
    // [ protected methods ]
    /////////////////////////////////////////////////////////////////////////
}
