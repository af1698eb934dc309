/*
 * Guides the player through enhancing one card over four element indices, 0 to 3: the card found
 * by m_CardGroup, the first detail-menu tab, a wait for that tab to be selected, and the enhance
 * button. For the current index, Update keeps m_BtnNextObj placed over the target control.
 * DoNextTutoElement runs the matching click when the player presses next. Update finds
 * m_CardInstInfo once at index 0, and DoNextTutoElement uses it later. Update and BeginTutoElement
 * both move straight to index 3 once the hero manager reports detail menu index 0 as selected.
 * When the tutorial finishes, the hero manager is asked to return to the previous stage.
 */
using UnityEngine;

public class NTutoEle_ToEnhance25 : NTutoElementGui
{
    /// <summary>
    /// Group id passed to FindCharCardGuiByGroup to choose which card in the hero deck inventory
    /// the tutorial points at.
    /// </summary>
    public int m_CardGroup;

    /// <summary>
    /// Null until the deck inventory exists and the lookup returns a card; after that the lookup is
    /// not repeated, because the test below only runs while this is null.
    /// </summary>
    NUpdateCardInstInfo m_CardInstInfo;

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

        // The button is repositioned every frame rather than once, so it stays on its target even
        // if that target's position changes while the element is active.
        switch (m_TutoStepGui.TutoElementIndex) {
            case 0: // 클릭 할 카드를 찾는다.
                if (m_CardInstInfo == null && NHeroDeckInvenGui.sm_Instance != null) {
                    m_CardInstInfo = NHeroDeckInvenGui.sm_Instance.FindCharCardGuiByGroup(m_CardGroup);

                    if (m_CardInstInfo != null && m_BtnNextObj != null) {
                        NUpdateCardInstInfo scrCardInst = m_BtnNextObj.GetComponent<NUpdateCardInstInfo>();
                        if (scrCardInst != null) {
                            // Gives the next button the same Card_Inst as the card it covers, so
                            // that the overlay represents that card.
                            scrCardInst.Card_Inst = m_CardInstInfo.Card_Inst;
                        }
                    }
                }

                if (m_CardInstInfo != null && m_BtnNextObj != null) {
                    m_BtnNextObj.transform.position = m_CardInstInfo.transform.position;
                }
                break;

            case 1: // 강화 탭 버튼
                if (NSceneHeroRootGui.sm_Instance != null && m_BtnNextObj != null) {
                    NSceneHeroV3RootGui instHeroGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
                    NHeroDetailMenuGui instDtUi = instHeroGui.CurHeroDetailMenuGui;

                    if (instDtUi != null && instDtUi.m_TgMenuList != null &&
                         instDtUi.m_TgMenuList.Length > 0) {
                        // Element 0 of m_TgMenuList is the tab that index 2 and DoNextTutoElement
                        // treat as detail menu index 0.
                        m_BtnNextObj.transform.position = instDtUi.m_TgMenuList[0].transform.position;
                    }
                }
                break;

            case 2: // 강화탭 변경을 가이드
                if (NRtHeroManager.sm_RtInstance != null &&
                    NRtHeroManager.sm_RtInstance.m_SelectedDetailMenuIndex == 0) {
                    m_TutoStepGui.SetTutoElement(3);
                }
                break;

            case 3: // 강화하기 버튼
                if (NSceneHeroRootGui.sm_Instance != null && m_BtnNextObj != null) {
                    NSceneHeroV3RootGui instHeroGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
                    NHeroDetailMenuGui instDtUi = instHeroGui.CurHeroDetailMenuGui;

                    if (instDtUi != null && instDtUi.m_BtnEnhance != null) {
                        m_BtnNextObj.transform.position = instDtUi.m_BtnEnhance.transform.position;
                    }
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

        switch (m_TutoStepGui.TutoElementIndex) {
            case 0: // 강화할 카드 가이드
                break;

            case 1: // 강화 버튼 가이드
                // If tab 0 is already selected when index 1 begins, the element skips to 2. The
                // Update check at index 2 then moves it on to 3 on the next frame.
                if (NRtHeroManager.sm_RtInstance != null &&
                    NRtHeroManager.sm_RtInstance.m_SelectedDetailMenuIndex == 0) {
                    m_TutoStepGui.SetTutoElement(2);
                }
                break;

            case 3: // 강화하기 버튼
                break;
        }
    }

    public override void EndTutoElement()
    {
        base.EndTutoElement();
    }

    public override void OnFinishTutorial()
    {
        if (NHeroManager.sm_Instance != null) {
            // ChangeToPreStage is called only if a hero manager instance exists; otherwise
            // finishing does nothing here.
            NHeroManager.sm_Instance.ChangeToPreStage();
        }
    }

    public override void OnFinishTalk()
    {
    }

    public override bool DoNextTutoElement()
    {
        // Returns false only when the card is not found yet, a cut scene is playing, or the detail
        // menu GUI is missing at index 3. Every other index, including 2, returns true.
        switch (m_TutoStepGui.TutoElementIndex) {
            case 0: // 강화할 카드 선택
                // While the present cut scene is playing, the card click is refused, so the
                // element stays on index 0 until it ends.
                if (NHeroManager.sm_Instance != null && NHeroManager.sm_Instance.m_PresentCutScene != null &&
                    NHeroManager.sm_Instance.m_PresentCutScene.IsPlaying == true) {
                    return false;
                }

                if (m_CardInstInfo != null) {
                    m_CardInstInfo.OnClick_Pic();
                } else {
                    return false;
                }
                break;

            case 1: // 강화 탭 버튼
                NSceneHeroV3RootGui instGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
                if (instGui != null) {
                    NHeroDetailMenuGui instDtUi = instGui.CurHeroDetailMenuGui;
                    if (instDtUi != null) {
                        // Setting the toggle's value to true selects the first tab. Update's index
                        // 2 check then sees menu index 0 and advances.
                        instDtUi.m_TgMenuList[0].value = true;
                    }
                }
                break;

            case 3: // 강화 하기
                NSceneHeroV3RootGui instGui3 = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
                if (instGui3 != null) {
                    NHeroDetailMenuGui instDtUi = instGui3.CurHeroDetailMenuGui;
                    if (instDtUi != null) {
                        // If the root GUI is not an NSceneHeroV3RootGui, the as-cast gives null,
                        // and the method skips this branch and still returns true.
                        instDtUi.OnClick_Enhance();
                    } else {
                        return false;
                    }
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
