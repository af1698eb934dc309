/*
 * Sends the player from the adventure screen back to the lobby when next is pressed at element
 * index 0, provided an adventure manager instance is present. Other overrides only call the base
 * class or are empty, and DoNextTutoElement returns true for every index.
 */
using UnityEngine;

public class NTutoEle_ToLobby20 : NTutoElementGui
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

        // No case does any work; the default label and case 0 share one break, so beginning an
        // element adds nothing to the base call.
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
        // Only index 0 acts; any other index skips the switch and returns true.
        switch (m_TutoStepGui.TutoElementIndex) {
            case 0:
                // The bare instance test relies on an implicit bool conversion of
                // NAdventureManager. For a UnityEngine.Object, this is false both for null and for
                // a destroyed object.
                if (NAdventureManager.sm_Instance) {
                    NAdventureManager.sm_Instance.ChangeToLobby();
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
