/*
 * Leads from the lobby to the item-make screen over three element indices. Index 0 has no action,
 * index 1 switches on the lobby's m_TgFolder toggle, and index 2 asks the runtime lobby manager to
 * change to item make. Each time an element begins, the post box and battle select dialogs are
 * closed if their instances exist. During index 2, Update keeps m_BtnNextObj over the lobby's
 * item-combine button.
 */
using UnityEngine;

public class NTutoEle_ToItemCombine : NTutoElementGui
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

        switch (m_TutoStepGui.TutoElementIndex) {
            case 2:
                // The button is moved every frame while index 2 is active, and only when the next
                // button, lobby root and combine button all exist.
                if (m_BtnNextObj != null && NSceneLobbyRootGui.sm_Instance != null &&
                    NSceneLobbyRootGui.sm_Instance.m_BtnItemCombineObj != null) {
                    m_BtnNextObj.transform.position = NSceneLobbyRootGui.sm_Instance.m_BtnItemCombineObj.transform.position;
                }
                break;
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

        {
            // The dialogs are closed before the switch and for every element index, so a dialog
            // opened between elements is also closed when the next one begins.
            if (NPostBoxGui.sm_NPostBoxGui != null) {
                NPostBoxGui.sm_NPostBoxGui.OnClick_Close();
            }
            if (NBattleSelectDlgGui.sm_Instance != null) {
                NBattleSelectDlgGui.sm_Instance.OnClick_Close();
            }
        }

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
            // The default label and case 0 share one break, so indices outside 1 and 2 do nothing
            // here and still return true.
            default:
            case 0: // 로비에서
                break;

            case 1:
                if (NSceneLobbyRootGui.sm_Instance != null &&
                    NSceneLobbyRootGui.sm_Instance.m_TgFolder != null) {
                    // Sets the folder toggle on. This index is presumably meant to reveal the
                    // item-combine button that index 2 targets.
                    NSceneLobbyRootGui.sm_Instance.m_TgFolder.value = true;
                }
                break;

            case 2:
                if (NRtLobbyManager.sm_RtInstance != null) {
                    // Index 2 is also where Update has placed the next button over
                    // m_BtnItemCombineObj, so the press lines up with that button.
                    NRtLobbyManager.sm_RtInstance.ChangeToItemMake();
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
