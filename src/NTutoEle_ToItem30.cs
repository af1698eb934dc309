/*
 * A tutorial element that, when next is pressed at element index 1, asks the lobby manager, if
 * present, to change to the item screen. It has no other behaviour; every remaining override calls
 * the base class or is empty, and DoNextTutoElement returns true at every index.
 */
using UnityEngine;

public class NTutoEle_ToItem30 : NTutoElementGui
{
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
    }
    #endregion
    /////////////////////////////////////////////////////////////////////////
    // [ public methods ]
    /////////////////////////////////////////////////////////////////////////

    #region Tuto Event Methods
    public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
    {
        base.BeginTutoElement(prentTutoStepGui);

        // No case here does anything; the default label and case 0 share one break, so beginning
        // an element only runs the base call.
        switch (m_TutoStepGui.TutoElementIndex) {
            default:
            case 0:
                break;
        }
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
        // Only index 1 acts; all other indices reach the final return with no effect.
        switch (m_TutoStepGui.TutoElementIndex) {
            case 1:
                // With no lobby manager instance, the change is skipped but true is still
                // returned, so the tutorial still advances.
                if (NLobbyManager.sm_Instance != null) {
                    NLobbyManager.sm_Instance.ChangeToItem();
                }
                break;
        }
        return true;
    }

    #endregion
    /////////////////////////////////////////////////////////////////////////
    // [ protected methods ]
    /////////////////////////////////////////////////////////////////////////
}
