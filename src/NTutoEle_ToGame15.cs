/*
 * A tutorial element with no behaviour of its own. Every override either calls the base
 * implementation or is empty, and DoNextTutoElement returns true for any element index, so each
 * step advances only through whatever the base class and the step GUI do.
 */
using UnityEngine;

public class NTutoEle_ToGame15 : NTutoElementGui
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

        // The default label and case 0 share one break, so no element index triggers any extra
        // work when it begins.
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
        switch (m_TutoStepGui.TutoElementIndex) {
            default:
            case 0:
                break;
        }
        // Always true, whatever the index, so pressing next is never reported as a failed action.
        return true;
    }

    #endregion
    /////////////////////////////////////////////////////////////////////////
    // [ protected methods ]
    /////////////////////////////////////////////////////////////////////////
}
